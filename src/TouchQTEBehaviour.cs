/*
 * A quick-time tap target that shakes in place while shake is set. It counts on_click calls and
 * calls complete_touch_event on QuickTimeEventManager once the count reaches _dest_touch.
 */
using UnityEngine;

public class TouchQTEBehaviour : MonoBehaviour 
{

	
	public int _dest_touch = 10;
	private int _touch_count;
	private int _shake_amout = 30;
	private float _shake_offset;
	
	private Vector3 _cached_position;
	public bool shake;
	
	void Awake()
	{
		_cached_position = transform.localPosition;
	}
	
	void OnEnable()
	{	
		shake = true;
		_touch_count = 0;
	}

	public void on_click()
	{
		_touch_count ++;
		
		if (_touch_count >= _dest_touch)
		{
			Singleton<QuickTimeEventManager>.Instance.complete_touch_event ();
		}
	}

	void Update()
	{
		if (shake)
		{
			// Rises 0→1 and falls back every 0.1 s. Example: at Time.time 0.025 this is 0.5, so
			// the x offset is 15 and y gets a random fraction of it.
			var current = Mathf.PingPong(Time.time, 0.05f) / 0.05f;
			_shake_offset = Mathf.Lerp(0, _shake_amout, current);
			
			transform.localPosition = new Vector3(_cached_position.x + _shake_offset, 
			                                      _cached_position.y + (_shake_offset * Random.value), 
			                                      _cached_position.z);
		}
	}
}
