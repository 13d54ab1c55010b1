/*
 * Base for scene controllers, and LevelLoader calls OnLoadingCompleted on every instance.
 */
using UnityEngine;

public class SceneManager : MonoBehaviour
{
    public virtual void OnLoadingCompleted()
    {
    }

    public virtual void OnLoadingFailed()
    {
    }
}
