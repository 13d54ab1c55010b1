/*
 * Loads the dialog sound table from Resources and looks up rows by array index or by Sound_id.
 */
using UnityEngine;

public class DialogSoundManager : Singleton<DialogSoundManager>
{
	private Dialog_Sound _sound_data = null;

	void Awake()
	{
		_sound_data = Resources.Load("Datas/Dialog_Sound", typeof(Dialog_Sound)) as Dialog_Sound;
	}
	
	/// <summary>
	/// Calls Awake directly so the table can be loaded on demand if it is still missing.
	/// </summary>
	public void check_sound_data()
	{
		if (_sound_data == null)
			Awake();
	}

	/// <summary>
	/// Returns -1 for an empty table.
	/// </summary>
	public int get_max_index()
	{
		return ( _sound_data.dataArray.Length - 1 );
	}

	public int get_sound_data_count()
	{
		return _sound_data.dataArray.Length;
	}

	public Dialog_SoundData get_dialog_sound_data_by_index(int index)
	{
		// An index at or past the end returns null instead of throwing.
		if (index >= _sound_data.dataArray.Length)
			return null;
		
		return _sound_data.dataArray[index];
	}

	public Dialog_SoundData get_dialog_sound_data_by_id(int id)
	{
		// Returns the first row with a matching Sound_id, or null if none matches.
		foreach (Dialog_SoundData data in _sound_data.dataArray)
		{
			if (data.Sound_id == id)
				return data;
		}
		
		return null;
	}
}
