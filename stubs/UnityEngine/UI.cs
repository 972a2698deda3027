// Stand-in for Unity's UI, events and event system (see Object.cs): plain data; a button's
// onClick is a UnityEvent that the host invokes for a click.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    /// <summary>
    /// These UI classes only hold settings; unlike Unity's, none of them draws, takes input or
    /// moves a child.
    /// </summary>
    public delegate void UnityAction();

    public class UnityEvent
    {
        private readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) => listeners.Add(call);

        public void Invoke()
        {
            foreach (UnityAction call in listeners.ToArray()) call();
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : Behaviour
    {
        public static EventSystem current => PlayerLoop.objects.Where(o => o.activeInHierarchy)
            .Select(o => o.GetComponent<EventSystem>()).FirstOrDefault(e => !(e is null) && e.enabled);

        /// <summary>Set by the host: whether the mouse is over a UI object.</summary>
        public bool pointerOverGameObject;

        public bool IsPointerOverGameObject() => pointerOverGameObject;
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        public bool preserveAspect;
    }

    public class Selectable : Behaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable
    {
        public UnityEvent onClick = new UnityEvent();
    }

    public class Slider : Selectable
    {
        /// <summary>
        /// The value is kept as set, while Unity clamps a slider's value to its minimum and
        /// maximum.
        /// </summary>
        public float value;
    }

    public class LayoutElement : Behaviour
    {
        public float minWidth, preferredWidth, preferredHeight, flexibleWidth, flexibleHeight;
    }

    public class HorizontalOrVerticalLayoutGroup : Behaviour
    {
        public TextAnchor childAlignment;
        public float spacing;
        public RectOffset padding = new RectOffset();
        public bool childForceExpandWidth, childForceExpandHeight, childControlWidth, childControlHeight;
    }

    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup { }

    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup { }
}
