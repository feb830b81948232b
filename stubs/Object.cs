// Stand-in for the Unity engine: objects, components, the scene and SendMessage.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public class Object
    {
        internal bool destroyed;

        public virtual string name { get; set; }

        /// <summary>Clones a GameObject into the scene: its Renderer with a Material of its own, its collider and its scale.</summary>
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            // Unlike Unity, which clones every component and child, scripts, Text, children and
            // the active state are not copied, and the original must be a GameObject rather than a
            // component.
            var source = (GameObject)original;
            var copy = new GameObject(source.name + "(Clone)");
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            copy.transform.localScale = source.transform.localScale;
            var renderer = source.GetComponent<Renderer>();
            if (renderer != null) copy.AddComponent<Renderer>().material = new Material(renderer.material);
            var box = source.GetComponent<BoxCollider>();
            if (box != null) copy.AddComponent<BoxCollider>().size = box.size;
            return copy;
        }

        /// <summary>Takes the object out at the end of the frame.</summary>
        public static void Destroy(Object obj)
        {
            if (!ReferenceEquals(obj, null)) Engine.destroys.Add(obj);
        }

        // As in Unity, a destroyed object compares equal to null.
        static Object Alive(Object o) => ReferenceEquals(o, null) || o.destroyed ? null : o;
        public static bool operator ==(Object a, Object b) => ReferenceEquals(Alive(a), Alive(b)) || ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
    }

    public class MonoBehaviour : Component
    {
        internal bool awoken, started;

        internal void Call(string method)
        {
            var m = GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes);
            m?.Invoke(this, BindingFlags.DoNotWrapExceptions, null, null, null);
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        bool active = true;

        public GameObject(string name) : this(name, true) { }

        internal GameObject(string name, bool inScene)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            if (inScene) Engine.objects.Add(this);
        }

        public Transform transform { get; }
        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        public void SetActive(bool value) => active = value;

        public T GetComponent<T>() where T : Component => components.OfType<T>().FirstOrDefault();
        public T[] GetComponents<T>() where T : Component => components.OfType<T>().ToArray();

        public T AddComponent<T>() where T : Component, new()
        {
            var c = new T { gameObject = this };
            components.Add(c);
            return c;
        }

        /// <summary>Finds an active object by name, or by hierarchy path "A/B/C" through Transform parents.</summary>
        public static GameObject Find(string name)
        {
            var path = name.Split('/');
            return Engine.objects.FirstOrDefault(o => o.activeInHierarchy && Matches(o.transform, path, path.Length - 1));
        }

        static bool Matches(Transform t, string[] path, int i)
        {
            if (t.name != path[i]) return false;
            return i == 0 || (t.parent != null && Matches(t.parent, path, i - 1));
        }

        /// <summary>Calls the method, public or private, on every component of the object.</summary>
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool received = false;
            foreach (var c in components.ToArray())
            {
                // Only a method with exactly one parameter is found, unlike Unity's SendMessage,
                // which also calls a matching method that takes none.
                var m = c.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    .FirstOrDefault(x => x.Name == methodName && x.GetParameters().Length == 1);
                if (m == null) continue;
                received = true;
                m.Invoke(c, BindingFlags.DoNotWrapExceptions, null, new[] { Convert.ChangeType(value, m.GetParameters()[0].ParameterType) }, null);
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.Log("SendMessage " + methodName + " has no receiver!");
        }
    }

    public class Transform : Component
    {
        public Vector3 position { get; set; }
        public Quaternion rotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = Vector3.one;
        /// <summary>
        /// Unlike Unity, parent only links the objects: position, rotation and localScale stay
        /// world values, and children don't move with their parent.
        /// </summary>
        public Transform parent { get; set; }

        public Vector3 right => rotation * Vector3.right;
        public Vector3 up => rotation * Vector3.up;
        public Vector3 forward => rotation * Vector3.forward;

        /// <summary>Moves in local space.</summary>
        public void Translate(Vector3 translation) => position += rotation * translation;

        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            var q = Quaternion.AngleAxis(angle, axis);
            position = point + q * (position - point);
            rotation = q * rotation;
        }

        public void LookAt(Transform target) => rotation = Quaternion.LookRotation(target.position - position);
    }
}
