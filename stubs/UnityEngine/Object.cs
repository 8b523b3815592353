// Stand-in for Unity's object model: Object (a destroyed object compares equal to null), GameObject,
// Component, Transform, RectTransform, Behaviour, MonoBehaviour and ScriptableObject.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum Space { World, Self }

    public class Object
    {
        internal bool destroyed;
        string objectName = "";

        public virtual string name { get { return objectName; } set { objectName = value; } }

        static bool Alive(Object o) { return !ReferenceEquals(o, null) && !o.destroyed; }
        public static bool operator ==(Object a, Object b)
        {
            if (!Alive(a) || !Alive(b)) return !Alive(a) && !Alive(b);
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return Alive(o); }
        public override bool Equals(object o) { return o is Object ? this == (Object)o : o == null && !Alive(this); }
        public override int GetHashCode() { return base.GetHashCode(); }
        public override string ToString() { return name; }

        // Takes effect at the end of the frame.
        public static void Destroy(Object obj)
        {
            if (Alive(obj)) Engine.destroyQueue.Add(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? ((Component)target).gameObject;
            // Marks the root of the hierarchy, so a child carries its whole hierarchy along, while
            // Unity accepts only a root object and warns for a child.
            go.transform.root.gameObject.keep = true;
        }

        // The active components of type T.
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            // Only components are searched, so FindObjectsOfType<GameObject>() gives an empty
            // array here, while Unity returns the active game objects.
            return Engine.objects.Where(go => go.activeInHierarchy).SelectMany(go => go.components).OfType<T>().ToArray();
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return Engine.Clone(original, Vector3.zero, Quaternion.identity, false);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return Engine.Clone(original, position, rotation, true);
        }
    }

    public class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        internal bool keep, activeSelfValue = true;
        public Transform transform;
        public string tag = "Untagged";

        public GameObject(string name, params Type[] components) : this(typeof(Transform), name)
        {
            foreach (Type t in components) AddComponent(t);
        }

        internal GameObject(Type transformType, string name)
        {
            this.name = name;
            transform = (Transform)Activator.CreateInstance(transformType);
            transform.gameObject = this;
            this.components.Add(transform);
            Engine.objects.Add(this);
        }

        public bool activeSelf { get { return activeSelfValue; } }
        public bool activeInHierarchy
        {
            get { return activeSelfValue && (ReferenceEquals(transform.parent, null) || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (activeSelfValue == value) return;
            bool was = activeInHierarchy;
            activeSelfValue = value;
            if (was == activeInHierarchy) return;
            foreach (MonoBehaviour b in Engine.Behaviours(this))
            {
                if (!b.awoken) Engine.Wake(b);
                else if (b.enabled && b.gameObject.activeInHierarchy == value) Engine.Call(b, value ? "OnEnable" : "OnDisable");
                if (!value) Engine.StopRoutines(b);
            }
        }

        // The first active object of that name.
        public static GameObject Find(string name)
        {
            // A name containing '/' is compared whole here, while Unity treats it as a path
            // through the hierarchy.
            return Engine.objects.FirstOrDefault(go => go.name == name && go.activeInHierarchy);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            // A RectTransform replaces the object's Transform, as on a UI object.
            if (typeof(Transform).IsAssignableFrom(type))
            {
                if (!type.IsInstanceOfType(transform)) transform.Become((Transform)Activator.CreateInstance(type));
                return transform;
            }
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(r.type) == null) AddComponent(r.type);
            Component c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            components.Add(c);
            Engine.InitSerialized(c);
            if (c is MonoBehaviour && activeInHierarchy) Engine.Wake((MonoBehaviour)c);
            return c;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

        internal Component GetComponent(Type type)
        {
            foreach (Component c in components) if (type.IsInstanceOfType(c) && !c.destroyed) return c;
            return null;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
    }

    public class Transform : Component, IEnumerable
    {
        Transform parentValue;
        internal List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        Quaternion rotationValue = Quaternion.identity;

        // World position is the parent's position plus the local one; parents' rotation and scale are ignored.
        public Vector3 position
        {
            get { return ReferenceEquals(parentValue, null) ? localPosition : parentValue.position + localPosition; }
            set { localPosition = ReferenceEquals(parentValue, null) ? value : value - parentValue.position; }
        }
        /// <summary>
        /// Only this transform's own rotation is stored and it is never combined with the parent's,
        /// while in Unity a child's world rotation includes all its parents' rotations.
        /// </summary>
        public Quaternion rotation { get { return rotationValue; } set { rotationValue = value.Normalized(); } }
        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
        public Vector3 forward { get { return rotation * Vector3.forward; } }
        public Vector3 up { get { return rotation * Vector3.up; } }
        public Transform parent { get { return parentValue; } set { SetParent(value, true); } }
        public Transform root { get { return ReferenceEquals(parentValue, null) ? this : parentValue.root; } }
        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }
        public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }

        public void SetParent(Transform p, bool worldPositionStays)
        {
            Vector3 world = position;
            if (!ReferenceEquals(parentValue, null)) parentValue.children.Remove(this);
            parentValue = p;
            if (!ReferenceEquals(p, null)) p.children.Add(this);
            if (worldPositionStays) position = world;
        }

        public void Translate(Vector3 translation, Space relativeTo)
        {
            position += relativeTo == Space.World ? translation : rotation * translation;
        }
        public void Rotate(Vector3 eulers) { rotation = rotation * Quaternion.Euler(eulers); }
        public void Rotate(Vector3 axis, float angle) { Rotate(axis, angle, Space.Self); }
        public void Rotate(Vector3 axis, float angle, Space relativeTo)
        {
            Quaternion q = Quaternion.AngleAxis(angle, axis);
            rotation = relativeTo == Space.Self ? rotation * q : q * rotation;
        }

        // Replaces this transform on its object by t (a UI object gets a RectTransform).
        internal void Become(Transform t)
        {
            t.gameObject = gameObject;
            t.localPosition = localPosition;
            t.rotationValue = rotationValue;
            t.localScale = localScale;
            t.parentValue = parentValue;
            if (!ReferenceEquals(parentValue, null)) parentValue.children[parentValue.children.IndexOf(this)] = t;
            t.children = children;
            foreach (Transform c in children) c.parentValue = t;
            gameObject.components[0] = t;
            gameObject.transform = t;
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;
        public Vector2 anchoredPosition
        {
            get { return localPosition; }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }
        /// <summary>
        /// Centred on the transform, as with a pivot of (0.5, 0.5); pivot and anchors are not
        /// modelled, while Unity's rect and anchoredPosition depend on both.
        /// </summary>
        public Rect rect { get { return new Rect(-sizeDelta.x / 2, -sizeDelta.y / 2, sizeDelta.x, sizeDelta.y); } }
    }

    public class Behaviour : Component
    {
        bool enabledValue = true;
        public bool enabled
        {
            get { return enabledValue; }
            set
            {
                if (enabledValue == value) return;
                enabledValue = value;
                MonoBehaviour b = this as MonoBehaviour;
                if (b != null && b.awoken && gameObject.activeInHierarchy) Engine.Call(b, value ? "OnEnable" : "OnDisable");
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        // Runs the routine up to its first yield before returning; it stops with its component.
        public void StartCoroutine(IEnumerator routine)
        {
            // On an inactive object this silently does nothing and returns nothing, while Unity
            // logs an error and returns a Coroutine.
            if (gameObject.activeInHierarchy) Engine.StartRoutine(this, routine);
        }

        public void Invoke(string methodName, float time) { Engine.AddInvoke(this, methodName, time, -1); }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            Engine.AddInvoke(this, methodName, time, repeatRate);
        }

        public void CancelInvoke(string methodName) { Engine.CancelInvoke(this, methodName); }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            T o = (T)Activator.CreateInstance(typeof(T), true);
            Engine.InitSerialized(o);
            // Only OnEnable is sent, while Unity runs Awake on a new ScriptableObject before
            // OnEnable.
            Engine.Call(o, "OnEnable");
            return o;
        }
    }
}
