using UnityEngine;
using UnityEngine.UI;
using System.Collections;

/// <summary>
/// A screen mask (a filled Image) that covers the screen when played, or uncovers it when _flip
/// is set. At the end it tells MaskingFaderManager (onFadeBehaviourComplete).
/// </summary>
[RequireComponent(typeof(Image))]
public class MaskingFaderBehaviour : MonoBehaviour
{
	// Plays backwards: from covered to clear.
	public bool _flip = false;

	// Seconds a play takes.
	private const float duration = 1.0f;

	public void play()
	{
		StopCoroutine("CoroutinePlay");
		StartCoroutine("CoroutinePlay");
	}

	private IEnumerator CoroutinePlay()
	{
		Image image = GetComponent<Image>();
		float time = 0.0f;
		while (time < duration)
		{
			image.fillAmount = _flip ? 1.0f - time / duration : time / duration;
			yield return null;
			time += Time.deltaTime;
		}
		image.fillAmount = _flip ? 0.0f : 1.0f;

		SendMessageUpwards("onFadeBehaviourComplete", SendMessageOptions.DontRequireReceiver);
	}
}
