using UnityEngine;

/// <summary>
/// A span of a GOTrack built from its keys (the track's _caches). It starts on _start_frame and
/// lasts until the next action of the track starts.
/// </summary>
[System.Serializable]
public class GOAction : ScriptableObject
{
	// Frame the action starts on.
	public int _start_frame;

	//  Destructor
	public virtual void destroy()
	{
		DestroyImmediate(this);
	}
} // End of Class
