using UnityEngine;

/// <summary>
/// Data asset read by DocumentManager (Resources, JSON .asset).
/// </summary>
public class Documents : ScriptableObject
{
	public DocumentsData[] dataArray;
}

/// <summary>
/// One row of Documents.
/// </summary>
[System.Serializable]
public class DocumentsData
{
	public int ID;
	public int TYPE;
	public string TITLE;
	public string DESC;
}
