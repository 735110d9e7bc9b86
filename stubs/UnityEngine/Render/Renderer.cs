// Stand-in for UnityEngine.Renderer, MeshRenderer, SkinnedMeshRenderer, MeshFilter, LineRenderer, TrailRenderer: values kept, per-object
// material/mesh copies as Unity makes them, world bounds from the mesh; nothing is drawn.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Rendering;

namespace UnityEngine
{
    public class Renderer : Component
    {
        Material[] m_Materials = new Material[0];
        PropertyValues m_Block;
        bool m_Enabled = true;

        public bool enabled { get => m_Enabled; set => m_Enabled = value; }
        /// <summary>
        /// Unity sets isVisible from camera culling, but here it only checks that the renderer is
        /// enabled and active in the hierarchy, so it is true even when no camera sees it.
        /// </summary>
        public bool isVisible => m_Enabled && gameObject != null && gameObject.activeInHierarchy;
        public ShadowCastingMode shadowCastingMode { get; set; } = ShadowCastingMode.On;
        public bool receiveShadows { get; set; } = true;
        public int sortingOrder { get; set; }
        public int sortingLayerID { get; set; }
        public string sortingLayerName { get; set; } = "Default";
        public Matrix4x4 localToWorldMatrix => transform.localToWorldMatrix;
        public Matrix4x4 worldToLocalMatrix => transform.worldToLocalMatrix;

        public Material sharedMaterial { get => m_Materials.Length > 0 ? m_Materials[0] : null; set { if (m_Materials.Length == 0) m_Materials = new Material[1]; m_Materials[0] = value; } }
        public Material[] sharedMaterials { get => (Material[])m_Materials.Clone(); set => m_Materials = value == null ? new Material[0] : (Material[])value.Clone(); }

        // Like Unity: reading .material gives this renderer its own copy of the shared material (made once).
        public Material material
        {
            get
            {
                if (m_Materials.Length == 0) m_Materials = new Material[] { new Material(Shader.Find("Standard")) { name = "Default-Material" } };
                return Instance(0);
            }
            set { sharedMaterial = value; if (value != null) value.instanceOwner = this; }
        }
        public Material[] materials
        {
            get { for (int i = 0; i < m_Materials.Length; i++) Instance(i); return (Material[])m_Materials.Clone(); }
            set { sharedMaterials = value; foreach (var m in m_Materials) if (m != null) m.instanceOwner = this; }
        }
        Material Instance(int i)
        {
            var m = m_Materials[i];
            if (m == null || ReferenceEquals(m.instanceOwner, this)) return m;
            var copy = new Material(m) { name = m.name.EndsWith(" (Instance)") ? m.name : m.name + " (Instance)", instanceOwner = this };
            return m_Materials[i] = copy;
        }

        public bool HasPropertyBlock() => m_Block != null && !m_Block.empty;
        public void SetPropertyBlock(MaterialPropertyBlock properties)
        {
            if (properties == null) { m_Block = null; return; }
            m_Block = new PropertyValues(); m_Block.CopyFrom(properties.values);
        }
        public void GetPropertyBlock(MaterialPropertyBlock properties)
        {
            if (m_Block == null) properties.values.Clear(); else properties.values.CopyFrom(m_Block);
        }

        protected virtual Mesh boundsMesh => GetComponent<MeshFilter>()?.sharedMesh;
        public virtual Bounds bounds => WorldBounds(boundsMesh);
        internal Bounds WorldBounds(Mesh mesh)
        {
            if (mesh == null) return new Bounds(transform.position, Vector3.zero);
            var local = mesh.bounds; var m = transform.localToWorldMatrix;
            var b = new Bounds(m.MultiplyPoint3x4(local.center), Vector3.zero);
            for (int i = 0; i < 8; i++)
            {
                var c = local.center + Vector3.Scale(local.extents, new Vector3((i & 1) == 0 ? -1 : 1, (i & 2) == 0 ? -1 : 1, (i & 4) == 0 ? -1 : 1));
                b.Encapsulate(m.MultiplyPoint3x4(c));
            }
            return b;
        }
        public Bounds localBounds => boundsMesh != null ? boundsMesh.bounds : new Bounds();
    }

    public class MeshRenderer : Renderer { }

