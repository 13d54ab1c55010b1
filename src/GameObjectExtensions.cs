using UnityEngine;

/// <summary>
/// Lookups on GameObjects.
/// </summary>
public static class GameObjectExtensions
{
	/// <summary>
	/// The first T on go or, failing that, on its nearest ancestor; null when go is null or none has one.
	/// </summary>
	public static T FindInParents<T>(this GameObject go) where T : Component
	{
		if (go == null)
			return null;

		for (Transform t = go.transform; t != null; t = t.parent)
		{
			T comp = t.GetComponent<T>();
			if (comp != null)
				return comp;
		}
		return null;
	}
}
