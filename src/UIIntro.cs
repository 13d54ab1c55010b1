/*
 * Intro screen. Awake creates the globals, ends any replay and shows the logo animator for the
 * configured language. Start plays the logo music a frame later, and OnNextScene fades an image to
 * opaque before loading the main lobby scene.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class UIIntro : MonoBehaviour
{
	public Animator mazeAnimator;

	public Animator wlogoAniamtor;

	public Animator logoKoreanAnimator;

	public Animator logoChineseAnimator;

	public Animator logoGlobalAnimator;

	private Animator logoAnimator;

	public Animator startTextAnimator;

	public GameObject uiRoi;

	public Camera uiCamera;

	public GameObject eventSystem;

	public GameObject startButton;

	public Image fadeout;

	private void Awake()
	{
		Global.Create();
		Singleton<ReplayChecker>.Instance.EndReplay();
		// Korean and both Chinese variants get their own logo; every other language uses the
		// global one.
		switch ((Language)Global.config.language)
		{
		case Language.Korean:
			logoAnimator = logoKoreanAnimator;
			break;
		case Language.ChineseSimplified:
		case Language.ChineseTraditional:
			logoAnimator = logoChineseAnimator;
			break;
		default:
			logoAnimator = logoGlobalAnimator;
			break;
		}
		logoAnimator.gameObject.SetActive(true);
	}

	private IEnumerator Start()
	{
		yield return null;
		Global.sound.dontPlayAnySound = false;
		Global.sound.PlayMusic("main_logo");
	}

	public void OnNextScene()
	{
		StartCoroutine("EnterSchoolDelay");
	}

	public IEnumerator EnterSchoolDelay()
	{
		yield return null;
		fadeout.gameObject.SetActive(true);
		float time = 0f;
		Color color = fadeout.color;
		// Alpha rises linearly over 0.2 s, so 0.1 s in gives 0.5. The loop exits before reaching
		// 1, so alpha is forced to 1 afterwards.
		while ((time += Time.deltaTime) < 0.2f)
		{
			color.a = time / 0.2f;
			fadeout.color = color;
			yield return null;
		}
		color.a = 1f;
		fadeout.color = color;
		yield return null;
		UnityEngine.SceneManagement.SceneManager.LoadScene("SceneMainLobby");
	}
}
