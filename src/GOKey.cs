using UnityEngine;

/// <summary>
/// A key of a GOTrack: the frame it sits on. Keys are assets of their track, so the kinds of track
/// keep their own kinds of key; the track frees them with destroy.
/// </summary>
[System.Serializable]
public class GOKey : ScriptableObject
{
	// Frame the key sits on.
	public int _frame;

	//  Destructor
	public virtual void destroy()
	{
		DestroyImmediate(this);
	}
} // End of Class
