/*
 * Each frame casts a ray forward against the Character layer only. On a hit, it stretches the
 * attached Light's range to reach one unit past the hit point.
 */
using UnityEngine;

public class SpotLightBehaviour : MonoBehaviour {

	private RaycastHit _hit_info;
	
	// Update is called once per frame
	void Update () {

		if ( Physics.Raycast( transform.position, transform.TransformDirection(Vector3.forward), out _hit_info,
		                     Mathf.Infinity, 1 << LayerMask.NameToLayer("Character") ) ) 
		{

			_distnace = Vector3.Distance( transform.position, _hit_info.point );
			transform.gameObject.GetComponent<Light> ().range = _distnace + 1.0f;

		}

	}

	public float _distnace;
}
