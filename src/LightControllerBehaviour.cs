using UnityEngine;
using System.Collections;

/// <summary>
/// A switchable room light. Turning it on or off fades its lights over a short transition,
/// during which isBusy is true (an event chain waits for it).
/// </summary>
public class LightControllerBehaviour : MonoBehaviour
{
	/// <summary>
	/// The state the light starts in; afterwards the state it was last switched to, set at once
	/// when the transition begins.
	/// </summary>
	public bool isTurnOn = true;

	public bool isBusy { get; private set; }

	/// <summary>
	/// The lights switched. Left empty, every Light below this object is taken.
	/// </summary>
	public Light[] lights;

	public string turnOnSound = string.Empty;
	public string turnOffSound = string.Empty;

	// Seconds a full fade takes.
	private const float transitionTime = 0.5f;

	private float[] lightIntensities;

	// 0 = off, 1 = full intensity.
	private float level;

	void Awake()
	{
		if (lights == null || lights.Length == 0)
		{
			lights = GetComponentsInChildren<Light>(true);
		}

		// The intensities set in the scene are the ones the lights have when on.
		lightIntensities = new float[lights.Length];
		for (int i = 0; i < lights.Length; i++)
		{
			lightIntensities[i] = lights[i] != null ? lights[i].intensity : 0f;
		}

		level = isTurnOn ? 1f : 0f;
		ApplyLevel();
	}

	void OnDisable()
	{
		// A deactivated object stops its coroutines, so the switch is finished at once.
		if (isBusy)
		{
			StopCoroutine("CoroutineTransition");
			level = isTurnOn ? 1f : 0f;
			ApplyLevel();
			isBusy = false;
		}
	}

	public void Toggle(bool silence)
	{
		if (isTurnOn)
		{
			TurnOff(silence);
		}
		else
		{
			TurnOn(silence);
		}
	}

	public void TurnOn(bool silence)
	{
		if (isTurnOn)
		{
			return;
		}

		isTurnOn = true;

		if (!silence && !string.IsNullOrEmpty(turnOnSound))
		{
			Global.sound.Play(turnOnSound, string.Empty, transform.position);
		}

		StartTransition();
	}

	public void TurnOff(bool silence = false)
	{
		if (!isTurnOn)
		{
			return;
		}

		isTurnOn = false;

		if (!silence && !string.IsNullOrEmpty(turnOffSound))
		{
			Global.sound.Play(turnOffSound, string.Empty, transform.position);
		}

		StartTransition();
	}

	/// <summary>
	/// The light's colour scaled by how far it is on: black when off, its full colour when on.
	/// Characters in the zone tint their own light toward it.
	/// </summary>
	public Color GetCurrentColor()
	{
		Color color = (lights != null && lights.Length > 0 && lights[0] != null) ? lights[0].color : Color.white;
		return Color.Lerp(Color.black, color, level);
	}

	/// <summary>
	/// A switch during a transition turns it around from the current level.
	/// </summary>
	private void StartTransition()
	{
		StopCoroutine("CoroutineTransition");

		if (!gameObject.activeInHierarchy)
		{
			level = isTurnOn ? 1f : 0f;
			ApplyLevel();
			isBusy = false;
			return;
		}

		isBusy = true;
		StartCoroutine("CoroutineTransition");
	}

	IEnumerator CoroutineTransition()
	{
		float target = isTurnOn ? 1f : 0f;

		while (level != target)
		{
			level = Mathf.Clamp(level + (isTurnOn ? 1f : -1f) * Time.deltaTime / transitionTime, 0f, 1f);
			ApplyLevel();
			yield return null;
		}

		isBusy = false;
	}

	private void ApplyLevel()
	{
		// Before Awake the lights are not taken yet; Awake applies the state then.
		if (lightIntensities == null)
		{
			return;
		}

		for (int i = 0; i < lights.Length; i++)
		{
			if (lights[i] != null)
			{
				lights[i].enabled = level > 0f;
				lights[i].intensity = lightIntensities[i] * level;
			}
		}
	}
}
