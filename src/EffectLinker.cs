/*
 * Creates each linked effect prefab under a named child of this object once that child can be
 * found. Entries whose child is missing are retried at the end of every frame until the count of
 * created instances reaches the list size. Disabling stops the coroutine and destroys every
 * created instance.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class EffectLinker : MonoBehaviour
{
	[SerializeField]	private List<LinkInfo> m_LinkInfoList;

	void OnEnable()
	{
		StartCoroutine("UpdateEffect");
	}

	IEnumerator UpdateEffect()
	{
		int instanceCnt = 0;
		while(instanceCnt < m_LinkInfoList.Count)
		{
			for(int i = 0; i < m_LinkInfoList.Count; i ++)
			{
				LinkInfo info	= m_LinkInfoList[i];
				if(info.instanceObject == null)
				{
					GameObject parent	= CommonUtil.FindChildByName(gameObject, info.parentName);
					// An entry whose named child isn't found yet is skipped until a later frame.
					if(string.IsNullOrEmpty(info.parentName) == false && parent == null)
						continue;
					info.instanceObject 	= CommonUtil.AddChildInstantiate(parent, info.prefab );
					// Stores the updated entry back into the list so that the check on later
					// frames sees the instance.
					m_LinkInfoList[i]	= info;

					instanceCnt++;
				}
			}
			yield return new WaitForEndOfFrame();
		}
	}

	void OnDisable()
	{
		StopCoroutine("UpdateEffect");
		for (int i = 0; i < m_LinkInfoList.Count; i++)
			Destroy(m_LinkInfoList[i].instanceObject);
	}
}
