using UnityEngine;

/// <summary>
/// Plays the cutscene takes (GOTake) found in the loaded scenes, one game frame at a time through
/// their tracks. Taking the takes from the scenes keeps no state here, so a scene unload drops them.
/// </summary>
public static class GOCinemaTimeline
{
	// False when no take is loaded; GameManager then reports a cutscene finished at once.
	public static bool CheckExistData()
	{
		return Object.FindObjectsOfType<GOTake>().Length > 0;
	}

	// Plays the take from frame 1; loop starts it again when it ends.
	public static void Play(string take, bool loop)
	{
		GOTake found = find_take(take);
		if (found == null)
			return;

		found.play(loop);
	}

	// Plays the take straight to its last frame.
	public static void PlaySkip(string take)
	{
		GOTake found = find_take(take);
		if (found == null)
			return;

		found.play(false);
		found.skip();
	}

	// Jumps the playing takes to their last frame.
	public static void Skip()
	{
		foreach (GOTake take in Object.FindObjectsOfType<GOTake>())
		{
			take.skip();
		}
	}

	// Ends the playing takes where they are.
	public static void Stop()
	{
		foreach (GOTake take in Object.FindObjectsOfType<GOTake>())
		{
			take.stop();
		}
	}

	// Speed of the playing takes: 1 is normal, 0 holds them.
	public static void SetAnimationSpeed(float speed)
	{
		foreach (GOTake take in Object.FindObjectsOfType<GOTake>())
		{
			if (take.is_playing)
				take.set_speed(speed);
		}
	}

	private static GOTake find_take(string name)
	{
		foreach (GOTake take in Object.FindObjectsOfType<GOTake>())
		{
			if (take._name == name)
				return take;
		}

		// The event chain waiting for this take would wait forever.
		Debug.LogError("GOCinemaTimeline: no take named " + name + " in the loaded scenes");
		return null;
	}
} // End of Class
