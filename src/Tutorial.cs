using UnityEngine;

/// <summary>
/// Data asset read by TutorialManager (Resources, JSON .asset).
/// </summary>
public class Tutorial : ScriptableObject
{
	public TutorialData[] dataArray;
}

/// <summary>
/// One row of Tutorial.
/// </summary>
[System.Serializable]
public class TutorialData
{
	public int ID;
	public string TITLE;
	public string IMAGE;	// texture name under UI/Tutorial
	public string DESC;
}
