// Stand-in for the Unity engine (not the engine): objects, components and transforms.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        // A destroyed object compares equal to null and is false, as in the engine.
        public static implicit operator bool(Object o) { return !ReferenceEquals(o, null) && !o.destroyed; }
        public static bool operator ==(Object a, Object b) { return a || b ? ReferenceEquals(a, b) : true; }
        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            GameObject source = original as GameObject ?? (original as Component).gameObject;
            GameObject copy = Engine.Clone(source, null);
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            Engine.Awake(Engine.Tree(copy));
            if (original is GameObject) return copy as T;
            return copy.components[source.components.IndexOf(original as Component)] as T;
        }

        /// <summary>
        /// Only a GameObject is handled here; Unity also destroys a component passed in, leaving
        /// its object.
        /// </summary>
        public static void Destroy(Object obj) { Engine.doomed.Add(obj as GameObject); }

        public static T FindObjectOfType<T>() where T : Object
        {
            return Engine.Live<T>().FirstOrDefault();
        }

        /// <summary>
        /// Only a GameObject works here; Unity also takes a component and keeps its object.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) { (target as GameObject).kept = true; }
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public Transform transform;
        public bool activeSelf = true;
        internal bool kept;
        internal List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            transform = Add(new Transform()) as Transform;
            // Objects made before the first scene load are prefabs: assets outside any scene.
            if (Engine.loaded) Engine.objects.Add(this);
        }

        internal Component Add(Component c)
        {
            c.gameObject = this;
            components.Add(c);
            return c;
        }

        public T AddComponent<T>() where T : Component, new() { return Add(new T()) as T; }
        public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }
        /// <summary>
        /// Only the flag changes here; Unity also sends OnEnable or OnDisable to the object's
        /// scripts.
        /// </summary>
        public void SetActive(bool value) { activeSelf = value; }
    }

    public class Component : Object
    {
        public GameObject gameObject;
        public Transform transform { get { return gameObject.transform; } }

        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }

        public T[] GetComponentsInChildren<T>()
        {
            return Engine.Tree(gameObject).Where(g => g == gameObject || Engine.Active(g))
                .SelectMany(g => g.components).OfType<T>().ToArray();
        }

        internal Component Copy() { return MemberwiseClone() as Component; }
    }

    public class MonoBehaviour : Component
    {
        internal bool started;

        public void StartCoroutine(string methodName) { StartCoroutine(methodName, null); }

        public void StartCoroutine(string methodName, object value)
        {
            object[] args = value == null ? null : new object[] { value };
            Engine.Run(this, Engine.Method(this, methodName).Invoke(this, args) as IEnumerator);
        }
    }

    public class Transform : Component
    {
        Vector3 localPosition;
        Quaternion local = Quaternion.identity;
        internal Transform up;
        internal List<Transform> children = new List<Transform>();

        public Vector3 position
        {
            get { return up ? up.position + up.rotation * localPosition : localPosition; }
            set { localPosition = up ? Quaternion.Inverse(up.rotation) * (value - up.position) : value; }
        }

        public Quaternion rotation
        {
            get { return up ? up.rotation * local : local; }
            set { local = up ? Quaternion.Inverse(up.rotation) * value : value; }
        }

        public Quaternion localRotation { get { return local; } set { local = value; } }
        /// <summary>
        /// This stub only lets eulerAngles be set; Unity's eulerAngles can also be read.
        /// </summary>
        public Vector3 eulerAngles { set { rotation = Quaternion.Euler(value.x, value.y, value.z); } }

        // Setting the parent keeps the world pose and appends to the new parent's children.
        public Transform parent
        {
            get { return up; }
            set {
                Vector3 p = position;
                Quaternion r = rotation;
                if (up) up.children.Remove(this);
                up = value;
                if (up) up.children.Add(this);
                position = p;
                rotation = r;
            }
        }

        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }

        public void Rotate(Vector3 eulers) { local = local * Quaternion.Euler(eulers.x, eulers.y, eulers.z); }
        public void Translate(float x, float y, float z) { position = position + rotation * new Vector3(x, y, z); }
    }
}
