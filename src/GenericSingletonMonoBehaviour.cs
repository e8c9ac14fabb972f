/*
 * Provides one component of type T per app. Instance returns the stored one, or finds an existing
 * T in the scene, or creates a GameObject named after T that holds a new T. Awake keeps the first
 * instance across scene loads and destroys later copies.
 */
using UnityEngine;

public class GenericSingletonMonoBehaviour<T> : MonoBehaviour where T : Component
{
    private static T instance;

    public static T Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<T> ();
                if (instance == null)
                {
                    GameObject obj = new GameObject();
                    obj.name = typeof(T).Name;
                    instance = obj.AddComponent<T>();
                }
            }
            return instance;
        }
    }

    protected virtual void Awake()
    {
        if (instance == null || instance == this)
        {
            instance = this as T;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            // A duplicate destroys its whole GameObject, including any other components on it.
            Destroy(gameObject);
        }
    }
}
