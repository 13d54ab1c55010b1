/*
 * Main lobby controller that loads its panels as prefabs named after eUIList members under a fixed
 * resource path. It opens the continue or new-game panel from the stored prev_play_game flag,
 * fades the screen in, and later fades out into the school scene. That flag is shared state:
 * CoroutineFadeOut sets it, UpdateData recomputes it from save files, and Start and UpdateData
 * read it. While enabled the lobby turns multi-touch off; on disable it turns it back on and
 * silences sound.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class UILobby : MonoBehaviour
{
	public enum eUIList
	{
		UILobbyNew,
		UILobbyLevelSelect,
		UILobbyContinue,
		UILobbyLoad,
		UILobbySetting,
		UILobbyAccount,
		UILobbySNSConnect,
		UILobbyAccountAndMobileInfo,
		UILobbyAddContents,
		UILobbyCollection,
		UILobbyGhostCollection,
		UILobbyGhostDetail,
		UILobbyEndingCollection,
		UILobbyRankCollection,
		UILobbyFigureCollection,
		UILobbyCostume,
		UILobbyCostumeCode,
		UILobbyShop
	}

	private const string UI_PATH = "Prefabs/UI/Lobby/";

	public Text uiTextVersion;

	public Canvas canvas;

	public GameObject blackCloud;

	private ScreenFaderBehaviour mScreenFader;

	public Animator bgAnimator;

	public GameObject lightningAnimator;

	public Animator rainAnimator;

	/// <summary>
	/// Member names double as prefab names, so UILobbyShop gives Prefabs/UI/Lobby/UILobbyShop;
	/// renaming a member changes the path that is loaded.
	/// </summary>
	public static string GetUIPath(eUIList ui)
	{
		return UI_PATH + ui;
	}

	private void Awake()
	{
		Global.Create();
		// Uses a root object named ScreenFader; if it is absent the fade calls below are skipped,
		// but Fade itself does not check.
		GameObject screenFader = GameObject.Find("/ScreenFader");
		mScreenFader = screenFader != null ? screenFader.GetComponent<ScreenFaderBehaviour>() : null;
		uiTextVersion.text = string.Empty;
	}

	private void OnDestroy()
	{
		// Once the lobby is destroyed, this releases the sprite list data and unloads assets no
		// longer referenced.
		SpriteListData.Release();
		Resources.UnloadUnusedAssets();
		GC.Collect();
	}

	private void OnEnable()
	{
		Input.multiTouchEnabled = false;
	}

	private void OnDisable()
	{
		Input.multiTouchEnabled = true;
		// Global.sound is null-checked here, unlike in Start.
		if (Global.sound != null)
		{
			Global.sound.dontPlayAnySound = true;
			Global.sound.StopAll();
			Global.sound.StopMusic();
		}
	}

	private IEnumerator Start()
	{
		yield return null;
		Global.playerInfo.Reset();
		Global.sound.dontPlayAnySound = false;
		Global.sound.PlayMusic("Ambience_New_Rooftop", "Ambience_New_Rooftop");
		if (PlayerPrefsEX.GetBool("prev_play_game"))
		{
			Singleton<UIManager>.Instance.OnUI(GetUIPath(eUIList.UILobbyContinue), false, canvas.gameObject);
		}
		else
		{
			Singleton<UIManager>.Instance.OnUI(GetUIPath(eUIList.UILobbyNew), false, canvas.gameObject);
		}
		// A pending replay opens the collection panel on top of the base panel.
		if (Singleton<ReplayChecker>.Instance.CheckReplay())
		{
			Singleton<UIManager>.Instance.OnUI(GetUIPath(eUIList.UILobbyCollection), true, canvas.gameObject);
		}
		if (mScreenFader != null)
		{
			mScreenFader.fadeInPreDelay = 0f;
			mScreenFader.fadeOutPreDelay = 0f;
			mScreenFader.duration = 1f;
			mScreenFader.FadeIn();
		}
		// The black cloud hides 2.5 s after the fade starts, and the intro object is destroyed 1 s
		// later; freed assets are unloaded a frame after that.
		yield return new WaitForSeconds(2.5f);
		blackCloud.SetActive(false);
		yield return new WaitForSeconds(1f);
		UnityEngine.Object.Destroy(GameObject.Find("UIIntro"));
		yield return null;
		Resources.UnloadUnusedAssets();
	}

	private IEnumerator CoroutineFadeOut(string nextScene)
	{
		PlayerPrefsEX.SetBool("prev_play_game", true);
		// Input is blocked while fading and is re-enabled here only when there is no fader.
		Singleton<UIManager>.Instance.EventSystem.enabled = false;
		yield return null;
		if (mScreenFader == null)
		{
			Singleton<UIManager>.Instance.EventSystem.enabled = true;
			yield break;
		}
		mScreenFader.FadeOut(nextScene);
	}

	public void Fade()
	{
		mScreenFader.duration = 1f;
		StartCoroutine("CoroutineFadeOut", "Scene_School_night");
	}

	/// <summary>
	/// Clears the UI and sets prev_play_game if an autosave or any of gamedata0 to gamedata4
	/// exists, stopping at the first one found. It then opens the matching panel.
	/// </summary>
	private void UpdateData()
	{
		Singleton<UIManager>.Instance.ClearUI();
		PlayerPrefsEX.SetBool("prev_play_game", false);
		bool saveFound = CommonUtil.CheckSaveFileExists("autosave");
		if (saveFound)
		{
			PlayerPrefsEX.SetBool("prev_play_game", saveFound);
		}
		else
		{
			for (int i = 0; i < 5; i++)
			{
				saveFound = CommonUtil.CheckSaveFileExists("gamedata" + i);
				if (saveFound)
				{
					PlayerPrefsEX.SetBool("prev_play_game", saveFound);
					break;
				}
			}
		}
		if (PlayerPrefsEX.GetBool("prev_play_game"))
		{
			Singleton<UIManager>.Instance.OnUI(GetUIPath(eUIList.UILobbyContinue), false, canvas.gameObject);
		}
		else
		{
			Singleton<UIManager>.Instance.OnUI(GetUIPath(eUIList.UILobbyNew), false, canvas.gameObject);
		}
	}
}
