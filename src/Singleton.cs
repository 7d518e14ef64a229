using UnityEngine;

/// <summary>
/// Base for managers that must outlive a scene change: Instance gives the live T, or creates a
/// GameObject named after T with a T on it, kept across scene loads.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T instance;

    public static T Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<T>();
                if (instance == null)
                {
                    GameObject singleton = new GameObject(typeof(T).Name);
                    DontDestroyOnLoad(singleton);
                    instance = singleton.AddComponent<T>();
                }
            }
            return instance;
        }
    }
}
