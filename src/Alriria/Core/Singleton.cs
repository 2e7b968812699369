namespace Alriria.Core {
    /// <summary>
    /// One shared instance per type, made on first use. The instance is kept as soon as it is
    /// constructed, so a constructor may already reach shared().
    /// </summary>
    public class Singleton<T> where T : class, new() {
        private static T instance;

        public Singleton() {
            instance = this as T;
        }

        public static T shared() {
            if (instance == null) {
                new T();
            }
            return instance;
        }
    }
}
