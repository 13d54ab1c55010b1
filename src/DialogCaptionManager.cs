/*
 * Looks up caption text and voice clips by numeric id, and acts on the scene for dialog playback.
 * The caption table is loaded from Resources in Awake, which also runs in the editor because of
 * ExecuteInEditMode. update_caption_info picks the caption for the configured language and shows
 * or hides the caption panel. play_sound gets a clip name from DialogSoundManager and plays it
 * through one of three characters' facial animation or on the "cinema" channel. set_position and
 * set_rotation take their arguments as object arrays.
 */
using UnityEngine;

[ExecuteInEditMode]
public class DialogCaptionManager : Singleton<DialogCaptionManager>
{
	/// <summary>
	/// Stays null until Awake runs. The two lookup methods read it without a null check, so they
	/// need Awake to have run first.
	/// </summary>
	private Dialog_Caption _caption_data = null;
	public GameObject _caption_panel = null;
	public UnityEngine.UI.Text _caption_text = null;
	private FacialAnimationBehaviour _facial = null;

	void Awake()
	{
		_caption_data = Resources.Load("Datas/Dialog_Caption", typeof(Dialog_Caption)) as Dialog_Caption;
	}

	/// <summary>
	/// Stops voice playback only on characters whose component isActiveAndEnabled, and then stops
	/// the "cinema" channel.
	/// </summary>
	public void stop_sound()
	{
		if( GameManager.instance.soYoung.isActiveAndEnabled )
			GameManager.instance.soYoung.facialAnimation.StopVoiceSound();
		if( GameManager.instance.jiHyeon.isActiveAndEnabled )
			GameManager.instance.jiHyeon.facialAnimation.StopVoiceSound();
		if( GameManager.instance.sungA.isActiveAndEnabled )
			GameManager.instance.sungA.facialAnimation.StopVoiceSound();
		Global.sound.Stop("cinema", true);
	}

	/// <summary>
	/// The array must hold an int sound id, an int actor index and a bool, in that order, or a cast
	/// throws. Actors 1, 2 and 3 map to soYoung, jiHyeon and sungA. Any other index, for example 0,
	/// plays the clip on the "cinema" channel. An unknown sound id plays nothing.
	/// </summary>
	public void play_sound(object[] parameters)
	{
		int sound_id = (int)parameters[0];
		int actor_index = (int)parameters[1];
		bool is_satire = (bool)parameters[2];
		
		Dialog_SoundData sound_data = Singleton<DialogSoundManager>.Instance.get_dialog_sound_data_by_id(sound_id);
		if (sound_data != null)
		{
			if(actor_index == 1)
				GameManager.instance.soYoung.facialAnimation.PlayVoiceSound(sound_data.Sound_filename);
			else if(actor_index == 2)
				GameManager.instance.jiHyeon.facialAnimation.PlayVoiceSound(sound_data.Sound_filename);
			else if(actor_index == 3)
				GameManager.instance.sungA.facialAnimation.PlayVoiceSound(sound_data.Sound_filename);
			else
				Global.sound.Play(sound_data.Sound_filename, "cinema" );
		}
	}

	public void disable_caption()
	{
		_caption_panel.SetActive(false);
	}

	public void update_caption_info(int id)
	{
		// A missing table or an id of zero or below hides the panel without doing a lookup.
		if (_caption_data == null || id <= 0)
		{
			_caption_panel.SetActive(false);

			return;
		}

		string caption = get_caption_data_by_id_language(id, Global.config.language);

		// The lookup returns string.Empty when the id is unknown or the language has no case, so
		// the panel hides in both cases.
		if( caption == string.Empty )
		{
			_caption_panel.SetActive(false);
		}
		else
		{
			_caption_panel.SetActive(true);
			_caption_text.text = caption;
		}
	}
	
	public void set_position(object[] parameters)
	{
		// The array holds the target GameObject and then its world position as a Vector3. A null
		// target returns before the second entry is read.
		GameObject go = (GameObject)parameters[0];
		
		if (go == null)
			return;
		
		Vector3 _pos = (Vector3)parameters[1];
		go.transform.position = _pos;
	}
	
	public void set_rotation(object[] parameters)
	{
		// The array holds the target GameObject and then a world rotation as a Quaternion.
		GameObject go = (GameObject)parameters[0];
		
		if (go == null)
			return;
		
		Quaternion _rot = (Quaternion)parameters[1];
		go.transform.rotation = _rot;
	}

	public Dialog_CaptionData get_caption_data_by_id(int id)
	{
		// This is a linear scan. The first row with a matching id wins, and the method returns
		// null when no row matches.
		foreach (Dialog_CaptionData data in _caption_data.dataArray)
		{
			if (data.Caption_id == id)
				return data;
		}
		
		return null;
	}

	public string get_caption_data_by_id_language(int id, int language)
	{
		foreach (Dialog_CaptionData data in _caption_data.dataArray)
		{
			if (data.Caption_id == id)
			{
				// The language int is cast to the Language enum. If the value matches none of the
				// ten cases, the switch falls through and the scan goes on to later rows, so the
				// result ends as string.Empty.
				switch((Language)language)
				{
				case Language.Korean:
					return data.KR;
				case Language.English:
					return data.EN;
				case Language.French:
					return data.FR;
				case Language.German:
					return data.DE;
				case Language.Japanese:
					return data.JP;
				case Language.Spanish:
					return data.ES;
				case Language.Italian:
					return data.IT;
				case Language.ChineseSimplified:
					return data.CS;
				case Language.ChineseTraditional:
					return data.CT;
				case Language.Russian:
					return data.RU;
				}
			}
		}
		
		return string.Empty;
	}
}
