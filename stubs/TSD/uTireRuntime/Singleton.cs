// Stand-in for TSD uTire's Singleton<T>: Instance finds the component in the scene, or creates a
// game object holding one when there is none.
using UnityEngine;

namespace TSD.uTireRuntime
{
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
                }
                if (instance == null)
                {
                    instance = new GameObject(typeof(T).Name).AddComponent<T>();
                }
                return instance;
            }
        }
    }
}
