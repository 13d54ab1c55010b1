using UnityEngine;

/// <summary>
/// Data asset read by DialogCaptionManager (Resources, JSON .asset).
/// </summary>
public class Dialog_Caption : ScriptableObject
{
	public Dialog_CaptionData[] dataArray;
}

/// <summary>
/// One row of Dialog_Caption.
/// </summary>
[System.Serializable]
public class Dialog_CaptionData
{
	public int Caption_id;
	// Caption text per language, in Language order (0 KR .. 9 RU).
	public string KR;
	public string EN;
	public string FR;
	public string DE;
	public string JP;
	public string ES;
	public string IT;
	public string CS;
	public string CT;
	public string RU;
}
