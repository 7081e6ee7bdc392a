// Stand-in for the Unity engine: objects, components, their lifecycle and the serializer's defaults.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum FindObjectsInactive { Include }

    public class Object
    {
        public string name { get; set; } = "";
        [NonSerialized] internal bool destroyed;

        // As in Unity, a destroyed object compares equal to null.
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = ReferenceEquals(a, null) || a.destroyed, bNull = ReferenceEquals(b, null) || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object other) { return ReferenceEquals(this, other); }
        public override int GetHashCode() { return base.GetHashCode(); }

        public static GameObject Instantiate(GameObject original, Transform parent) { return Engine.Clone(original, parent); }

        // Takes effect at the end of the frame.
        public static void Destroy(Object obj)
        {
            if (obj != null) Engine.doomed.Add(obj);
        }

        public static T[] FindObjectsByType<T>(FindObjectsInactive findObjectsInactive) where T : Object
        {
            List<T> found = new List<T>();
            foreach (GameObject go in Engine.All())
                if (findObjectsInactive == FindObjectsInactive.Include || go.live)
                    foreach (Component c in go.components)
                        if (c is T t) found.Add(t);
            return found.ToArray();
        }
    }

    public sealed class GameObject : Object
    {
        [NonSerialized] internal bool selfActive = true, live;
        [NonSerialized] internal List<Component> components = new List<Component>();
        [NonSerialized] readonly Transform ownTransform;

        // Every object gets a RectTransform; a new object is an active root of the scene.
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            // Unity gives a new object a plain Transform unless a RectTransform is asked for; this
            // stub always creates a RectTransform.
            ownTransform = new RectTransform();
            Attach(ownTransform);
            Engine.roots.Add(ownTransform);
            live = true;
            foreach (Type t in components) AddComponent(t);
        }

        public Transform transform { get { return ownTransform; } }
        public bool activeSelf { get { return selfActive; } }
        public bool activeInHierarchy { get { return selfActive && !destroyed && (ReferenceEquals(ownTransform.parentTransform, null) || ownTransform.parentTransform.gameObject.activeInHierarchy); } }

        public void SetActive(bool value)
        {
            if (selfActive == value) return;
            selfActive = value;
            Engine.Refresh(this);
        }

        internal void Attach(Component c)
        {
            c.gameObject = this;
            components.Add(c);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type)) return ownTransform;
            Component c = (Component)Activator.CreateInstance(type, true);
            Engine.Serialize(c);
            Attach(c);
            if (live) Engine.Wake(c);
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
                if (c is T t) return t;
            return default;
        }

        // Without includeInactive, objects switched off themselves are skipped.
        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            if (!includeInactive && !selfActive) return default;
            T found = GetComponent<T>();
            if (found != null) return found;
            foreach (Transform child in ownTransform.children)
            {
                found = child.gameObject.GetComponentInChildren<T>(includeInactive);
                if (found != null) return found;
            }
            return default;
        }

        public T GetComponentInParent<T>()
        {
            // Inactive parents are searched here too, whereas Unity's GetComponentInParent skips
            // inactive objects unless includeInactive is passed as true.
            for (Transform t = ownTransform; !ReferenceEquals(t, null); t = t.parentTransform)
            {
                T found = t.gameObject.GetComponent<T>();
                if (found != null) return found;
            }
            return default;
        }
    }

    public class Component : Object
    {
        [NonSerialized] public GameObject gameObject;
        public Transform transform { get { return gameObject.transform; } }
        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive = false) { return gameObject.GetComponentInChildren<T>(includeInactive); }
        public T GetComponentInParent<T>() { return gameObject.GetComponentInParent<T>(); }
    }

    public class Behaviour : Component
    {
        internal bool on = true;
        [NonSerialized] internal bool awoken, started;

        public bool enabled
        {
            get { return on; }
            set
            {
                if (on == value) return;
                on = value;
                if (gameObject.live && awoken) Engine.Call(this, value ? "OnEnable" : "OnDisable");
            }
        }
        public bool isActiveAndEnabled { get { return on && gameObject.live; } }
    }

    public class MonoBehaviour : Behaviour { }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            T o = (T)Activator.CreateInstance(typeof(T), true);
            o.name = typeof(T).Name;
            Engine.Serialize(o);
            return o;
        }
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    public sealed class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    public sealed class TextAreaAttribute : Attribute { public TextAreaAttribute(int minLines, int maxLines) { } }
    public sealed class CreateAssetMenuAttribute : Attribute { public string fileName; public string menuName; }
    /// <summary>
    /// The type is ignored in this stub, so nothing extra is added. In Unity, adding a script with
    /// this attribute also adds the required component.
    /// </summary>
    public sealed class RequireComponent : Attribute { public RequireComponent(Type type) { } }
}
