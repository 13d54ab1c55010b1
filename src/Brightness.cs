/*
 * Copies the value of the Slider on the same object into the brightness of the assigned
 * CC_BrightnessContrastGamma each time the slider changes.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

// brightness文件，实现brightness明暗度调节
public class Brightness : MonoBehaviour
{
    public CC_BrightnessContrastGamma _brightness_shader;
    private Slider _slider;

    void Start()
    {
        _slider = GetComponent<Slider>();
        _slider.onValueChanged.AddListener((float a) => { OnValueChanged(); });
    }

    public void OnValueChanged()
    {
        _brightness_shader.brightness = _slider.value;
    }
}
