/*
 * On Start, looks up the string for ID in Global.strings, or in DefaultStringManager for the
 * Default type. It shows the string in this object's Text with each <br> turned into a newline.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIStringSetter : MonoBehaviour
{
    public string ID;
    public StringType type = StringType.Global;

    public enum StringType
    {
        Default,
        Global,
    }

    void Start()
    {
        string str = string.Empty;
        
        if (type == StringType.Global)
        {
            // Global lookups leave the Text unchanged when the table or ID is missing.
            if (Global.strings == null) return;
            if (string.IsNullOrEmpty(this.ID)) return;
            str = Global.strings.GetString(ID);
        }
        else
        {
            str = DefaultStringManager.Instance.GetString(ID);
        }

        SetText(str);
    }

    public void SetText(string str)
    {
        var uiText = GetComponent<Text>();
        if (uiText == null) return;
        var setString = str.Replace("<br>", "\n");
        uiText.text = setString;
    }
}
