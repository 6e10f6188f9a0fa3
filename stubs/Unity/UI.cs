// Stands in for UnityEngine.UI: Graphic, Image, RawImage, Text, Selectable, Button, Toggle,
// InputField and HorizontalLayoutGroup, holding what the code sets and reads. Nothing is drawn.
using UnityEngine.Events;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform), typeof(CanvasRenderer))]
    public class Graphic : MonoBehaviour
    {
        // As in Unity, a Graphic without its own material still has one (here a blank one of its own).
        Material mat;
        public Material material { get { return mat ?? (mat = new Material()); } set { mat = value; } }
        public RectTransform rectTransform { get { return transform as RectTransform; } }
    }

    public class Image : Graphic
    {
        public Sprite sprite { get; set; }
    }

    public class RawImage : Graphic
    {
        public Texture texture { get; set; }
    }

    public class Text : Graphic
    {
        public string text { get; set; } = "";
    }

    public class Selectable : MonoBehaviour
    {
        Image img;
        // The button's target graphic: as Unity sets it up, the Image on the same object.
        public Image image { get { return img ?? (img = GetComponent<Image>()); } set { img = value; } }
    }

    public class Button : Selectable
    {
        public UnityEvent onClick { get; } = new UnityEvent();
    }

    public class Toggle : Selectable
    {
        public bool isOn { get; set; } = true;
    }

    public class InputField : Selectable
    {
        public string text { get; set; } = "";
    }

    public class HorizontalLayoutGroup : MonoBehaviour
    {
        public float spacing { get; set; }
    }
}
