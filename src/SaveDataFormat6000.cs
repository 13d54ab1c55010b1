/*
 * Writes the player's progress and a set of per-level byte blobs to one binary file, and reads
 * them back. Save sizes a buffer up front, then fills it field by field with BitConverter in the
 * machine's byte order. It then replaces the target file through a temporary one. Load must walk
 * the same layout in the same order: a total-size header, the version, a date stamp, player stats,
 * four counted lists, then counted level entries. Load either applies the player fields to
 * Global.playerInfo or skips over them, and in both cases then reads the level entries into
 * levelInfos.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Text;
using System.IO;

public static class SaveDataFormat6000
{
	public const int version = 6000;

	public static bool Save(string fname, ref Dictionary<byte[], byte[]> levelInfos)
	{
		// The first 4 bytes hold the total file length itself, which Load compares with the file's
		// real size.
		int sizeofSAVE_INFO = 4;
		sizeofSAVE_INFO += 4;	// Version
		sizeofSAVE_INFO += 8;	// Date ticks
		sizeofSAVE_INFO += 4;	// playTime
		sizeofSAVE_INFO += 4;	// difficulty
		sizeofSAVE_INFO += 4;	// curHP
		sizeofSAVE_INFO += 4;	// breath
		sizeofSAVE_INFO += 4;	// friendlyPoint 0
		sizeofSAVE_INFO += 4;	// friendlyPoint 1
		sizeofSAVE_INFO += 4;	// friendlyPoint 2
		// Each item is two ints (8 bytes). Mails, documents and zones are an int plus one byte (5
		// bytes each). Each list is led by a 4-byte count.
		sizeofSAVE_INFO += 4 + 8 * Global.playerInfo.items.Count;
		sizeofSAVE_INFO += 4 + 5 * Global.playerInfo.mails.Count;
		sizeofSAVE_INFO += 4 + 5 * Global.playerInfo.documents.Count;
		sizeofSAVE_INFO += 4 + 5 * Global.playerInfo.visitZones.Count;
		// Count of level entries. Example: 2 items, 1 mail, no documents, 3 zones and no level
		// entries give 44 fixed bytes + 20 + 9 + 4 + 19 + 4 = 100.
		sizeofSAVE_INFO += 4;

		foreach (var it in levelInfos) {
			// Each level entry is its raw key, a 4-byte value length, then the value bytes. Load
			// reads keys back as exactly 17 bytes, so keys of another length shift every later
			// field on load.
			sizeofSAVE_INFO += it.Key.Length + sizeof(int) + it.Value.Length;
		}

		byte[] sb = new byte[sizeofSAVE_INFO];

		int offset = 0;
		Buffer.BlockCopy(BitConverter.GetBytes(sizeofSAVE_INFO), 0, sb, offset, sizeof(int));
		offset += sizeof(int);

		Buffer.BlockCopy(BitConverter.GetBytes(version), 0, sb, offset, sizeof(int));
		offset += sizeof(int);
		// The ticks are written but Load skips over them.
		Buffer.BlockCopy(BitConverter.GetBytes(DateTime.Now.Ticks), 0, sb, offset, sizeof(long));
		offset += sizeof(long);

		Buffer.BlockCopy(BitConverter.GetBytes(Global.playerInfo.playTime), 0, sb, offset, sizeof(float));
		offset += sizeof(float);

		Buffer.BlockCopy(BitConverter.GetBytes((int)Global.playerInfo.difficulty), 0, sb, offset, sizeof(int));
		offset += sizeof(int);
		Buffer.BlockCopy(BitConverter.GetBytes(Global.playerInfo.curHP), 0, sb, offset, sizeof(float));
		offset += sizeof(float);
		Buffer.BlockCopy(BitConverter.GetBytes(Global.playerInfo.breath), 0, sb, offset, sizeof(float));
		offset += sizeof(float);
		Buffer.BlockCopy(BitConverter.GetBytes(Global.playerInfo.friendlyPoint[0]), 0, sb, offset, sizeof(float));
		offset += sizeof(float);
		Buffer.BlockCopy(BitConverter.GetBytes(Global.playerInfo.friendlyPoint[1]), 0, sb, offset, sizeof(float));
		offset += sizeof(float);
		Buffer.BlockCopy(BitConverter.GetBytes(Global.playerInfo.friendlyPoint[2]), 0, sb, offset, sizeof(float));
		offset += sizeof(float);

		Buffer.BlockCopy(BitConverter.GetBytes(Global.playerInfo.items.Count), 0, sb, offset, sizeof(int));
		offset += sizeof(int);

		for (int i = 0; i < Global.playerInfo.items.Count; ++i)
		{
			Buffer.BlockCopy(BitConverter.GetBytes(Global.playerInfo.items[i].First), 0, sb, offset, sizeof(int));
			offset += sizeof(int);
			Buffer.BlockCopy(BitConverter.GetBytes(Global.playerInfo.items[i].Second), 0, sb, offset, sizeof(int));
			offset += sizeof(int);
		}

		Buffer.BlockCopy(BitConverter.GetBytes(Global.playerInfo.mails.Count), 0, sb, offset, sizeof(int));
		offset += sizeof(int);

		for (int i = 0; i < Global.playerInfo.mails.Count; ++i)
		{
			Buffer.BlockCopy(BitConverter.GetBytes(Global.playerInfo.mails[i].First), 0, sb, offset, sizeof(int));
			offset += sizeof(int);
			// Only one byte of the second value is copied, matching the 5-byte entry size counted
			// above.
			Buffer.BlockCopy(BitConverter.GetBytes(Global.playerInfo.mails[i].Second), 0, sb, offset, sizeof(byte));
			offset += sizeof(byte);
		}

        Buffer.BlockCopy(BitConverter.GetBytes(Global.playerInfo.documents.Count), 0, sb, offset, sizeof(int));
        offset += sizeof(int);

        for (int i = 0; i < Global.playerInfo.documents.Count; ++i)
        {
            Buffer.BlockCopy(BitConverter.GetBytes(Global.playerInfo.documents[i].First), 0, sb, offset, sizeof(int));
            offset += sizeof(int);
            Buffer.BlockCopy(BitConverter.GetBytes(Global.playerInfo.documents[i].Second), 0, sb, offset, sizeof(byte));
            offset += sizeof(byte);
        }

		Buffer.BlockCopy(BitConverter.GetBytes(Global.playerInfo.visitZones.Count), 0, sb, offset, sizeof(int));
		offset += sizeof(int);
		// Zones are written in the dictionary's enumeration order; Load re-adds them by key, so
		// their order carries no meaning.
		foreach (KeyValuePair<ZoneType, bool> it in Global.playerInfo.visitZones)
		{
			Buffer.BlockCopy(BitConverter.GetBytes((int)it.Key), 0, sb, offset, sizeof(int));
			offset += sizeof(int);
			Buffer.BlockCopy(BitConverter.GetBytes(it.Value), 0, sb, offset, sizeof(byte));
			offset += sizeof(byte);
		}
		
		// write level info
		Buffer.BlockCopy(BitConverter.GetBytes(levelInfos.Count), 0, sb, offset, sizeof(int));
		offset += sizeof(int);
		foreach (var it in levelInfos) {
			Buffer.BlockCopy(it.Key, 0, sb, offset, it.Key.Length);
			offset += it.Key.Length;
			Buffer.BlockCopy(BitConverter.GetBytes(it.Value.Length), 0, sb, offset, sizeof(int));
			offset += sizeof(int);

			Buffer.BlockCopy (it.Value, 0, sb, offset, it.Value.Length);
			offset += it.Value.Length;
		}

		// The file is written only when every byte landed exactly where the size estimate said;
		// otherwise nothing on disk changes and false is returned.
		if (sizeofSAVE_INFO == offset) {
			string folder = Path.GetDirectoryName(fname);
			Directory.CreateDirectory (folder);
			// The temporary file sits in the same folder, named by the hex MD5 of the current
			// ticks, so the move below stays within one directory.
			byte[] md5 = WDZip.GetMD5HashByte(System.DateTime.Now.Ticks.ToString());
			string hex = System.BitConverter.ToString(md5).Replace("-", string.Empty);
			string fname2 = folder + "/" + hex + ".tmp";
			// Each step is confirmed by checking existence: temp file written, old file gone, temp
			// moved into place. A false return after the delete can leave only the temporary file
			// on disk.
			File.WriteAllBytes (fname2, sb);
			if (File.Exists (fname2) == false) {
				return false;
			}
			File.Delete (fname);
			if (File.Exists (fname) == true) {
				return false;
			}
			File.Move (fname2, fname);	// replace file
			if (File.Exists (fname) == false) {
				return false;
			}
		} else {
			return false;
		}
			
		return true;
	}

	/// <summary>
	/// With applyToGame false, player fields are passed over by their sizes and only the level
	/// entries are read.
	/// </summary>
	public static bool Load(string fname, ref Dictionary<byte[], byte[]> levelInfos, bool applyToGame)
	{
		int offset = 0;
		int count = 0;
		byte[] data = null;

		// compare the integrity

		if ((data = File.ReadAllBytes (fname)) == null) {
			return false;
		}
	
		int fsize = BitConverter.ToInt32(data, offset);
		offset += sizeof(int);
		// The size header must equal the file length exactly, so a truncated or padded file is
		// rejected before any field is used.
		if (fsize != data.Length) {
			return false;
		}

		int version = BitConverter.ToInt32 (data, offset);
		offset += sizeof(int);
		// Only files written with this format version load.
		if (version != SaveDataFormat6000.version) {
			return false;
		}
			
		offset += sizeof(long);	// Date

		if (applyToGame) {
			Global.playerInfo.playTime = BitConverter.ToSingle(data, offset);
			offset += sizeof(float);

			// The map is not stored in the file, so every applied load starts on MainBuilding1.
			Global.playerInfo.mapID = MapType.MainBuilding1;

			Global.playerInfo.difficulty = (LevelofDifficulty)BitConverter.ToInt32 (data, offset);
			offset += sizeof(int);
			Global.playerInfo.curHP = BitConverter.ToSingle (data, offset);
			offset += sizeof(float);
			Global.playerInfo.breath = BitConverter.ToSingle (data, offset);
			offset += sizeof(float);
			Global.playerInfo.friendlyPoint [0] = BitConverter.ToSingle (data, offset);
			offset += sizeof(float);
			Global.playerInfo.friendlyPoint [1] = BitConverter.ToSingle (data, offset);
			offset += sizeof(float);
			Global.playerInfo.friendlyPoint [2] = BitConverter.ToSingle (data, offset);
			offset += sizeof(float);

			// Each list is cleared before it is refilled, so loaded data replaces what was in
			// memory rather than merging with it.
			Global.playerInfo.items.Clear ();
			count = BitConverter.ToInt32 (data, offset);
			offset += sizeof(int);

			for (int i = 0; i < count; ++i) {
				int first = BitConverter.ToInt32 (data, offset);
				offset += sizeof(int);
				int second = BitConverter.ToInt32 (data, offset);
				offset += sizeof(int);

				Global.playerInfo.items.Add (new Pair<int, int> (first, second));
			}

			Global.playerInfo.mails.Clear ();
			count = BitConverter.ToInt32 (data, offset);
			offset += sizeof(int);

			for (int i = 0; i < count; ++i) {
				int first = BitConverter.ToInt32 (data, offset);
				offset += sizeof(int);
				bool second = BitConverter.ToBoolean (data, offset);
				offset += sizeof(byte);

				Global.playerInfo.mails.Add (new Pair<int, bool> (first, second));
			}

            Global.playerInfo.documents.Clear ();
            count = BitConverter.ToInt32 (data, offset);
            offset += sizeof(int);

            for (int i = 0; i < count; ++i) {
                int first = BitConverter.ToInt32 (data, offset);
                offset += sizeof(int);
                bool second = BitConverter.ToBoolean (data, offset);
                offset += sizeof(byte);

                Global.playerInfo.documents.Add (new Pair<int, bool> (first, second));
            }

			Global.playerInfo.visitZones.Clear();
			count = BitConverter.ToInt32(data, offset);
			offset += sizeof(int);

			for (int i = 0; i < count; ++i) {
				ZoneType first = (ZoneType)BitConverter.ToInt32 (data, offset);
				offset += sizeof(int);
				bool second = BitConverter.ToBoolean (data, offset);
				offset += sizeof(byte);

				Global.playerInfo.visitZones.Add(first, second);
			}
		} else {
			// These skips must stay in step with Save's write order and entry sizes: 28 bytes of
			// scalars, then 8 per item and 5 per mail, document and zone.
			offset += sizeof(float);	// playTime
			offset += sizeof(int);		// difficulty;
			offset += sizeof(float);	// curHP
			offset += sizeof(float);	// breath
			offset += sizeof(float);	// friendlyPoint 0
			offset += sizeof(float);	// friendlyPoint 1
			offset += sizeof(float);	// friendlyPoint 2

			count = BitConverter.ToInt32 (data, offset);
			offset += sizeof(int);
			offset += 8 * count;

			count = BitConverter.ToInt32 (data, offset);
			offset += sizeof(int);
			offset += 5 * count;
            
			count = BitConverter.ToInt32 (data, offset);
			offset += sizeof(int);
			offset += 5 * count;
            
			count = BitConverter.ToInt32 (data, offset);
			offset += sizeof(int);
			offset += 5 * count;
		}

		// read level infos

		count = BitConverter.ToInt32 (data, offset);
		offset += sizeof(int);
		
		// Entries are added to the caller's dictionary without clearing it. Each key is a fresh
		// array and byte[] keys compare by reference, so Add never collides on equal contents.
		for (int i = 0; i < count; ++i) {
			byte[] key = new byte[17];
			Buffer.BlockCopy (data, offset, key, 0, 17);
			offset += 17;

			int dsize = BitConverter.ToInt32(data, offset);
			offset += sizeof(int);
			byte[] value1 = new byte[dsize];
			Buffer.BlockCopy (data, offset, value1, 0, dsize);
			offset += dsize;

			levelInfos.Add (key, value1);
		}
		// The read must end exactly at the file length. Player data applied above has already been
		// changed by the time this returns false.
		if (fsize != offset) {
			return false;
		}

		data = null;
		
		return true;
	}
	
	/// <summary>
	/// Always reports success and zero.
	/// </summary>
	public static bool IsSaveDataContinuous(string fileName, ref int magicPens)
	{
		magicPens = 0;
		return true;
	}

	/// <summary>
	/// True only if the named file exists; its contents are not checked.
	/// </summary>
	public static bool ContinuedAutoSave(string fileName)
	{
		if (File.Exists (fileName) == false)
			return false;

		return true;
	}
}
