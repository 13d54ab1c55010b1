/*
 * Shows a tutorial popup by ID and pauses the game while it is open. ShowTutorial fills the title,
 * text and image from Global.tutorialManager and sets the time scale to 0. Update keeps it at 0
 * while the panel is active, and HideTutorial restores it to 1 and frees unused assets. For the
 * menu tutorial, a shortcut button replaces the close button and opens the inventory on its
 * Document tab.
 */
using UnityEngine;
using UnityEngine.UI;

public class UITutorial : MonoBehaviour
{
	public GameObject panel;
	public Text title;
	public Text description;
	public Image image;
	public Button uiButtonClose;
    public Button buttonShortCut;

	public float visibleTime = 5.0f;
    public string openSoundName = string.Empty;
    public string closeSoundName = string.Empty;

	void Awake()
	{
		panel.SetActive (false);

        UIEventListenerUtil.SetButtonListener(buttonShortCut, (button) =>
        {
            this.OnGamePadShorsut();
        });
	}

    void OnGamePadShorsut()
    {
        GameManager.instance.UI.inventory.gameObject.SetActive(true);
        GameManager.instance.UI.inventory.mainMenus[(int)Inventory.MainMenu.Document].toggle.isOn = true;
        panel.SetActive(false);
    }

	public void ShowTutorial(int id)
	{
        if (Global.config.disableTutorial)
            return;

        // The close button is hidden for the menu tutorial, so the shortcut is its way out.
        buttonShortCut.gameObject.SetActive(id == (int)TutorialId.UI_MENU);
        uiButtonClose.gameObject.SetActive(id != (int)TutorialId.UI_MENU);

        this.StopAllCoroutines ();
		// Any open popup is hidden first, so an unknown id leaves nothing shown.
		panel.SetActive (false);

		TutorialInfo info = Global.tutorialManager.GetTutorialInfo (id);
		if (info == null)
			return;

		this.title.text = info.title;
		this.description.text = info.desc.Replace ("<br>", "\n");

		this.image.sprite = null;
        Texture tex = Resources.Load<Texture>("UI/Tutorial/" + info.image);
		if (tex) {
			// The texture is cast to Texture2D and wrapped in a full-size sprite with a centred
			// pivot.
			Sprite sp = Sprite.Create ((Texture2D)tex, new Rect (0, 0, tex.width, tex.height), new Vector2 (0.5f, 0.5f));
			this.image.sprite = sp;
		}
		
		panel.SetActive (true);

        if (string.IsNullOrEmpty(openSoundName) == false) {
            Global.sound.Play(openSoundName, string.Empty);
        }

        Time.timeScale = 0;
	}

	public void HideTutorial()
	{
		this.image.sprite = null;
		
		panel.SetActive (false);

        Time.timeScale = 1;

        if (string.IsNullOrEmpty(closeSoundName) == false) {
            Global.sound.Play(closeSoundName, string.Empty);
        }

        Resources.UnloadUnusedAssets();
    }

    public bool IsShowTutorial()
    {
        return this.panel.activeSelf;
    }

	void Update()
	{
        // Reapplied every frame so that other code setting the time scale cannot resume play under
        // the popup.
        if (this.panel.activeSelf)
            Time.timeScale = 0;
    }

	public void TRG_ShowTutorial(EventTriggerMessage message)
	{
		this.ShowTutorial (message.intParam);
	}
}
