namespace HFramework
{
    // One shared instance of a plain class, made on first use; of a component, the scene's own (GameManager).
    public class Singleton<T> where T : class, new()
    {
        private static T s_instance;

        public static T Instance
        {
            get
            {
                if (typeof(UnityEngine.Component).IsAssignableFrom(typeof(T)))
                    return UnityEngine.Object.FindObjectOfType(typeof(T)) as T;
                if (s_instance == null)
                {
                    s_instance = new T();
                    Singletons.made += () => s_instance = null;
                }
                return s_instance;
            }
        }
    }

    // The plain singletons made so far, forgotten together when the program starts anew (the host's Boot: a new process
    // of the player), so that each is made again on first use and reads its own prefs.
    public static class Singletons
    {
        internal static System.Action made;

        public static void ForgetAll()
        {
            System.Action forget = made;
            made = null;
            forget?.Invoke();
        }
    }
}
