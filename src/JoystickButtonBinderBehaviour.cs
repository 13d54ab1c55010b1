/*
 * Lets a UI button rebind one joystick input stored in Global.config. A click starts binding: all
 * eight bindings are backed up in a static array and cleared, and the label blinks a question
 * mark. Update then waits for an axis past 0.9 or a held joystick button, restores the backup and
 * writes the new code for inputType only. A second click, loss of UI selection or disabling the
 * object ends binding and restores the backup unchanged.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class JoystickButtonBinderBehaviour : MonoBehaviour
{
    private Button button;
    private Text text;

    /// <summary>
    /// True from the click that starts listening until whichever event ends it.
    /// </summary>
    private bool isBinding = false;

    public enum InputType
    {
        Horizontal2 = 0,
        Vertical2,
        Run,
        Hide,
        Lighter,
        Select,
        Cancel,
        Inventory,
        /// <summary>
        /// MAX marks an unset inputType: Update binds nothing for it and GetKeyCode returns -1.
        /// </summary>
        MAX
    }
    public InputType inputType = InputType.MAX;

    /// <summary>
    /// Static, so all binders share one backup; BackupKeyCodes keeps an existing backup rather than
    /// copying the already cleared values over it.
    /// </summary>
    private static int[] keyCodes = null;

    void Awake()
    {
        button = GetComponentInChildren<Button>();
        if (button != null)
        {
            // Clears other listeners so OnClick is the only handler for presses.
            button.onClick.RemoveAllListeners();
            button.onClick.AddListener(OnClick);
            text = button.GetComponentInChildren<Text>();
        }
    }

    void OnEnable()
    {
        isBinding = false;
        UpdateText();
    }

    void OnDisable()
    {
        // Without this, disabling the object mid-binding would leave the config cleared.
        RestoreKeyCodes();
        isBinding = false;
    }

    public void OnClick()
    {
        if (isBinding)
        {
            RestoreKeyCodes();
            UpdateText();
            isBinding = false;
        }
        else
        {
            // Zeroes input axes so the press used to click is not read as the new binding.
            Input.ResetInputAxes();
            BackupKeyCodes();

            if (text != null)
            {
                text.text = "";
            }
            isBinding = true;
        }
    }

    void Update()
    {
        if (!isBinding)
        {
            return;
        }

        if (text != null)
        {
            // Shows "?" when floor(t·2) is odd, toggling every half second; e.g. t = 1.6 gives 3,
            // so it is shown.
            text.text = ((int)(Time.unscaledTime * 2f) & 0x1) > 0 ? "?" : "";
        }

        if (EventSystem.current != null)
        {
            // Selection moving away from the button cancels binding and restores the backup.
            if (EventSystem.current.currentSelectedGameObject == null ||
                EventSystem.current.currentSelectedGameObject != button.gameObject)
            {
                RestoreKeyCodes();
                UpdateText();
                isBinding = false;
                return;
            }
        }

        switch (inputType)
        {
        case InputType.Horizontal2:
        case InputType.Vertical2:
            // Checks axes named JoystickAxis3 through JoystickAxis19; the first one past 0.9 in
            // either direction is bound.
            for (int keyCode = 3; keyCode < 20; keyCode++)
            {
                float val = Input.GetAxis("JoystickAxis" + keyCode.ToString());
                if (Mathf.Abs(val) > 0.9f)
                {
                    // Restore first, then set; the other order would overwrite the new code with
                    // the backup.
                    RestoreKeyCodes();
                    SetKeyCode(inputType, keyCode);
                    UpdateText();
                    isBinding = false;
                    // This break leaves only the for loop; the switch's own break follows.
                    break;
                }
            }
            break;

        case InputType.Run:
        case InputType.Hide:
        case InputType.Lighter:
        case InputType.Select:
        case InputType.Cancel:
        case InputType.Inventory:
            // Scans KeyCode values from JoystickButton0 to JoystickButton19, so the lowest held
            // button wins.
            for (int keyCode = (int)KeyCode.JoystickButton0; keyCode <= (int)KeyCode.JoystickButton19; keyCode++)
            {
                if (Input.GetKey((KeyCode)keyCode))
                {
                    RestoreKeyCodes();
                    SetKeyCode(inputType, keyCode);
                    UpdateText();
                    isBinding = false;
                    break;
                }
            }
            break;
        }
    }

    private void UpdateText()
    {
        if (text == null)
        {
            return;
        }

        switch (inputType)
        {
        case InputType.Horizontal2:
        case InputType.Vertical2:
            // Axis bindings are plain numbers shown as e.g. "Axis 5"; button bindings are cast
            // back to KeyCode to show the enum name.
            text.text = "Axis " + GetKeyCode(inputType).ToString();
            break;
        default:
            text.text = ((KeyCode)GetKeyCode(inputType)).ToString();
            break;
        }
    }

    private int GetKeyCode(InputType btnType)
    {
        switch (btnType)
        {
        case InputType.Horizontal2:
            return Global.config.joypadHor2;
        case InputType.Vertical2:
            return Global.config.joypadVer2;
        case InputType.Run:
            return Global.config.joypadRun;
        case InputType.Hide:
            return Global.config.joypadHide;
        case InputType.Lighter:
            return Global.config.joypadLighter;
        case InputType.Select:
            return Global.config.joypadSelect;
        case InputType.Cancel:
            return Global.config.joypadCancel;
        case InputType.Inventory:
            return Global.config.joypadInven;
        }
        return -1;
    }

    private void SetKeyCode(InputType btnType, int keyCode)
    {
        switch (btnType)
        {
        case InputType.Horizontal2:
            Global.config.joypadHor2 = keyCode;
            break;
        case InputType.Vertical2:
            Global.config.joypadVer2 = keyCode;
            break;
        case InputType.Run:
            Global.config.joypadRun = keyCode;
            break;
        case InputType.Hide:
            Global.config.joypadHide = keyCode;
            break;
        case InputType.Lighter:
            Global.config.joypadLighter = keyCode;
            break;
        case InputType.Select:
            Global.config.joypadSelect = keyCode;
            break;
        case InputType.Cancel:
            Global.config.joypadCancel = keyCode;
            break;
        case InputType.Inventory:
            Global.config.joypadInven = keyCode;
            break;
        }
    }

    private void BackupKeyCodes()
    {
        if (keyCodes == null)
        {
            keyCodes = new int[] {
                Global.config.joypadHor2,
                Global.config.joypadVer2,
                Global.config.joypadRun,
                Global.config.joypadHide,
                Global.config.joypadLighter,
                Global.config.joypadSelect,
                Global.config.joypadCancel,
                Global.config.joypadInven
            };
            // While listening, axes are set to -1 and buttons to 0; RestoreKeyCodes puts the
            // backed-up values back.
            Global.config.joypadHor2 = -1;
            Global.config.joypadVer2 = -1;
            Global.config.joypadRun = 0;
            Global.config.joypadHide = 0;
            Global.config.joypadLighter = 0;
            Global.config.joypadSelect = 0;
            Global.config.joypadCancel = 0;
            Global.config.joypadInven = 0;
        }
    }

    private void RestoreKeyCodes()
    {
        if (keyCodes != null)
        {
            Global.config.joypadHor2 = keyCodes[0];
            Global.config.joypadVer2 = keyCodes[1];
            Global.config.joypadRun = keyCodes[2];
            Global.config.joypadHide = keyCodes[3];
            Global.config.joypadLighter = keyCodes[4];
            Global.config.joypadSelect = keyCodes[5];
            Global.config.joypadCancel = keyCodes[6];
            Global.config.joypadInven = keyCodes[7];

            // Nulling the backup lets the next BackupKeyCodes take a fresh copy and makes repeated
            // restores do nothing.
            keyCodes = null;
        }
    }
}
