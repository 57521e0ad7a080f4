using UnityEngine;

/// <summary>
/// Base of the game's singletons. Instance is the scene's object of type T, or a new one made on
/// first use, so a manager can be reached before its Awake runs or when no data places it.
/// </summary>
public abstract class Manager<T> : MonoBehaviour where T : Manager<T>
{
    private static T _instance;

    public static T Instance
    {
        get
        {
            // A destroyed instance compares equal to null, so it is looked up again.
            if (_instance == null)
            {
                _instance = Object.FindObjectOfType<T>();
                if (_instance == null)
                {
                    _instance = new GameObject(typeof(T).Name).AddComponent<T>();
                }
            }
            return _instance;
        }
    }

    /// <summary>
    /// Called by GameManager in a fixed order; overrides set up their lookups and call this first.
    /// </summary>
    public virtual void Init()
    {
        // The first manager to initialise becomes the instance if none was found yet.
        if (_instance == null)
        {
            _instance = (T)this;
        }
    }
}
