using UnityEngine;

namespace Jalbevo
{
    /// <summary>
    /// A stage's surface, from a mesh's vertices and triangles: the face normals and each
    /// triangle's neighbours. Objects walk on it from triangle to triangle.
    /// </summary>
    public class _GEOMETRY_
    {
        public Vector3[] m_FaceNormals;
        /// <summary>
        /// Three per triangle: the triangle across edge i (corner i to corner i + 1), -1 at a
        /// boundary.
        /// </summary>
        public int[] m_Neighbours;

        private Vector3[] m_Vertices;
        private int[] m_Triangles;

        public _GEOMETRY_(Vector3[] vertices, int[] triangles)
        {
            m_Vertices = vertices;
            m_Triangles = triangles;
            m_FaceNormals = new Vector3[triangles.Length / 3];
            m_Neighbours = new int[triangles.Length];
            for (int t = 0; t < m_FaceNormals.Length; ++t)
                m_FaceNormals[t] = Vector3.Cross(Corner(t, 1) - Corner(t, 0), Corner(t, 2) - Corner(t, 0)).normalized;
            for (int e = 0; e < triangles.Length; ++e)
            {
                m_Neighbours[e] = -1;
                for (int f = 0; f < triangles.Length; ++f)
                    if (f / 3 != e / 3 && Corner(e / 3, e) == Corner(f / 3, f + 1) && Corner(e / 3, e + 1) == Corner(f / 3, f))
                        m_Neighbours[e] = f / 3;
            }
        }

        private Vector3 Corner(int triangle, int i)
        {
            return m_Vertices[m_Triangles[triangle * 3 + i % 3]];
        }

        /// <summary>
        /// The unit normal of edge i in the face, pointing into the triangle.
        /// </summary>
        private Vector3 Inward(int triangle, int i)
        {
            return Vector3.Cross(m_FaceNormals[triangle], Corner(triangle, i + 1) - Corner(triangle, i)).normalized;
        }

        /// <summary>
        /// Walks from start as far as pos lies ahead; at a boundary the motion goes on along the edge.
        /// </summary>
        public void MoveSlide(ref int triangle, Vector3 tan, Vector3 start, ref Vector3 pos)
        {
            Move(ref triangle, tan, start, ref pos, false);
        }

        /// <summary>
        /// Walks from start as far as pos lies ahead; a boundary bounces the motion. Returns the
        /// direction after the last bounce, Vector3.zero when none.
        /// </summary>
        public Vector3 MoveReflect(ref int triangle, Vector3 tan, Vector3 start, ref Vector3 pos)
        {
            return Move(ref triangle, tan, start, ref pos, true);
        }

        /// <summary>
        /// The motion goes along Cross(tan, face normal): crossing an edge into a neighbour bends it
        /// into the new face about the same axis tan; a bounce or a slide gives it a new axis.
        /// </summary>
        private Vector3 Move(ref int triangle, Vector3 tan, Vector3 start, ref Vector3 pos, bool reflect)
        {
            Vector3 dir = Vector3.Cross(tan, m_FaceNormals[triangle]).normalized;
            float left = Vector3.Dot(pos - start, dir);
            bool bounced = false;
            pos = start;
            for (int step = 0; step < 32 && left > 0; ++step)
            {
                // The first edge that the motion leaves the triangle by.
                int edge = -1;
                float dist = left;
                for (int i = 0; i < 3; ++i)
                {
                    float rate = Vector3.Dot(dir, Inward(triangle, i));
                    float d = Mathf.Max(0, Vector3.Dot(pos - Corner(triangle, i), Inward(triangle, i)) / -rate);
                    if (rate < -1e-5f && d < dist)
                    {
                        dist = d;
                        edge = i;
                    }
                }
                pos += dir * dist;
                left -= dist;
                if (edge < 0)
                    break;

                Vector3 inward = Inward(triangle, edge);
                if (m_Neighbours[triangle * 3 + edge] >= 0)
                {
                    triangle = m_Neighbours[triangle * 3 + edge];
                    dir = Vector3.Cross(tan, m_FaceNormals[triangle]).normalized;
                    continue;
                }
                if (reflect)
                {
                    dir -= inward * 2 * Vector3.Dot(dir, inward);
                    bounced = true;
                }
                else
                {
                    left *= (dir - inward * Vector3.Dot(dir, inward)).magnitude;
                    dir = (dir - inward * Vector3.Dot(dir, inward)).normalized;
                }
                tan = Vector3.Cross(m_FaceNormals[triangle], dir);
            }
            return bounced ? dir.normalized : Vector3.zero;
        }

        /// <summary>
        /// The point of the triangle closest to point.
        /// </summary>
        public Vector3 ClampTriangle(int triangle, Vector3 point)
        {
            Vector3 p = point - m_FaceNormals[triangle] * Vector3.Dot(point - Corner(triangle, 0), m_FaceNormals[triangle]);
            Vector3 best = p;
            float near = float.MaxValue;
            // Outside the triangle, the closest point lies on an edge that p is outside of.
            for (int i = 0; i < 3; ++i)
            {
                Vector3 a = Corner(triangle, i);
                Vector3 e = Corner(triangle, i + 1) - a;
                Vector3 q = a + e * Mathf.Clamp01(Vector3.Dot(p - a, e) / e.sqrMagnitude);
                if (Vector3.Dot(p - a, Inward(triangle, i)) < 0 && (q - p).sqrMagnitude < near)
                {
                    near = (q - p).sqrMagnitude;
                    best = q;
                }
            }
            return best;
        }
    }
}
