/*
 * Runs the difficulty list of the new game flow. Each toggle in variable.toggles reports to
 * OnValueChangedToggle, which shows its check mark and opens UILobbyNewGameDetail with the
 * matching LevelofDifficulty, or hides both when it turns off. OnEnable switches every toggle off
 * and OnDisable hides the panel and all check marks, so the list opens with nothing chosen.
 */
using UnityEngine;
using UnityEngine.UI;

public class UILobbyLevelSelect : MonoBehaviour
{
	private UILobbyLevelSelectVariable variable;

	/// <summary>
	/// Detail panel for the chosen difficulty; hidden whenever a toggle turns off or this screen
	/// closes.
	/// </summary>
	public UILobbyNewGameDetail uiLobbyNewGameDetail;

    private void Awake()
    {
        variable = GetComponent<UILobbyLevelSelectVariable>();

        // Only toggles placed in the toggles array get a listener; the five named fields just tell
        // them apart.
        for (int i = 0; i < variable.toggles.Length; i++)
        {
            variable.SetToggleListener(variable.toggles[i], OnValueChangedToggle);
        }

        variable.SetButtonListener(variable.V_Button_Button, button =>
        {
            Singleton<UIManager>.Instance.OnPrevUI();
        });
    }

    public void OnValueChangedToggle(Toggle toggle, bool value)
    {
        if (value)
        {
            Transform check = toggle.transform.Find("Check");
            check.gameObject.SetActive(true);

            // A toggle in the array that matches none of the five fields shows its check mark but
            // opens no detail.
            if (toggle == variable.V_Toggle_BTNClickEvent0)
            {
                SelectLevel(LevelofDifficulty.VeryEasy);
            }
            else if (toggle == variable.V_Toggle_BTNClickEvent1)
            {
                SelectLevel(LevelofDifficulty.Easy);
            }
            else if (toggle == variable.V_Toggle_BTNClickEvent2)
            {
                SelectLevel(LevelofDifficulty.Normal);
            }
            else if (toggle == variable.V_Toggle_BTNClickEvent3)
            {
                SelectLevel(LevelofDifficulty.Hard);
            }
            else if (toggle == variable.V_Toggle_BTNClickEventB2)
            {
                SelectLevel(LevelofDifficulty.VeryHard);
            }
        }
        else
        {
            Transform check = toggle.transform.Find("Check");
            check.gameObject.SetActive(false);

            uiLobbyNewGameDetail.gameObject.SetActive(false);
        }

        toggle.GetComponent<UISelectableTextColor>().SetSelect(value);
    }

    private void SelectLevel(LevelofDifficulty level)
    {
        uiLobbyNewGameDetail.gameObject.SetActive(true);
        uiLobbyNewGameDetail.SetLevel(level);
    }
	
	public void OnDisable()
	{
		uiLobbyNewGameDetail.gameObject.SetActive(false);

		for (int i = 0; i < variable.toggles.Length; i++)
		{
			Transform check = variable.toggles[i].transform.Find("Check");
			check.gameObject.SetActive(false);
		}
	}

    public void OnEnable()
    {
        var highLight = this.variable.V_Toggle_BTNClickEventB2.GetComponent<UISelectableTextColor>();

        this.variable.V_Image_Item.gameObject.SetActive(true);
        // The VeryHard toggle's text keeps one color, built by CommonUtil.ConvertColor from 60,
        // 60, 60, 255, for its normal, pressed and highlighted states.
        var highLightColor = CommonUtil.ConvertColor(60, 60, 60, 255);
        highLight.SetNormalColor(highLightColor);
        highLight.SetPressedlColor(highLightColor);
        highLight.SetHighLightedColor(highLightColor);

        for (int i = 0; i < variable.toggles.Length; i++)
        {
            variable.toggles[i].GetComponent<UISelectableTextColor>().SetSelect(false);
            // Setting isOn false raises the off callback for any toggle still on, which hides its
            // check mark and the detail panel.
            variable.toggles[i].isOn = false;
        }
    }
}
