using UnityEngine;

/// <summary>
/// Data asset read by SubtitleManager (Resources, JSON .asset).
/// </summary>
public class Subtitle : ScriptableObject
{
	public SubtitleData[] dataArray;
}

/// <summary>
/// One row of Subtitle.
/// </summary>
[System.Serializable]
public class SubtitleData
{
	public string ID;
	public string TEXT;
}
