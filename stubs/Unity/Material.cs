// Stands in for UnityEngine's Material: a main texture with its offset, and the shader's
// vector and matrix properties as named values.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        readonly Dictionary<string, Vector4> vectors = new Dictionary<string, Vector4>();
        readonly Dictionary<string, Matrix4x4> matrices = new Dictionary<string, Matrix4x4>();

        internal Material() { }
        public Material(Material source)
        {
            name = source.name;
            mainTexture = source.mainTexture;
            mainTextureOffset = source.mainTextureOffset;
            vectors = new Dictionary<string, Vector4>(source.vectors);
            matrices = new Dictionary<string, Matrix4x4>(source.matrices);
        }

        protected override Object CloneAsset() { return new Material(this); }

        public Texture mainTexture { get; set; }
        public Vector2 mainTextureOffset { get; set; }

        public void SetVector(string name, Vector4 value) { vectors[name] = value; }
        public void SetMatrix(string name, Matrix4x4 value) { matrices[name] = value; }
    }
}
