/*
 * Switches the shader on the material of the Renderer found first under this object. A coroutine
 * then lowers _DissolvePower from 1 to 0 over the given seconds and finally deactivates the
 * object.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DissolveShaderBehaviour : MonoBehaviour
{
	public Shader dissolveShader;
	
	public void StartDissolving(float duration)
	{
		StartCoroutine("CoroutineUpdateDissolving", duration);
	}
	
	public void TRG_StartDissolving(EventTriggerMessage message)
	{
		StartDissolving(message.floatParam);
	}
	
	IEnumerator CoroutineUpdateDissolving(float duration)
	{
		yield return null;
		
		if (dissolveShader == null)
			yield break;
		
		Renderer renderer = GetComponentInChildren<Renderer>();
		if (renderer == null)
			yield break;
		
		// Reading renderer.material gives this renderer its own material instance, so other
		// renderers that share the original keep their shader.
		renderer.material.shader = dissolveShader;
		
		float time = 0;
		float amount = 0;
		
		string param = "_DissolvePower";
		
		time += Time.deltaTime;
		
		while (time < duration)
		{
			// With a duration of 2, at time 0.5 the value is 1 - 0.25 = 0.75.
			amount = 1.0f - Mathf.Min(time / duration, 1.0f);
			renderer.material.SetFloat(param, amount);
			
			yield return null;
			
			time += Time.deltaTime;
		}
		
		// The value is forced to 0, because the loop stops before reaching the end value exactly.
		renderer.material.SetFloat(param, 0);
		
		gameObject.SetActive(false);
	}
}
