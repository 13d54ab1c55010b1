using UnityEngine;

/// <summary>
/// Data asset read by DefaultStringManager (Resources, JSON .asset).
/// </summary>
public class DefaultStrings : ScriptableObject
{
	public DefaultStringsData[] dataArray;
}

/// <summary>
/// One row of DefaultStrings.
/// </summary>
[System.Serializable]
public class DefaultStringsData
{
	public string ID;
	public string TEXT;
}
