// Stand-in for the Unity engine, which can't be had here. It is not Unity: it holds what the
// game's scripts set, and does for real only what they depend on (object lifetime, the player
// loop, the hierarchy, Resources). No renderer, no physics simulation, no layout engine.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// A destroyed object compares equal to null, as the scripts expect.
    /// </summary>
    public class Object
    {
        internal bool destroyed;
        private string objectName;

        public virtual string name { get => objectName; set => objectName = value; }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => ReferenceEquals(this, other);
        public override int GetHashCode() => base.GetHashCode();

        /// <summary>Takes effect at the end of the frame.</summary>
        public static void Destroy(Object obj)
        {
            if (!(obj is null)) PlayerLoop.pendingDestroys.Add(obj);
        }

        public static GameObject Instantiate(GameObject original, Transform parent) => original.Clone(parent);
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();

        public Transform transform { get; private set; }
        public bool activeSelf { get; private set; } = true;
        public bool activeInHierarchy => activeSelf && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

        public GameObject(string name) : this(name, true) { }

        /// <summary>An object outside the scene (a prefab asset) is not in the scene's list.</summary>
        internal GameObject(string name, bool inScene)
        {
            this.name = name;
            transform = (Transform)Attach(new Transform());
            if (inScene) PlayerLoop.objects.Add(this);
        }

        public static GameObject Find(string name) =>
            PlayerLoop.objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        /// <summary>
        /// A script added to an active object awakes at once; on an inactive one it awakes when the
        /// object is first activated.
        /// </summary>
        public Component AddComponent(System.Type type)
        {
            if (type == typeof(RectTransform) || type == typeof(Canvas) || typeof(UI.Graphic).IsAssignableFrom(type))
                UseRectTransform();
            if (type == typeof(RectTransform)) return transform;
            Component component = Attach((Component)System.Activator.CreateInstance(type));
            if (component is MonoBehaviour script) PlayerLoop.Register(script);
            return component;
        }

        private Component Attach(Component component)
        {
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();

        public void SetActive(bool value)
        {
            activeSelf = value;
            if (activeInHierarchy) AwakeAll();
        }

        internal void AwakeAll()
        {
            foreach (MonoBehaviour script in GetComponents<MonoBehaviour>()) PlayerLoop.Awake(script);
            foreach (Transform child in transform.children.ToArray())
                if (child.gameObject.activeSelf) child.gameObject.AwakeAll();
        }

        /// <summary>Where Unity gives a RectTransform, it takes the Transform's place.</summary>
        private void UseRectTransform()
        {
            if (transform is RectTransform) return;
            RectTransform rect = new RectTransform();
            rect.TakePlaceOf(transform);
            components[components.IndexOf(transform)] = rect;
            rect.gameObject = this;
            transform = rect;
        }

        internal GameObject Clone(Transform parent)
        {
            GameObject copy = new GameObject(name + "(Clone)") { activeSelf = activeSelf };
            copy.transform.SetParent(parent, false);
            copy.transform.localPosition = transform.localPosition;
            copy.transform.localRotation = transform.localRotation;
            copy.transform.localScale = transform.localScale;
            foreach (Component component in components.Where(c => !(c is Transform)))
            {
                Component cloned = copy.Attach(component.Copy());
                if (cloned is MonoBehaviour script) PlayerLoop.Register(script);
            }
            foreach (Transform child in transform.children) child.gameObject.Clone(copy.transform);
            return copy;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }

        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T[] GetComponents<T>() => gameObject.GetComponents<T>();

        internal virtual Component Copy() => (Component)MemberwiseClone();
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        public Coroutine StartCoroutine(System.Collections.IEnumerator routine) => PlayerLoop.StartRoutine(this, routine);

        /// <summary>Calls the named method of this script after the given seconds of game time.</summary>
        public void Invoke(string methodName, float time) => PlayerLoop.invokes.Add((this, methodName, Time.time + time));

        public void CancelInvoke(string methodName) =>
            PlayerLoop.invokes.RemoveAll(i => ReferenceEquals(i.script, this) && i.method == methodName);

        internal override Component Copy()
        {
            MonoBehaviour copy = (MonoBehaviour)base.Copy();
            copy.awoken = copy.started = false;
            return copy;
        }
    }

    public class Coroutine { }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    [System.AttributeUsage(System.AttributeTargets.Field)]
    public class HeaderAttribute : System.Attribute
    {
        public HeaderAttribute(string header) { }
    }

    [System.AttributeUsage(System.AttributeTargets.Field)]
    public class SpaceAttribute : System.Attribute
    {
        public SpaceAttribute(float height) { }
    }
}
