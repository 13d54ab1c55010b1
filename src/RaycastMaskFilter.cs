/*
 * Limits UI clicks on an Image to its visible pixels. The raycast point is mapped from screen
 * space into the sprite's texture, and the alpha of that texel decides whether the hit counts.
 * Sliced images follow the slicing rules for borders and middle, and every other type is treated
 * as a plain stretch.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent( typeof(RectTransform) )]
[RequireComponent( typeof(Image) )]
public class RaycastMaskFilter : MonoBehaviour, ICanvasRaycastFilter {
	
	// Use this for initialization
	void Start () {
		_image = GetComponent<Image>();
		if(_image != null)
		{
			_sprite = _image.sprite;	
		}
	}

	/// <summary>
	/// With no image or sprite cached, every hit is accepted.
	/// </summary>
	public bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera)
	{
		if(_image == null 
			|| _sprite == null)
			return true;
		
		RectTransform rtran = (RectTransform)transform;
		Vector2 pos;
		RectTransformUtility.ScreenPointToLocalPointInRectangle(rtran, sp, eventCamera, out pos);

        // Shifts the pivot-relative local point so its origin is the rect's bottom-left corner;
        // with width 100 and pivot x 0.5, a local x of -50 becomes 0.
        Vector2 realPos = new Vector2(pos.x + rtran.pivot.x * rtran.rect.width,
                                        pos.y + rtran.pivot.y * rtran.rect.height);

		int tx, ty;
		tx = ty = 0;
		switch(_image.type)
		{
		case Image.Type.Sliced:
            Vector4 vec = _sprite.border;
			if(realPos.x < vec.x)
			{
                tx = Mathf.FloorToInt(_sprite.textureRect.x + realPos.x);
            }
            else if(realPos.x > rtran.rect.width - vec.z)
            {
                tx = Mathf.FloorToInt(_sprite.textureRect.x + _sprite.textureRect.width - (rtran.rect.width - realPos.x));
            }
            else
            { 
                // The middle band stretches: rect width 200, borders 10 and 10, sprite width 40
                // and realPos.x 105 give 10 + 95/180*20 = 20.55, floored to 20 past textureRect.x.
                tx = Mathf.FloorToInt(_sprite.textureRect.x + vec.x + (realPos.x - vec.x) / (rtran.rect.width - vec.x - vec.z) * (_sprite.textureRect.width - vec.x - vec.z));
            }

            if(realPos.y < vec.y)
            {
                ty = Mathf.FloorToInt(_sprite.textureRect.y + realPos.y);
            }
            else if(realPos.y > rtran.rect.height - vec.w)
            {
                ty = Mathf.FloorToInt(_sprite.textureRect.y + _sprite.textureRect.height - (rtran.rect.height - realPos.y));
            }
            else
            {
                ty = Mathf.FloorToInt(_sprite.textureRect.y + vec.y + (realPos.y - vec.y) / (rtran.rect.height - vec.y - vec.w) * (_sprite.textureRect.height - vec.y - vec.w));
            }

			break;

		case Image.Type.Simple:
		default:
			tx = Mathf.FloorToInt(_sprite.textureRect.x + _sprite.textureRect.width * (realPos.x / rtran.rect.width));
			ty = Mathf.FloorToInt(_sprite.textureRect.y + _sprite.textureRect.height * (realPos.y / rtran.rect.height));
			break;
		}

		// If GetPixel throws a UnityException, both cached references are cleared, so this call
		// and every later one let hits through.
		try
		{
            Color c = _sprite.texture.GetPixel(tx, ty);

            if (c.a > 0.3f)
                return true;
            else
                return false;
		}
		catch(UnityException)
		{
			_image = null;
			_sprite = null;
			return true;
		}
	}

	private Image	_image;
	private Sprite	_sprite;
}
