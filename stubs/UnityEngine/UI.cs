// Stand-in for Unity's uGUI (UnityEngine.UI): plain components that keep their values.
// Nothing is drawn; a click is onClick.Invoke() on the Button.
using System;
using UnityEngine.Events;

namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour
    {
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.EventSystems;

    public class Graphic : UIBehaviour
    {
        public Color color = Color.white;

        // Unity hands out the default UI material when none is set; here a plain one made on first use.
        private Material graphicMaterial;

        public virtual Material material
        {
            get
            {
                if (graphicMaterial == null)
                {
                    graphicMaterial = new Material(Shader.Find("UI/Default"));
                }
                return graphicMaterial;
            }
            set => graphicMaterial = value;
        }
    }

    public class MaskableGraphic : Graphic
    {
    }

    public class Text : MaskableGraphic
    {
        public string text = "";
    }

    public class Image : MaskableGraphic
    {
        public Sprite sprite;
        public float fillAmount = 1f;
    }

    public class RawImage : MaskableGraphic
    {
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable = true;
        public Graphic targetGraphic;

        // The editor sets the Image of the button's own object as its target graphic; a button
        // built in code without one falls back to that Image the same way.
        public Image image
        {
            get => targetGraphic as Image ?? (targetGraphic == null ? GetComponent<Image>() : null);
            set => targetGraphic = value;
        }
    }

    public class Button : Selectable
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class Toggle : Selectable
    {
        public bool isOn;
    }

    public class Slider : Selectable
    {
        public float value;
    }

    public class InputField : Selectable
    {
        private string inputText = "";

        // As in Unity, null is kept as the empty string.
        public string text
        {
            get => inputText;
            set => inputText = value ?? "";
        }
    }

    public class ScrollRect : UIBehaviour
    {
        public float verticalNormalizedPosition;
    }
}
