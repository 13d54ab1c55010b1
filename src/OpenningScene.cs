/*
 * Runs the opening sequence. Start fills six prologue labels with localized strings and starts a
 * coroutine. The coroutine marks the player as in the game on the opening map, then additively
 * loads that map's cinema scene (when one exists) and then the base game scene, waiting for each
 * in turn. Only after both loads finish does it place the player, enable the main camera and UI
 * canvas, hide the BlackBoard object and fire the opening trigger.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using UnityEngine.Assertions;
using UnityEngine.UI;

public class OpenningScene : MonoBehaviour {
	public EventTrigger _openning_trigger;

	public Text[] _local_texts;


	/// <summary>
	/// StartCoroutine runs the coroutine up to its first yield before the label assignments below;
	/// _local_texts needs at least six entries.
	/// </summary>
	private void Start() {
		StartCoroutine( "CoroutineOpenning" );
		_local_texts[0].text = Global.strings.GetString( "UI_CINEMA_PROLOGUE_TEXT_01" );
		_local_texts[1].text = Global.strings.GetString( "UI_CINEMA_PROLOGUE_TEXT_02" );
		_local_texts[2].text = Global.strings.GetString( "UI_CINEMA_PROLOGUE_TEXT_03" );
		_local_texts[3].text = Global.strings.GetString( "UI_CINEMA_PROLOGUE_TEXT_04" );
		_local_texts[4].text = Global.strings.GetString( "UI_CINEMA_PROLOGUE_TEXT_05" );
		_local_texts[5].text = Global.strings.GetString( "UI_CINEMA_PROLOGUE_TEXT_06" );
	}

	/// <summary>
	/// Clears the flag that the coroutine sets once loading completes.
	/// </summary>
	void OnDestroy() {
		GameManager.isLoadingComplete = false;
	}

	/// <summary>
	/// Silences all sound and music whenever this component is disabled, which Unity also does just
	/// before destroying it.
	/// </summary>
	private void OnDisable() {
		if ( Global.sound != null ) {
			Global.sound.dontPlayAnySound = true;
			Global.sound.StopAll( true );
			Global.sound.StopMusic( true );
		}
	}

	private IEnumerator CoroutineOpenning() {
		Global.CreateDebug();
		// Waits one frame after Global.CreateDebug before any scene is loaded.
		yield return null;

		Global.playerInfo.currentScene = SceneType.Game;
		Global.playerInfo.mapID        = MapType.Openning;
		string cinema_scene_name = GameHelper.GetCinemaSceneName( Global.playerInfo.mapID );
		if ( string.IsNullOrEmpty( cinema_scene_name ) == false ) {
			// Append the cinema scene.
			AsyncOperation asyncOperation = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync( cinema_scene_name, LoadSceneMode.Additive );
			while ( asyncOperation.isDone == false ) {
				yield return null;
			}
		}
		// Append the game scene.
		{
			AsyncOperation asyncOperation = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync( "SceneGameBase", LoadSceneMode.Additive );
			while ( asyncOperation.isDone == false ) {
				yield return null;
			}
		}
		// Start the game!
		GameManager.isLoadingComplete = true;
		GameManager.instance.player.transform.position = new Vector3( 0.0f, 2.0f, 0.0f );
		GameManager.instance.mainCamera.enabled        = true;
		_openning_trigger.Trigger();
		var blackboard = GameObject.Find( "BlackBoard" );
		if ( blackboard ) {
			blackboard.SetActive( false );
		}
		GameManager.instance.UI.gameObject.GetComponent<Canvas>().enabled = true;
	}
}
