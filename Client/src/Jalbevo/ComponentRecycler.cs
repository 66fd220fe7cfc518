using UnityEngine;

namespace Jalbevo
{
    /// <summary>
    /// Pooled objects by their component: a recycled one is hidden until it is taken again.
    /// </summary>
    public class ComponentRecycler<T> : Recycler<T> where T : Component
    {
        public static new void Recycle(T obj)
        {
            obj.gameObject.SetActive(false);
            Recycler<T>.Recycle(obj);
        }

        /// <summary>
        /// A pooled object of the prefab's type, shown again under parent; else a new copy of the
        /// prefab there.
        /// </summary>
        public static T New(T prefab, Transform parent)
        {
            g_Pool.RemoveAll(o => o == null);
            T obj = g_Pool.Find(o => o.GetType() == prefab.GetType());
            if (obj == null)
                obj = Object.Instantiate(prefab, parent);
            g_Pool.Remove(obj);
            obj.transform.SetParent(parent, false);
            obj.gameObject.SetActive(true);
            return obj;
        }
    }
}
