using UnityEngine;

/// <summary>
/// Data asset read by ItemManager (Resources, JSON .asset).
/// </summary>
public class Items : ScriptableObject
{
	public ItemsData[] dataArray;
}

/// <summary>
/// One row of Items.
/// </summary>
[System.Serializable]
public class ItemsData
{
	public int ID;
	public int TYPE;
	public string MESH;	// prefab name under Prefabs/Items
	public string ICON;	// sprite name in the game UI item icons
	public string NAME;
	public string DESC;
}
