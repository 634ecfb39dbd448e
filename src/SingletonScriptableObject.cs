/*
 * Lazily finds and caches the single loaded asset of type T. If there is none or more than one, it
 * logs a message and returns null without caching, so the search repeats on the next access.
 */
using UnityEngine;

public abstract class SingletonScriptableObject<T> : ScriptableObject where T : ScriptableObject
{
    private static T instance = null;

    public static T Instance
    {
        get
        {
            if (instance == null)
            {
                // Finds loaded objects of T, not only those in scenes.
                T[] assets = Resources.FindObjectsOfTypeAll<T>();

                if(assets == null || assets.Length < 1)
                {
                    Debug.Log("Singletoninstanz ist null");
                    return null;
                }
                else if(assets.Length > 1)
                {
                    Debug.Log("Singletoninstanz ist größer als 1");
                    return null;
                }
                instance = assets[0];
            }
            return instance;
        }
    }
}
