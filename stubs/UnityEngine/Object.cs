// Stand-in for the Unity engine's object model (UnityEngine.Object, GameObject, Component,
// Behaviour, MonoBehaviour, Transform): a plain replacement that runs the game's scripts with
// Unity's lifecycle and its null semantics for destroyed objects. It is not the engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        private static int nextInstanceId;
        private int instanceId = ++nextInstanceId;
        internal bool destroyed;

        public virtual string name { get; set; }

        public int GetInstanceID()
        {
            return instanceId;
        }

        // As in Unity, a destroyed object compares equal to null and converts to false.
        public static implicit operator bool(Object obj)
        {
            return !ReferenceEquals(obj, null) && !obj.destroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aAlive = a, bAlive = b;
            if (!aAlive || !bAlive)
                return !aAlive && !bAlive;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public override bool Equals(object other)
        {
            return other is Object o ? this == o : other == null && !this;
        }

        public override int GetHashCode()
        {
            return instanceId;
        }

        public override string ToString()
        {
            // Only the name is returned, unlike Unity, which appends the type name in parentheses.
            return name;
        }

        public static Object Instantiate(Object original)
        {
            return Cloner.Clone(original);
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Cloner.Clone(original);
        }

        public static void Destroy(Object obj)
        {
            if (!obj)
                return;
            // Destruction takes effect at once in this stub, unlike Unity, which puts it off until
            // the end of the current frame, so here the object already equals null on the next
            // line.
            if (obj is GameObject go)
                go.DestroyTree(true);
            else if (obj is Component c && !(c is Transform))
                c.gameObject.RemoveComponent(c, true);
            else
                obj.destroyed = true;
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go)
                go.transform.root.gameObject.persistent = true;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return FindObjectsOfType<T>().FirstOrDefault();
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var found = new List<T>();
            foreach (GameObject go in World.objects.ToArray())
            {
                if (!go || !go.activeInHierarchy)
                    continue;
                if (go is T t)
                    found.Add(t);
                foreach (Component c in go.components)
                    if (c is T tc && c)
                        found.Add(tc);
            }
            return found.ToArray();
        }
    }

    /// <summary>
    /// Every live GameObject, in creation order (stand-in only).
    /// </summary>
    internal static class World
    {
        internal static List<GameObject> objects = new List<GameObject>();
    }

    public sealed class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        internal bool persistent;
        private bool active = true;
        private Transform myTransform;

        public string tag = "Untagged";

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name)
        {
            this.name = name;
            myTransform = new Transform();
            AttachComponent(myTransform);
            World.objects.Add(this);
        }

        public Transform transform
        {
            get { return myTransform; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public bool activeSelf
        {
            get { return active; }
        }

        public bool activeInHierarchy
        {
            get { return active && !destroyed && (myTransform.parent == null || myTransform.parent.gameObject.activeInHierarchy); }
        }

        public bool CompareTag(string tagToCompare)
        {
            return tag == tagToCompare;
        }

        public void SetActive(bool value)
        {
            if (destroyed || active == value)
                return;
            bool wasActive = activeInHierarchy;
            active = value;
            if (activeInHierarchy != wasActive)
                Lifecycle.HierarchyActiveChanged(this, value);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            if (type == typeof(RectTransform))
            {
                // A RectTransform takes the place of the plain Transform.
                var rect = new RectTransform();
                rect.CopyFrom(myTransform);
                components[components.IndexOf(myTransform)] = rect;
                rect.gameObject = this;
                myTransform = rect;
                return rect;
            }
            var component = (Component)Activator.CreateInstance(type);
            Cloner.FillSerializedDefaults(component);
            AttachComponent(component);
            if (activeInHierarchy)
                Lifecycle.Activate(component);
            return component;
        }

        internal void AttachComponent(Component component)
        {
            component.gameObject = this;
            components.Add(component);
        }

        internal void RemoveComponent(Component component, bool callbacks)
        {
            if (callbacks && activeInHierarchy)
                Lifecycle.Deactivate(component, true);
            component.destroyed = true;
            components.Remove(component);
        }

        internal void DestroyTree(bool callbacks)
        {
            if (destroyed)
                return;
            if (callbacks && activeInHierarchy)
                Lifecycle.HierarchyActiveChanged(this, false, true);
            foreach (Transform child in myTransform.children.ToArray())
                child.gameObject.DestroyTree(false);
            foreach (Component c in components)
                c.destroyed = true;
            destroyed = true;
            if (myTransform.parent != null)
                myTransform.parent.children.Remove(myTransform);
            World.objects.Remove(this);
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
                if (c is T t)
                    return t;
            return default(T);
        }

        public T GetComponentInChildren<T>()
        {
            if (!activeInHierarchy)
                return default(T);
            T own = GetComponent<T>();
            if (own != null)
                return own;
            foreach (Transform child in myTransform.children)
            {
                T found = child.gameObject.GetComponentInChildren<T>();
                if (found != null)
                    return found;
            }
            return default(T);
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = myTransform; t != null; t = t.parent)
            {
                if (!t.gameObject.activeInHierarchy)
                    continue;
                T found = t.gameObject.GetComponent<T>();
                if (found != null)
                    return found;
            }
            return default(T);
        }

        /// <summary>
        /// Calls the named method, of any access, on each MonoBehaviour of this object.
        /// </summary>
        public void SendMessage(string methodName, object value)
        {
            // Nothing is reported when no script has the method, unlike Unity, whose default
            // SendMessage logs an error for a message with no receiver.
            foreach (Component c in components.ToArray())
                if (c is MonoBehaviour)
                    Lifecycle.Call(c, methodName, value);
        }

        public static GameObject Find(string name)
        {
            // Only the exact name matches, unlike Unity, which reads a name containing '/' as a
            // path through the hierarchy.
            return World.objects.FirstOrDefault(go => go.name == name && go.activeInHierarchy);
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            return World.objects.FirstOrDefault(go => go.tag == tag && go.activeInHierarchy);
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return World.objects.Where(go => go.tag == tag && go.activeInHierarchy).ToArray();
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public override string name
        {
            get { return gameObject.name; }
            set { gameObject.name = value; }
        }

        public string tag
        {
            get { return gameObject.tag; }
            set { gameObject.tag = value; }
        }

        public bool CompareTag(string tag)
        {
            return gameObject.CompareTag(tag);
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        public T GetComponentInChildren<T>()
        {
            return gameObject.GetComponentInChildren<T>();
        }

        public T GetComponentInParent<T>()
        {
            return gameObject.GetComponentInParent<T>();
        }

        public void SendMessage(string methodName, object value)
        {
            gameObject.SendMessage(methodName, value);
        }
    }

    public class Behaviour : Component
    {
        private bool isEnabled = true;

        public bool enabled
        {
            get { return isEnabled; }
            set
            {
                if (isEnabled == value)
                    return;
                isEnabled = value;
                if (gameObject != null && gameObject.activeInHierarchy && !destroyed)
                {
                    if (value)
                        Lifecycle.Enable(this);
                    else
                        Lifecycle.Deactivate(this, false);
                }
            }
        }

        internal void SetEnabledSilently(bool value)
        {
            isEnabled = value;
        }

        public bool isActiveAndEnabled
        {
            get { return isEnabled && gameObject.activeInHierarchy; }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var coroutine = new Coroutine(this, routine);
            Scheduler.coroutines.Add(coroutine);
            coroutine.Advance();
            return coroutine;
        }

        public void StopAllCoroutines()
        {
            Scheduler.coroutines.RemoveAll(c => c.owner == this);
        }

        /// <summary>
        /// Calls the named method, of any access, after that many scaled seconds.
        /// </summary>
        public void Invoke(string methodName, float time)
        {
            Scheduler.invokes.Add(new Scheduler.Invocation { owner = this, methodName = methodName, dueTime = Time.time + time });
        }
    }

    public class Transform : Component, IEnumerable
    {
        internal List<Transform> children = new List<Transform>();
        private Transform parentTransform;

        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        public Quaternion rotation = Quaternion.identity;

        public Vector3 position
        {
            // World position here is only the sum of local positions up the chain, unlike Unity,
            // which also applies each parent's rotation and scale.
            get { return parentTransform == null ? localPosition : parentTransform.position + localPosition; }
            set { localPosition = parentTransform == null ? value : value - parentTransform.position; }
        }

        /// <summary>
        /// Setting the parent keeps the world position.
        /// </summary>
        public Transform parent
        {
            get { return parentTransform; }
            set { SetParent(value, true); }
        }

        public void SetParent(Transform newParent, bool worldPositionStays = true)
        {
            Vector3 world = position;
            bool wasActive = gameObject.activeInHierarchy;
            if (parentTransform != null)
                parentTransform.children.Remove(this);
            parentTransform = newParent;
            if (newParent != null)
                newParent.children.Add(this);
            // Only the world position is kept, unlike Unity, which also keeps world rotation and
            // scale.
            if (worldPositionStays)
                position = world;
            if (gameObject.activeInHierarchy != wasActive)
                Lifecycle.HierarchyActiveChanged(gameObject, !wasActive);
        }

        public Transform root
        {
            get { return parentTransform == null ? this : parentTransform.root; }
        }

        public int childCount
        {
            get { return children.Count; }
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        public void Translate(Vector3 translation)
        {
            position += translation;
        }

        public void Rotate(float xAngle, float yAngle, float zAngle)
        {
            rotation = rotation * Quaternion.Euler(xAngle, yAngle, zAngle);
        }

        public IEnumerator GetEnumerator()
        {
            return children.ToList().GetEnumerator();
        }

        internal void CopyFrom(Transform other)
        {
            localPosition = other.localPosition;
            localScale = other.localScale;
            rotation = other.rotation;
            parentTransform = other.parentTransform;
            if (parentTransform != null)
                parentTransform.children[parentTransform.children.IndexOf(other)] = this;
            children = other.children;
            foreach (Transform child in children)
                child.parentTransform = this;
        }
    }

    public class RectTransform : Transform
    {
    }
}
