/*
 * Plays the named sound, passing the name as both of the first two arguments together with this
 * object.
 */
using UnityEngine;

public class AnimationEventTEMP : MonoBehaviour 
{
    public void PlaySound(string name)
    {
        Global.sound.Play(name, name, gameObject);
    }
}
