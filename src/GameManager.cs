/*
 * Runs one in-game scene as a singleton: Awake publishes the instance, and OnLoadingCompleted
 * starts a coroutine that fires the SceneLoaded trigger, loads save slot Int32.MaxValue, fires
 * LevelLoaded, starts the looping ambience, rain, heartbeat and frame-rate coroutines, then fades
 * in. Each frame, Update picks the active camera, advances play time and moves the sound listener.
 * Event triggers call the TRG_ and cinema methods to save, change scenes, grant items and drive
 * cutscenes. PlayCinemaTake stores the trigger message so that later QTE, selection and finish
 * calls can write its result. The static isLoadingComplete flag and isCinemaState gate the looping
 * coroutines and the actors' cinema callbacks.
 */
using System;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameManager : SceneManager
{
	/// <summary>
	/// Cutscene names for which CheckSkipButtonEnable hides the skip button. Matching is by exact
	/// string equality, so any name not listed here and without "_S" gets the button.
	/// </summary>
	private readonly string[] disable_skip_scenes =
	{
		"CN_0970_01", "CN_0971_01", "CN_0971_02", "CN_0972_01",
		"CN_0950_01", "CN_0951_01", "CN_0951_02", "CN_0952_01",
		"CN_0930_01", "CN_0931_01", "CN_0932_01",
		"CN_0920_01", "CN_0921_01", "CN_0922_01",
		"CN_0290", "CN_0300", "CN_0310",
		"CN_0580_01", "CN_0590_01", "CN_0600_01",
		"CN_0830_01"
	};

	public bool isSaveEnable = true;
	/// <summary>
	/// Static, so it is shared rather than per instance. CoroutineStartGame sets it true and
	/// OnDestroy resets it. While it is false, play time does not advance and the ambience and
	/// heartbeat loops idle.
	/// </summary>
	public static bool isLoadingComplete = false;
	/// <summary>
	/// Start overwrites these with the scene's RenderSettings fog values, so the initializers only
	/// hold until then.
	/// </summary>
	private float defaultFogStartDistance = 10f;
	private float defaultFogEndDistance = 50f;
	private Color defaultFogColor = Color.black;
	/// <summary>
	/// Stays -1 (all layers) until SetVRMode(true) saves the cameras' real masks here, to be
	/// restored when VR mode is turned off.
	/// </summary>
	private int cached_main_culling_mask = -1;
	private int cached_point_culling_mask = -1;
	/// <summary>
	/// Indexed by the current floor minus one, so it covers floors 1 and 2 only.
	/// </summary>
	private readonly string[] ambientSoundsBD1 = { "Ambience_Main1_Floor1", "Ambience_Main1_Floor2" };
	/// <summary>
	/// Index 0 serves floors 1–2, index 1 serves higher floors, and index 2 is the passageway track
	/// chosen by position.
	/// </summary>
	private readonly string[] ambientSoundsBD2 = { "Ambience_Main2_Floor12", "Ambience_Main2_Floor34", "Ambience_Main2_Passageway" };
	private readonly string[] ambientSoundsNew = { "Ambience_Main1_Floor2", "Ambience_New_Center" };
	private readonly string[] ambientSoundsHall = { "Ambience_Main2_Floor12", "Ambience_Main1_Floor1" };
	private readonly string[] ambientSoundsMaze = { "Ambience_Maze_Maze" };

	/// <summary>
	/// Assigned in Awake and cleared in OnDestroy, so it is null between scenes.
	/// </summary>
	public static GameManager instance = null;
    public PlayerBehaviour player;
    public NonPlayerBehaviour heeMin;
    public NonPlayerBehaviour sungA;
    public NonPlayerBehaviour jiHyeon;
    public NonPlayerBehaviour soYoung;
    public SecurityGuardBehaviour bonGu;
    public SecurityGuardBehaviour dalSu;
    public GhostWomanHeadBehaviour womanHead;
	/// <summary>
	/// Recomputed every Update; it is null when none of the main, point or cinema cameras is
	/// enabled.
	/// </summary>
	public static Camera currentCamera;
	public MainCameraBehaviour mainCamera;
	public PointCameraBehaviour pointCamera;
	public Camera cinemaCamera;
	public Camera cinemaCamera1;
	public Camera cinemaCamera2;
	public static Camera sceneCamera;
	public GameInterface UI;
	public ItemRendererBehaviour itemRenderer;
	public bool isVRMode = false;
	public bool isCinemaState = false;
	public bool isCinemaPlaying = false;
	/// <summary>
	/// Frames per second, rewritten once a second by CoroutineUpdateFramerate from frameCount.
	/// </summary>
	public int frameRate = 0;
	private int frameCount = 0;
	public GameObject cinemaAssets;
	public GameObject cinemaSkip;
	private CC_Levels cinema1_Levels; 
	private CC_Levels cinema2_Levels; 
	public GameObject purchaseUI;

	/// <summary>
	/// Message of the cutscene started by PlayCinemaTake. JudgeQTE, ConfirmSelectionStatement and
	/// FinishCinemaTake write their outcome into its result and do nothing while it is null.
	/// </summary>
	EventTriggerMessage _current_cutscene_message;

	/// <summary>
	/// Parameters stored by SetCameraFov for control_fov. A second call before the first coroutine
	/// ends overwrites them for both coroutines.
	/// </summary>
	float _duration;
	int _fov;
	int _start_fov;
	float _wait;
	float _original_duration;

	void Awake()
	{
		// The last Awake wins: the static instance points here until OnDestroy. The seed is
		// unscaled time in milliseconds, e.g. 2.5 s gives 2500.
		instance = this;
		UnityEngine.Random.seed = (int)(Time.unscaledTime * 1000f);

		// The colour-levels effects on both cinema cameras start off; CinemaCameraEnable turns
		// them on only during cutscenes.
		if (cinemaCamera1 != null)
		{
			cinema1_Levels = cinemaCamera1.GetComponent<CC_Levels>();
			if (cinema1_Levels != null) cinema1_Levels.enabled = false;
		}
		if (cinemaCamera2 != null)
		{
			cinema2_Levels = cinemaCamera2.GetComponent<CC_Levels>();
			if (cinema2_Levels != null) cinema2_Levels.enabled = false;
		}
	}

	void OnEnable()
	{
		// Gate for every sound play; returning false suppresses it. Non-3D sounds always play. A
		// 3D sound plays when the player's zone is open space; otherwise it plays only if the
		// sound and the player are on the same floor.
		Global.sound.playCallback = delegate(String sndName, String aliasName, Sound.SoundSource sound)
		{
			if (null != sound && sound.is3D)
			{
				if (null != player.zoneTrigger && player.zoneTrigger.isOpenSpace)
				{
					return true;
				}
				if (GameHelper.GetCurrentFloor(sound.gameObject.transform.position) != player.GetCurrentFloor())
				{
					return false;
				}
			}
			return true;
		};
	}

	void OnDisable()
	{
		// Global.sound is checked for null before use. This clears the floor filter and mutes and
		// stops all sound and music while the manager is disabled.
		if (Global.sound != null)
		{
			Global.sound.playCallback = null;
			Global.sound.dontPlayAnySound = true;
			Global.sound.StopAll(true);
			Global.sound.StopMusic(true);
		}
	}

	// Use this for initialization
	void Start()
	{
		// Undoes the dontPlayAnySound set by OnDisable, ReloadAutoSave or CoroutineLoadLevel
		// before play begins.
		Global.sound.dontPlayAnySound = false;

		defaultFogStartDistance = RenderSettings.fogStartDistance;
		defaultFogEndDistance = RenderSettings.fogEndDistance;
		defaultFogColor = RenderSettings.fogColor;

		// Applies the inspector value; if isVRMode is already true, this takes the enable branch
		// and caches the culling masks.
		SetVRMode(isVRMode);
    }

	private void StopAudio()
	{
		// Same mute as OnDisable, but false is passed to StopAll and StopMusic.
		Global.sound.dontPlayAnySound = true;
		Global.sound.StopAll(false);
		Global.sound.StopMusic(false);
	}

	void OnDestroy()
	{
		// Resets shared statics so the next scene's manager starts with loading incomplete and no
		// rain effects registered from this one.
		instance = null;
		isLoadingComplete = false;
		RainEffectBehaviour.effects.Clear();
		Resources.UnloadUnusedAssets();
		System.GC.Collect();
	}

	// Update is called once per frame
	void Update()
	{
		// Counted here and cleared by CoroutineUpdateFramerate.
		frameCount++;

		// Priority is main, then point, then cinema camera; the first enabled one becomes
		// currentCamera.
		if (mainCamera != null && mainCamera.camera.enabled)
			currentCamera = mainCamera.camera;
		else if (pointCamera != null && pointCamera.camera.enabled)
			currentCamera = pointCamera.camera;
		else if (cinemaCamera != null && cinemaCamera.enabled)
			currentCamera = cinemaCamera;
		else
			currentCamera = null;

		// 플레이 시간 계산
		if (isLoadingComplete) Global.playerInfo.playTime += Time.unscaledDeltaTime;

		// 사운드 리스너 위치 변경
		if (currentCamera != null)
		{
			Global.sound.SetListener(currentCamera.gameObject.transform.position, currentCamera.gameObject.transform.rotation);
		}
		else
		{
			// With no active camera, the sound listener follows the player's transform instead.
			Global.sound.SetListener(player.transform.position, player.transform.rotation);
		}

		// 사운드 옵션
		if (Global.sound.audioMixer[(int)Global.SoundChannel.Bypass] != null)
			Global.sound.audioMixer[(int)Global.SoundChannel.Bypass].audioMixer.SetFloat("BypassVolume", Global.config.enableSound ? 0f : -100f);
		// Bypass and SFX are switched between 0 dB and -100 dB by enableSound, acting as on/off.
		if (Global.sound.audioMixer[(int)Global.SoundChannel.SFX] != null)
			Global.sound.audioMixer[(int)Global.SoundChannel.SFX].audioMixer.SetFloat("SfxVolume", Global.config.enableSound ? 0f : -100f);
		// Music maps musicVolume linearly to dB: 0 gives -40, 0.5 gives -17.5 and 1 gives 5.
		// Disabled music drops to -100.
		if (Global.sound.audioMixer[(int)Global.SoundChannel.BGM] != null)
			Global.sound.audioMixer[(int)Global.SoundChannel.BGM].audioMixer.SetFloat("MusicVolume", Global.config.enableMusic ? (Global.config.musicVolume * 45f - 40f) : -100f);
    }

	#region - Scene Loader
	public override void OnLoadingCompleted()
	{
		// Setup runs as a coroutine because it has to wait for event triggers to finish between
		// stages.
		StartCoroutine("CoroutineStartGame");
	}

	private IEnumerator CoroutineStartGame()
	{
		yield return null;
		// 레벨 로딩시 발생이 이벤트들 미리 실행
		GameObject levelTrigger = GameObject.Find("/LevelTriggers/SceneLoaded");
		// SceneLoaded fires before the save is applied, and setup blocks until that trigger is no
		// longer busy.
		if (levelTrigger != null)
		{
			EventTrigger trigger = levelTrigger.GetComponent<EventTrigger>();
			if (trigger != null)
			{
				trigger.Trigger();
				while (trigger.isBusy)
				{
					yield return null;
				}
			}
		}

		// 게임 정보 로딩
		yield return null;
		// Loads slot Int32.MaxValue, the same slot that MoveToScene and the auto-save triggers
		// write.
		SaveAndLoadManager.Load(Int32.MaxValue);

		// 레벨 로딩이 끝났다고 트리거 실행
		yield return null;
		levelTrigger = GameObject.Find("/LevelTriggers/LevelLoaded");
		if (levelTrigger != null)
		{
			EventTrigger trigger = levelTrigger.GetComponent<EventTrigger>();
			if (trigger != null)
			{
				// Raised before LevelLoaded fires, so CinemaCameraEnable calls made by that
				// trigger already notify the actors through OnCinemaEvent.
				isLoadingComplete = true;
				trigger.Trigger();
				while (trigger.isBusy)
				{
					yield return null;
				}
			}
		}

		// 최고 난이도: 남은 매직펜 수에 맞춰 아이템 수량 조정
		if (Global.playerInfo.difficulty == LevelofDifficulty.VeryHard)
		{
			// Counts magicPens entries whose value is false, then makes the held pen quantity
			// equal that count. Example: with 3 such entries, holding 5 removes 2 and holding none
			// adds 3; with 0 entries, every pen is removed via the 99999 count.
			int magicPens = 0;
			foreach (KeyValuePair<int, bool> keyval in Global.playerInfo.magicPens)
			{
				if (!keyval.Value) magicPens++;
			}
			if (magicPens == 0)
			{
				if (Global.playerInfo.HasItem(Constants.itemMagicPen))
					Global.playerInfo.RemoveItem(Constants.itemMagicPen, 99999);
			}
			else if (Global.playerInfo.HasItem(Constants.itemMagicPen))
			{
				int qty = Global.playerInfo.GetItemQuantity(Constants.itemMagicPen);
				if (qty < magicPens)
				{
					Global.playerInfo.AddItem(Constants.itemMagicPen, magicPens - qty);
				}
				else if (qty > magicPens)
				{
					Global.playerInfo.RemoveItem(Constants.itemMagicPen, qty - magicPens);
				}
			}
			else // !Global.playerInfo.HasItem(Constants.itemMagicPen)
			{
				Global.playerInfo.AddItem(Constants.itemMagicPen, magicPens);
			}
		}

		// 불필요한 Resource들 메모리 해제
		Resources.UnloadUnusedAssets();
		System.GC.Collect();

		// 루프되는 코루틴들 시작
		yield return null;
		// These loops run until the object is destroyed. Ambience and heartbeat idle while loading
		// is incomplete or a cutscene is active.
		StartCoroutine("CoroutineUpdateAmbientSounds");
		StartCoroutine("CoroutineUpdateRainSound");
		StartCoroutine("CoroutineHeartbeatSound");
		StartCoroutine("CoroutineUpdateFramerate");

		// 페이드 인
		ScreenFaderBehaviour screenFader = GameObject.Find("/ScreenFader").GetComponent<ScreenFaderBehaviour>();
		if (screenFader != null)
		{
			screenFader.fadeInPreDelay = 0.5f;
			screenFader.fadeOutPreDelay = 0f;
			screenFader.duration = 1f;
			screenFader.FadeIn();
		}

		// Set again here so it is true even when no LevelLoaded trigger exists.
		isLoadingComplete = true;
	}

	private IEnumerator CoroutineEndGame(String nextScene)
	{
		yield return null;
		// Hands the next scene name to the fader's FadeOut after a one-second fade with no
		// pre-delays.
		ScreenFaderBehaviour screenFader = GameObject.Find("/ScreenFader").GetComponent<ScreenFaderBehaviour>();
		if (screenFader != null)
		{
			screenFader.fadeInPreDelay = 0f;
			screenFader.fadeOutPreDelay = 0f;
			screenFader.duration = 1f;
			screenFader.FadeOut(nextScene);
		}
	}
	#endregion

	#region - Coroutine Controllers
	private IEnumerator CoroutineUpdateAmbientSounds()
	{
		yield return null;
		// Ambience plays on the music channel under this alias. The loop acts only when no music
		// plays or the current music is its own alias, so other music is never replaced.
		String aliasName = "ambience";
		String soundName = string.Empty;
		while (true)
		{
			if (!isLoadingComplete || isCinemaState)
			{
				yield return null;
				continue;
			}

			if (!Global.sound.isPlayingMusic || Global.sound.playingMusicAlias == aliasName)
			{
				soundName = string.Empty;
				// soundName stays empty for unlisted maps, or in open space on MainBuilding1. That
				// stops the ambience.
				switch (Global.playerInfo.mapID)
				{
					case MapType.MainBuilding1:
						if (player.zoneTrigger == null || !player.zoneTrigger.isOpenSpace)
						{
							// Floor 1 selects index 0 and floor 2 index 1; the array has only
							// those two entries.
							soundName = ambientSoundsBD1[player.GetCurrentFloor() - 1];
						}
						break;
					case MapType.MainBuilding2:
						// Any z above -51 uses the passageway track regardless of floor. Below
						// that, the floors pick a track unless the player is in open space.
						if (player.transform.position.z > -51f)
						{
							soundName = ambientSoundsBD2[2];
						}
						else if (player.zoneTrigger == null || !player.zoneTrigger.isOpenSpace)
						{
							soundName = (player.GetCurrentFloor() <= 2) ? ambientSoundsBD2[0] : ambientSoundsBD2[1];
						}
						break;
					case MapType.NewBuilding:
						// An x greater than -71.9 picks the first track; otherwise the center
						// track plays.
						soundName = (player.transform.position.x > -71.9f) ? ambientSoundsNew[0] /* 신관 #2 */ : ambientSoundsNew[1] /* 신관 센터 */;
						break;
					case MapType.Hall:
						if (player.zoneTrigger != null && player.zoneTrigger.zone == ZoneType.Court)
						{
							soundName = ambientSoundsHall[0];
						}
						else
						{
							soundName = ambientSoundsHall[1];
						}
						break;
					case MapType.Maze:
						soundName = ambientSoundsMaze[0];
						break;
				}

				if (!String.IsNullOrEmpty(soundName))
				{
					// Restarts only when the track changes, so polling every 0.25 s does not
					// restart a track that is already playing.
					if (!Global.sound.isPlayingMusic || Global.sound.playingMusicName != soundName)
					{
						Global.sound.PlayMusic(soundName, aliasName);
					}
				}
				else if (Global.sound.isPlayingMusic)
				{
					Global.sound.StopMusic(false);
				}
			}
			yield return new WaitForSeconds(0.25f);
		}
	}

	private IEnumerator CoroutineUpdateRainSound()
	{
		yield return null;
		// If no rain effects exist at this point, the loop never starts, even if effects are
		// registered later.
		if (RainEffectBehaviour.effects.Count == 0)
		{
			yield break;
		}
		int index = 0;

		while (true)
		{
			// A destroyed effect leaves the list, so the index may be past its end for one frame.
			if (currentCamera != null && index < RainEffectBehaviour.effects.Count)
			{
				// One effect is updated per frame in turn, so with 4 effects each gets an update
				// every fourth frame.
				RainEffectBehaviour.effects[index++].OnUpdate(currentCamera.transform, player.zoneTrigger != null && player.zoneTrigger.isOpenSpace);
			}
			if (index >= RainEffectBehaviour.effects.Count)
			{
				index = 0;
			}
			yield return null;
		}
	}

	private IEnumerator CoroutineHeartbeatSound()
	{
		yield return null;
		float heartbeat = 0f;
		while (true)
		{
			if (!isLoadingComplete || isCinemaState)
			{
				yield return null;
				continue;
			}

			// Breathless with breath under 10 plays the fast beat every 0.3 s plus a frame.
			// Otherwise, below 45 the gap grows with breath: 0 gives 0.4 s, 22.5 gives 0.95 s,
			// near 45 about 1.5 s. At 45 or above nothing plays.
			if (Global.playerInfo.breathless && Global.playerInfo.breath < 10f)
			{
				Global.sound.Play("SFX_System_Heartbeat_02", string.Empty);
				yield return new WaitForSeconds(0.3f);
			}
			else if (Global.playerInfo.breath < 45f)
			{
				Global.sound.Play("SFX_System_Heartbeat_01", string.Empty);
				heartbeat = 0.4f + 1.1f * Mathf.Min(Global.playerInfo.breath / 45f, 1.0f);
				yield return new WaitForSeconds(heartbeat);
			}
			yield return null;
		}
	}

	private IEnumerator CoroutineUpdateFramerate()
	{
		yield return null;
		float lastTime = Time.unscaledTime;
		frameCount = 0;
		yield return new WaitForSeconds(1.0f);
		while (true)
		{
			// Frames counted by Update divided by elapsed unscaled seconds, e.g. 61 frames over
			// 1.017 s gives 59 after truncation.
			frameRate = (int)(frameCount / (Time.unscaledTime - lastTime));
			frameCount = 0;
			lastTime = Time.unscaledTime;
			yield return new WaitForSeconds(1.0f);
		}
	}
	#endregion

	#region - Game Triggers
	public void ReloadAutoSave()
	{
		// Mutes first, so after the VeryHard early return the game stays silent.
		if (Global.sound != null)
		{
			Global.sound.dontPlayAnySound = true;
			Global.sound.StopAll(true);
			Global.sound.StopMusic(true);
		}

		if (Global.playerInfo.difficulty == LevelofDifficulty.VeryHard)
		{
			// On VeryHard, reloading needs a magic pen in inventory; without one nothing loads.
			if (!Global.playerInfo.HasItem(Constants.itemMagicPen))
			{
				return;
			}
		}

		// With a save in the Int32.MaxValue slot, its map is restored and SceneGame reloads;
		// without one, the lobby loads.
		SaveSlotInfo save_data = SaveAndLoadManager.GetSaveDataInfo(Int32.MaxValue);
		if (save_data != null)
		{
			SaveAndLoadManager.ContinuedAutoSave();
			Global.playerInfo.mapID = save_data.mapID;
			UnityEngine.SceneManagement.SceneManager.LoadScene("SceneGame");
		}
		else
		{
			UnityEngine.SceneManagement.SceneManager.LoadScene("SceneMainLobby");
		}
	}

	public void MoveToScene(MapType map)
	{
		// Moving to the current map is ignored. Otherwise the new mapID is saved before the fade,
		// so the reloaded scene's CoroutineStartGame loads it.
		if (map == Global.playerInfo.mapID)
			return;
		Global.playerInfo.mapID = map;
		SaveAndLoadManager.Save(Int32.MaxValue);	// 강제 저장
		StartCoroutine("CoroutineEndGame", "SceneGame");
	}

	public void SetVRMode(bool enable)
	{
		// Enabling caches both culling masks and renders every layer without clearing. Disabling
		// restores them only when VR mode was on.
		if (enable)
		{
			cached_main_culling_mask = mainCamera.camera.cullingMask;
			cached_point_culling_mask = pointCamera.camera.cullingMask;
			mainCamera.camera.cullingMask = -1;
			pointCamera.camera.cullingMask = -1;
			mainCamera.camera.clearFlags = CameraClearFlags.Nothing;
			pointCamera.camera.clearFlags = CameraClearFlags.Nothing;
		}
		else if (isVRMode)
		{
			mainCamera.camera.cullingMask = cached_main_culling_mask;
			pointCamera.camera.cullingMask = cached_point_culling_mask;
			mainCamera.camera.clearFlags = CameraClearFlags.SolidColor;
			pointCamera.camera.clearFlags = CameraClearFlags.SolidColor;
		}
		// Recorded last, so the disable branch above can tell whether masks were cached.
		isVRMode = enable;
	}

	public void AddItem(int itemID, int quantity, bool openInventory)
	{
		// Skips the pickup sound while one is still playing, so quick pickups do not stack it.
		if (!Global.sound.IsPlaying("item_get")) Global.sound.Play("item_get", "item_get");
		bool hadItem = Global.playerInfo.HasItem(itemID);
		Global.playerInfo.AddItem(itemID, quantity);
		// Opens the inventory on the new entry only for an item not held before. Otherwise, if the
		// inventory is closed, the obtained-item text is shown in the monologue bar.
		if (!hadItem && openInventory)
		{
			UI.inventory.SelectLastBackpackItem();
			UI.inventory.gameObject.SetActive(true);
		}
		else
		{
			if (!UI.inventory.gameObject.activeInHierarchy)
			{
				ItemInfo item = Global.itemManager.GetItemInfo(itemID);
				if (item != null)
				{
					String message = System.String.Format(Global.strings.GetString("ITEM_OBTAINED"), item.name);
					UI.monologueMessageBar.SetText(message);
				}
			}
		}
		UI.OnUpdateInventory(!openInventory);
	}

	public void RemoveItem(int itemID, int quantity)
	{
		Global.playerInfo.RemoveItem(itemID, quantity);
		UI.OnUpdateInventory(false);
	}

	public void AddMail(int mailID)
	{
		// On VeryHard and above, every mail except ID 10000 is dropped without sound or UI.
		if (Global.playerInfo.difficulty >= LevelofDifficulty.VeryHard && mailID != 10000)
		{
			return;
		}

		Global.sound.Play("SFX_System_Get_Massage", string.Empty);
		Global.playerInfo.AddMail(mailID);
		UI.inventory.SelectLastMailItem();
		UI.OnReceivedMail();
		UI.OnUpdateInventory(true);
	}

	public void AddDocument(int docID, bool openInventory)
	{
		Global.sound.Play("item_get", string.Empty);
		Global.playerInfo.AddDocument(docID);
		if (openInventory)
		{
			UI.inventory.SelectLastDocumentItem();
			UI.inventory.gameObject.SetActive(true);
		}
		UI.OnUpdateInventory(!openInventory);
	}

	public void UpdateBreath(float delta)
	{
		// Breath stays within 0..100. breathless turns on when breath reaches zero and turns off
		// only above 10, so breath between 1 and 10 keeps the current state.
		Global.playerInfo.breath = Mathf.Clamp(Global.playerInfo.breath + delta, 0f, 100f);
		if (!Global.playerInfo.breathless)
		{
			if (Global.playerInfo.breath < Mathf.Epsilon)
			{
				Global.playerInfo.breathless = true;
				Global.sound.Play("breath", string.Empty);
			}
		}
		else
		{
			if (Global.playerInfo.breath > 10f)
			{
				Global.playerInfo.breathless = false;
			}
		}

		// Faintness rises as breath falls below 50: breath 25 gives 0.5, 0 gives 1, and 50 or more
		// gives 0.
		float fade = 1f - Mathf.Min(Global.playerInfo.breath / 50f, 1f);
		mainCamera.SetFaintnessEffect(fade);
	}

	public void UpdateAggroSpawnPoint(float delta)
	{
		// When the clamped meter reaches 100, both guards get the player's current position and
		// the meter resets to 0. For example, 95 + 10 clamps to 100 and fires.
		Global.playerInfo.aggroSpawnPoint = Mathf.Clamp(Global.playerInfo.aggroSpawnPoint + delta, 0f, 100f);
		if (Global.playerInfo.aggroSpawnPoint >= 100f)
		{
			bonGu.SetSearchingPoint(player.transform.position);
			dalSu.SetSearchingPoint(player.transform.position);
			Global.playerInfo.aggroSpawnPoint = 0f;
		}
	}

	public void TRG_MoveToScene(EventTriggerMessage message)
	{
		// intParam is cast straight to MapType.
		MoveToScene((MapType)message.intParam);
	}

	public void TRG_AutoSave(EventTriggerMessage message)
	{
		if (message.boolParam)
		{
			// A true boolParam defers the save until the calling trigger is no longer busy.
			StartCoroutine("CoroutineAutoSave", message);
		}
		else
		{
			SaveAndLoadManager.Save(Int32.MaxValue);	// 강제 저장
			UI.OnAutoSave();
		}
	}

	private IEnumerator CoroutineAutoSave(EventTriggerMessage message)
	{
		yield return null;
		// Waits for the trigger that started it to finish, then one more frame, before saving.
		while (message.trigger.isBusy)
		{
			yield return null;
		}
		yield return null;
		SaveAndLoadManager.Save(Int32.MaxValue);	// 강제 저장
		UI.OnAutoSave();
	}

	public void TRG_DeleteAutoSave(EventTriggerMessage message)
	{
		SaveAndLoadManager.DeleteAutoSave();
	}

	public void TRG_SaveEnabled(EventTriggerMessage message)
	{
		isSaveEnable = message.boolParam;
	}

	public void TRG_EncounterGhost(EventTriggerMessage message)
	{
		GhostType ghost = GameHelper.GetGhostIndex(message.strParam);
		Global.playerInfo.EncounterGhost(ghost);
	}

	public void TRG_Vibration()
	{
	}

	public void TRG_ShowSavePanel()
	{
		if (UI.savePanel != null)
			UI.savePanel.gameObject.SetActive(true);
	}

	public void OnExitToLobby()
	{
		StartCoroutine("CoroutineEndGame", "SceneMainLobby");
	}

	/// <summary>
	/// 크로스페이드 신에서 정해진 위치로 캐릭터 이동
	/// </summary>
	/// <param name="index">1.Hee Min 2.So Young 3.Ji Hyeon 4.Sung a</param>
	/// <param name="position"></param>
	public void SetActivationActors(int index, Vector3 position)
	{
		// Only indices 1 to 4 activate and place an actor; 5 to 7 and any other value do nothing.
		switch (index)
		{
			case 1: // 희민
				heeMin.gameObject.SetActive(true);
				heeMin.transform.position = position;
				break;
			case 2: // 소영
				soYoung.gameObject.SetActive(true);
				soYoung.transform.position = position;
				break;
			case 3:	// 지현
				jiHyeon.gameObject.SetActive(true);
				jiHyeon.transform.position = position;
				break;
			case 4: // 성아
				sungA.gameObject.SetActive(true);
				sungA.transform.position = position;
				break;
			case 5: // 본구
				break;
			case 6:	// 달수
				break;
			case 7:	// 여귀
				break;
		}
	}

	public void turn_off_camera()
	{
		// Fades out with duration 0, whereas fade_out_camera takes the duration from the caller.
		ScreenFaderBehaviour screenFader = GameObject.Find("/ScreenFader").GetComponent<ScreenFaderBehaviour>();
		if (screenFader != null)
		{
			screenFader.fadeInPreDelay = 0f;
			screenFader.fadeOutPreDelay = 0f;
			screenFader.duration = 0f;
			screenFader.FadeOut();
		}
	}

	public void fade_out_camera(float time)
	{
		ScreenFaderBehaviour screenFader = GameObject.Find("/ScreenFader").GetComponent<ScreenFaderBehaviour>();
		if (screenFader != null)
		{
			screenFader.fadeInPreDelay = 0f;
			screenFader.fadeOutPreDelay = 0f;
			screenFader.duration = time;
			screenFader.FadeOut();
		}
	}

	public void turn_on_camera(float time = 0f)
	{
		ScreenFaderBehaviour screenFader = GameObject.Find("/ScreenFader").GetComponent<ScreenFaderBehaviour>();
		if (screenFader != null)
		{
			screenFader.fadeInPreDelay = 0f;
			screenFader.fadeOutPreDelay = 0f;
			screenFader.duration = time;
			screenFader.FadeIn();
		}
	}

	public void blackscreen_on()
	{
		// Looks the object up under /2D on every call and does nothing if it is not found.
		GameObject blackscreen = GameHelper.HardFindGameObject("/2D", "blackscreen", true);
		if(blackscreen)
		{
			blackscreen.SetActive(true);
		}
	}

	public void blackscreen_off()
	{
		GameObject blackscreen = GameHelper.HardFindGameObject("/2D", "blackscreen", true);
		if(blackscreen)
		{
			blackscreen.SetActive(false);
		}
	}

	public void white_out(float time)
	{
		// Enables the lookup filter; the coroutine ramps its amount from 0 to 1 over the duration
		// in scaled time, holds for a second, then disables it.
		cinemaCamera1.GetComponent<CC_LookupFilter>().enabled = true;
		StartCoroutine(white_out_animation(time));
	}

	private IEnumerator white_out_animation(float duration)
	{
		float t = Time.time;
		while (Time.time - t <= duration)
		{
			cinemaCamera1.GetComponent<CC_LookupFilter>().amount = Mathf.Lerp(0f, 1, (Time.time - t) / duration);
			yield return null;
		}
		yield return new WaitForSeconds(1f);
		cinemaCamera1.GetComponent<CC_LookupFilter>().enabled = false;
	}

	public void strat_cctv_mode()
	{
		// Night vision on and flare layers off for both cinema cameras; end_cctv_mode reverses
		// both.
		cinemaCamera1.GetComponent<CameraFilterPack_Oculus_NightVision3>().enabled = true;
		cinemaCamera2.GetComponent<CameraFilterPack_Oculus_NightVision3>().enabled = true;
		cinemaCamera1.GetComponent<FlareLayer>().enabled = false;
		cinemaCamera2.GetComponent<FlareLayer>().enabled = false;
	}

	public void end_cctv_mode()
	{
		cinemaCamera1.GetComponent<CameraFilterPack_Oculus_NightVision3>().enabled = false;
		cinemaCamera2.GetComponent<CameraFilterPack_Oculus_NightVision3>().enabled = false;
		cinemaCamera1.GetComponent<FlareLayer>().enabled = true;
		cinemaCamera2.GetComponent<FlareLayer>().enabled = true;
	}

	public void start_cctv_effect(int index, bool active)
	{
		// Index 1 or 2 targets one cinema camera, and any other value targets both. The flare
		// layer is always set opposite to the night-vision filter.
		if (index == 1)
		{
			cinemaCamera1.GetComponent<CameraFilterPack_Oculus_NightVision3>().enabled = active;
			cinemaCamera1.GetComponent<FlareLayer>().enabled = !active;
		}
		else if (index == 2)
		{
			cinemaCamera2.GetComponent<CameraFilterPack_Oculus_NightVision3>().enabled = active;
			cinemaCamera2.GetComponent<FlareLayer>().enabled = !active;
		}
		else
		{
			cinemaCamera1.GetComponent<CameraFilterPack_Oculus_NightVision3>().enabled = active;
			cinemaCamera2.GetComponent<CameraFilterPack_Oculus_NightVision3>().enabled = active;
			cinemaCamera1.GetComponent<FlareLayer>().enabled = !active;
			cinemaCamera2.GetComponent<FlareLayer>().enabled = !active;
		}
	}

	public void cinema_blur(int radius, int factor, int fast_filter, bool active)
	{
	}

	public void blur_bloom(float amount, float glow, bool active)
	{
	}

	public void CinemaCameraEnableMessage(bool enable)
	{
		CinemaCameraEnable(enable);

		// Starting a cutscene hides both guards and the woman head. Ending it returns the player,
		// and each listed character whose mesh exists, to its original animator controller.
		if (enable)
		{
			bonGu.gameObject.SetActive(false);
			dalSu.gameObject.SetActive(false);
			womanHead.gameObject.SetActive(false);
		}
		else
		{
			AnimatorExtend animEx = player.mesh.GetComponent<AnimatorExtend>();
			animEx.change_original_controller();
			if (soYoung.mesh)
			{
				animEx = soYoung.mesh.GetComponent<AnimatorExtend>();
				animEx.change_original_controller();
			}
			if (jiHyeon.mesh)
			{
				animEx = jiHyeon.mesh.GetComponent<AnimatorExtend>();
				animEx.change_original_controller();
			}
			if (sungA.mesh)
			{
				animEx = sungA.mesh.GetComponent<AnimatorExtend>();
				animEx.change_original_controller();
			}
			if (bonGu.mesh)
			{
				animEx = bonGu.mesh.GetComponent<AnimatorExtend>();
				animEx.change_original_controller();
			}
			if (dalSu.mesh)
			{
				animEx = dalSu.mesh.GetComponent<AnimatorExtend>();
				animEx.change_original_controller();
			}
		}
	}

	public void SetCollectEnding(EventTriggerMessage message)
	{
	}
	#endregion

	#region - Cinematic Events
	public void CinemaCameraEnable(bool enable)
	{
		// Switches rendering between the cinema and main cameras, hides gameplay controls,
		// messages and captions, and shows the letterbox during cutscenes.
		cinemaCamera.enabled = enable;
		mainCamera.camera.enabled = !enable;
		UI.controlls.SetActive(!enable);
		UI.monologueMessageBar.Hide();
		UI.inGameCaption.Hide();
		UI.letterbox.gameObject.SetActive(enable);
		Singleton<DialogSelectionManager>.Instance._selection_panel.SetActive(false);

		if (enable)
		{
			// Entering a cutscene ends any point-camera view and puts out the player's lighter.
			pointCamera.EndPointCamera(false);
			player.lighter.TurnOff(true);
		}

		if (cinema1_Levels != null)
		{
			// Colour levels run only in cutscenes, with screen effects on and low-spec mode off.
			// Their output minimum follows gamma, e.g. gamma 0.2 gives 10.
			cinema1_Levels.enabled = (enable && Global.config.screenEffect && !Global.config.lowSpecMode);
			cinema1_Levels.outputMinR = Global.config.gamma * 50f;
			cinema1_Levels.outputMinG = Global.config.gamma * 50f;
			cinema1_Levels.outputMinB = Global.config.gamma * 50f;
		}
		if (cinema2_Levels != null)
		{
			cinema2_Levels.enabled = (enable && Global.config.screenEffect && !Global.config.lowSpecMode);
			cinema2_Levels.outputMinR = Global.config.gamma * 50f;
			cinema2_Levels.outputMinG = Global.config.gamma * 50f;
			cinema2_Levels.outputMinB = Global.config.gamma * 50f;
		}

		// Actors are notified only once loading is complete; during CoroutineStartGame's
		// LevelLoaded trigger this is already true.
		if (isLoadingComplete)
		{
			player.OnCinemaEvent(enable);
			sungA.OnCinemaEvent(enable);
			jiHyeon.OnCinemaEvent(enable);
			soYoung.OnCinemaEvent(enable);
			bonGu.OnCinemaEvent(enable);
			dalSu.OnCinemaEvent(enable);
		}

		// Actors are untagged during a cutscene, so lookups by tag skip them, and are retagged
		// when it ends.
		player.tag = enable ? "Untagged" : "Player";
		sungA.tag = enable ? "Untagged" : "NonPlayer";
		jiHyeon.tag = enable ? "Untagged" : "NonPlayer";
		soYoung.tag = enable ? "Untagged" : "NonPlayer";
		bonGu.tag = enable ? "Untagged" : "Enemy";
		dalSu.tag = enable ? "Untagged" : "Enemy";

		if (!enable)
		{
			System.GC.Collect();
			Resources.UnloadUnusedAssets();
		}
		// isCinemaState pauses the ambience and heartbeat loops.
		isCinemaState = enable;
		isCinemaPlaying = enable;
	}

	public void JudgeQTE(bool success, QteManager.qte_swipe swipe = QteManager.qte_swipe.swipe_none)
	{
		if (_current_cutscene_message == null)
		{
			return;
		}
		
		// Skips the timeline before writing the result. Success maps left, up and down to 1 and
		// right to 0; failure gives 2.
		GOCinemaTimeline.Skip();
		if (success)
		{
			if (swipe == QteManager.qte_swipe.swipe_left)
			{
				_current_cutscene_message.result = 1;
			}
			else if (swipe == QteManager.qte_swipe.swipe_right)
			{
				_current_cutscene_message.result = 0;
			}
			else // QteManager.qte_swipe.swipe_up, QteManager.qte_swipe.swipe_down
			{
				_current_cutscene_message.result = 1;
			}
		}
		else
		{
			_current_cutscene_message.result = 2;
		}
	}

	public void LoadLevel(EventTriggerMessage message)
	{
		if (String.IsNullOrEmpty(message.strParam)) return;

		StartCoroutine("CoroutineLoadLevel", message);
	}

	private IEnumerator CoroutineLoadLevel(EventTriggerMessage message)
	{
		yield return null;
		// intParam 0 waits for the trigger, optionally saves the map looked up from the scene
		// name, mutes, and loads that scene asynchronously. Any other value ignores strParam and
		// reloads SceneGame on MainBuilding1.
		if (message.intParam == 0)
		{
			while (message.trigger.isBusy)
			{
				yield return null;
			}

			if (message.boolParam)
			{
				Global.playerInfo.mapID = GameHelper.GetMapSceneID(message.strParam);
				SaveAndLoadManager.Save(Int32.MaxValue);	// 강제 저장
			}
			if (Global.sound != null)
			{
				Global.sound.dontPlayAnySound = true;
				Global.sound.StopAll(true);
				Global.sound.StopMusic(true);
			}

			AsyncOperation operation = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(message.strParam);
			while (!operation.isDone)
				yield return null;
		}
		else
		{
			if (Global.sound != null)
			{
				Global.sound.dontPlayAnySound = true;
				Global.sound.StopAll(true);
				Global.sound.StopMusic(true);
			}
			Global.playerInfo.currentScene = SceneType.Game;
			Global.playerInfo.mapID = MapType.MainBuilding1;
			UnityEngine.SceneManagement.SceneManager.LoadScene("SceneGame");
		}
	}
	public void PlayCinemaTake(EventTriggerMessage message)
	{
		if (String.IsNullOrEmpty(message.strParam)) return;

		// Without timeline data, the trigger gets result 0 at once and no cutscene starts.
		if (!GOCinemaTimeline.CheckExistData())
		{
			message.result = 0;
			return;
		}

		_current_cutscene_message = message; // EventCutscene에서 월 처리를 하는 지를 받기 위함

		CinemaCameraEnable(true);

		// Skip-button visibility is decided from the take name before playback starts.
		CheckSkipButtonEnable(message.strParam);

		GOCinemaTimeline.Stop();
		GOCinemaTimeline.Play(message.strParam, false);
	}

	public void PlayCinemaTakeName(string name)
	{
		// Unlike PlayCinemaTake, this neither checks for data, stores a message nor switches to
		// the cinema camera.
		CheckSkipButtonEnable(name);
		GOCinemaTimeline.Stop();
		GOCinemaTimeline.Play(name, false);
	}

	private void CheckSkipButtonEnable(string name)
	{
		// Any name containing "_S" disables skipping; otherwise an exact match in
		// disable_skip_scenes does. For example, "CN_0290" hides the button and "CN_0291" shows it
		// after 0.5 s.
		if (name.Contains("_S"))
		{
			// 구분 snd가 있어서 바로 끌 수 없네?
			EnableSkipButton(false);
		}
		else
		{
			foreach (string name_item in disable_skip_scenes)
			{
				if (name == name_item)
				{
					EnableSkipButton(false);
					return;
				}
			}
			EnableSkipButton(true);
		}
	}

	public void SkipCinemaSelection(string name)
	{
		EnableSkipButton(false);
		GOCinemaTimeline.Stop();
		GOCinemaTimeline.PlaySkip(name);
	}

	public void ChangeMainCinemaCamera(int index)
	{
		// Indices other than 1 or 2 are ignored. The chosen camera becomes cinemaCamera, which
		// Update and control_fov use.
		if (index == 1)
		{
			cinemaCamera1.enabled = true;
			cinemaCamera2.enabled = false;
			cinemaCamera = cinemaCamera1;
		}
		else if (index == 2)
		{
			cinemaCamera2.enabled = true;
			cinemaCamera1.enabled = false;
			cinemaCamera = cinemaCamera2;
		}
    }

	/// <summary>
	/// Ignored unless a selection is pending (_current_id not negative) and a cutscene message
	/// exists. IDs 1200 and up with choice 1 open the purchase UI instead of confirming.
	/// </summary>
	public void ConfirmSelectionStatement(int index)
	{
		// 저장 스팟 트리거에서 구분 미리 걸어줌 - ID로 체크
		if (Singleton<DialogSelectionManager>.Instance._current_id < 0)
			return;

		if (_current_cutscene_message == null)
		{
			return;
		}

		// Demo Version
		if (Singleton<DialogSelectionManager>.Instance._current_id >= 1200 && index == 1)
		{
			ShowPurchaseMessage();
		}
		else
		{
			// Clears the pending id and locks both buttons so the choice cannot be confirmed
			// twice, then plays Select on the chosen button and Hide on the other.
			Singleton<DialogSelectionManager>.Instance._current_id = -1;
			Singleton<DialogSelectionManager>.Instance._1_selection_object.interactable = false;
			Singleton<DialogSelectionManager>.Instance._2_selection_object.interactable = false;

			Singleton<DialogSelectionManager>.Instance.add_friendly_point(index);

			Animator animator = Singleton<DialogSelectionManager>.Instance._1_selection_object.GetComponent<Animator>();
			if (animator != null)
			{
				animator.Play((index == 1) ? "Select" : "Hide");
			}

			animator = Singleton<DialogSelectionManager>.Instance._2_selection_object.GetComponent<Animator>();
			if (animator != null)
			{
				animator.Play((index == 2) ? "Select" : "Hide");
			}

			UI.letterbox.GetComponent<LetterBoxBehaviour>().SetVisibleSkipButton(true);
			// The chosen index reaches the cutscene message's result one second later.
			StartCoroutine("CoroutineConformSelection", index);
		}
    }

	private IEnumerator CoroutineConformSelection(int index)
	{
		yield return new WaitForSeconds(1.0f);
		_current_cutscene_message.result = index;
	}

	public void SkipCurrentCinemaTake()
	{
		EnableSkipButton(false);
		GOCinemaTimeline.Skip();
	}

	public void EnableSkipButton(bool enable)
	{
		// Stopping by name cancels a show still waiting, so the latest call wins; this works
		// because the coroutine is started by name.
		StopCoroutine("coroutine_skip_button");
		StartCoroutine("coroutine_skip_button", enable);
	}

	IEnumerator coroutine_skip_button(bool enable)
	{
		// Showing waits 0.5 s. Hiding is immediate and cancels a show still waiting.
		if (enable)
			yield return new WaitForSeconds(0.5f);

		cinemaSkip.SetActive(enable);
	}

	public void FinishCinemaTake()
	{
		if (_current_cutscene_message == null)
		{
			return;
		}

		// Reports result 0, stops the timeline, and clears the black screen, caption and selection
		// panel.
		_current_cutscene_message.result = 0;
		GOCinemaTimeline.Stop();
		blackscreen_off();
		Singleton<DialogCaptionManager>.Instance.disable_caption();
		Singleton<DialogSelectionManager>.Instance._selection_panel.SetActive(false);
	}

	public void SetCinemaAnimationSpeed(float speed)
	{
		GOCinemaTimeline.SetAnimationSpeed(speed);
	}

	#region - Demo Version
	public void ShowPurchaseMessage()
	{
		purchaseUI.SetActive(true);
	}

	public void HidePurchaseMessage()
	{
		purchaseUI.SetActive(false);
	}

	public void GoMarket()
	{
		CommonUtil.MoveMarket();
	}
	#endregion

	public void ShowEndingInfo(EventTriggerMessage message)
	{
		UI.letterbox.GetComponent<LetterBoxBehaviour>().show_ending_info(message.strParam);
	}

	public void SetCameraFov(float duration, int fov, float wait, float original_duration)
	{
		_duration = duration;
		_fov = fov;
		_wait = wait;
		// The starting FOV is truncated to int, e.g. 26.7 becomes 26.
		_start_fov = (int)cinemaCamera.fieldOfView;
		_original_duration = original_duration;

		StartCoroutine(control_fov());
	}

	/// <summary>
	/// Ramps cinemaCamera's FOV to _fov over _duration, holds for _wait seconds, ramps back over
	/// _original_duration, then sets both cinema cameras to 26.
	/// </summary>
	private IEnumerator control_fov()
	{
		float t = Time.time;
		while (Time.time - t <= _duration)
		{
			cinemaCamera.fieldOfView = Mathf.Lerp(_start_fov, _fov, (Time.time - t) / _duration);
			yield return null;
		}

		yield return new WaitForSeconds(_wait);
		t = Time.time;
		while (Time.time - t <= _original_duration)
		{
			cinemaCamera.fieldOfView = Mathf.Lerp(_fov, _start_fov, (Time.time - t) / _original_duration);
			yield return null;
		}
		cinemaCamera1.fieldOfView = 26f;
		cinemaCamera2.fieldOfView = 26f;
	}

	#region - Fog Settings
	/// <summary>
	/// Filled only by cached_fog_setting. Calling set_back_fog_setting before that applies black
	/// fog, distances of 0, and fog off.
	/// </summary>
	Color _cached_fog_color = Color.black;
	float _cached_fog_start;
	float _cached_fog_end;
	bool _cached_fog_state;

	public void cached_fog_setting()
	{
		_cached_fog_color = RenderSettings.fogColor;
		_cached_fog_start = RenderSettings.fogStartDistance;
		_cached_fog_end = RenderSettings.fogEndDistance;
		_cached_fog_state = RenderSettings.fog;
	}
	public void set_back_fog_setting()
	{
		RenderSettings.fogColor = _cached_fog_color;
		RenderSettings.fogStartDistance = _cached_fog_start;
		RenderSettings.fogEndDistance = _cached_fog_end;
		RenderSettings.fog = _cached_fog_state;
	}
	#endregion
	#endregion
	public void TRG_OnMarketExit(EventTriggerMessage message)
	{
		// Both popup buttons fade out to the lobby; the positive button first calls
		// CommonUtil.MoveMarket.
		Singleton<PopupManager>.Instance.Generate<UIPopupMarket>()
			.SetTitle(Global.strings.GetString("UI_DEMO_POPUP_COPY"))
			.SetPositiveListener(
				Global.strings.GetString("UI_DEMO_POPUP_BUTTON_01"),
				() => {
					CommonUtil.MoveMarket();
					StartCoroutine("CoroutineEndGame", "SceneMainLobby");
				}
			)
			.SetNegativeListener(
				Global.strings.GetString("UI_DEMO_POPUP_BUTTON_02"),
				() => {
					StartCoroutine("CoroutineEndGame", "SceneMainLobby");
				}
			).Show();
	}
}
