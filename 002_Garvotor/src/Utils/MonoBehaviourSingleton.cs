/*
 * Base for the one live instance of a component. Instance finds it in the loaded scenes, also when
 * it is a subclass (MyNotificationsManager answers for NotificationsManager), and reads as null
 * once it is destroyed; an instance registers itself on Awake, so it is still found once its object is
 * deactivated. Initialize runs once, on Awake or on the first Instance read, whichever
 * comes first.
 */
using UnityEngine;

namespace Garvotor.Utils
{
    internal interface ISingletonInitializer
    {
        void EnsureInitialized();
    }

    public class MonoBehaviourSingleton<T> : MonoBehaviour, ISingletonInitializer where T : MonoBehaviour
    {
        private static T instance;
        private bool initialized;

        public static T Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = FindObjectOfType<T>();
                    (instance as ISingletonInitializer)?.EnsureInitialized();
                }

                return instance;
            }
        }

        protected virtual void Awake()
        {
            if (instance == null)
            {
                instance = this as T;
            }

            EnsureInitialized();
        }

        void ISingletonInitializer.EnsureInitialized()
        {
            EnsureInitialized();
        }

        private void EnsureInitialized()
        {
            if (initialized)
            {
                return;
            }

            initialized = true;
            Initialize();
        }

        protected virtual void Initialize()
        {
        }
    }
}
