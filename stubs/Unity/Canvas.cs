// Stands in for UnityEngine's Canvas (sorting) and CanvasRenderer (the component a UI element
// carries; the code reaches the element's other components through it).
namespace UnityEngine
{
    public class Canvas : Behaviour
    {
        public bool overrideSorting { get; set; }
        public int sortingOrder { get; set; }
    }

    public class CanvasRenderer : Component { }
}
