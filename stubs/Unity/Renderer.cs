// Stands in for UnityEngine's Renderer, MeshRenderer, SkinnedMeshRenderer (with SkinQuality),
// MeshFilter, Mesh and Bounds. Nothing is drawn: the screen is the device camera's frame.
namespace UnityEngine
{
    public enum SkinQuality { Auto = 0, Bone1 = 1, Bone2 = 2, Bone4 = 4 }

    public class Renderer : Component
    {
        Material shared = new Material();   // the scene's material: blank here
        int copiedBy;   // as in Unity, reading material gives this renderer (not its clones) its own copy once

        public bool enabled { get; set; } = true;
        public int sortingOrder { get; set; }

        public Material sharedMaterial { get { return shared; } set { shared = value; copiedBy = 0; } }

        public Material material
        {
            get
            {
                if (copiedBy != GetInstanceID() && shared != null) { shared = new Material(shared); copiedBy = GetInstanceID(); }
                return shared;
            }
            set { shared = value; copiedBy = 0; }
        }
    }

    public class MeshRenderer : Renderer { }

    public class SkinnedMeshRenderer : Renderer
    {
        public SkinQuality quality { get; set; }
    }

    public struct Bounds
    {
        public Vector3 center, size;
        public Bounds(Vector3 center, Vector3 size) { this.center = center; this.size = size; }
    }

    public class Mesh : Object
    {
        public Bounds bounds { get; set; }
    }

    public class MeshFilter : Component
    {
        Mesh m;
        public Mesh mesh { get { return m ?? (m = new Mesh()); } set { m = value; } }
    }
}
