using UnityEngine;

namespace Common.Managers
{
    public class Manager : MonoBehaviour
    {
        /// <summary>
        /// The live manager of type T, or a new one on its own object when there is none yet.
        /// </summary>
        public static T Get<T>() where T : Manager
        {
            var manager = FindObjectOfType<T>();
            if (manager == null)
                manager = new GameObject(typeof(T).Name).AddComponent<T>();
            return manager;
        }
    }
}
