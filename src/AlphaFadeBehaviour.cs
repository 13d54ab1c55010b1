/*
 * Fades all child renderers in or out over _fade_time seconds, triggered by the Q and E keys or by
 * fade_type. Each fade is one coroutine that swaps in _change_shader and steps one shared alpha
 * per frame, capped by each renderer's stored original alpha.
 */
using UnityEngine;
using System.Collections;

public class AlphaFadeBehaviour : MonoBehaviour
{
	public Shader _change_shader;
	public float _fade_time = 1f;

	Shader[] _store_shader;
	Color[] _store_colors;

	public bool invert;

	/// <summary>
	/// Starting a fade from the highest current alpha lets a reversed fade continue from where it
	/// is.
	/// </summary>
	float max_alpha()
	{
		float res = 0.0f;

		Renderer[] _objs = GetComponentsInChildren<Renderer>();
		foreach (var item in _objs)
			res = Mathf.Max(res, item.material.color.a);

		return res;
	}

	IEnumerator FadeSequence(float fading_time)
	{
		// A negative time means a fade-out and a negative speed; for example, -1 gives -1 alpha
		// per second.
		bool fading_out = fading_time < 0f;
		float fading_speed = 1f / fading_time;

		Renderer[] renderer_objects = GetComponentsInChildren<Renderer>();

		if (_store_colors == null)
		{
			_store_colors = new Color[renderer_objects.Length];
			_store_shader = new Shader[renderer_objects.Length];

			for (int i = 0; i < renderer_objects.Length; ++i)
			{
				_store_shader[i] = renderer_objects[i].material.shader;
				_store_colors[i] = renderer_objects[i].material.color;
			}
		}

		// The swap runs on every fade, since an inverted fade restores the originals when it ends.
		for (int i = 0; i < renderer_objects.Length; ++i)
		{
			renderer_objects[i].material.shader = _change_shader;
			renderer_objects[i].enabled = true;
		}

		float alpha_value = max_alpha();

		// Ends once alpha passes below 0 or above 1, so a fade-in from 0 with _fade_time 1 takes
		// about one second.
		while ((alpha_value >= 0f && fading_out) || (alpha_value <= 1f && !fading_out))
		{
			alpha_value += Time.deltaTime * fading_speed;

			for (int i = 0; i < renderer_objects.Length; ++i)
			{
				Color _color = (_store_colors != null ? _store_colors[i] : renderer_objects[i].material.color);
				_color.a = Mathf.Min(_color.a, alpha_value);

				_color.a = Mathf.Clamp(_color.a, 0f, 1f);

				renderer_objects[i].material.SetColor("_Color", _color);
			}

			yield return null;
		}

		if (fading_out)
		{
			for (int i = 0; i < renderer_objects.Length; ++i)
				renderer_objects[i].enabled = false;
		}
		
		// Only inverted setups restore the original shaders here.
		if (invert)
		{
			for (int i = 0; i < renderer_objects.Length; ++i)
			{
				renderer_objects[i].material.shader = _store_shader[i];
			}
		}
	}

	/// <summary>
	/// Other strings are ignored, and stopping coroutines first keeps two fades from writing alpha
	/// at once.
	/// </summary>
	public void fade_type(string type)
	{
		if (type == "in")
		{
			StopAllCoroutines();
			StartCoroutine("FadeSequence", _fade_time);
		}
	
		else if (type == "out")
		{
			StopAllCoroutines();
			StartCoroutine("FadeSequence", -_fade_time);
		}
	}
	
	void Update()
	{
		if (Input.GetKeyDown(KeyCode.Q))
		{
			if (invert)
				fade_type("out");
			else
				fade_type("in");
		}

		if (Input.GetKeyDown(KeyCode.E))
		{
			if (invert)
				fade_type("in");
			else
				fade_type("out");
		}
	}
}
