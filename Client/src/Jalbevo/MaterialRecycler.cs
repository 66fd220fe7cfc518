using UnityEngine;

namespace Jalbevo
{
    /// <summary>
    /// Pooled copies of materials, for fades that must not touch the shared one.
    /// </summary>
    public class MaterialRecycler : Recycler<Material>
    {
        /// <summary>
        /// A copy of source: a pooled material when there is one, else a new one.
        /// </summary>
        public static Material New(Material source)
        {
            if (g_Pool.Count == 0)
                return new Material(source);
            Material mat = g_Pool[g_Pool.Count - 1];
            g_Pool.RemoveAt(g_Pool.Count - 1);
            mat.shader = source.shader;
            mat.CopyPropertiesFromMaterial(source);
            return mat;
        }
    }
}
