/* Stand-in of the Unity engine: the base of every engine object (name, null-equality once destroyed, cloning, destroying, finding). */
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        internal bool _destroyed;
        private string _name = "";

        public string name { get => GetName(); set => SetName(value); }
        internal virtual string GetName() => _name;
        internal virtual void SetName(string value) => _name = value;

        private static bool Dead(Object o) => ReferenceEquals(o, null) || o._destroyed;
        public static bool operator ==(Object a, Object b) => Dead(a) ? Dead(b) : !Dead(b) && ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !Dead(o);
        public override bool Equals(object other) => other is Object o ? this == o : other == null && Dead(this);
        public override int GetHashCode() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
        public override string ToString() => name + " (" + GetType().FullName + ")";

        /// <summary>
        /// A null original is not caught here and fails when its type is read. Unity throws an
        /// ArgumentException first.
        /// </summary>
        public static T Instantiate<T>(T original) where T : Object => (T)Engine.Clone(original, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Engine.Clone(original, parent);

        // Takes effect at the end of the frame; until then the object reads as alive but gets no Update.
        public static void Destroy(Object obj)
        {
            if (Dead(obj)) return;
            if (obj is GameObject g) g._dying = true;
            else if (obj is Behaviour b) b._dying = true;
            Engine.Pending.Add(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            // Unity warns about a non-root object and ignores it. This stub keeps the object's
            // whole root hierarchy instead.
            var g = target as GameObject ?? (target as Component)?.gameObject;
            if (g != null) g.transform.root.gameObject._keep = true;
        }

        public static T FindObjectOfType<T>() => FindObjectsOfType<T>().FirstOrDefault();

        public static T[] FindObjectsOfType<T>()
        {
            var found = new List<T>();
            foreach (var g in Engine.All.ToList())
            {
                if (g._destroyed || g.IsPrefab || !g.activeInHierarchy) continue;
                if (g is T tg) found.Add(tg);
                found.AddRange(g._components.Where(c => !c._destroyed).OfType<T>());
            }
            return found.ToArray();
        }
    }
}
