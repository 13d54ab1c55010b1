/*
 * Replaces the material of the Renderer found first under this object with the dissolve material.
 * A coroutine then raises _SliceAmount from 0 to 1 over the given seconds and finally deactivates
 * the object. Event triggers start it through TRG_StartEffect.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DissolveEffectBehaviour : MonoBehaviour
{
	public Material dissolveMatetial;
	
	public void StartEffect(float duration)
	{
		StartCoroutine("CoroutineUpdateDissolving", duration);
	}
	
	public void TRG_StartEffect(EventTriggerMessage message)
	{
		StartEffect(message.floatParam);
	}
	
	IEnumerator CoroutineUpdateDissolving(float duration)
	{
		// The coroutine waits one frame before doing anything.
		yield return null;
		
		if (dissolveMatetial == null)
			yield break;
		
		Renderer renderer = GetComponentInChildren<Renderer>();
		if (renderer == null)
			yield break;
		
		renderer.material = dissolveMatetial;
		
		float time = 0;
		float amount = 0;
		
		string param = "_SliceAmount";
		
		time += Time.deltaTime;
		
		while (time < duration)
		{
			// With a duration of 2, at time 0.5 the amount is 0.25. A duration of zero or less
			// skips the loop.
			amount = Mathf.Min(time / duration, 1.0f);
			renderer.material.SetFloat(param, amount);
			
			yield return null;
			
			time += Time.deltaTime;
		}
		
		// The value is pinned to fully dissolved, because the loop exits before time reaches
		// duration.
		renderer.material.SetFloat(param, 1);
		
		gameObject.SetActive(false);
	}
}
