using UnityEngine;

/// <summary>
/// The one T kept across scenes: a second copy, made when a scene loads again, removes itself and
/// the first one stays.
/// </summary>
public abstract class PersistentSingleton<T> : MonoBehaviour where T : PersistentSingleton<T>
{
    public static T instance;

    /// <summary>
    /// Called from Awake; false for a second copy, which is destroyed.
    /// </summary>
    protected bool KeepFirst()
    {
        if (instance == null)
        {
            instance = (T)this;
            DontDestroyOnLoad(gameObject);
            return true;
        }
        Destroy(gameObject);
        return false;
    }
}
