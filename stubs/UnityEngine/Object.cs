// Stand-in for the Unity engine's object model: UnityEngine.Object (Destroy, Instantiate, FindObjectOfType,
// DontDestroyOnLoad, the "destroyed equals null" rule), GameObject, Component and Behaviour.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public partial class Object
    {
        internal static int s_nextID;
        internal int m_instanceID = ++s_nextID;
        internal bool m_destroyed;
        string m_name;

        public string name { get => NameOf(); set => SetName(value); }
        internal virtual string NameOf() => m_name;
        internal virtual void SetName(string value) => m_name = value;
        /// <summary>
        /// The short type name is used, giving "Cube (GameObject)", where Unity gives the full
        /// name, "Cube (UnityEngine.GameObject)".
        /// </summary>
        public override string ToString() => name + " (" + GetType().Name + ")";
        public override bool Equals(object other) => other is Object o ? this == o : other == null && !this;
        public override int GetHashCode() => m_instanceID;

        static bool IsNull(Object o) => (object)o == null || o.m_destroyed;
        public static bool operator ==(Object a, Object b) => IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);

        public static void Destroy(Object obj) => Destroy(obj, 0);
        public static void Destroy(Object obj, float t)
        {
            if (IsNull(obj)) return;
            if (t > 0) PlayerLoop.Schedule(Time.time + t, () => DestroyImmediate(obj));
            else PlayerLoop.DestroyAtEndOfFrame(obj);
        }
        public static void DestroyImmediate(Object obj)
        {
            if (IsNull(obj)) return;
            obj.OnDestroyObject();
        }
        public static void DestroyObject(Object obj) => Destroy(obj);
        internal virtual void OnDestroyObject() => m_destroyed = true;

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null) go.transform.root.gameObject.m_dontDestroyOnLoad = true;
        }

        public static T Instantiate<T>(T original) where T : Object => (T)Instantiate((Object)original);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => Instantiate(original, parent, false);
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
        {
            T clone = (T)CloneObject(original, parent, worldPositionStays);
            return clone;
        }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            T clone = (T)CloneObject(original, null, false);
            Transform tr = (clone as GameObject)?.transform ?? (clone as Component)?.transform;
            if (tr != null) { tr.position = position; tr.rotation = rotation; }
            return clone;
        }
        public static Object Instantiate(Object original) => CloneObject(original, null, false);

        static Object CloneObject(Object original, Transform parent, bool worldPositionStays)
        {
            if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            if (original is GameObject go) return GameObject.CloneHierarchy(go, parent, worldPositionStays);
            if (original is Component c)
            {
                GameObject copy = GameObject.CloneHierarchy(c.gameObject, parent, worldPositionStays);
                int index = c.gameObject.m_components.IndexOf(c);
                return copy.m_components[index];
            }
            // MemberwiseClone copies every field, private and unserialized ones included, where
            // Unity's Instantiate copies only serialized fields and leaves the others at their
            // initial values.
            Object o = (Object)original.MemberwiseClone();
            o.m_instanceID = ++s_nextID;
            o.name = original.name + "(Clone)";
            return o;
        }

        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
        public static Object FindObjectOfType(Type type) => FindObjectsOfType(type).FirstOrDefault();
        public static T[] FindObjectsOfType<T>() where T : Object => FindObjectsOfType(typeof(T)).Cast<T>().ToArray();
        public static Object[] FindObjectsOfType(Type type)
        {
            var found = new List<Object>();
            foreach (GameObject go in PlayerLoop.AllGameObjects())
            {
                if (!go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) found.Add(go);
                foreach (Component c in go.m_components)
                    if (type.IsInstanceOfType(c) && (!(c is Behaviour b) || b.enabled)) found.Add(c);
            }
            return found.ToArray();
        }
    }

    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public partial class GameObject : Object
    {
        internal readonly List<Component> m_components = new List<Component>();
        internal bool m_activeSelf = true;
        internal bool m_dontDestroyOnLoad;
        /// <summary>
        /// Any string can be set as a tag here, unlike Unity, which throws when the tag is not
        /// defined in the tag manager.
        /// </summary>
        public string tag = "Untagged";
        public int layer;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, new Type[0]) { }
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            m_components.Add(new Transform { m_gameObject = this });
            PlayerLoop.Register(this);
            foreach (Type t in components) AddComponent(t);
        }

        public Transform transform => (Transform)m_components[0];
        public GameObject gameObject => this;
        public bool activeSelf => m_activeSelf;
        public bool activeInHierarchy => m_activeSelf && !m_destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (m_activeSelf == value || m_destroyed) return;
            bool parentActive = transform.parent == null || transform.parent.gameObject.activeInHierarchy;
            if (!value && parentActive) NotifyActivation(false);
            m_activeSelf = value;
            if (value && parentActive) NotifyActivation(true);
        }

        internal void OnHierarchyActiveChanged(bool active) => NotifyActivation(active);

        // Runs Awake/OnEnable (or OnDisable) on every behaviour of this hierarchy whose active state changes.
        void NotifyActivation(bool active)
        {
            var behaviours = new List<MonoBehaviour>();
            CollectActiveBehaviours(this, behaviours);
            foreach (MonoBehaviour mb in behaviours)
            {
                if (active) mb.OnBecameActive();
                else mb.OnBecameInactive();
            }
        }
        static void CollectActiveBehaviours(GameObject go, List<MonoBehaviour> list)
        {
            if (!go.m_activeSelf) return;
            foreach (Component c in go.m_components.ToArray()) if (c is MonoBehaviour mb) list.Add(mb);
            foreach (Transform child in go.transform.m_children.ToArray()) CollectActiveBehaviours(child.gameObject, list);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            if (type == typeof(Transform)) return transform;
            var c = (Component)Activator.CreateInstance(type, true);
            c.m_gameObject = this;
            m_components.Add(c);
            if (c is MonoBehaviour mb && activeInHierarchy) mb.OnBecameActive();
            return c;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(Type type) => m_components.FirstOrDefault(c => !c.m_destroyed && type.IsInstanceOfType(c));
        public T[] GetComponents<T>() => m_components.Where(c => !c.m_destroyed && c is T).Cast<T>().ToArray();
        public Component[] GetComponents(Type type) => m_components.Where(c => !c.m_destroyed && type.IsInstanceOfType(c)).ToArray();
        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) => GetComponentsInChildren(typeof(T), includeInactive).Cast<T>().ToArray();
        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
        {
            var list = new List<Component>();
            CollectInChildren(this, type, includeInactive, list);
            return list.ToArray();
        }
        public void GetComponentsInChildren<T>(bool includeInactive, List<T> result) { result.Clear(); result.AddRange(GetComponentsInChildren<T>(includeInactive)); }
        static void CollectInChildren(GameObject go, Type type, bool includeInactive, List<Component> list)
        {
            if (!includeInactive && !go.activeInHierarchy) return;
            list.AddRange(go.GetComponents(type));
            foreach (Transform child in go.transform.m_children) CollectInChildren(child.gameObject, type, includeInactive, list);
        }
        public T GetComponentInParent<T>() => GetComponentsInParent<T>().FirstOrDefault();
        public T[] GetComponentsInParent<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            for (Transform t = transform; t != null; t = t.parent)
                if (includeInactive || t.gameObject.activeInHierarchy) list.AddRange(t.gameObject.GetComponents<T>());
            return list.ToArray();
        }

        public void SendMessage(string methodName) => SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, object value) => SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool received = false;
            // Each MonoBehaviour is called even when this object is inactive, unlike Unity, which
            // sends no message to an inactive object.
            foreach (Component c in m_components.ToArray())
                if (c is MonoBehaviour mb) received |= mb.CallByName(methodName, value);
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError($"SendMessage {methodName} has no receiver!");
        }

        public static GameObject Find(string name)
        {
            foreach (GameObject root in PlayerLoop.RootGameObjects())
            {
                if (!root.activeInHierarchy) continue;
                if (name.Contains('/'))
                {
                    string path = name.TrimStart('/');
                    int slash = path.IndexOf('/');
                    if (slash < 0) { if (root.name == path) return root; continue; }
                    if (root.name != path.Substring(0, slash)) continue;
                    Transform t = root.transform.Find(path.Substring(slash + 1));
                    if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                    continue;
                }
                GameObject found = FindInHierarchy(root, name);
                if (found != null) return found;
            }
            return null;
        }
        static GameObject FindInHierarchy(GameObject go, string name)
        {
            if (!go.activeInHierarchy) return null;
            if (go.name == name) return go;
            foreach (Transform child in go.transform.m_children)
            {
                GameObject found = FindInHierarchy(child.gameObject, name);
                if (found != null) return found;
            }
            return null;
        }
        public static GameObject FindWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();
        public static GameObject FindGameObjectWithTag(string tag) => FindWithTag(tag);
        public static GameObject[] FindGameObjectsWithTag(string tag) => PlayerLoop.AllGameObjects().Where(g => g.activeInHierarchy && g.tag == tag).ToArray();

        internal override void OnDestroyObject()
        {
            if (m_destroyed) return;
            bool wasActive = activeInHierarchy;
            if (wasActive) NotifyActivation(false);
            foreach (Transform child in transform.m_children.ToArray()) child.gameObject.OnDestroyObject();
            foreach (Component c in m_components.ToArray()) if (!(c is Transform) && !c.m_destroyed) c.OnDestroyObject();
            if (transform.m_parent != null) transform.m_parent.m_children.Remove(transform);
            transform.m_parent = null;
            transform.m_destroyed = true;
            base.OnDestroyObject();
            PlayerLoop.Unregister(this);
        }

        // Instantiate: copies the hierarchy and its components, and points references inside the copied
        // hierarchy at their copies, as Unity does.
        internal static GameObject CloneHierarchy(GameObject original, Transform parent, bool worldPositionStays)
        {
            var map = new Dictionary<Object, Object>();
            GameObject copy = CopyTree(original, map);
            copy.name = original.name + "(Clone)";
            foreach (var pair in map)
                if (pair.Value is Component c && !(c is Transform)) RemapFields(c, map);
            if (parent != null) copy.transform.SetParent(parent, worldPositionStays);
            var behaviours = new List<MonoBehaviour>();
            CollectActiveBehaviours(copy, behaviours);
            if (copy.activeInHierarchy) foreach (MonoBehaviour mb in behaviours) mb.OnBecameActive();
            return copy;
        }
        static GameObject CopyTree(GameObject src, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.name) { tag = src.tag, layer = src.layer, m_activeSelf = src.m_activeSelf };
            map[src] = go;
            Transform st = src.transform, dt = go.transform;
            dt.m_localPosition = st.m_localPosition; dt.m_localRotation = st.m_localRotation; dt.m_localScale = st.m_localScale;
            map[st] = dt;
            foreach (Component c in src.m_components)
            {
                if (c is Transform || c.m_destroyed) continue;
                var cc = (Component)c.CloneComponent();
                cc.m_gameObject = go;
                go.m_components.Add(cc);
                map[c] = cc;
            }
            foreach (Transform child in st.m_children)
            {
                GameObject childCopy = CopyTree(child.gameObject, map);
                childCopy.transform.m_parent = dt;
                dt.m_children.Add(childCopy.transform);
            }
            return go;
        }
        // A serialized object (such as NGUI's EventDelegate), alone or in a list, is copied, as Unity copies them; its
        // references inside the copied hierarchy point at their copies.
        static IList CopySerializedList(IList list, Dictionary<Object, Object> map)
        {
            var copy = (IList)Activator.CreateInstance(list.GetType());
            foreach (object item in list) copy.Add(item == null ? null : CopySerialized(item, map));
            return copy;
        }
        static object CopySerialized(object item, Dictionary<Object, Object> map)
        {
            MethodInfo clone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);
            object itemCopy = clone.Invoke(item, null);
            for (Type t = item.GetType(); t != null && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (f.GetValue(item) is Object o && map.TryGetValue(o, out Object m)) f.SetValue(itemCopy, m);
            return itemCopy;
        }
        static void RemapFields(Component c, Dictionary<Object, Object> map)
        {
            for (Type t = c.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Component); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object v = f.GetValue(c);
                    if (v is Object o && map.TryGetValue(o, out Object m)) f.SetValue(c, m);
                    else if (v is IList list && !f.FieldType.IsArray && f.FieldType.IsGenericType
                        && f.FieldType.GetGenericArguments()[0].IsDefined(typeof(SerializableAttribute), false))
                        f.SetValue(c, CopySerializedList(list, map));
                    else if (v != null && !(v is Object) && !(v is Delegate) && f.FieldType.IsClass && f.FieldType.Assembly != typeof(object).Assembly
                        && f.FieldType.IsDefined(typeof(SerializableAttribute), false))
                        f.SetValue(c, CopySerialized(v, map));
                    else if (v is Object[] arr && f.FieldType.IsArray)
                    {
                        // Only arrays of Objects get a new array. An array of another element
                        // type, such as an int[], stays shared by the original and its copy, where
                        // Unity gives the copy its own array.
                        var copy = (Array)arr.Clone();
                        for (int i = 0; i < copy.Length; i++)
                            if (copy.GetValue(i) is Object e && map.TryGetValue(e, out Object me)) copy.SetValue(me, i);
                        f.SetValue(c, copy);
                    }
                }
        }
    }

    public partial class Component : Object
    {
        internal GameObject m_gameObject;
        public GameObject gameObject => m_gameObject;
        public Transform transform => m_gameObject?.transform;
        internal override string NameOf() => m_gameObject?.name;
        internal override void SetName(string value) { if (m_gameObject != null) m_gameObject.name = value; }
        public string tag { get => m_gameObject.tag; set => m_gameObject.tag = value; }
        public bool CompareTag(string t) => m_gameObject.tag == t;
        internal virtual object CloneComponent()
        {
            // Every field is copied, private and unserialized ones too, where Unity copies only
            // serialized fields into the new component.
            var c = (Component)MemberwiseClone();
            c.m_instanceID = ++s_nextID;
            return c;
        }

        public T GetComponent<T>() => m_gameObject.GetComponent<T>();
        public Component GetComponent(Type type) => m_gameObject.GetComponent(type);
        public T GetComponentInChildren<T>() => m_gameObject.GetComponentInChildren<T>();
        public T[] GetComponentsInChildren<T>() => m_gameObject.GetComponentsInChildren<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive) => m_gameObject.GetComponentsInChildren<T>(includeInactive);
        public void GetComponentsInChildren<T>(bool includeInactive, List<T> result) => m_gameObject.GetComponentsInChildren(includeInactive, result);
        public T GetComponentInParent<T>() => m_gameObject.GetComponentInParent<T>();
        public void SendMessage(string methodName, object value) => m_gameObject.SendMessage(methodName, value);
        public void SendMessage(string methodName, object value, SendMessageOptions options) => m_gameObject.SendMessage(methodName, value, options);
        public void SendMessage(string methodName, SendMessageOptions options) => m_gameObject.SendMessage(methodName, options);

        internal override void OnDestroyObject()
        {
            // Destroying a Transform destroys its whole GameObject here, where Unity refuses with
            // an error and leaves the object in place.
            if (this is Transform) { m_gameObject.OnDestroyObject(); return; }
            m_gameObject?.m_components.Remove(this);
            base.OnDestroyObject();
        }
    }

    public partial class Behaviour : Component
    {
        bool m_enabled = true;
        public bool enabled
        {
            get => m_enabled;
            set
            {
                if (m_enabled == value) return;
                m_enabled = value;
                OnEnabledChanged();
            }
        }
        internal virtual void OnEnabledChanged() { }
    }
}
