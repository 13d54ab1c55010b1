/*
 * Shows a randomly chosen texture from images as the loading picture, and fills two texts with
 * localized tip and description strings.
 */
using UnityEngine;
using UnityEngine.UI;

public class RandomLoadingImage : MonoBehaviour {

	// Use this for initialization
	void Start ()
	{
        int randimageNum = Random.Range(0, images.Length);
		
		_loading_image.texture = images[randimageNum];
		
		_texts[0].text = Global.strings.GetString("UI_LOADSCENE_TIP");
		_texts[1].text = Global.strings.GetString("UI_LOADSCENE_DESC");

	}

	public Texture[]	images;
	
    public RawImage		_loading_image;
    public Text[]		_texts;
}
