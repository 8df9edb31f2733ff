// Stand-in for the Unity engine (UnityEngine): objects, components and scripts. No part of the game.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool dead;

        static bool Alive(Object o) => !ReferenceEquals(o, null) && !o.dead;
        public static bool operator ==(Object a, Object b) => Alive(a) || Alive(b) ? ReferenceEquals(a, b) : true;
        public static bool operator !=(Object a, Object b) => !(a == b);

        public static void Destroy(Object obj)
        {
            // Only a GameObject is queued, and any other object, such as a component, is ignored,
            // while Unity's Destroy removes it too.
            if (obj is GameObject g && Alive(g)) Engine.destroying.Add(g);
        }
        public static GameObject Instantiate(GameObject original) => Engine.Clone(original, original.transform.position);
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation) => Engine.Clone(original, position);
        public static T FindObjectOfType<T>() where T : Object => Engine.Live.SelectMany(g => g.components).OfType<T>().FirstOrDefault();
        public static T FindAnyObjectByType<T>() where T : Object => FindObjectOfType<T>();
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public Transform transform;
        internal List<Component> components = new List<Component>();
        internal bool activeSelf = true;

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.objects.Add(this);
        }
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        public T AddComponent<T>() where T : Component, new()
        {
            // Awake and OnEnable wait until the object is activated, unlike Unity, which calls
            // them from AddComponent on an active object.
            var c = new T { gameObject = this, name = name };
            components.Add(c);
            return c;
        }
        public void SetActive(bool value)
        {
            if (dead || activeSelf == value) return;
            bool was = activeInHierarchy;
            activeSelf = value;
            if (was != activeInHierarchy) Engine.Activate(this, value);
        }
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        /// <summary>
        /// This searches only this object itself, while Unity also searches the object's children.
        /// </summary>
        public T GetComponentInChildren<T>() => GetComponent<T>();
        public bool CompareTag(string tag) => this.tag == tag;
        public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.Live.Where(g => g.tag == tag).ToArray();
        public static GameObject FindWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public bool CompareTag(string tag) => gameObject.CompareTag(tag);
        internal Component Clone(GameObject owner)
        {
            var c = (Component)MemberwiseClone();
            c.gameObject = owner;
            return c;
        }
    }

    public class Transform : Component
    {
        public Vector3 position;
        public Vector3 localScale = new Vector3(1, 1, 1);
        public Transform parent;
    }

    public class MonoBehaviour : Component
    {
        internal bool awake, started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var c = new Coroutine { owner = this, routine = routine };
            if (c.Step()) Engine.coroutines.Add(c);
            return c;
        }
        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            Engine.timers.Add(new Engine.Timer { owner = this, method = GetType().GetMethod(methodName, Engine.Flags), next = Engine.time + time, rate = repeatRate });
        }
    }

    public class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal double resume;
        internal int frame;

        internal bool Step()
        {
            if (!routine.MoveNext()) return false;
            resume = Engine.time + (routine.Current is WaitForSeconds w ? w.seconds : 0);
            frame = Engine.frame;
            return true;
        }
    }

    public class WaitForSeconds
    {
        internal float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public class ScriptableObject : Object { }

    public class CreateAssetMenuAttribute : Attribute
    {
        public string fileName, menuName;
    }
    public class SerializeField : Attribute { }
    public class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max) { }
    }
}
