// A stand-in for the Unity engine, not the engine: objects, components and the one scene they live in.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        public virtual string name { get; set; }

        // Takes a GameObject out of the scene: it is found no more and gets no more calls.
        public static void Destroy(GameObject obj)
        {
            obj.inScene = false;
            GameObject.scene.Remove(obj);
        }

        // Copies the original's GameObject, with all its components, into the scene at that position and rotation,
        // and returns the copy of what it was given.
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
            GameObject copy = new GameObject(source);
            copy.transform.localPosition = position;
            copy.transform.localRotation = rotation;
            if (original is GameObject)
            {
                return (T)(Object)copy;
            }
            return (T)(Object)copy.components[source.components.IndexOf((Component)(Object)original)];
        }

        // The GameObjects of the scene, or the components of type T on them; active objects only unless asked.
        public static T[] FindObjectsOfType<T>(bool includeInactive = false) where T : Object
        {
            List<T> found = new List<T>();
            foreach (GameObject gameObject in GameObject.scene.Where(g => includeInactive || g.activeInHierarchy))
            {
                if (gameObject is T asked)
                {
                    found.Add(asked);
                }
                found.AddRange(gameObject.components.OfType<T>());
            }
            return found.ToArray();
        }
    }

    public class GameObject : Object
    {
        // Every GameObject made or instantiated, in order, until it is destroyed; a prefab is not in it.
        internal static readonly List<GameObject> scene = new List<GameObject>();

        internal readonly List<Component> components = new List<Component>();
        internal bool inScene;

        public string tag = "Untagged";
        bool activeSelf = true;
        public Transform transform { get; private set; }

        public GameObject(string name) : this(name, true)
        {
        }

        GameObject(string name, bool inScene)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            this.inScene = inScene;
            if (inScene)
            {
                scene.Add(this);
            }
        }

        // A copy of source, its components' field values included, put at the root of the scene.
        internal GameObject(GameObject source)
        {
            name = source.name + "(Clone)";
            tag = source.tag;
            activeSelf = source.activeSelf;
            foreach (Component component in source.components)
            {
                components.Add(component.CopyTo(this));
            }
            transform = GetComponent<Transform>();
            transform.parent = null;
            inScene = true;
            scene.Add(this);
        }

        // A prefab: a GameObject kept out of the scene, which only Instantiate brings copies of into it.
        public static GameObject CreatePrefab(string name)
        {
            return new GameObject(name, false);
        }

        public bool activeInHierarchy
        {
            get { return inScene && activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            activeSelf = value;
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public T[] GetComponents<T>()
        {
            return components.OfType<T>().ToArray();
        }

        public static GameObject Find(string name)
        {
            return scene.FirstOrDefault(g => g.activeInHierarchy && g.name == name);
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return scene.Where(g => g.activeInHierarchy && g.tag == tag).ToArray();
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public string tag
        {
            get { return gameObject.tag; }
        }

        public override string name
        {
            get { return gameObject.name; }
            set { gameObject.name = value; }
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        // The same component with the same field values, belonging to owner.
        internal Component CopyTo(GameObject owner)
        {
            Component copy = (Component)MemberwiseClone();
            copy.gameObject = owner;
            return copy;
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
    }

    public class Transform : Component, IEnumerable
    {
        // Setting the parent keeps the local values as they are.
        public Transform parent;
        public Vector3 localPosition;
        public Vector3 localScale = new Vector3(1, 1, 1);
        public Quaternion localRotation = Quaternion.identity;

        internal Quaternion rotation
        {
            get { return parent == null ? localRotation : parent.rotation * localRotation; }
        }

        public Vector3 position
        {
            get { return parent == null ? localPosition : parent.TransformPoint(localPosition); }
        }

        public Vector3 up
        {
            get { return rotation * new Vector3(0, 1, 0); }
        }

        public Vector3 localEulerAngles
        {
            get { return localRotation.eulerAngles; }
        }

        // Turns about the transform's own axes.
        public void Rotate(Vector3 eulers)
        {
            localRotation = localRotation * Quaternion.Euler(eulers);
        }

        Vector3 TransformPoint(Vector3 point)
        {
            Vector3 scaled = new Vector3(point.x * localScale.x, point.y * localScale.y, point.z * localScale.z);
            Vector3 local = localPosition + localRotation * scaled;
            return parent == null ? local : parent.TransformPoint(local);
        }

        // The children, in the order they were made.
        public IEnumerator GetEnumerator()
        {
            return GameObject.scene.Where(g => g.transform.parent == this).Select(g => g.transform).GetEnumerator();
        }
    }
}
