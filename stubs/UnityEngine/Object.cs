// A stand-in for the Unity engine: objects, components and behaviours.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Object has no == overload in this stub, so a destroyed object is not equal to null here, as
    /// it is under Unity's ==.
    /// </summary>
    public class Object
    {
        public virtual string name { get; set; }

        /// <summary>
        /// Only a GameObject can be copied here; a component throws InvalidCastException, where
        /// Unity copies the component's object and returns the copied component.
        /// </summary>
        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)(Object)Engine.Copy((GameObject)(Object)original);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)(Object)Engine.Copy((GameObject)(Object)original, position, rotation);
        }

        // Destroyed at the end of the frame t seconds (of scaled time) from now.
        public static void Destroy(Object obj, float t = 0)
        {
            Engine.destroys.Add((obj, Engine.time + t));
        }

        /// <summary>
        /// A component passed here throws InvalidCastException, where Unity keeps that component's
        /// object.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
            ((GameObject)target).kept = true;
        }

        // The components of type T on the objects that take part, in the order they were made.
        public static T[] FindObjectsOfType<T>() where T : Component
        {
            List<T> found = new List<T>();
            foreach (GameObject go in Engine.objects)
            {
                T c = go.GetComponent<T>();
                if (c != null && go.activeInHierarchy)
                {
                    found.Add(c);
                }
            }
            return found.ToArray();
        }

        public static T FindObjectOfType<T>() where T : Component
        {
            T[] found = FindObjectsOfType<T>();
            return found.Length > 0 ? found[0] : null;
        }

        internal Object Clone() => (Object)MemberwiseClone();
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true;
        internal bool kept;
        internal bool destroyed;
        internal bool prefab;

        public string tag = "Untagged";
        public int layer;

        public GameObject(string name = "GameObject")
        {
            this.name = name;
            AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        public Transform transform { get; private set; }
        public bool activeSelf => active;

        // Takes part: it and all its parents are active, in the scene.
        public bool activeInHierarchy => active && !destroyed && !prefab && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            active = value;
            if (value)
            {
                Engine.Awaken(this);
            }
        }

        public T GetComponent<T>() where T : Component
        {
            foreach (Component c in components)
            {
                if (c is T t)
                {
                    return t;
                }
            }
            return null;
        }

        // A RectTransform added takes the place of the Transform.
        public T AddComponent<T>() where T : Component, new()
        {
            T c = new T();
            c.gameObject = this;
            if (c is Transform t)
            {
                components.Remove(transform);
                components.Insert(0, t);
                transform = t;
                return c;
            }
            components.Add(c);
            Engine.Register(c);
            return c;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public string tag
        {
            get => gameObject.tag;
            set => gameObject.tag = value;
        }

        public override string name
        {
            get => gameObject.name;
            set => gameObject.name = value;
        }

        public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool started;

        // Runs to its first yield now, then on with the frames.
        public void StartCoroutine(IEnumerator routine)
        {
            if (gameObject.activeInHierarchy)
            {
                Engine.Step(new Engine.Routine { owner = this, routine = routine });
            }
        }
    }

    public class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> children = new List<Transform>();
        Transform parentTransform;
        Vector3 worldPosition;
        Quaternion worldRotation = Quaternion.identity;

        public Vector3 localScale = new Vector3(1, 1, 1);

        // Keeps its place in the world, as Unity's SetParent does.
        public Transform parent
        {
            get => parentTransform;
            set
            {
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
            }
        }

        // Moving or turning a transform carries its children along.
        public Vector3 position
        {
            get => worldPosition;
            set => Shift(value - worldPosition);
        }

        public Quaternion rotation
        {
            get => worldRotation;
            set
            {
                Quaternion q = value * Quaternion.Inverse(worldRotation);
                worldRotation = value;
                foreach (Transform child in children)
                {
                    child.Turn(q, worldPosition);
                }
            }
        }

        public Vector3 eulerAngles
        {
            get => worldRotation.eulerAngles;
            set => rotation = Quaternion.Euler(value);
        }

        void Shift(Vector3 d)
        {
            worldPosition += d;
            foreach (Transform child in children)
            {
                child.Shift(d);
            }
        }

        void Turn(Quaternion q, Vector3 pivot)
        {
            worldPosition = pivot + q * (worldPosition - pivot);
            worldRotation = Quaternion.Normalize(q * worldRotation);
            foreach (Transform child in children)
            {
                child.Turn(q, pivot);
            }
        }

        public void Translate(Vector3 translation, Space relativeTo)
        {
            position += relativeTo == Space.Self ? worldRotation * translation : translation;
        }

        public void Rotate(Vector3 eulers)
        {
            rotation = Quaternion.Normalize(worldRotation * Quaternion.Euler(eulers));
        }

        public void LookAt(Transform target)
        {
            rotation = Quaternion.LookRotation(target.position - position);
        }

        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();
    }

    public class RectTransform : Transform
    {
        public Vector3 anchoredPosition3D;
    }

    public enum Space
    {
        World,
        Self
    }
}
