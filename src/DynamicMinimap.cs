/*
 * Loads a texture from the Resources path in _minimap when enabled and shows it on this Image as a
 * centre-pivot sprite. When disabled, it clears the sprite and unloads unused assets.
 */
using UnityEngine;

public class DynamicMinimap : MonoBehaviour {

	public string _minimap = string.Empty;
	
	void OnEnable()
	{
		Texture tex = Resources.Load<Texture>(_minimap);
		if (tex)
		{
			// The cast requires the loaded asset to be a Texture2D.
			Sprite _sprite = Sprite.Create( (Texture2D)tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f) );
			GetComponent<UnityEngine.UI.Image>().sprite = _sprite;
		}
	}
	
	void OnDisable()
	{
		// Clearing the sprite first drops the reference, so the texture can be unloaded.
		GetComponent<UnityEngine.UI.Image>().sprite = null;

		Resources.UnloadUnusedAssets();
	}
}
