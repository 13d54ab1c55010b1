using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using UnityEngine;

/// <summary>
/// Save slots 0..4 ("gamedata0".."gamedata4") and the autosave (slot Int32.MaxValue, "autosave"),
/// written through SaveDataFormat6000 into the folder "save" of the persistent data path.
/// Besides the player, a save keeps the level state of the scene objects: each component with a
/// private void Save(LevelInfoArgs) / Load(LevelInfoArgs) (EventTrigger, NonPlayerBehaviour,
/// SecurityGuardBehaviour) has an entry under a 17-byte key, the MD5 of its object's scene and
/// hierarchy path and then its index among that object's components with a Save receiver. The
/// table lives across maps: Load fills it, Save updates it.
/// </summary>
public static class SaveAndLoadManager
{
	const int autoSaveSlot = Int32.MaxValue;
	const int headerSize = 44;	// size, version, date, playTime, difficulty, curHP, breath, friendlyPoint x3
	const int keySize = 17;

	// The format keeps neither the map nor the magic pens, so they travel in the table under a key
	// of the manager's own: int mapID, int count, count x (int path hash, bool used).
	static readonly byte[] reservedKey = new byte[] {
		0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF
	};

	static Dictionary<byte[], byte[]> levelInfos = new Dictionary<byte[], byte[]>(new ByteArrayComparer());

	// Entries that Load could not hand over because their object was inactive (a coroutine cannot
	// start there). Save keeps those entries as long as the object stays inactive.
	static readonly HashSet<byte[]> notHanded = new HashSet<byte[]>(new ByteArrayComparer());

	static readonly Dictionary<KeyValuePair<Type, string>, MethodInfo> receivers = new Dictionary<KeyValuePair<Type, string>, MethodInfo>();

	struct Receiver
	{
		public Component component;
		public byte[] key;
	}

	/// <summary>
	/// The file of a save by name ("autosave", "gamedata0".."gamedata4").
	/// </summary>
	public static string GetFilePath(string name)
	{
		return Path.Combine(Application.persistentDataPath, "save", name + ".dat");
	}

	static string GetSlotPath(int slot)
	{
		return GetFilePath(slot == autoSaveSlot ? "autosave" : "gamedata" + slot);
	}

	public static void Save(int slot)
	{
		LevelInfoArgs args = new LevelInfoArgs();
		foreach (Receiver r in GetReceivers())
		{
			bool active = r.component.gameObject.activeInHierarchy;
			if (active == false && notHanded.Contains(r.key))
			{
				continue;
			}
			notHanded.Remove(r.key);

			args.Clear();
			if (Call(r.component, "Save", args) && args.proceed && args.data != null)
			{
				levelInfos[r.key] = args.data;
			}
		}
		levelInfos[reservedKey] = WriteReserved();

		string path = GetSlotPath(slot);
		if (SaveDataFormat6000.Save(path, ref levelInfos) == false)
		{
			Debug.LogError("Could not write the save " + path);
		}
	}

	/// <summary>
	/// Reads the slot into the player and the table and hands each object its level state. A
	/// missing file loads nothing (a new game has deleted the autosave).
	/// </summary>
	public static void Load(int slot)
	{
		string path = GetSlotPath(slot);
		if (File.Exists(path) == false)
		{
			return;
		}
		if (ReadInfo(File.ReadAllBytes(path)) == null)
		{
			Debug.LogError("The save " + path + " is damaged; nothing was loaded");
			return;
		}

		levelInfos.Clear();
		notHanded.Clear();
		SaveDataFormat6000.Load(path, ref levelInfos, true);

		byte[] reserved;
		if (levelInfos.TryGetValue(reservedKey, out reserved))
		{
			ReadReserved(reserved);
		}

		LevelInfoArgs args = new LevelInfoArgs();
		foreach (Receiver r in GetReceivers())
		{
			byte[] data;
			if (levelInfos.TryGetValue(r.key, out data) == false)
			{
				continue;
			}
			if (r.component.gameObject.activeInHierarchy == false)
			{
				notHanded.Add(r.key);
				continue;
			}
			args.Clear();
			args.data = data;
			Call(r.component, "Load", args);
		}
	}

