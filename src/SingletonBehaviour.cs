/*
 * Gives each MonoBehaviour subclass T one globally reachable instance; a later duplicate destroys
 * its whole GameObject.
 */
using UnityEngine;

public class SingletonBehaviour<T> : MonoBehaviour where T : MonoBehaviour
{
    public static T instance;

    public virtual void Awake()
    {
        if (instance)
            Destroy(gameObject);
        else
            instance = this as T;
    }
    public virtual void OnDestroy()
    {
        if (instance == this) instance = null;
    }
}
