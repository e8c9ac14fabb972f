// Stand-in for Unity's UI (UnityEngine.UI and UnityEngine.Events), so that the game's scripts run without the engine.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent
    {
        event UnityAction listeners;
        public void AddListener(UnityAction call) { listeners += call; }
        public void Invoke() { listeners?.Invoke(); }
    }

    public class UnityEvent<T0>
    {
        event UnityAction<T0> listeners;
        public void AddListener(UnityAction<T0> call) { listeners += call; }
        public void Invoke(T0 arg0) { listeners?.Invoke(arg0); }
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public class RectTransform : Transform
    {
        public Rect rect;
    }

    public class Graphic : MonoBehaviour
    {
        /// <summary>
        /// Each Graphic gets its own new RectTransform here, separate from its object's transform;
        /// in Unity, rectTransform is the RectTransform of the object itself.
        /// </summary>
        public RectTransform rectTransform { get; } = new RectTransform();
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class Button : MonoBehaviour
    {
        public class ButtonClickedEvent : UnityEvent { }

        public bool interactable { get; set; } = true;
        public ButtonClickedEvent onClick { get; } = new ButtonClickedEvent();
    }

    public class InputField : MonoBehaviour
    {
        public class OnChangeEvent : UnityEvent<string> { }

        string value = "";
        public bool isFocused { get; private set; }
        public OnChangeEvent onValueChanged { get; } = new OnChangeEvent();

        /// <summary>Setting a new text fires onValueChanged, as Unity's field does.</summary>
        public string text
        {
            get { return value; }
            set
            {
                if (this.value == value) return;
                this.value = value;
                onValueChanged.Invoke(value);
            }
        }

        /// <summary>
        /// Focus is set at once in this stub, whereas Unity's field takes focus only on its next
        /// update.
        /// </summary>
        public void ActivateInputField() { isFocused = true; }
    }

    public struct UIVertex
    {
        public Vector3 position;
        public Color color;
    }

    /// <summary>The vertices of a mesh that the renderer hands to a mesh effect.</summary>
    public class VertexHelper
    {
        readonly List<UIVertex> vertices;
        public VertexHelper(List<UIVertex> vertices) { this.vertices = vertices; }
        public int currentVertCount { get { return vertices.Count; } }
        public void PopulateUIVertex(ref UIVertex vertex, int i) { vertex = vertices[i]; }
        public void SetUIVertex(UIVertex vertex, int i) { vertices[i] = vertex; }
    }

    public abstract class BaseMeshEffect : MonoBehaviour
    {
        public Graphic graphic { get { return GetComponent<Graphic>(); } }
        public abstract void ModifyMesh(VertexHelper vh);
    }
}
