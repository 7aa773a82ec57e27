// Stand-in for Unity's UI (UnityEngine.UI, UnityEngine.EventSystems): texts, buttons and the event system's
// selection. Moving the selection and pressing buttons is the host's input module.
using System;
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        string value = "";
        Color tint = Color.white;

        public string text
        {
            get => value;
            set
            {
                if (this.value != value) Engine.Log($"{gameObject.name} reads \"{value}\"");
                this.value = value;
            }
        }

        public Color color
        {
            get => tint;
            set
            {
                if (!tint.Equals(value)) Engine.Log($"{gameObject.name} colour {value}");
                tint = value;
            }
        }
    }

    public class Button : Behaviour
    {
        public readonly ButtonClickedEvent onClick = new ButtonClickedEvent();

        public class ButtonClickedEvent
        {
            readonly List<Action> calls = new List<Action>();
            public void AddListener(Action call) => calls.Add(call);
            public void Invoke() => calls.ForEach(c => c());
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current { get; private set; }
        public GameObject firstSelectedGameObject;
        public bool sendNavigationEvents = true;
        public GameObject currentSelectedGameObject { get; private set; }

        void Awake()
        {
            current = this;
            SetSelectedGameObject(firstSelectedGameObject);
        }

        /// <summary>
        /// Only records and logs the selection, whereas Unity's EventSystem also sends deselect and
        /// select events to the old and new objects.
        /// </summary>
        public void SetSelectedGameObject(GameObject selected)
        {
            if (selected != null && selected != currentSelectedGameObject) Engine.Log($"{selected.name} selected");
            currentSelectedGameObject = selected;
        }
    }
}
