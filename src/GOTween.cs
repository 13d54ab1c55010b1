using System.Collections;
using UnityEngine;

/// <summary>
/// A tween that lives on the object it moves and removes itself when done. ScaleTo takes "time"
/// (seconds of scaled time), "scale" (the end localScale) and "oncomplete" (a method name sent to
/// the tweened object at the end; the object need not have it).
/// </summary>
public class GOTween : MonoBehaviour
{
	private Vector3 _from;
	private Vector3 _to;
	private float _time;
	private float _elapsed;
	private string _oncomplete;

	public static void ScaleTo(GameObject target, Hashtable args)
	{
		// A new scale tween replaces one still running on the same object.
		foreach (GOTween running in target.GetComponents<GOTween>())
		{
			running.halt();
		}

		GOTween tween = target.AddComponent<GOTween>();
		tween._from = target.transform.localScale;
		tween._to = args.ContainsKey("scale") ? (Vector3)args["scale"] : tween._from;
		tween._time = args.ContainsKey("time") ? System.Convert.ToSingle(args["time"]) : 1f;
		tween._oncomplete = args["oncomplete"] as string;
	}

	// Stops every tween in the loaded scenes where it is, without calling oncomplete.
	public static void Stop()
	{
		foreach (GOTween tween in FindObjectsOfType<GOTween>())
		{
			tween.halt();
		}
	}

	void Update()
	{
		_elapsed += Time.deltaTime;
		if (_elapsed < _time)
		{
			transform.localScale = Vector3.Lerp(_from, _to, _elapsed / _time);
			return;
		}

		transform.localScale = _to;
		halt();
		if (!string.IsNullOrEmpty(_oncomplete))
		{
			gameObject.SendMessage(_oncomplete, SendMessageOptions.DontRequireReceiver);
		}
	}

	private void halt()
	{
		// Disabled at once, since Destroy only takes effect at the end of the frame.
		enabled = false;
		Destroy(this);
	}
} // End of Class
