using UnityEngine;

/// <summary>
/// Data asset read by MailTimeManager (Resources, JSON .asset).
/// </summary>
public class MailTimes : ScriptableObject
{
	public MailTimesData[] dataArray;
}

/// <summary>
/// One row of MailTimes.
/// </summary>
[System.Serializable]
public class MailTimesData
{
	public string TIME;	// kept as text, in row order
}
