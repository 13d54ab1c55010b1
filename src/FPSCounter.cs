using UnityEngine;
using System.Collections;

[AddComponentMenu("Utilities/HUDFPS")]
public class FPSCounter : MonoBehaviour
{
	private float accum = 0; // FPS accumulated over the interval
	private int frames = 0; // Frames drawn over the interval
	
	// Code to maintain the rect on the screen
	public Rect startRect; // The rect the window is initially displayed at.
	public bool updateColor = true; // Do you want the color to change if the FPS gets low
	public bool allowDrag = true; // Do you want to allow the dragging of the FPS window
	public float frequency = 0.5f; // The update frequency of the fps
	public int nbDecimal = 1; // How many decimal do you want to display
	private GUIStyle style;

	private Color color = Color.white;
	private string sFPS = string.Empty;


	// Use this for initialization
	void Start () {
		startRect = new Rect (200, 20, 200, 100); // by default, 200 pixels from the Left and Top, 200 wide x 100 tall
		StartCoroutine (FPS());
	}

	void Update () {
		// Each frame adds its own instant frame rate in real time, so the readout is a mean
		// of per-frame rates and not frames divided by time, and a pause does not stop it.
		accum += 1f / Time.unscaledDeltaTime;
		++ frames;
	}
	
	
	IEnumerator FPS()
	{
		float fps;
		yield return new WaitForSeconds (this.frequency);
		while (true)
		{
			// Update the FPS
			fps = accum / frames;
			// The decimal count is kept between 0 and 10 so the format string stays valid.
			this.sFPS = fps.ToString("f" + Mathf.Clamp (nbDecimal, 0, 10));	
			
			// 30 fps or more shows green, above 10 shows yellow, and anything else shows red.
			color = fps >= 30f ? Color.green : ((fps > 10f) ? Color.yellow : Color.red);
			accum = 0f;
			frames = 0;	
			yield return new WaitForSeconds (this.frequency);
		}
	}
	
	void OnGUI()
	{
		if (this.style == null)
		{
			this.style = new GUIStyle (GUI.skin.label);
			this.style.normal.textColor = Color.white;
			this.style.alignment = TextAnchor.MiddleCenter;
		}


		GUI.color = this.updateColor ? this.color : Color.white;
		
		// Place the window and draw it
		startRect = GUI.Window(0, startRect, DoMyWindow, "");
	}
	
	// Make the contents of the window
	void DoMyWindow(int windowID) {
		GUI.Label (new Rect (0,0,startRect.width,startRect.height), sFPS + " FPS\n\n" + Screen.width.ToString () + " X " + Screen.height.ToString () + "\n\n" + Application.targetFrameRate.ToString (), this.style);
		if (allowDrag)
		{
			// The drag area is the full screen size, so the whole window can be used to drag it.
			GUI.DragWindow(new Rect(0,0,Screen.width, Screen.height));
		}
	}
}
