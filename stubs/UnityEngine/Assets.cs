// Stand-in for the Unity engine (UnityEngine): plain, no rendering, no sound. Blank assets and the
// yield instructions of coroutines.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Shader : Object
    {
        private static readonly Dictionary<string, Shader> g_Cache = new Dictionary<string, Shader>();

        internal Shader()
        {
        }

        public static Shader Find(string name)
        {
            Shader shader;
            // In this stub Find never returns null: an unknown name gets a new blank Shader cached
            // under that name, and a null name is treated as the empty name. Unity instead returns
            // null for a shader it cannot find.
            if (!g_Cache.TryGetValue(name ?? "", out shader) || IsNull(shader))
            {
                shader = new Shader();
                shader.name = name ?? "";
                g_Cache[shader.name] = shader;
            }
            return shader;
        }
    }

    public class Material : Object
    {
        private readonly Dictionary<string, Color> m_Colors = new Dictionary<string, Color>();

        public Material(Shader shader)
        {
            this.shader = shader;
            m_Colors["_Color"] = Color.white;
        }

        public Material(Material source)
        {
            name = source.name;
            shader = source.shader;
            m_Colors = new Dictionary<string, Color>(source.m_Colors);
        }

        public Shader shader { get; set; }

        public Color GetColor(string name)
        {
            Color c;
            return m_Colors.TryGetValue(name, out c) ? c : Color.clear;
        }

        public void SetColor(string name, Color value)
        {
            m_Colors[name] = value;
        }

        public bool HasProperty(string name)
        {
            return m_Colors.ContainsKey(name);
        }

        public void CopyPropertiesFromMaterial(Material source)
        {
            m_Colors.Clear();
            foreach (KeyValuePair<string, Color> c in source.m_Colors)
            {
                m_Colors[c.Key] = c.Value;
            }
        }
    }

    public class Sprite : Object
    {
    }

    public class TextAsset : Object
    {
        public TextAsset(string text)
        {
            this.text = text;
        }

        public string text { get; private set; }
    }

    public class AudioClip : Object
    {
        /// <summary>
        /// Every clip lasts 1 s in this stub unless it is set internally, while in Unity the length
        /// comes from the clip's audio data.
        /// </summary>
        public float length { get; internal set; } = 1;
    }

    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;

        public WaitForSeconds(float seconds)
        {
            m_Seconds = seconds;
        }
    }

    // A running coroutine: a stack of enumerators (nested ones on top) and what it waits for.
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour m_Owner;
        internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        internal bool m_Done;
        internal int m_YieldFrame;
        internal float m_WaitUntil;
        internal Coroutine m_WaitFor;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            m_Owner = owner;
            m_Stack.Push(routine);
        }

        // Runs until the next yield that waits (or the end).
        internal void Step()
        {
            m_WaitUntil = 0;
            m_WaitFor = null;
            while (!m_Done)
            {
                IEnumerator top = m_Stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch
                {
                    m_Done = true;
                    throw;
                }
                if (m_Done)
                {
                    return;
                }
                if (!moved)
                {
                    m_Stack.Pop();
                    m_Done = m_Stack.Count == 0;
                    continue;
                }
                object current = top.Current;
                if (current is IEnumerator nested)
                {
                    m_Stack.Push(nested);
                    continue;
                }
                m_YieldFrame = Time.frameCount;
                if (current is WaitForSeconds wait)
                {
                    m_WaitUntil = Time.time + wait.m_Seconds;
                }
                else if (current is Coroutine other)
                {
                    m_WaitFor = other;
                }
                return;
            }
        }

        internal bool Ready()
        {
            return Time.frameCount > m_YieldFrame && Time.time >= m_WaitUntil
                && (m_WaitFor == null || m_WaitFor.m_Done);
        }
    }
}
