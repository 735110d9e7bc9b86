using UnityEngine;

/// <summary>
/// Subclasses declare their own private Awake, so the instance is looked up lazily on first use
/// instead of being registered from a base Awake. Instance is null when no such object exists.
/// </summary>
public abstract class MonoSingleton<T> : MonoBehaviour where T : MonoBehaviour
{
    protected static T instance;

    public static T Instance
    {
        get
        {
            // A destroyed instance compares equal to null, so a reloaded scene finds its new one.
            if (instance == null)
                instance = FindObjectOfType<T>(true);
            return instance;
        }
    }

    /// <summary>
    /// True when an instance has already been found or claimed and is still alive. Never searches.
    /// </summary>
    public static bool IsInitialized => instance != null;

    /// <summary>
    /// Keeps the first instance across scene loads. A later duplicate destroys its own GameObject
    /// and returns true, so its caller should stop.
    /// </summary>
    public bool DontDestroyOnLoadAndStopIfMeReturnTrue()
    {
        if (instance != null && instance != this)
        {
            Destroy(gameObject);
            return true;
        }
        instance = this as T;
        DontDestroyOnLoad(gameObject);
        return false;
    }
}
