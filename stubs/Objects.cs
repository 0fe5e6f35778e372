// Stand-in for the Unity engine, written for this game's scripts: objects, components, transforms
// and behaviours, kept plain. It is not Unity's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        public string name;

        /// <summary>
        /// Only a GameObject is removed here, at once and with its whole child tree. Unity also
        /// destroys components, and waits till the end of the frame.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj is GameObject go) Engine.Remove(go);
        }

        /// <summary>
        /// Passing a component here throws an InvalidCastException, where Unity keeps the
        /// component's GameObject.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) => ((GameObject)target).kept = true;
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public readonly Transform transform;
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelf = true, kept, destroyed;

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value) => activeSelf = value;

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public static GameObject FindGameObjectWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();

        public static GameObject[] FindGameObjectsWithTag(string tag) =>
            Engine.objects.Where(o => o.tag == tag && o.activeInHierarchy).ToArray();
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        public T[] GetComponentsInChildren<T>() =>
            transform.Tree().Select(t => t.GetComponent<T>()).Where(c => c != null).ToArray();
    }

    public class Transform : Component
    {
        public Vector3 localPosition, localEulerAngles;
        Transform parentTransform;
        readonly List<Transform> children = new List<Transform>();

        // Parents' rotation is ignored: a child sits at its parent's position plus its own.
        public Vector3 position
        {
            get => parent == null ? localPosition : parent.position + localPosition;
            set => localPosition = parent == null ? value : value - parent.position;
        }

        public Vector3 eulerAngles
        {
            get => parent == null ? localEulerAngles : parent.eulerAngles + localEulerAngles;
            set => localEulerAngles = parent == null ? value : value - parent.eulerAngles;
        }

        public Transform parent
        {
            get => parentTransform;
            set
            {
                Vector3 p = position, e = eulerAngles;
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
                position = p;
                eulerAngles = e;
            }
        }

        /// <summary>
        /// Euler angles are simply added and never wrapped, so y can pass 360 or go negative. Unity
        /// reports them within 0 to 360.
        /// </summary>
        public void Rotate(Vector3 eulers) => localEulerAngles += eulers;

        // Moves along the object's own heading: forward at yaw y is (sin y, 0, cos y).
        public void Translate(Vector3 t)
        {
            double yaw = eulerAngles.y * Math.PI / 180;
            float sin = (float)Math.Sin(yaw), cos = (float)Math.Cos(yaw);
            position += new Vector3(t.x * cos + t.z * sin, t.y, t.z * cos - t.x * sin);
        }

        internal IEnumerable<Transform> Tree() => new[] { this }.Concat(children.SelectMany(c => c.Tree()));
    }

    public class MonoBehaviour : Component
    {
        internal bool started;

        public void StartCoroutine(IEnumerator routine) => Engine.Run(this, routine);

        public void StartCoroutine(string methodName) =>
            StartCoroutine((IEnumerator)Engine.Send(this, methodName));
    }

    public class WaitForSeconds
    {
        public readonly float seconds;

        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }
}
