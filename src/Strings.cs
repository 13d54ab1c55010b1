using UnityEngine;

/// <summary>
/// Data asset read by StringManager (Resources, JSON .asset).
/// </summary>
public class Strings : ScriptableObject
{
	public StringsData[] dataArray;
}

/// <summary>
/// One row of Strings.
/// </summary>
[System.Serializable]
public class StringsData
{
	public string ID;
	public string TEXT;
}
