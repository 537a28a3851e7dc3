// Stand-in for the Unity engine's Object (UnityEngine): the base of everything the engine owns.
// Covers Object (name, live registry, == / bool false once destroyed, Destroy at the end of the
// frame, Instantiate), ScriptableObject.CreateInstance and Resources.FindObjectsOfTypeAll.
// Instantiate copies what Unity serializes: public and [SerializeField] fields (not delegates or
// dictionaries), shallowly; arrays and lists are copied; references to objects inside the cloned
// hierarchy point to their clones. Stand-in engine types (the stubs assembly) copy all their fields.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal static readonly List<Object> live = new List<Object>();
        internal static readonly List<Object> pendingDestroy = new List<Object>();
        internal bool destroyed;
        private string objectName = "";

        public Object() => live.Add(this);

        public virtual string name
        {
            get { return objectName; }
            set { objectName = value; }
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = (object)a == null || a.destroyed;
            bool bNull = (object)b == null || b.destroyed;
            if (aNull || bNull)
            {
                return aNull && bNull;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public static implicit operator bool(Object o) => o != null;

        /// <summary>
        /// The type is written without its namespace here, whereas Unity's ToString gives the full
        /// type name, such as "Cube (UnityEngine.GameObject)".
        /// </summary>
        public override string ToString() => name + " (" + GetType().Name + ")";

        /// <summary>Destroyed at the end of the current frame (EngineHost.Step), as in Unity.</summary>
        public static void Destroy(Object obj)
        {
            if (obj != null && !pendingDestroy.Contains(obj))
            {
                pendingDestroy.Add(obj);
            }
        }

        internal static void ProcessPendingDestroys()
        {
            while (pendingDestroy.Count > 0)
            {
                Object o = pendingDestroy[0];
                pendingDestroy.RemoveAt(0);
                o.DestroyNow();
            }
        }

        internal virtual void DestroyNow()
        {
            if (destroyed)
            {
                return;
            }
            EngineHost.Call(this, "OnDisable");
            EngineHost.Call(this, "OnDestroy");
            MarkDestroyed();
        }

        internal void MarkDestroyed()
        {
            destroyed = true;
            live.Remove(this);
        }

        public static T Instantiate<T>(T original) where T : Object => Instantiate(original, null);

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            Component comp = original as Component;
            if (comp != null)
            {
                GameObject goClone = Instantiate(comp.gameObject, parent);
                return (T)(Object)goClone.components[comp.gameObject.components.IndexOf(comp)];
            }
            GameObject go = original as GameObject;
            if (go != null)
            {
                var map = new Dictionary<Object, Object>();
                GameObject clone = CloneTree(go, parent, map);
                clone.name = go.name + "(Clone)";
                foreach (var pair in map)
                {
                    if (pair.Key is Component && !(pair.Key is Transform))
                    {
                        CopyFields(pair.Key, pair.Value, map);
                    }
                }
                clone.RefreshTree();
                return (T)(Object)clone;
            }
            Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
            CopyFields(original, copy, null);
            copy.name = original.name + "(Clone)";
            if (copy is ScriptableObject)
            {
                EngineHost.Call(copy, "Awake");
                EngineHost.Call(copy, "OnEnable");
            }
            return (T)copy;
        }

        private static GameObject CloneTree(GameObject go, Transform parent, Dictionary<Object, Object> map)
        {
            var clone = new GameObject(go.name);
            clone.layer = go.layer;
            clone.activeSelfValue = go.activeSelf;
            clone.transform.AttachTo(parent);
            clone.transform.localPosition = go.transform.localPosition;
            clone.transform.localScale = go.transform.localScale;
            map[go] = clone;
            map[go.transform] = clone.transform;
            foreach (Component c in go.components)
            {
                if (!(c is Transform))
                {
                    map[c] = clone.AttachComponent(c.GetType());
                }
            }
            foreach (Transform child in go.transform.children)
            {
                CloneTree(child.gameObject, clone.transform, map);
            }
            return clone;
        }

        private static readonly Assembly engineAssembly = typeof(Object).Assembly;

        private static void CopyFields(Object from, Object to, Dictionary<Object, Object> map)
        {
            var behaviour = from as Behaviour;
            if (behaviour != null)
            {
                ((Behaviour)to).enabledValue = behaviour.enabledValue;
            }
            for (Type t = from.GetType(); t != typeof(Object) && t != typeof(Component) && t != typeof(Behaviour)
                && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject); t = t.BaseType)
            {
                bool engineType = t.Assembly == engineAssembly;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // Unity also skips fields whose class type is not marked [Serializable], and
                    // the clone keeps its own initial value for them. This stub copies such fields
                    // like any other public or [SerializeField] field.
                    if (!engineType && (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute))
                        || (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null)
                        || typeof(Delegate).IsAssignableFrom(f.FieldType) || typeof(IDictionary).IsAssignableFrom(f.FieldType)))
                    {
                        continue;
                    }
                    f.SetValue(to, CopyValue(f.GetValue(from), map));
                }
            }
        }

        private static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            Object o = value as Object;
            Object mapped;
            if ((object)o != null && map != null && map.TryGetValue(o, out mapped))
            {
                return mapped;
            }
            Array array = value as Array;
            if (array != null)
            {
                Array copy = (Array)array.Clone();
                for (int i = 0; i < copy.Length; i++)
                {
                    copy.SetValue(CopyValue(array.GetValue(i), map), i);
                }
                return copy;
            }
            IList list = value as IList;
            if (list != null && value.GetType().IsGenericType)
            {
                IList copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list)
                {
                    copy.Add(CopyValue(item, map));
                }
                return copy;
            }
            // A nested class instance is returned as is, so the clone and the original share it.
            // Unity serializes a [Serializable] class field by value, so in Unity the clone gets
            // its own copy.
            return value;
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));

        /// <summary>Registers a live object (Resources.FindObjectsOfTypeAll finds it); Awake and OnEnable run.</summary>
        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            EngineHost.Call(so, "Awake");
            EngineHost.Call(so, "OnEnable");
            return so;
        }
    }

    public static class Resources
    {
        /// <summary>Every live object of that type (assets, GameObjects, components), active or not.</summary>
        public static T[] FindObjectsOfTypeAll<T>() where T : Object
        {
            var result = new List<T>();
            foreach (Object o in Object.live)
            {
                T t = o as T;
                if (t != null)
                {
                    result.Add(t);
                }
            }
            return result.ToArray();
        }
    }
}
