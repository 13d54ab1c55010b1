using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A cutscene take placed in a scene; GOCinemaTimeline finds it by _name. Its frames run from 1 to
/// _num_frames at _frame_rate frames a second. While it plays, every track previews the frame
/// reached once per game frame, and the last frame is always previewed when the take ends or is
/// skipped. What a frame does (moving actors, cameras, calling events) is up to the tracks.
/// </summary>
public class GOTake : MonoBehaviour
{
	// Name GOCinemaTimeline plays it by.
	public string _name;
	// Frames a second.
	public int _frame_rate = 24;
	// Last frame.
	public int _num_frames = 1;
	public List<GOTrack> _tracks = new List<GOTrack>();

	private bool _is_playing = false;
	private bool _loop = false;
	private float _frame = 1f;
	private float _speed = 1f;
	// The frame previewed before the current one; a track that acts on the frames passed acts on
	// those after it. 0 on the first preview of a play, and just before the last frame on a skip.
	private float _passed_frame = 0f;

	public float passed_frame
	{
		get { return _passed_frame; }
	}

	public bool is_playing
	{
		get { return _is_playing; }
	}

	// Plays from frame 1 at normal speed.
	public void play(bool loop)
	{
		_loop = loop;
		_speed = 1f;
		_frame = 1f;
		_passed_frame = 0f;
		_is_playing = true;
		preview_frame(_frame);
	}

	// Jumps a playing take to its last frame, which ends it.
	public void skip()
	{
		if (!_is_playing)
			return;

		_is_playing = false;
		_frame = _num_frames;
		_passed_frame = _num_frames - 1;
		preview_frame(_frame);
	}

	// Ends the take where it is.
	public void stop()
	{
		_is_playing = false;
	}

	// 1 is normal speed; 0 holds the take on its frame.
	public void set_speed(float speed)
	{
		_speed = Mathf.Max(speed, 0f);
	}

	void Update()
	{
		if (!_is_playing)
			return;

		_passed_frame = _frame;
		_frame += Time.deltaTime * _frame_rate * _speed;
		if (_frame >= _num_frames)
		{
			if (_loop && _num_frames > 1)
			{
				// The overshoot carries into the next round, so a loop keeps its pace.
				_frame = 1f + (_frame - 1f) % (_num_frames - 1);
			}
			else
			{
				// Cleared before the preview, so a track's event on the last frame may start
				// another take.
				_frame = _num_frames;
				_is_playing = false;
			}
		}
		preview_frame(_frame);
	}

	private void preview_frame(float frame)
	{
		foreach (GOTrack track in _tracks)
		{
			if (track == null) continue;

			track.previewFrame(frame);
		}
	}
} // End of Class
