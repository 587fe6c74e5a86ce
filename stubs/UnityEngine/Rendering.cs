// Stand-in for UnityEngine's renderers, meshes, materials, shaders and textures (engine not available here).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        public bool enabled = true;
        public Material[] sharedMaterials = new Material[0];
        /// <summary>
        /// Unlike Unity, reading materials or material returns the shared ones, not copies made for
        /// this renderer.
        /// </summary>
        public Material[] materials { get { return sharedMaterials; } set { sharedMaterials = value ?? new Material[0]; } }
        public Material sharedMaterial
        {
            get { return sharedMaterials.Length > 0 ? sharedMaterials[0] : null; }
            set { if (sharedMaterials.Length == 0) sharedMaterials = new Material[1]; sharedMaterials[0] = value; }
        }
        public Material material { get { return sharedMaterial; } set { sharedMaterial = value; } }
    }

    public class MeshRenderer : Renderer { }

    public class SkinnedMeshRenderer : Renderer
    {
        Mesh mesh;
        // Missing art stays a blank placeholder mesh.
        public Mesh sharedMesh { get { return mesh ?? (mesh = new Mesh()); } set { mesh = value; } }
        public Transform[] bones = new Transform[0];
        public Transform rootBone;
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh;
    }

    public struct CombineInstance
    {
        public Mesh mesh;
        public int subMeshIndex;
    }

    public class Mesh : Object
    {
        public int subMeshCount = 1;
        public Mesh() { name = ""; }
        /// <summary>
        /// This merges no geometry, unlike Unity; only subMeshCount changes, to 1 when merging and
        /// otherwise to the instance count.
        /// </summary>
        public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes, bool useMatrices)
        {
            subMeshCount = mergeSubMeshes ? 1 : combine.Length;
        }
    }

    public class Shader : Object
    {
        static readonly Dictionary<string, Shader> found = new Dictionary<string, Shader>();
        public static int globalMaximumLOD = int.MaxValue;
        public int maximumLOD = int.MaxValue;
        /// <summary>
        /// Any name yields a shader, cached per name; Unity returns null for a shader it cannot
        /// find.
        /// </summary>
        public static Shader Find(string name)
        {
            Shader s;
            if (!found.TryGetValue(name, out s)) found[name] = s = new Shader { name = name };
            return s;
        }
    }

    public class Material : Object
    {
        public Shader shader;
        public Color color = Color.white;
        public Texture mainTexture;
        public Material() { name = ""; }
        public Material(Shader shader) { this.shader = shader; name = ""; }
        public Material(Material source) { name = source.name; shader = source.shader; color = source.color; mainTexture = source.mainTexture; }
    }

    public class Texture : Object
    {
        public int width, height;
    }

    public class Texture2D : Texture
    {
        public byte[] data;
        public Texture2D() : this(2, 2) { }
        public Texture2D(int width, int height) { this.width = width; this.height = height; name = ""; }
        // Keeps the bytes; the size is read from a PNG header when there is one.
        public bool LoadImage(byte[] bytes)
        {
            if (bytes == null || bytes.Length == 0) return false;
            data = bytes;
            if (bytes.Length >= 24 && bytes[0] == 0x89 && bytes[1] == (byte)'P' && bytes[2] == (byte)'N' && bytes[3] == (byte)'G')
            {
                width = bytes[16] << 24 | bytes[17] << 16 | bytes[18] << 8 | bytes[19];
                height = bytes[20] << 24 | bytes[21] << 16 | bytes[22] << 8 | bytes[23];
            }
            return true;
        }
    }
}
