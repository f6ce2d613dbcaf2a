/*
 * Lazily creates a T with its parameterless constructor on the first Instance read, and returns
 * that stored value on later reads.
 */
namespace Util
{
    // Singletonテンプレートクラスです。
    public class Singleton<T> where T : new()
    {
        public static T Instance
        {
            get 
            {
                if(_Instance == null)
                {
                    _Instance = new T();
                }
                return _Instance;
            }
        }

        private static T _Instance = default(T);
    }
}
