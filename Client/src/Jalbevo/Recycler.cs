using System.Collections.Generic;

namespace Jalbevo
{
    /// <summary>
    /// A pool of objects kept for reuse.
    /// </summary>
    public class Recycler<T> where T : class
    {
        protected static readonly List<T> g_Pool = new List<T>();

        public static void Recycle(T obj)
        {
            if (!g_Pool.Contains(obj))
                g_Pool.Add(obj);
        }
    }
}
