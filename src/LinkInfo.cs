using UnityEngine;

/// <summary>
/// One effect of an EffectLinker: the prefab to instantiate under the child named parentName
/// (empty = no parent), and the instance once made. A struct, so EffectLinker writes each entry
/// back into its list after filling instanceObject.
/// </summary>
[System.Serializable]
public struct LinkInfo
{
	public string		parentName;
	public GameObject	prefab;
	public GameObject	instanceObject;
}
