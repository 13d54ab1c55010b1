using UnityEngine;

/// <summary>
/// Data asset read by MailManager (Resources, JSON .asset).
/// </summary>
public class Mails : ScriptableObject
{
	public MailsData[] dataArray;
}

/// <summary>
/// One row of Mails.
/// </summary>
[System.Serializable]
public class MailsData
{
	public int ID;
	public string DESC;
}
