/*
 * Plays two masking faders together. A fade request sets both faders' _flip flag only when fading
 * in, then starts playback on each fader that is assigned. A debug OnGUI panel sends fade out and
 * fade in requests, and PlayCinema starts the "Take1" timeline take.
 */
using UnityEngine;

public class MaskingFaderManager : MonoBehaviour
{
    public MaskingFaderBehaviour MF_1;
    public MaskingFaderBehaviour MF_2;

    private float delay = 2.0f;
    private bool isCloseScene = true;

    public void onFadeBehaviourStart(bool fade_in)
    {
        if (fade_in)
        {
            if (MF_1) MF_1._flip = true;
            if (MF_2) MF_2._flip = true;
        }

        OnStartAnimation();
    }

    public void onFadeBehaviourComplete()
    {
    }

    /// <summary>
    /// 화면 전체 가림
    /// 화면 보임
    /// </summary>
    public void OnStartAnimation()
    {
        if (MF_1) MF_1.play();
        if (MF_2) MF_2.play();
    }


    void OnGUI()
    {

        if (GUI.Button(new Rect(0, 0, 100, 100), "fade out"))
        {
            onFadeBehaviourStart(false);
        }

        if (GUI.Button(new Rect(0, 120, 100, 100), "fade in"))
        {
            onFadeBehaviourStart(true);
        }
    }




    public void PlayCinema()
    {
        GOCinemaTimeline.Play("Take1", false);
    }

}
