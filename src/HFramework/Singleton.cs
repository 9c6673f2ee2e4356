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
                    s_instance = new T();
                return s_instance;
            }
        }
    }
}
