/*
 * Copies the Toggle's isOn into the Animator bool "isOn" on enable and whenever OnValueChanged is
 * called; missing components are skipped.
 */
using UnityEngine;
using UnityEngine.UI;

public class ToggleEventHandler : MonoBehaviour {

	public void OnEnable()
	{
		OnValueChanged();
	}

	public void OnValueChanged()
	{
		var toggle = GetComponent<Toggle>();

        if (toggle == null)
            return;
        
        var anim = gameObject.GetComponent<Animator>();

        if (anim != null)
            anim.SetBool("isOn", toggle.isOn);
    }
}
