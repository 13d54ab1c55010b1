/*
 * Shake quick-time event: while enabled the object bobs up and down, and a coroutine counts frames
 * of strong device acceleration, reporting success to QuickTimeEventManager once.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class ShakeQTEBehaviour : MonoBehaviour
{
	public bool shake;

	private int _shake_amout = 15;
	private int _shake_count;
	private float _shake_offset;

	private bool _is_success;
	
	private Vector3 _cached_position;

	void Awake()
	{
		_cached_position = this.transform.localPosition; 
	}

	void OnEnable()
	{
		shake = true;
        _is_success = false;
        _shake_count = 0;
		StartCoroutine("check_shake_count");
	}

	void Update ()
	{
		if(shake)
		{
			// PingPong over 0.05 seconds gives v from 0 to 1 and back, so the object moves up to
			// 15 units above its Awake position.
			float v = Mathf.PingPong (Time.time, 0.05f) / 0.05f;   
			_shake_offset = Mathf.Lerp (0f, _shake_amout, v);
			transform.localPosition = 
				new Vector3(_cached_position.x, 
				            _cached_position.y + _shake_offset, 
				            _cached_position.z);	
		}
	}

	IEnumerator check_shake_count()
	{
        do
        {
            yield return 0;
                
            if (_is_success)
                break;

            // Input.acceleration is in g, so this needs a magnitude above about 3.16; the eleventh
            // qualifying frame, consecutive or not, succeeds.
            if (Input.acceleration.sqrMagnitude > 10f)
            {
                _shake_count += 1;
                if (_shake_count > 10)
                {
                    _is_success = true;
                    Singleton<QuickTimeEventManager>.Instance.complete_shake_event();
                }
            }
        }
        while (!_is_success);
    }
}
