/*
 * Lazily resolves one component of type T: the cached one, else one found in the scene, else a new
 * GameObject named after T with T added.
 */
using UnityEngine;

public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    static protected T instance;
 
    static public T Instance
    {
        get {
            // Unity's null check is also true for destroyed objects.
            if (instance == null) {
                instance = (T)FindObjectOfType(typeof(T));
                if (instance == null)
                {
                    GameObject singleton_obj = new GameObject (typeof(T).ToString());
                    instance = singleton_obj.AddComponent<T>();
                }
            }
            return instance;
        }
    }
}
