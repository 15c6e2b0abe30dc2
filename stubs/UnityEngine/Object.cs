// Stand-in for the Unity engine (UnityEngine): Object with Unity's null rule, Destroy, Instantiate, FindObjectOfType, and the attributes the scripts use.
using System;

namespace UnityEngine
{
#pragma warning disable 660, 661
    public class Object
    {
        internal bool destroyed;
        string objectName = "";

        public virtual string name { get { return objectName; } set { objectName = value; } }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = ReferenceEquals(a, null), bNull = ReferenceEquals(b, null);
            if (aNull && bNull) return true;
            if (aNull) return b.destroyed;
            if (bNull) return a.destroyed;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public static implicit operator bool(Object o) { return !ReferenceEquals(o, null) && !o.destroyed; }

        public static void Destroy(Object obj) { Host.destroyQueue.Add(obj); }

        /// <summary>
        /// Only a GameObject can be cloned here: any other Object fails the cast and throws, while
        /// Unity's Instantiate also copies components and assets.
        /// </summary>
        public static T Instantiate<T>(T original) where T : Object { return (T)(Object)Host.Clone((GameObject)(Object)original); }

        public static T FindObjectOfType<T>() where T : Object { return Host.Find<T>(); }
    }
#pragma warning restore 660, 661

    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        public Type m_Type0;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
    }
}
