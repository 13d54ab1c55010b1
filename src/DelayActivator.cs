/*
 * Sets the target to the opposite of _active on enable and disable, then, while enabled, switches
 * it to _active once more than _delay_time seconds have passed.
 */
using UnityEngine;

public class DelayActivator : MonoBehaviour
{	
	public float _delay_time;
	public GameObject _target;
	public bool _active;
	private float _timer;
	
	private void OnEnable()
	{
		_timer = 0f;
		_target.SetActive(!_active);
		
	}
	

	private void OnDisable()
	{
		_timer = 0f;
		_target.SetActive(!_active);
	}

	// Update is called once per frame
	void Update () 
	{
		if( _target.activeInHierarchy == _active )
			return;
		
		_timer += Time.deltaTime;
		
		if( _timer > _delay_time )
		{
			_target.SetActive(_active);
		}
	}
}
