// Stand-in for Unity's UnityEngine: objects, components and transforms. Not Unity's code:
// written from the game's scripts' calls, holding only what they use.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal virtual bool destroyed => false;

        // As in Unity, a destroyed object compares equal to null.
        public static bool operator ==(Object a, Object b) => a is null || a.destroyed ? b is null || b.destroyed : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation) => Engine.Copy(original, position, rotation);
        public static void Destroy(GameObject obj, float t = 0) => Engine.destroyQueue.Add((obj, Time.time + t));
        public static void DontDestroyOnLoad(GameObject obj) => obj.kept = true;
        public static T[] FindObjectsOfType<T>() => Engine.objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<T>()).ToArray();
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public int layer;
        public bool activeSelf { get; internal set; } = true;
        public Transform transform { get; }
        internal bool isDestroyed, kept;
        internal List<Component> components = new List<Component>();

        public GameObject(string name = "GameObject")
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        internal override bool destroyed => isDestroyed;
        public bool activeInHierarchy => activeSelf && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            activeSelf = value;
            if (value) Engine.Wake();
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this };
            components.Add(component);
            return component;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        internal override bool destroyed => gameObject.destroyed;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class MonoBehaviour : Component
    {
        [NonSerialized] internal bool awoken, started;
        /// <summary>
        /// StartCoroutine returns nothing here, where Unity returns a Coroutine.
        /// </summary>
        public void StartCoroutine(IEnumerator routine) => Engine.Advance(this, routine);
    }

    // Rotation is about z only: the game is 2D. Children keep their offsets when the parent is moved.
    public class Transform : Component, IEnumerable
    {
        internal Vector3 pos;
        public Quaternion rotation;
        public Transform parent { get; private set; }
        internal List<Transform> children = new List<Transform>();

        public Vector3 position
        {
            get => pos;
            set
            {
                foreach (Transform child in children) child.position += value - pos;
                pos = value;
            }
        }
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation.eulerAngles = value; }
        public Vector3 up => new Vector3(-MathF.Sin(rotation.z * Mathf.Deg2Rad), MathF.Cos(rotation.z * Mathf.Deg2Rad), 0);
        public Vector3 forward => new Vector3(0, 0, 1);

        /// <summary>
        /// Only z is added here, and children neither turn nor move with the parent; in Unity,
        /// rotating a transform rotates its children around it.
        /// </summary>
        public void Rotate(float x, float y, float z) => rotation.z += z;
        public Transform GetChild(int index) => children[index];
        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();

        public void SetParent(Transform p)
        {
            parent?.children.Remove(this);
            parent = p;
            p?.children.Add(this);
        }
    }
}
