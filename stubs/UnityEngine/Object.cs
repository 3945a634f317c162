// Stand-in for the UnityEngine engine API: object model (objects, game objects, components, scripts).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        private string objectName;
        internal bool destroyed;

        public virtual string name
        {
            get { return objectName; }
            set { objectName = value; }
        }

        // A destroyed object equals null, as in the engine.
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = (object)a == null || a.destroyed;
            bool bNull = (object)b == null || b.destroyed;
            if (aNull || bNull)
                return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public override bool Equals(object other)
        {
            return other is Object o ? this == o : other == null && destroyed;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public override string ToString()
        {
            // This uses the short type name. Unity prints the full name, for example "Cube
            // (UnityEngine.GameObject)".
            return name + " (" + GetType().Name + ")";
        }

        /// <summary>
        /// Takes effect at the end of the current frame (or at the start of the next one when called
        /// between frames), as in the engine.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if ((object)obj != null && !obj.destroyed)
                EngineLoop.pendingDestroy.Add(obj);
        }

        public static void DestroyImmediate(Object obj)
        {
            if ((object)obj != null)
                obj.DestroyNow();
        }

        internal virtual void DestroyNow()
        {
            destroyed = true;
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)GameObject.Clone(original, null);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return (T)GameObject.Clone(original, parent);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            T clone = Instantiate(original);
            Transform t = clone is GameObject go ? go.transform : ((Component)(Object)clone).transform;
            t.position = position;
            // The rotation argument is ignored here, and the clone's Euler angles are reset to
            // zero. Unity applies the rotation that is passed in.
            t.eulerAngles = Vector3.zero;
            return clone;
        }
    }

    public class ScriptableObject : Object
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class AddComponentMenu : Attribute
    {
        public AddComponentMenu(string menuName)
        {
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfValue = true;
        // False for loaded prefabs (assets) and for clones still being built: no player loop there.
        internal bool inScene;
        internal bool dying;
        // Made from a placeholder prefab: Find, GetChild and GetComponent make up what is missing.
        internal bool placeholder;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, true)
        {
        }

        internal GameObject(string name, bool inScene)
        {
            this.name = name;
            this.inScene = inScene;
            components.Add(new RectTransform { go = this });
            EngineLoop.objects.Add(this);
        }

        public Transform transform
        {
            get { return (Transform)components[0]; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public bool activeSelf
        {
            get { return activeSelfValue; }
        }

        public bool activeInHierarchy
        {
            get
            {
                Transform parent = transform.parent;
                return inScene && !dying && activeSelfValue && (parent == null || parent.gameObject.activeInHierarchy);
            }
        }

        public bool active
        {
            get { return activeInHierarchy; }
            set { SetActive(value); }
        }

        public void SetActive(bool value)
        {
            if (activeSelfValue == value)
                return;
            activeSelfValue = value;
            SyncTree();
        }

        // Runs Awake/OnEnable or OnDisable wherever the active state no longer matches the scripts'.
        internal void SyncTree()
        {
            foreach (Component c in components.ToArray())
            {
                if (c is MonoBehaviour mb)
                    mb.Sync(activeInHierarchy);
            }
            foreach (Transform child in transform.children.ToArray())
                child.gameObject.SyncTree();
        }

        internal IEnumerable<GameObject> Tree()
        {
            yield return this;
            foreach (Transform child in transform.children.ToArray())
            {
                foreach (GameObject go in child.gameObject.Tree())
                    yield return go;
            }
        }

        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        public Component GetComponent(Type type)
        {
            Component found = components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.destroyed);
            // A placeholder object adds any missing non-abstract component when it is asked for
            // one. Unity's GetComponent returns null when no such component exists.
            if (found == null && placeholder && !type.IsAbstract && typeof(Component).IsAssignableFrom(type))
                found = AddComponent(type);
            return found;
        }

        public T[] GetComponents<T>()
        {
            return components.Where(c => c is T && !c.destroyed).Cast<T>().ToArray();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            return Tree().Where(go => includeInactive || go.activeInHierarchy).SelectMany(go => go.GetComponents<T>()).ToArray();
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            if (type.IsAbstract)
            {
                Debug.LogError("Cannot add abstract component " + type.Name);
                return null;
            }
            var c = (Component)Activator.CreateInstance(type, true);
            c.go = this;
            components.Add(c);
            if (c is MonoBehaviour mb)
            {
                EngineLoop.behaviours.Add(mb);
                mb.Sync(activeInHierarchy);
            }
            return c;
        }

        internal override void DestroyNow()
        {
            if (destroyed || dying)
                return;
            GameObject[] tree = Tree().ToArray();
            foreach (GameObject go in tree)
                go.dying = true;
            SyncTree();
            foreach (GameObject go in tree)
            {
                foreach (Component c in go.components.ToArray())
                {
                    if (c is MonoBehaviour mb && mb.awoken)
                        mb.Call("OnDestroy");
                    c.destroyed = true;
                }
                go.destroyed = true;
            }
            transform.SetParentRaw(null);
        }

        internal static Object Clone(Object original, Transform parent)
        {
            if (original == null)
                throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>();
            GameObject root = CloneTree(source, map);
            root.name = source.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in map)
            {
                if (pair.Key is Component c && !(c is Transform))
                    CopyFields(c, (Component)pair.Value, map);
            }
            if (parent != null)
            {
                root.transform.SetParent(parent, false);
            }
            else
            {
                root.transform.position = source.transform.position;
                root.transform.eulerAngles = source.transform.eulerAngles;
            }
            foreach (GameObject go in root.Tree())
                go.inScene = true;
            root.SyncTree();
            return map[original];
        }

        private static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            var clone = new GameObject(source.name, false)
            {
                activeSelfValue = source.activeSelfValue,
                placeholder = source.placeholder,
            };
            map[source] = clone;
            map[source.transform] = clone.transform;
            clone.transform.CopyLocal(source.transform);
            foreach (Component c in source.components.Skip(1))
            {
                if (c.destroyed)
                    continue;
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.go = clone;
                clone.components.Add(copy);
                if (copy is MonoBehaviour mb)
                    EngineLoop.behaviours.Add(mb);
                map[c] = copy;
            }
            foreach (Transform child in source.transform.children)
            {
                GameObject childClone = CloneTree(child.gameObject, map);
                childClone.transform.SetParentRaw(clone.transform);
            }
            return clone;
        }

        // Copies the script's own fields; references into the cloned hierarchy point at the copies.
        // Events and delegates stay the new component's own, as the engine does not copy listeners
        // added at run time.
        private static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                // Every instance field is copied here, including private and non-serialized ones.
                // Unity's Instantiate copies only serialized fields, so in Unity the other fields
                // of the clone start from their declared initial values.
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // UnityEvent fields are skipped entirely, so the clone also lacks the
                    // persistent listeners that Unity would copy as serialized data.
                    if (typeof(Events.UnityEventBase).IsAssignableFrom(f.FieldType) || typeof(Delegate).IsAssignableFrom(f.FieldType)
                        || typeof(IDictionary).IsAssignableFrom(f.FieldType))
                        continue;
                    f.SetValue(to, CloneValue(f.GetValue(from), map));
                }
            }
        }

        private static object CloneValue(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o)
                return map.TryGetValue(o, out Object mapped) ? mapped : o;
            if (value is Array array)
            {
                var copy = (Array)array.Clone();
                for (int i = 0; i < copy.Length; i++)
                    copy.SetValue(CloneValue(array.GetValue(i), map), i);
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list)
                    copy.Add(CloneValue(item, map));
                return copy;
            }
            // Other reference values, such as instances of plain serializable classes, are shared
            // between the original and the clone here. Unity gives the clone its own deserialized
            // copies of them.
            return value;
        }
    }

    public class Component : Object
    {
        internal GameObject go;

        public GameObject gameObject
        {
            get { return go; }
        }

        public Transform transform
        {
            get { return go.transform; }
        }

        public override string name
        {
            get { return go.name; }
            set { go.name = value; }
        }

        public T GetComponent<T>()
        {
            return go.GetComponent<T>();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            return go.GetComponentsInChildren<T>(includeInactive);
        }

        internal override void DestroyNow()
        {
            // Destroying a Transform is skipped silently here. Unity also refuses to destroy a
            // Transform, but it logs an error when asked to.
            if (destroyed || this is Transform)
                return;
            destroyed = true;
            go.components.Remove(this);
        }
    }

    public class Behaviour : Component
    {
    }

    public class MonoBehaviour : Behaviour
    {
        private static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        internal bool awoken;
        internal bool enabledState;
        internal bool started;

        // The engine's messages (Awake, Start, Update, ...) are found by name, whatever their access,
        // on the script or its base classes.
        internal static MethodInfo FindMethod(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out MethodInfo found))
                return found;
            for (Type t = type; found == null && t != typeof(MonoBehaviour); t = t.BaseType)
                found = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
            methods[(type, name)] = found;
            return found;
        }

        // Exceptions are logged and the loop goes on, as in the engine.
        internal object Call(string method)
        {
            MethodInfo m = FindMethod(GetType(), method);
            if (m == null)
                return null;
            try
            {
                return m.Invoke(this, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                return null;
            }
        }

        internal void Sync(bool on)
        {
            if (on && !awoken)
            {
                awoken = true;
                Call("Awake");
            }
            if (on && !enabledState && !destroyed)
            {
                enabledState = true;
                Call("OnEnable");
            }
            else if (!on && enabledState)
            {
                enabledState = false;
                Call("OnDisable");
                EngineLoop.coroutines.RemoveAll(co => co.owner == this);
            }
        }

        internal override void DestroyNow()
        {
            if (destroyed)
                return;
            Sync(false);
            if (awoken)
                Call("OnDestroy");
            base.DestroyNow();
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            var co = new Coroutine(this, routine);
            EngineLoop.coroutines.Add(co);
            co.Resume();
            return co;
        }

        public void StopCoroutine(IEnumerator routine)
        {
            EngineLoop.coroutines.RemoveAll(co => co.owner == this && co.routine == routine);
        }

        public void Invoke(string methodName, float time)
        {
            EngineLoop.invokes.Add(new EngineLoop.Invocation(this, methodName, time));
        }
    }
}
