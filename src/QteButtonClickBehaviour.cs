/*
 * Runs a timed button-mashing event. A score drains every second and rises with each left or right
 * press. The QteManager singleton is told of success when the score reaches _complete_point within
 * _duration seconds, and of failure when time runs out or the score falls to 0. Each frame also
 * tints both buttons and both backgrounds red, green or white by score band.
 */
using UnityEngine;
using UnityEngine.UI;

public class QteButtonClickBehaviour : MonoBehaviour
{
    public Image _left_button;
    public Image _right_button;
    public RectTransform _left_effect;
    public RectTransform _right_effect;
    public Image _left_bg;
    public Image _right_bg;
    private float _timer = 0.0f;
    private float _decrease_timer = 0.0f;
    public float _duration = 5f;
    public int _current_point = 50;
    public int _complete_point = 100;
    public int _decrease_point = -10;
    public int _increase_point = 15;
    public int _danger_point = 20;
    public int _safty_point = 70;

	// Use this for initialization
	void Start ()
    {
        reset();
	}

    public void reset()
    {
        // Sets the score to 50 whatever value _current_point was given in the inspector, and
        // leaves _decrease_timer as it is.
        _current_point = 50;
        _timer = 0.0f;
    }
	
    void draw_qte_status()
    {
        // With the defaults, a score of 20 or less shows red, 70 or more shows green, and anything
        // else shows white. The zero check runs only inside the red band, which 0 falls into while
        // _danger_point is not negative.
        if(_current_point <= _danger_point)
        {
            _left_button.color = Color.red;
            _right_button.color = Color.red;
            _left_bg.color = Color.red;
            _right_bg.color = Color.red;

            if(_current_point <= 0)
            {                
                Singleton<QteManager>.Instance.complete_qte(false, QteManager.qte_swipe.swipe_none);
            }
        }else if(_current_point >= _safty_point)
        {
            _left_button.color = Color.green;
            _right_button.color = Color.green;
            _left_bg.color = Color.green;
            _right_bg.color = Color.green;
        }
        else
        {
            _left_button.color = Color.white;
            _right_button.color = Color.white;
            _left_bg.color = Color.white;
            _right_bg.color = Color.white;
        }
    }

	// Update is called once per frame
	void Update ()
    {
        _timer += Time.deltaTime;
        _decrease_timer += Time.deltaTime;

        // deltaTime is already scaled, so the drain runs once per game second and stops while
        // timeScale is 0.
        if (_decrease_timer >= 1.0f)
        {
            _decrease_timer = 0.0f;
            _current_point += _decrease_point;
        }
        
        // With the defaults (start at 50, +15 per press, -10 per second), four presses before the
        // first drain reach 110 and succeed.
        if (_timer <= _duration)
        {
            if(_current_point >= _complete_point)
            {                
                Singleton<QteManager>.Instance.complete_qte(true, QteManager.qte_swipe.swipe_none);
            }            
        }else
        {            
            Singleton<QteManager>.Instance.complete_qte(false, QteManager.qte_swipe.swipe_none);
        }

        draw_qte_status();
    }

    /// <summary>
    /// Left and right presses are scored the same way.
    /// </summary>
    public void Left_add_point()
    {
        _current_point += _increase_point;
    }

    public void Right_add_point()
    {
        _current_point += _increase_point;
    }
}