	/// <summary>
	/// The map, play time and difficulty of a slot, or null for an empty or damaged one. Reads
	/// the file only; the player is not touched.
	/// </summary>
	public static SaveSlotInfo GetSaveDataInfo(int slot)
	{
		string path = GetSlotPath(slot);
		if (File.Exists(path) == false)
		{
			return null;
		}
		try
		{
			return ReadInfo(File.ReadAllBytes(path));
		}
		catch (IOException)
		{
			return null;
		}
		catch (UnauthorizedAccessException)
		{
			return null;
		}
	}

	public static bool IsAutoSaveContinuous(ref int magicPens)
	{
		if (GetSaveDataInfo(autoSaveSlot) == null)
		{
			return false;
		}
		return SaveDataFormat6000.IsSaveDataContinuous(GetSlotPath(autoSaveSlot), ref magicPens);
	}

	public static bool ContinuedAutoSave()
	{
		return SaveDataFormat6000.ContinuedAutoSave(GetSlotPath(autoSaveSlot));
	}

	public static void DeleteAutoSave()
	{
		DeleteSaveFile(autoSaveSlot);
		levelInfos.Clear();
		notHanded.Clear();
	}

	public static void CopySaveDataToAutoSaveSlot(int slot)
	{
		string path = GetSlotPath(slot);
		if (slot != autoSaveSlot && File.Exists(path))
		{
			File.Copy(path, GetSlotPath(autoSaveSlot), true);
		}
	}

	public static void DeleteSaveFile(int slot)
	{
		string path = GetSlotPath(slot);
		if (File.Exists(path))
		{
			File.Delete(path);
		}
	}

	// ---- level state ----

	// Every component with a Save receiver on the objects of the loaded scenes, inactive ones
	// included.
	static List<Receiver> GetReceivers()
	{
		List<GameObject> roots = new List<GameObject>();
		HashSet<GameObject> seen = new HashSet<GameObject>();
		for (int i = 0; i < UnityEngine.SceneManagement.SceneManager.sceneCount; ++i)
		{
			UnityEngine.SceneManagement.Scene scene = UnityEngine.SceneManagement.SceneManager.GetSceneAt(i);
			if (scene.isLoaded)
			{
				foreach (GameObject go in scene.GetRootGameObjects())
				{
					if (seen.Add(go))
					{
						roots.Add(go);
					}
				}
			}
		}
		// Active objects kept over scene loads are found here only.
		foreach (GameObject go in GameHelper.GetRootObjects())
		{
			if (seen.Add(go))
			{
				roots.Add(go);
			}
		}

		List<Receiver> list = new List<Receiver>();
		Dictionary<string, int> names = new Dictionary<string, int>();
		foreach (GameObject go in roots)
		{
			Collect(go.transform, go.scene.name + ":", list, names);
		}
		return list;
	}

	static void Collect(Transform t, string parentPath, List<Receiver> list, Dictionary<string, int> names)
	{
		string path = parentPath + "/" + t.name;
		// Objects of the same path are told apart by their order.
		int seen;
		names.TryGetValue(path, out seen);
		names[path] = seen + 1;
		string identity = seen == 0 ? path : path + "#" + seen;

		byte[] hash = null;
		int index = 0;
		foreach (Component c in t.gameObject.GetComponents<Component>())
		{
			if (FindReceiver(c.GetType(), "Save") == null)
			{
				continue;
			}
			if (hash == null)
			{
				hash = WDZip.GetMD5HashByte(ToAscii(identity));
			}
			byte[] key = new byte[keySize];
			Buffer.BlockCopy(hash, 0, key, 0, 16);
			key[16] = (byte)index++;
			list.Add(new Receiver { component = c, key = key });
		}

		foreach (Transform child in t)
		{
			Collect(child, path, list, names);
		}
	}

	// WDZip hashes ASCII: other characters are written out so that such names stay apart.
	static string ToAscii(string s)
	{
		StringBuilder sb = new StringBuilder(s.Length);
		foreach (char ch in s)
		{
			if (ch < 128)
			{
				sb.Append(ch);
			}
			else
			{
				sb.Append("\\u").Append(((int)ch).ToString("x4"));
			}
		}
		return sb.ToString();
	}