    public class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh { get; set; }
        public Transform rootBone { get; set; }
        public Transform[] bones { get; set; } = new Transform[0];
        public bool updateWhenOffscreen { get; set; }
        protected override Mesh boundsMesh => sharedMesh;
        public void BakeMesh(Mesh mesh) => BakeMesh(mesh, false);
        /// <summary>
        /// Unity bakes the current skinned pose, but here bones, rootBone and useScale are ignored
        /// and the bind-pose sharedMesh data is copied unchanged.
        /// </summary>
        public void BakeMesh(Mesh mesh, bool useScale)
        {
            mesh.Clear();
            if (sharedMesh == null) return;
            var src = sharedMesh;
            mesh.vertices = src.vertices; mesh.normals = src.normals; mesh.uv = src.uv; mesh.colors = src.colors; mesh.tangents = src.tangents;
            mesh.subMeshCount = src.subMeshCount;
            for (int i = 0; i < src.subMeshCount; i++) mesh.SetIndices(src.GetIndices(i), src.GetTopology(i), i, false);
            mesh.RecalculateBounds();
        }
    }

    public sealed class MeshFilter : Component
    {
        Mesh m_Mesh;
        public Mesh sharedMesh { get => m_Mesh; set => m_Mesh = value; }
        // Like Unity: reading .mesh gives this filter its own copy of the shared mesh (made once); assigning marks it as its own.
        public Mesh mesh
        {
            get
            {
                if (m_Mesh == null) return null;
                if (!ReferenceEquals(m_Mesh.instanceOwner, this)) m_Mesh = m_Mesh.Copy(m_Mesh.name.EndsWith(" Instance") ? m_Mesh.name : m_Mesh.name + " Instance");
                m_Mesh.instanceOwner = this;
                return m_Mesh;
            }
            set { m_Mesh = value; if (value != null) value.instanceOwner = this; }
        }
    }

    public sealed class LineRenderer : Renderer
    {
        Vector3[] m_Positions = new Vector3[2];
        public bool useWorldSpace { get; set; } = true;
        public bool loop { get; set; }
        public float startWidth { get; set; } = 1f;
        public float endWidth { get; set; } = 1f;
        public float widthMultiplier { get; set; } = 1f;
        public Color startColor { get; set; } = Color.white;
        public Color endColor { get; set; } = Color.white;
        public int positionCount { get => m_Positions.Length; set => System.Array.Resize(ref m_Positions, Mathf.Max(0, value)); }
        public void SetPosition(int index, Vector3 position) => m_Positions[index] = position;
        public Vector3 GetPosition(int index) => m_Positions[index];
        /// <summary>
        /// Unity copies only up to positionCount and never changes it, but here a longer array
        /// grows positionCount to fit.
        /// </summary>
        public void SetPositions(Vector3[] positions) { if (positions.Length > m_Positions.Length) positionCount = positions.Length; positions.CopyTo(m_Positions, 0); }
        public int GetPositions(Vector3[] positions) { int n = Mathf.Min(positions.Length, m_Positions.Length); System.Array.Copy(m_Positions, positions, n); return n; }
        /// <summary>
        /// Unity widens line bounds by the line width, but here only the points are enclosed, so a
        /// straight line gives flat bounds.
        /// </summary>
        public override Bounds bounds
        {
            get
            {
                if (m_Positions.Length == 0) return new Bounds(transform.position, Vector3.zero);
                var pts = useWorldSpace ? m_Positions : m_Positions.Select(p => transform.TransformPoint(p)).ToArray();
                var b = new Bounds(pts[0], Vector3.zero);
                foreach (var p in pts) b.Encapsulate(p);
                return b;
            }
        }
    }

    public sealed class TrailRenderer : Renderer
    {
        /// <summary>
        /// Unity records points as the transform moves and drops them after time seconds, but here
        /// points change only through AddPosition, SetPosition and Clear, and time, emitting and
        /// minVertexDistance have no effect.
        /// </summary>
        readonly List<Vector3> m_Positions = new List<Vector3>();
        public float time { get; set; } = 5f;
        public bool emitting { get; set; } = true;
        public bool autodestruct { get; set; }
        public float minVertexDistance { get; set; } = 0.1f;
        public float startWidth { get; set; } = 1f;
        public float endWidth { get; set; } = 1f;
        public float widthMultiplier { get; set; } = 1f;
        public Color startColor { get; set; } = Color.white;
        public Color endColor { get; set; } = Color.white;
        public int positionCount => m_Positions.Count;
        public Vector3 GetPosition(int index) => m_Positions[index];
        public int GetPositions(Vector3[] positions) { int n = Mathf.Min(positions.Length, m_Positions.Count); m_Positions.CopyTo(0, positions, 0, n); return n; }
        public void SetPosition(int index, Vector3 position) => m_Positions[index] = position;
        public void AddPosition(Vector3 position) => m_Positions.Add(position);
        public void AddPositions(Vector3[] positions) => m_Positions.AddRange(positions);
        public void Clear() => m_Positions.Clear();
    }
}
