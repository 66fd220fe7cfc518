// Stand-in for the Unity engine (UnityEngine): plain, no rendering. The base Object, with Unity's
// "fake null" for destroyed objects, plus Time, Screen, Debug and [SerializeField].
using System;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    public class Object
    {
        private string m_Name = "";
        internal bool m_Destroyed;

        public virtual string name
        {
            get { return m_Name; }
            set { m_Name = value; }
        }

        internal static bool IsNull(Object o)
        {
            return o is null || o.m_Destroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a);
            bool bn = IsNull(b);
            if (an || bn)
            {
                return an && bn;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object o)
        {
            return !IsNull(o);
        }

        public override bool Equals(object other)
        {
            return other is null ? IsNull(this) : ReferenceEquals(this, other);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }

        internal Object CloneAsset()
        {
            Object copy = (Object)MemberwiseClone();
            copy.m_Destroyed = false;
            return copy;
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Engine.Instantiate(original, null);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return (T)Engine.Instantiate(original, parent);
        }

        public static void Destroy(Object obj)
        {
            Engine.QueueDestroy(obj);
        }
    }

    public static class Time
    {
        internal static double g_Time;
        internal static double g_Realtime;

        public static float time { get { return (float)g_Time; } }
        public static float deltaTime { get; internal set; }
        public static float realtimeSinceStartup { get { return (float)g_Realtime; } }
        public static int frameCount { get; internal set; }
    }

    public static class Screen
    {
        /// <summary>
        /// Width and height can be set here and start at 1280 by 720, unlike Unity, where both are
        /// read-only and follow the real screen or window.
        /// </summary>
        public static int width { get; set; } = 1280;
        public static int height { get; set; } = 720;
    }

    public static class Debug
    {
        public static void LogWarning(object message)
        {
            Console.Error.WriteLine("Warning: " + message);
        }

        public static void LogError(object message)
        {
            Console.Error.WriteLine("Error: " + message);
        }
    }
}
