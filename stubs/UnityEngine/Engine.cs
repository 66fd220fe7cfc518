// Stand-in for the Unity engine (UnityEngine): plain, no rendering. The host's part: plays frames,
// sends Unity's messages by name, runs coroutines, instantiates and destroys.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> g_SceneObjects = new List<GameObject>();
        private static readonly List<MonoBehaviour> g_Behaviours = new List<MonoBehaviour>();
        private static readonly List<Coroutine> g_Coroutines = new List<Coroutine>();
        private static readonly List<Object> g_PendingDestroy = new List<Object>();
        private static readonly Dictionary<(Type, string), MethodInfo> g_Messages = new Dictionary<(Type, string), MethodInfo>();
        private static readonly Dictionary<Type, FieldInfo[]> g_CopyFields = new Dictionary<Type, FieldInfo[]>();
        private static readonly Dictionary<Type, FieldInfo[]> g_SerializedFields = new Dictionary<Type, FieldInfo[]>();

        public static string ResourcesFolder { get; set; } = Path.Combine(AppContext.BaseDirectory, "Resources");

        // Plays one frame: time moves, then Start, Update, coroutines, LateUpdate, pending Destroys.
        public static void Frame(float deltaTime)
        {
            // A frame here sends no FixedUpdate and runs no physics step, unlike Unity's player
            // loop.
            Time.deltaTime = deltaTime;
            Time.g_Time += deltaTime;
            // Real time here is the sum of the frame steps, not the wall clock that Unity's real
            // time follows.
            Time.g_Realtime += deltaTime;
            Time.frameCount++;

            MonoBehaviour[] behaviours = g_Behaviours.ToArray();
            foreach (MonoBehaviour b in behaviours)
            {
                TryStart(b);
            }
            foreach (MonoBehaviour b in behaviours)
            {
                if (b.m_Awoken && b.isActiveAndEnabled)
                {
                    TryStart(b);
                    Send(b, "Update");
                }
            }
            ResumeCoroutines(false);
            // A coroutine waiting for one that finished in this pass goes on in the same frame.
            while (ResumeCoroutines(true))
            {
            }
            g_Coroutines.RemoveAll(c => c.m_Done);
            foreach (MonoBehaviour b in behaviours)
            {
                if (b.m_Started && b.isActiveAndEnabled)
                {
                    Send(b, "LateUpdate");
                }
            }
            FlushDestroys();
        }

        // Destroys every scene object now (OnDisable/OnDestroy sent), drops coroutines and pending
        // destroys. Time is kept.
        public static void Reset()
        {
            g_PendingDestroy.Clear();
            foreach (GameObject go in g_SceneObjects.ToArray())
            {
                if (!go.m_Destroyed && go.transform.m_Parent is null)
                {
                    DestroyNow(go);
                }
            }
            foreach (GameObject go in g_SceneObjects)
            {
                foreach (Component c in go.m_Components)
                {
                    Forget(c);
                }
                go.m_Destroyed = true;
            }
            g_SceneObjects.Clear();
            g_Behaviours.Clear();
            g_Coroutines.Clear();
            g_PendingDestroy.Clear();
        }

        private static bool ResumeCoroutines(bool onlyJoins)
        {
            bool resumed = false;
            foreach (Coroutine co in g_Coroutines.ToArray())
            {
                if (co.m_Done || (onlyJoins && co.m_WaitFor == null))
                {
                    continue;
                }
                if (Object.IsNull(co.m_Owner) || !co.m_Owner.gameObject.activeInHierarchy)
                {
                    co.m_Done = true;
                }
                else if (co.Ready())
                {
                    co.Step();
                    resumed = true;
                }
            }
            return resumed;
        }

        private static void TryStart(MonoBehaviour b)
        {
            if (!b.m_Started && b.m_Awoken && b.isActiveAndEnabled)
            {
                b.m_Started = true;
                Send(b, "Start");
            }
        }

        private static MethodInfo FindMessage(Type type, string name)
        {
            MethodInfo m;
            if (g_Messages.TryGetValue((type, name), out m))
            {
                return m;
            }
            const BindingFlags flags = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                m = t.GetMethod(name, flags, null, Type.EmptyTypes, null);
                if (m != null)
                {
                    break;
                }
            }
            g_Messages[(type, name)] = m;
            return m;
        }

        // Exceptions thrown by game code come out unwrapped.
        internal static void Send(MonoBehaviour b, string name)
        {
            MethodInfo m = FindMessage(b.GetType(), name);
            if (m == null)
            {
                return;
            }
            // Unity catches an exception thrown by a message, logs it and carries on with the
            // frame. Here the exception leaves Frame, so behaviours later in the pass miss that
            // frame's messages.
            object result = m.Invoke(b, BindingFlags.DoNotWrapExceptions, null, null, null);
            if (name == "Start" && result is IEnumerator routine)
            {
                StartCoroutine(b, routine);
            }
        }

        internal static void Register(Component c)
        {
            if (c is MonoBehaviour b)
            {
                g_Behaviours.Add(b);
            }
        }

        internal static void ActivateComponent(Component c)
        {
            if (!(c is MonoBehaviour b))
            {
                if (!c.m_Live)
                {
                    c.m_Live = true;
                    c.m_Awoken = true;
                    c.OnEngineEnable();
                }
                return;
            }
            if (!b.m_Awoken)
            {
                b.m_Awoken = true;
                Send(b, "Awake");
            }
            if (!b.m_Live && b.enabled && !b.m_Destroyed && b.gameObject.activeInHierarchy)
            {
                b.m_Live = true;
                Send(b, "OnEnable");
            }
        }

        private static void DeactivateComponent(Component c)
        {
            bool live = c.m_Live;
            c.m_Live = false;
            if (c is MonoBehaviour b)
            {
                if (live)
                {
                    Send(b, "OnDisable");
                }
                StopCoroutines(b);
            }
        }

        // The object and its active children became active in the scene.
        private static void Activate(GameObject go)
        {
            foreach (Component c in go.m_Components.ToArray())
            {
                if (!go.activeInHierarchy)
                {
                    return;
                }
                ActivateComponent(c);
            }
            foreach (Transform child in go.transform.m_Children.ToArray())
            {
                if (child.gameObject.activeInHierarchy)
                {
                    Activate(child.gameObject);
                }
            }
        }

        private static void Deactivate(GameObject go)
        {
            foreach (Component c in go.m_Components.ToArray())
            {
                DeactivateComponent(c);
            }
            foreach (Transform child in go.transform.m_Children.ToArray())
            {
                if (child.gameObject.m_ActiveSelf)
                {
                    Deactivate(child.gameObject);
                }
            }
        }

        internal static void OnActiveChanged(GameObject go, bool wasActive)
        {
            if (!go.m_IsScene || go.m_Destroyed)
            {
                return;
            }
            bool now = go.activeInHierarchy;
            if (now && !wasActive)
            {
                Activate(go);
            }
            else if (!now && wasActive)
            {
                Deactivate(go);
            }
        }

        internal static void OnEnabledChanged(Behaviour behaviour)
        {
            if (!(behaviour is MonoBehaviour b) || !b.gameObject.m_IsScene || !b.m_Awoken || b.m_Destroyed)
            {
                return;
            }
            if (b.enabled && !b.m_Live && b.gameObject.activeInHierarchy)
            {
                b.m_Live = true;
                Send(b, "OnEnable");
            }
            else if (!b.enabled && b.m_Live)
            {
                b.m_Live = false;
                Send(b, "OnDisable");
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null)
            {
                Debug.LogError("StartCoroutine: the routine is null.");
                return null;
            }
            if (owner.m_Destroyed || !owner.gameObject.m_IsScene || !owner.gameObject.activeInHierarchy)
            {
                Debug.LogWarning("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine(owner, routine);
            g_Coroutines.Add(co);
            co.Step();
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine co in g_Coroutines)
            {
                if (ReferenceEquals(co.m_Owner, owner))
                {
                    co.m_Done = true;
                }
            }
        }

        internal static void QueueDestroy(Object obj)
        {
            if (!Object.IsNull(obj) && !g_PendingDestroy.Contains(obj))
            {
                g_PendingDestroy.Add(obj);
            }
        }

        private static void FlushDestroys()
        {
            while (g_PendingDestroy.Count > 0)
            {
                Object[] pending = g_PendingDestroy.ToArray();
                g_PendingDestroy.Clear();
                foreach (Object obj in pending)
                {
                    if (obj.m_Destroyed)
                    {
                        continue;
                    }
                    if (obj is GameObject go)
                    {
                        DestroyNow(go);
                    }
                    else if (obj is Transform)
                    {
                        Debug.LogError("Destroying a Transform is not allowed; destroy its GameObject.");
                    }
                    else if (obj is Component c)
                    {
                        DestroyComponent(c);
                    }
                    else
                    {
                        obj.m_Destroyed = true;
                    }
                }
            }
        }

        private static void DestroyNow(GameObject go)
        {
            if (go.m_IsScene && go.activeInHierarchy)
            {
                Deactivate(go);
            }
            List<GameObject> tree = new List<GameObject>();
            CollectTree(go, tree);
            foreach (GameObject g in tree)
            {
                foreach (Component c in g.m_Components.ToArray())
                {
                    if (c is MonoBehaviour b && b.m_Awoken)
                    {
                        Send(b, "OnDestroy");
                    }
                }
            }
            go.transform.SetParentRaw(null, false);
            foreach (GameObject g in tree)
            {
                foreach (Component c in g.m_Components)
                {
                    Forget(c);
                }
                g.m_Destroyed = true;
                g_SceneObjects.Remove(g);
            }
        }

        private static void DestroyComponent(Component c)
        {
            if (c is MonoBehaviour b)
            {
                if (b.m_Live)
                {
                    b.m_Live = false;
                    Send(b, "OnDisable");
                }
                if (b.m_Awoken)
                {
                    Send(b, "OnDestroy");
                }
            }
            c.gameObject.m_Components.Remove(c);
            Forget(c);
        }

        private static void Forget(Component c)
        {
            c.m_Destroyed = true;
            c.m_Live = false;
            if (c is MonoBehaviour b)
            {
                StopCoroutines(b);
                g_Behaviours.Remove(b);
            }
        }

        private static void CollectTree(GameObject go, List<GameObject> list)
        {
            list.Add(go);
            foreach (Transform child in go.transform.m_Children)
            {
                CollectTree(child.gameObject, list);
            }
        }

        internal static Object Instantiate(Object original, Transform parent)
        {
            if (Object.IsNull(original))
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null)
            {
                return original is Material m ? new Material(m) : original.CloneAsset();
            }
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            List<Component> sources = new List<Component>();
            GameObject root = CloneTree(source, map, sources);
            foreach (Component c in sources)
            {
                Component copy = (Component)map[c];
                foreach (FieldInfo f in CopyFields(c.GetType()))
                {
                    f.SetValue(copy, Remap(f.GetValue(c), map));
                }
            }
            // With a parent the local values are kept, as Unity's Instantiate(original, parent) does.
            if (!Object.IsNull(parent))
            {
                root.transform.SetParentRaw(parent, false);
            }
            else
            {
                root.transform.position = source.transform.position;
                root.transform.rotation = source.transform.rotation;
            }
            if (root.activeInHierarchy)
            {
                Activate(root);
            }
            return map[original];
        }

        private static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map, List<Component> sources)
        {
            // Every copy keeps its source's name, whereas Unity appends "(Clone)" to the name of
            // the instantiated root.
            GameObject go = new GameObject(source.name, true);
            go.m_ActiveSelf = source.m_ActiveSelf;
            go.layer = source.layer;
            map[source] = go;
            RectTransform st = (RectTransform)source.transform;
            RectTransform dt = (RectTransform)go.transform;
            map[st] = dt;
            dt.localPosition = st.localPosition;
            dt.localRotation = st.localRotation;
            dt.localScale = st.localScale;
            dt.sizeDelta = st.sizeDelta;
            foreach (Component c in source.m_Components)
            {
                if (c is Transform)
                {
                    continue;
                }
                Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
                go.Attach(copy);
                Register(copy);
                map[c] = copy;
                sources.Add(c);
            }
            foreach (Transform child in source.transform.m_Children)
            {
                GameObject cg = CloneTree(child.gameObject, map, sources);
                cg.transform.m_Parent = dt;
                dt.m_Children.Add(cg.transform);
            }
            return go;
        }

        private static object Remap(object value, Dictionary<Object, Object> map)
        {
            Object mapped;
            if (value is Object o)
            {
                return map.TryGetValue(o, out mapped) ? mapped : o;
            }
            if (value is Array array)
            {
                Array copy = (Array)array.Clone();
                for (int i = 0; i < copy.Length; i++)
                {
                    copy.SetValue(Remap(copy.GetValue(i), map), i);
                }
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>))
            {
                IList copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list)
                {
                    copy.Add(Remap(item, map));
                }
                return copy;
            }
            // Values of any other type pass to the copy as the same reference, so the original and
            // the copy share them. This covers plain serializable class instances and
            // dictionaries. Unity's serializer gives a serializable class instance its own copy
            // and does not serialize dictionaries at all.
            return value;
        }

        // Fields that Instantiate copies: all fields of engine types below Component, and only the
        // serialized fields of game types.
        private static FieldInfo[] CopyFields(Type type)
        {
            FieldInfo[] fields;
            if (g_CopyFields.TryGetValue(type, out fields))
            {
                return fields;
            }
            const BindingFlags flags = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            List<FieldInfo> list = new List<FieldInfo>();
            for (Type t = type; t != typeof(Component); t = t.BaseType)
            {
                bool engine = t.Assembly == typeof(Component).Assembly;
                foreach (FieldInfo f in t.GetFields(flags))
                {
                    if (engine || IsSerialized(f))
                    {
                        list.Add(f);
                    }
                }
            }
            fields = list.ToArray();
            g_CopyFields[type] = fields;
            return fields;
        }

        private static bool IsSerialized(FieldInfo f)
        {
            return !f.IsStatic && !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false)
                && (f.IsPublic || f.IsDefined(typeof(SerializeField), true));
        }

        // Serialized fields of a game MonoBehaviour type (its own and its game base types).
        internal static FieldInfo[] SerializedFields(Type type)
        {
            FieldInfo[] fields;
            if (g_SerializedFields.TryGetValue(type, out fields))
            {
                return fields;
            }
            const BindingFlags flags = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            List<FieldInfo> list = new List<FieldInfo>();
            for (Type t = type; t != null && t.Assembly != typeof(Component).Assembly; t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(flags))
                {
                    if (IsSerialized(f))
                    {
                        list.Add(f);
                    }
                }
            }
            fields = list.ToArray();
            g_SerializedFields[type] = fields;
            return fields;
        }
    }
}
