using UnityEngine;

/// <summary>
/// Data asset read by DialogSoundManager (Resources, JSON .asset).
/// </summary>
public class Dialog_Sound : ScriptableObject
{
	public Dialog_SoundData[] dataArray;
}

/// <summary>
/// One row of Dialog_Sound.
/// </summary>
[System.Serializable]
public class Dialog_SoundData
{
	public int Sound_id;
	public string Sound_filename;	// sound name played for the voice
}
