/*
 * Holds references to the music and sound toggles and the music volume slider.
 */
using UnityEngine;
using UnityEngine.UI;

public class UILobbySoundSettingVariable : MonoBehaviour
{
    public Toggle V_Toggle_EnableMusic;
    public Slider V_Slider_MusicVolumeSlider;
    public Toggle V_Toggle_EnableSound;
}
