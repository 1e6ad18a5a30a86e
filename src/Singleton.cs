/*
 * Keeps one instance per subclass. The first instance to wake becomes Instance, and any later one
 * destroys its whole GameObject. Instance is null before any Awake and is cleared only when the
 * registered instance is destroyed.
 */
using UnityEngine;

public class Singleton<T> : MonoBehaviour where T : Singleton<T>
{
    static T _instance;

    public static T Instance => _instance;

    protected virtual void Awake()
    {
        if (_instance != null)
        {
            Destroy(gameObject);
        }
        else
        {
            _instance = this as T;
        }
    }

    protected virtual void OnDestroy()
    {
        if (_instance == this)
            _instance = null;
    }
}
