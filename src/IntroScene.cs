/*
 * Plays the intro cinematic. Start runs a coroutine that creates the global managers, additively
 * loads the game base scene and then the intro cinema scene, places the player, marks loading
 * complete, fires the intro trigger and reveals the UI.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class IntroScene : MonoBehaviour {

	public EventTrigger _intro_trigger;
	public Text[] _local_texts;
		
	void Start() {
		// StartCoroutine runs the coroutine up to its first yield at once, so Global.CreateDebug
		// has filled Global.strings before the texts below read it.
		StartCoroutine("CoroutineIntro");			
		_local_texts[0].text = Global.strings.GetString("UI_CINEMA_INTRO_TEXT_01");
		_local_texts[1].text = Global.strings.GetString("UI_CINEMA_INTRO_TEXT_02");
		_local_texts[2].text = Global.strings.GetString("UI_CINEMA_INTRO_TEXT_03");
		_local_texts[3].text = Global.strings.GetString("UI_CINEMA_INTRO_TEXT_04");
	}

	void OnDisable() {
		if(Global.sound != null) {
			// Blocks new sounds and stops effects and music once this behaviour is disabled.
			Global.sound.dontPlayAnySound = true;
			Global.sound.StopAll(true);
			Global.sound.StopMusic(true);
		}
	}

    IEnumerator CoroutineIntro() {
		Global.CreateDebug();		
		
		yield return null;
				
		// load game scene
		AsyncOperation asyncOperation = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync("SceneGameBase", LoadSceneMode.Additive);
		while (!asyncOperation.isDone) yield return null;
		Global.playerInfo.currentScene = SceneType.Game;
		// Intro maps to a cinema scene name in GameHelper, which the next step loads additively.
		Global.playerInfo.mapID = MapType.Intro;

		// load cinema scene
		string cinema_scene_name = GameHelper.GetCinemaSceneName(Global.playerInfo.mapID);
		if (!string.IsNullOrEmpty (cinema_scene_name)) {
			AsyncOperation asyncCinemaOperation = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(cinema_scene_name, LoadSceneMode.Additive);
			while (!asyncCinemaOperation.isDone) yield return null;
		}
	
		GameManager.instance.player.transform.position = new Vector3(0,0,69.2f);
		GameManager.isLoadingComplete = true;

		_intro_trigger.Trigger();

		// show the UI after the initialization process finished
		GameManager.instance.UI.gameObject.GetComponent<Canvas>().enabled = true;
		
		// 열람실 BlackBoard 비활성
        GameObject blackboard = GameObject.Find("BlackBoard");
        if(blackboard) {
            blackboard.SetActive(false);
        }
    }
}
