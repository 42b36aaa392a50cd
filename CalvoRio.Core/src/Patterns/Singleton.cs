/*
 * Creates the single instance of T on first use of Singleton<T> by calling a non-public
 * parameterless instance constructor through reflection.
 */
using System.Reflection;
using CalvoRio.Core.Extensions;

namespace CalvoRio.Core.Patterns
{
    public class Singleton<T> where T : class
    {
        public static readonly T Instance;

        static Singleton()
        {
            Instance = (T)typeof(T).InvokeMember(typeof(T).Name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.CreateInstance, null, null, null);
        }
    }
}