	static MethodInfo FindReceiver(Type type, string name)
	{
		KeyValuePair<Type, string> id = new KeyValuePair<Type, string>(type, name);
		MethodInfo found;
		if (receivers.TryGetValue(id, out found))
		{
			return found;
		}
		for (Type t = type; t != null && found == null; t = t.BaseType)
		{
			MethodInfo m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly,
				null, new Type[] { typeof(LevelInfoArgs) }, null);
			if (m != null && m.ReturnType == typeof(void))
			{
				found = m;
			}
		}
		receivers[id] = found;
		return found;
	}

	static bool Call(Component component, string name, LevelInfoArgs args)
	{
		MethodInfo m = FindReceiver(component.GetType(), name);
		if (m == null)
		{
			return false;
		}
		try
		{
			m.Invoke(component, new object[] { args });
			return true;
		}
		catch (TargetInvocationException e)
		{
			Debug.LogException(e.InnerException);
			return false;
		}
	}

	// ---- the reserved entry ----

	static byte[] WriteReserved()
	{
		Dictionary<int, bool> pens = Global.playerInfo.magicPens;
		byte[] data = new byte[8 + 5 * pens.Count];
		Buffer.BlockCopy(BitConverter.GetBytes((int)Global.playerInfo.mapID), 0, data, 0, 4);
		Buffer.BlockCopy(BitConverter.GetBytes(pens.Count), 0, data, 4, 4);
		int offset = 8;
		foreach (KeyValuePair<int, bool> it in pens)
		{
			Buffer.BlockCopy(BitConverter.GetBytes(it.Key), 0, data, offset, 4);
			data[offset + 4] = (byte)(it.Value ? 1 : 0);
			offset += 5;
		}
		return data;
	}

	static void ReadReserved(byte[] data)
	{
		if (data.Length < 8)
		{
			return;
		}
		Global.playerInfo.mapID = (MapType)BitConverter.ToInt32(data, 0);
		int count = BitConverter.ToInt32(data, 4);
		if (count < 0 || data.Length != 8 + 5L * count)
		{
			return;
		}
		Global.playerInfo.magicPens.Clear();
		for (int i = 0; i < count; ++i)
		{
			Global.playerInfo.magicPens[BitConverter.ToInt32(data, 8 + 5 * i)] = data[12 + 5 * i] != 0;
		}
	}

	// ---- the file ----

	// Checks a whole file as SaveDataFormat6000.Save lays it out; null when anything is off.
	static SaveSlotInfo ReadInfo(byte[] data)
	{
		if (data.Length < headerSize
			|| BitConverter.ToInt32(data, 0) != data.Length
			|| BitConverter.ToInt32(data, 4) != SaveDataFormat6000.version)
		{
			return null;
		}
		int difficulty = BitConverter.ToInt32(data, 20);
		if (Enum.IsDefined(typeof(LevelofDifficulty), difficulty) == false)
		{
			return null;
		}
		SaveSlotInfo info = new SaveSlotInfo();
		info.playTime = BitConverter.ToSingle(data, 16);
		info.levelDifficulty = (LevelofDifficulty)difficulty;
		info.mapID = MapType.MainBuilding1;	// what SaveDataFormat6000.Load gives without the reserved entry

		// items (id, quantity), mails, documents and visited zones (id, bool)
		long offset = headerSize;
		foreach (int entrySize in new int[] { 8, 5, 5, 5 })
		{
			if (offset + 4 > data.Length)
			{
				return null;
			}
			int count = BitConverter.ToInt32(data, (int)offset);
			offset += 4 + (long)entrySize * count;
			if (count < 0 || offset > data.Length)
			{
				return null;
			}
		}

		// level entries: 17-byte key, int size, data
		if (offset + 4 > data.Length)
		{
			return null;
		}
		int levels = BitConverter.ToInt32(data, (int)offset);
		offset += 4;
		for (int i = 0; i < levels; ++i)
		{
			if (offset + keySize + 4 > data.Length)
			{
				return null;
			}
			int start = (int)offset;
			int size = BitConverter.ToInt32(data, start + keySize);
			offset += keySize + 4 + (long)size;
			if (size < 0 || offset > data.Length)
			{
				return null;
			}
			if (size >= 4 && IsReservedKey(data, start))
			{
				info.mapID = (MapType)BitConverter.ToInt32(data, start + keySize + 4);
			}
		}
		return offset == data.Length ? info : null;
	}

	static bool IsReservedKey(byte[] data, int start)
	{
		for (int i = 0; i < keySize; ++i)
		{
			if (data[start + i] != reservedKey[i])
			{
				return false;
			}
		}
		return true;
	}
}
