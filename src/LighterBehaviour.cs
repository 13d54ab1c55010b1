/*
 * Shows a lighter model in the player's right hand and fades in its light while the lighter is on.
 * TurnOn does nothing while the player is running, bound to an object, or lacks item 40010. Each
 * turn-on starts the light disabled at range zero, a coroutine enables it half a second later, and
 * LateUpdate then grows its range back to the value captured in Awake. LateUpdate also keeps the
 * model on the hand node and switches the light's culling mask depending on whether the current
 * zone's lights are off.
 */
using UnityEngine;
using System.Collections;

public class LighterBehaviour : MonoBehaviour
{
	public GameObject lighter = null;
    public Light light = null;
	public string turnOnSound = string.Empty;
	public string turnOffSound = string.Empty;
	
	/// <summary>
	/// Full light range, read from the light in Awake; LateUpdate grows light.range toward this
	/// cap.
	/// </summary>
	float range = 5.0f;
    public LayerMask originCullingMask = -1;
    public LayerMask cullingMask = -1;
	
    public bool isOn { get; private set; }
	
    void Awake()
	{
		isOn = false;

        if (lighter != null)
			lighter.SetActive(false);

        if (light != null)
        {
            range = light.range;
			// Range is zeroed so the light gives nothing until the fade-in after a turn-on.
			light.range = 0.0f;
        }
    }
	
	void Start()
	{
        originCullingMask = light != null ? light.cullingMask : -1;
        // -1 has every bit set, so subtracting the mask of these layers clears just their bits,
        // leaving every layer except the named ones.
        cullingMask = -1 - LayerMask.GetMask("Player", "Character", "HeeMin", "JiHyeon", "SungA", "SoYoung", "BonGu", "DalSu", "Ghost");
	}
    public void Toggle(bool silence)
    {
        if (!isOn)
            TurnOn(silence);
        else
            TurnOff(silence);
    }
	public void TurnOn(bool silence)
	{
		if (isOn)
			return;
		if (GameManager.instance.player.isRun || GameManager.instance.player.bindedObject != null)
			return;
		if (!Global.playerInfo.HasItem(40010))
			return;
		
        if (!silence && !string.IsNullOrEmpty(turnOnSound))
            Global.sound.Play(turnOnSound, string.Empty);
		
        if (light != null)
        {
            // Disabling and zeroing here makes every turn-on restart the delayed enable and the
            // range fade from nothing.
            light.enabled = false;
            light.range = 0.0f;
        }
        if (lighter != null)
            lighter.SetActive(true);
		
		isOn = true;
		StartCoroutine("CoroutineLighterOn");
	}
	IEnumerator CoroutineLighterOn()
	{
		yield return new WaitForSeconds(0.5f);
        if (light != null)
			light.enabled = true;
	}
	public void TurnOff(bool silence)
	{
		if (!isOn)
			return;
		// Stops a pending enable so a quick on-then-off cannot switch the light on after the
		// lighter is hidden; the string name must match the one used in TurnOn.
		StopCoroutine("CoroutineLighterOn");
		
        if (!silence && !string.IsNullOrEmpty(turnOffSound))
            Global.sound.Play(turnOffSound, string.Empty);
		
		if (lighter != null)
			lighter.SetActive(false);
		
		isOn = false;
	}
    void LateUpdate()
    {
        if (!lighter.activeSelf)
            return;
        lighter.transform.position = GameManager.instance.player.nodeRightHand.position;
        lighter.transform.rotation = GameManager.instance.player.nodeRightHand.rotation;

        if (light != null && light.enabled)
            light.range = Mathf.Min(light.range + Time.deltaTime * 8.0f, range);

        if (light == null)
            return;

        // When the zone's light controller reports its lights off, the original mask applies;
        // otherwise the mask without the character layers is used.
        if (GameManager.instance.player.zoneTrigger != null && GameManager.instance.player.zoneTrigger.lightController != null && !GameManager.instance.player.zoneTrigger.lightController.isTurnOn)
        {
            light.cullingMask = (int)originCullingMask;
        }
        else
        {
            light.cullingMask = (int)cullingMask;
        }
    }
}
