// Stand-in for the Unity engine: objects, components and transforms. It leaves out rendering,
// scale, and rotation about any axis but z (x and y angles are only stored and added up).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        public virtual string name { get; set; }
        internal bool destroyed;

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent = null) where T : Object
        {
            // Only a GameObject original is cloned. If T is a component type, `copy as T` gives
            // null, whereas Unity returns the matching component on the clone.
            GameObject copy = Engine.Clone(original as GameObject, parent);
            copy.transform.position = position;
            copy.transform.eulerAngles = rotation.eulerAngles;
            Engine.Wake(copy);
            return copy as T;
        }

        public static T Instantiate<T>(T original, Transform parent, bool instantiateInWorldSpace = false) where T : Object
        {
            GameObject source = original as GameObject;
            GameObject copy = Engine.Clone(source, parent);
            if (instantiateInWorldSpace)
            {
                copy.transform.position = source.transform.position;
                copy.transform.eulerAngles = source.transform.eulerAngles;
            }
            Engine.Wake(copy);
            return copy as T;
        }

        public static void Destroy(Object obj)
        {
            // A component passed here becomes null through `as GameObject`, whereas Unity removes
            // just that component from its object.
            Engine.Destroy(obj as GameObject);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            ((GameObject)target).kept = true;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (GameObject g in Engine.Live())
            {
                T found = g.GetComponent<T>();
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool kept, prefab;
        public string tag = "Untagged";
        public int layer;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            Engine.Register(this);
        }

        public Transform transform { get; }
        public GameObject gameObject => this;
        public bool activeSelf { get; internal set; } = true;
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            Engine.SetActive(this, value);
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
            {
                if (c is T found)
                {
                    return found;
                }
            }
            return default;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)Engine.Add(this, typeof(T));
        }

        public void SendMessage(string methodName)
        {
            if (!Engine.Send(this, methodName, false))
            {
                Debug.Log("SendMessage " + methodName + " has no receiver!");
            }
        }

        public static GameObject Find(string name)
        {
            foreach (GameObject g in Engine.Live())
            {
                // Only an exact match on the whole name counts here, whereas Unity's Find also
                // takes a '/'-separated path.
                if (g.name == name)
                {
                    return g;
                }
            }
            return null;
        }
    }

    public class Component : Object
    {
        internal bool awoken;
        internal readonly long id = Engine.NextId();
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;

        public override string name
        {
            get => gameObject.name;
            set => gameObject.name = value;
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        internal virtual void Awaken()
        {
        }

        internal virtual void Advance(float deltaTime)
        {
        }
    }

    public class Behaviour : Component
    {
        internal bool isEnabled = true;

        public bool enabled
        {
            get => isEnabled;
            set
            {
                if (isEnabled != value)
                {
                    isEnabled = value;
                    Engine.EnabledChanged(this);
                }
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        public void Invoke(string methodName, float time)
        {
            Engine.Schedule(this, methodName, null, time);
        }

        public void CancelInvoke()
        {
            Engine.CancelInvoke(this);
        }

        public void StartCoroutine(IEnumerator routine)
        {
            Engine.Resume(this, routine);
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public class Transform : Component
    {
        internal Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition, localEulerAngles;

        public Transform parent
        {
            get => parentTransform;
            set => SetParent(value);
        }

        public Vector3 position
        {
            get => parent == null ? localPosition : parent.position + Turned(localPosition, parent.eulerAngles.z);
            set => localPosition = parent == null ? value : Turned(value - parent.position, -parent.eulerAngles.z);
        }

        public Vector3 eulerAngles
        {
            // Angles are plain sums and are never wrapped into 0 to 360. A parent at 350 and a
            // local angle of 20 read 370 here, where Unity would give 10.
            get => parent == null ? localEulerAngles : localEulerAngles + parent.eulerAngles;
            set => localEulerAngles = parent == null ? value : value - parent.eulerAngles;
        }

        public Vector3 right => Turned(Vector3.right, eulerAngles.z);
        public Vector3 up => Turned(Vector3.up, eulerAngles.z);
        public int childCount => children.Count;

        public void SetParent(Transform newParent)
        {
            Vector3 worldPosition = position, worldAngles = eulerAngles;
            parentTransform?.children.Remove(this);
            parentTransform = newParent;
            newParent?.children.Add(this);
            position = worldPosition;
            eulerAngles = worldAngles;
        }

        public void Rotate(float xAngle, float yAngle, float zAngle)
        {
            localEulerAngles += new Vector3(xAngle, yAngle, zAngle);
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        public int GetSiblingIndex()
        {
            // A root transform always gives 0 here, whereas Unity gives its index among the
            // scene's root objects.
            return parent == null ? 0 : parent.children.IndexOf(this);
        }

        static Vector3 Turned(Vector3 v, float degrees)
        {
            double r = degrees * Math.PI / 180;
            float c = (float)Math.Cos(r), s = (float)Math.Sin(r);
            return new Vector3(v.x * c - v.y * s, v.x * s + v.y * c, v.z);
        }
    }
}
