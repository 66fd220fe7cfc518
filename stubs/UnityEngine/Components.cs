// Stand-in for the Unity engine (UnityEngine): plain, no rendering, no sound. Components,
// behaviours and the transform hierarchy.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject m_GameObject;
        // Lifecycle state, kept here so Instantiate (which copies fields below Component) never copies it.
        internal bool m_Awoken;
        internal bool m_Live;
        internal bool m_Started;

        public GameObject gameObject { get { return m_GameObject; } }
        public Transform transform { get { return m_GameObject.transform; } }

        public override string name
        {
            get { return m_GameObject.name; }
            set { m_GameObject.name = value; }
        }

        public T GetComponent<T>() { return m_GameObject.GetComponent<T>(); }
        public T[] GetComponents<T>() { return m_GameObject.GetComponents<T>(); }
        public T GetComponentInChildren<T>() { return m_GameObject.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>() { return m_GameObject.GetComponentsInChildren<T>(); }

        // Engine components: called when the component becomes active in the scene.
        internal virtual void OnEngineEnable()
        {
        }
    }

    public class Behaviour : Component
    {
        private bool m_Enabled = true;

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value)
                {
                    return;
                }
                m_Enabled = value;
                Engine.OnEnabledChanged(this);
            }
        }

        public bool isActiveAndEnabled
        {
            get { return m_Enabled && !m_Destroyed && m_GameObject.activeInHierarchy; }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return Engine.StartCoroutine(this, routine);
        }
    }

    public class Transform : Component, IEnumerable
    {
        internal Transform m_Parent;
        internal readonly List<Transform> m_Children = new List<Transform>();
        private Vector3 m_LocalPosition;
        private Quaternion m_LocalRotation = Quaternion.identity;
        private Vector3 m_LocalScale = Vector3.one;

        public Vector3 localPosition
        {
            get { return m_LocalPosition; }
            set { m_LocalPosition = value; }
        }

        public Quaternion localRotation
        {
            get { return m_LocalRotation; }
            set { m_LocalRotation = value; }
        }

        public Vector3 localScale
        {
            get { return m_LocalScale; }
            set { m_LocalScale = value; }
        }

        public Vector3 position
        {
            get { return m_Parent is null ? m_LocalPosition : m_Parent.ToWorld(m_LocalPosition); }
            set { m_LocalPosition = m_Parent is null ? value : m_Parent.ToLocal(value); }
        }

        public Quaternion rotation
        {
            get { return m_Parent is null ? m_LocalRotation : m_Parent.rotation * m_LocalRotation; }
            set { m_LocalRotation = m_Parent is null ? value : Quaternion.Inverse(m_Parent.rotation) * value; }
        }

        // A point in this transform's space to world space (full TRS up the chain).
        private Vector3 ToWorld(Vector3 p)
        {
            Vector3 s = new Vector3(p.x * m_LocalScale.x, p.y * m_LocalScale.y, p.z * m_LocalScale.z);
            Vector3 r = m_LocalPosition + m_LocalRotation * s;
            return m_Parent is null ? r : m_Parent.ToWorld(r);
        }

        private Vector3 ToLocal(Vector3 p)
        {
            if (!(m_Parent is null))
            {
                p = m_Parent.ToLocal(p);
            }
            Vector3 q = Quaternion.Inverse(m_LocalRotation) * (p - m_LocalPosition);
            return new Vector3(Div(q.x, m_LocalScale.x), Div(q.y, m_LocalScale.y), Div(q.z, m_LocalScale.z));
        }

        private static float Div(float a, float b)
        {
            return b == 0 ? 0 : a / b;
        }

        public Transform parent
        {
            get { return m_Parent; }
            set { SetParent(value, true); }
        }

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            bool was = gameObject.activeInHierarchy;
            if (SetParentRaw(parent, worldPositionStays))
            {
                Engine.OnActiveChanged(gameObject, was);
            }
        }

        internal bool SetParentRaw(Transform parent, bool worldPositionStays)
        {
            if (IsNull(parent))
            {
                parent = null;
            }
            if (ReferenceEquals(parent, m_Parent))
            {
                return false;
            }
            for (Transform t = parent; !(t is null); t = t.m_Parent)
            {
                if (ReferenceEquals(t, this))
                {
                    Debug.LogError("SetParent: " + name + " cannot be a child of its own descendant.");
                    return false;
                }
            }
            Vector3 wp = position;
            Quaternion wr = rotation;
            if (!(m_Parent is null))
            {
                m_Parent.m_Children.Remove(this);
            }
            m_Parent = parent;
            if (!(parent is null))
            {
                parent.m_Children.Add(this);
            }
            if (worldPositionStays)
            {
                position = wp;
                rotation = wr;
            }
            return true;
        }

        public int childCount { get { return m_Children.Count; } }

        public Transform GetChild(int index)
        {
            return m_Children[index];
        }

        // Over a snapshot, so children may be destroyed or moved while enumerating.
        public IEnumerator GetEnumerator()
        {
            return m_Children.ToArray().GetEnumerator();
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta { get; set; }

        /// <summary>
        /// anchoredPosition here is just the x and y of localPosition. In Unity it is the pivot's
        /// offset from the anchor reference point, so it need not equal localPosition.
        /// </summary>
        public Vector2 anchoredPosition
        {
            get { return new Vector2(localPosition.x, localPosition.y); }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }
    }

    public class Camera : Behaviour
    {
        public float fieldOfView { get; set; } = 60;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000;
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5;
        /// <summary>
        /// aspect is always the screen's width over its height and has no setter, whereas Unity
        /// lets a script set a camera's aspect.
        /// </summary>
        public float aspect { get { return Screen.width / (float)Screen.height; } }
        public int pixelWidth { get { return Screen.width; } }
        public int pixelHeight { get { return Screen.height; } }

        // Half the view's height at distance z along the camera's forward.
        private float HalfHeight(float z)
        {
            return orthographic ? orthographicSize : (float)System.Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * z;
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float h = HalfHeight(p.z);
            float w = h * aspect;
            return new Vector3((p.x / w + 1) * 0.5f * pixelWidth, (p.y / h + 1) * 0.5f * pixelHeight, p.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float h = HalfHeight(position.z);
            float w = h * aspect;
            Vector3 p = new Vector3((position.x / pixelWidth * 2 - 1) * w, (position.y / pixelHeight * 2 - 1) * h, position.z);
            return transform.position + transform.rotation * p;
        }
    }

    public class Canvas : Behaviour
    {
    }

    public class Renderer : Component
    {
        private Material[] m_Materials = new Material[0];
        private Material m_Instance;

        public Material sharedMaterial
        {
            get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
            set { m_Materials = new Material[] { value }; }
        }

        public Material[] sharedMaterials
        {
            get { return (Material[])m_Materials.Clone(); }
            set { m_Materials = value == null ? new Material[0] : (Material[])value.Clone(); }
        }

        // The renderer's own copy of its first material, made on first use as Unity does.
        public Material material
        {
            get
            {
                Material shared = sharedMaterial;
                if (IsNull(shared))
                {
                    return null;
                }
                if (!ReferenceEquals(shared, m_Instance))
                {
                    m_Instance = new Material(shared);
                    m_Materials[0] = m_Instance;
                }
                return m_Instance;
            }
            set { sharedMaterial = value; }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SkinnedMeshRenderer : Renderer
    {
    }

    public class ParticleSystemRenderer : Renderer
    {
    }

    public class SpriteRenderer : Renderer
    {
        public Color color { get; set; } = Color.white;
    }

    public class ParticleSystem : Component
    {
        private bool m_Playing;
        private float m_StartTime;
        private bool m_Loop;

        public float startSize { get; set; }
        public float duration { get; set; } = 1;
        public bool playOnAwake { get; set; } = true;

        public bool loop
        {
            get { return m_Loop; }
            set
            {
                if (m_Loop && !value && m_Playing && duration > 0)
                {
                    // The current cycle plays to its end.
                    m_StartTime += (float)System.Math.Floor((Time.time - m_StartTime) / duration) * duration;
                }
                m_Loop = value;
            }
        }

        public bool isPlaying
        {
            get { return m_Playing && (m_Loop || Time.time - m_StartTime < duration); }
        }

        public void Play()
        {
            m_Playing = true;
            m_StartTime = Time.time;
        }

        public void Stop()
        {
            m_Playing = false;
        }

        internal override void OnEngineEnable()
        {
            if (playOnAwake)
            {
                Play();
            }
        }
    }

    public class AudioSource : Behaviour
    {
        private float m_Start;
        private float m_End = -1;

        public AudioClip clip { get; set; }

        public bool isPlaying
        {
            get
            {
                float t = Time.time;
                return (t >= m_Start && t < m_End);
            }
        }

        public void Play()
        {
            PlayDelayed(0);
        }

        /// <summary>
        /// Neither Play nor PlayDelayed checks enabled or whether the object is active, and both
        /// start timing anyway. Unity refuses to play a disabled AudioSource and logs a warning.
        /// </summary>
        public void PlayDelayed(float delay)
        {
            m_Start = Time.time + delay;
            m_End = IsNull(clip) ? m_Start : m_Start + clip.length;
        }
    }
}
