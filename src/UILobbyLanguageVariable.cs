/*
 * Holds the Inspector-assigned toggles for the ten text languages and two voice languages that
 * UILobbyLanguage compares against in its handlers.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 언어 선택 화면 변수 스크립트
/// </summary>
public class UILobbyLanguageVariable : MonoBehaviour, UIVariable
{
    public Toggle V_Korean;
    public Toggle V_English;
    public Toggle V_French;
    public Toggle V_German;
    public Toggle V_Japanese;
    public Toggle V_Spanish;
    public Toggle V_Italian;
    public Toggle V_ChineseSimplified;
    public Toggle V_ChineseTraditional;
    public Toggle V_Russian;
    public Toggle V_VoiceKorean;
    public Toggle V_VoiceEnglish;
}
