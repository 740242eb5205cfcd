/*
 * Gives each MonoBehaviour type a lazily found or created shared instance; if none exists, the
 * getter adds a new T to a fresh GameObject that survives scene loads.
 */
using UnityEngine;

public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    static object _lock = new object();
    public static T Instance
    {
        get
        {
            // The flag is static per closed type T and set when the application quits, so a T destroyed
            // before then (a duplicate, a scene unloaded) leaves Instance to find or make another.
            if (applicationIsQuitting)
                return null;
            lock (_lock)
            {
                if (_instance == null)
                {
                    _instance = (T)FindObjectOfType(typeof(T));

                    if (FindObjectsOfType(typeof(T)).Length > 1)
                    {
                        return _instance;
                    }

                    if (_instance == null)
                    {
                        GameObject singleton = new GameObject();
                        _instance = singleton.AddComponent<T>();
                        singleton.name = "(singleton) " + typeof(T).ToString();

                        DontDestroyOnLoad(singleton);
                    }
                }

                return _instance;
            }
        }
    }
    private static bool applicationIsQuitting = false;
    private static T _instance;
    public void OnApplicationQuit()
    {

        applicationIsQuitting = true;

    }

}
