using System.Collections.Generic;

/// <summary>
/// The player's game state (Global.playerInfo). SaveDataFormat6000 writes most of it.
/// </summary>
public class PlayerInfo
{
	public float playTime;	// seconds played
	public MapType mapID;	// current map
	public SceneType currentScene;
	public LevelofDifficulty difficulty;	// 1..5, used as a table index minus one

	public float curHP;
	public float maxHP;
	public float breath;	// 0..100
	public bool breathless;
	public float[] friendlyPoint = new float[3];	// per companion, 0..200
	public float aggroSpawnPoint;	// 0..100; at 100 the guards search the player
	public int damagedCount;

	public List<Pair<int, int>> items = new List<Pair<int, int>>();	// (item id, quantity)
	public List<Pair<int, bool>> mails = new List<Pair<int, bool>>();	// (mail id, flag)
	public List<Pair<int, bool>> documents = new List<Pair<int, bool>>();	// (document id, flag)
	public Dictionary<ZoneType, bool> visitZones = new Dictionary<ZoneType, bool>();
	public Dictionary<int, bool> magicPens = new Dictionary<int, bool>();	// (path hash, used)
	public HashSet<GhostType> encounteredGhosts = new HashSet<GhostType>();	// for the lobby collection; not saved, kept by Reset

	public PlayerInfo()
	{
		Reset();
	}

	/// <summary>
	/// Sets new-game values.
	/// </summary>
	public void Reset()
	{
		playTime = 0f;
		mapID = MapType.None;
		currentScene = SceneType.None;
		difficulty = LevelofDifficulty.Normal;

		maxHP = 100f;
		curHP = maxHP;
		breath = 100f;
		breathless = false;
		for (int i = 0; i < friendlyPoint.Length; ++i)
		{
			friendlyPoint[i] = 0f;
		}
		aggroSpawnPoint = 0f;
		damagedCount = 0;

		items.Clear();
		mails.Clear();
		documents.Clear();
		visitZones.Clear();
		magicPens.Clear();
	}

	public bool HasItem(int id)
	{
		return GetItemQuantity(id) > 0;
	}

	public int GetItemQuantity(int id)
	{
		Pair<int, int> item = items.Find(it => it.First == id);
		return item != null ? item.Second : 0;
	}

	/// <summary>
	/// Adds to the item's entry, or appends a new entry at the end (the inventory selects the last).
	/// </summary>
	public void AddItem(int id, int qty)
	{
		Pair<int, int> item = items.Find(it => it.First == id);
		if (item != null)
		{
			item.Second += qty;
		}
		else
		{
			items.Add(new Pair<int, int>(id, qty));
		}
	}

	/// <summary>
	/// Takes qty away; the entry goes at zero or below. 99999 takes all.
	/// </summary>
	public void RemoveItem(int id, int qty)
	{
		Pair<int, int> item = items.Find(it => it.First == id);
		if (item == null)
		{
			return;
		}
		item.Second = qty == 99999 ? 0 : item.Second - qty;
		if (item.Second <= 0)
		{
			items.Remove(item);
		}
	}

	public void AddMail(int id)
	{
		if (mails.Exists(it => it.First == id) == false)
		{
			mails.Add(new Pair<int, bool>(id, false));
		}
	}

	public void AddDocument(int id)
	{
		if (HasDocument(id) == false)
		{
			documents.Add(new Pair<int, bool>(id, false));
		}
	}

	public bool HasDocument(int id)
	{
		return documents.Exists(it => it.First == id);
	}

	public void EncounterGhost(GhostType ghost)
	{
		if (ghost != GhostType.None)
		{
			encounteredGhosts.Add(ghost);
		}
	}
}
