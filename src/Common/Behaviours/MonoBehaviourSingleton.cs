using UnityEngine;

namespace Common.Behaviours
{
    public class MonoBehaviourSingleton<T> : MonoBehaviour where T : MonoBehaviourSingleton<T>
    {
        /// <summary>
        /// The live T, or a new one on its own object when there is none yet.
        /// </summary>
        public static T get
        {
            get
            {
                var instance = FindObjectOfType<T>();
                if (instance == null)
                    instance = new GameObject(typeof(T).Name).AddComponent<T>();
                return instance;
            }
        }
    }
}
