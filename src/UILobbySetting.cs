/*
 * Runs the settings menu. The back button returns to the previous screen. Turning a toggle on
 * shows its Check child, plus the detail panel at the same index and bg behind it. Turning a
 * toggle off hides its check, bg, and the control, graphic and sound panels. Disabling the menu
 * closes every detail and switches all toggles off.
 */
using UnityEngine;
using UnityEngine.UI;

public class UILobbySetting : MonoBehaviour
{
    private UILobbySettingVariable variable;
    public GameObject bg;
	public UILobbyControlSetting controlSetting;
	public UILobbyLanguage languageSetting;
	public UILobbyGraphicSetting graphicSetting;
	public UILobbySoundSetting soundSetting;
    /// <summary>
    /// Indexed in step with variable.toggles, so toggle i opens details[i]; null entries are
    /// skipped when hiding.
    /// </summary>
    public GameObject[] details;

    void Awake()
    {
        variable = GetComponent<UILobbySettingVariable>();

        variable.SetButtonListener(variable.V_Button_back, (button) => 
        {
            Singleton<UIManager>.Instance.OnPrevUI();
        });

        for (int i = 0; i < variable.toggles.Length; i++)
        {
            variable.SetToggleListener(variable.toggles[i], OnValueChangedToggle);
        }
    }

    void OnEnable()
    {        
        bg.SetActive(false);        
    }

    void OnDisable()
    {
        OffDetailUI();
    }

    public void OnValueChangedToggle(Toggle toggle, bool value)
    {
        //check 켜기
        if (value)
        {
            var check = toggle.transform.Find("Check");
            check.gameObject.SetActive(true);

            // Matches by reference; a toggle missing from the array turns its check on but opens
            // no detail.
            for (int i = 0; i < variable.toggles.Length; i++)
            {
                if (toggle == variable.toggles[i])
                {
                    OnDetailUI(i);
                    break;
                }
            }
        }
        //check 끄기
        else
        {
            var check = toggle.transform.Find("Check");
            check.gameObject.SetActive(false);
            bg.SetActive(false);
			controlSetting.gameObject.SetActive(false);
			graphicSetting.gameObject.SetActive(false);
			soundSetting.gameObject.SetActive(false);
        }
        toggle.GetComponent<UISelectableTextColor>().SetSelect(value);
    }

    void OffDetailUI()
    {
        // -1 matches no index, so this hides every non-null detail and leaves bg unchanged.
        OnDetailUI(-1);

        for (int i = 0; i < variable.toggles.Length; i++)
        {
            // Setting isOn to false fires onValueChanged for toggles that were on, which runs the
            // off branch above. The explicit hide below also covers toggles that were already off.
            variable.toggles[i].isOn = false;
            var check = variable.toggles[i].transform.Find("Check");
            check.gameObject.SetActive(false);
        }        
    }

    void OnDetailUI(int index)
    {
        for (int i = 0; i < details.Length; i++)
        {
            if (i == index)
            {                
                bg.SetActive(true);
                details[i].SetActive(true);
            }
            else if(details[i] != null)
            {
                details[i].SetActive(false);
            }
        }        
    }
}
