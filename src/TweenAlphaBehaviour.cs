/*
 * Fades an Image's alpha along _curve over _duration seconds. Fading out plays the curve mirrored
 * in time and deactivates the GameObject at the end.
 */
using UnityEngine;
using System.Collections;

using UnityEngine.UI;

public class TweenAlphaBehaviour : MonoBehaviour {

	public Image _image;

	public AnimationCurve _curve;

	public bool _fade_out;

	public float _duration = 0.5f;
	
	private float _timer;
	
	[SerializeField , Range(0 , 1)]
	private float _threshold;

	// Use this for initialization
	void Start () {
	
	}

	public void TweenPlay(bool fadeout)
	{
		// The curve is mirrored only when the direction changes, so repeated calls in one
		// direction reuse the same curve.
		if( _fade_out != fadeout )
		{
			_fade_out = fadeout;

			_curve = flip_curve();
		}

		// A running tween starts over.
		StopCoroutine("tween_play");
		_timer = 0f;
		StartCoroutine("tween_play");
	}

	IEnumerator tween_play()
	{

		while( _timer < _duration )
		{
			_timer += Time.deltaTime;

			_threshold = _curve.Evaluate(_timer/_duration);

			Color color = _image.color;

			color.a = _threshold;

			_image.color = color;

			yield return null;
		}

		_timer = 0f;

		if( _fade_out )
		{
			gameObject.SetActive(false);
		}
	}

	AnimationCurve flip_curve()
	{
		AnimationCurve curve = new AnimationCurve();
		
		for (int i = 0; i < _curve.length; i++)
		{
			Keyframe key = _curve[i];
			// Mirrors time: a key at 0.2 moves to 0.8. The tangents are negated so slopes point
			// the right way after mirroring.
			key.time = 1.0f - key.time;
			key.inTangent = key.inTangent * -1;
			key.outTangent = key.outTangent * -1;
			curve.AddKey(key);
		}
		
		return curve;
	}
}
