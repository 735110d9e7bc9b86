// Stand-in for UnityEngine.Mesh: vertex data and submesh indices kept in arrays; RecalculateNormals/Bounds really compute.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Rendering;

namespace UnityEngine
{
    public sealed class Mesh : Object
    {
        [Serializable]
        internal struct SubMesh { public int[] indices; public MeshTopology topology; public int baseVertex; }

        Vector3[] m_Vertices = new Vector3[0], m_Normals = new Vector3[0];
        Vector4[] m_Tangents = new Vector4[0];
        Vector2[][] m_UVs = new Vector2[8][];
        Color[] m_Colors = new Color[0];
        List<SubMesh> m_SubMeshes = new List<SubMesh> { new SubMesh { indices = new int[0], topology = MeshTopology.Triangles } };
        Bounds m_Bounds;
        internal Object instanceOwner;

        public Mesh() { }
        public bool isReadable => true;
        public IndexFormat indexFormat { get; set; } = IndexFormat.UInt16;
        public int vertexCount => m_Vertices.Length;
        public Bounds bounds { get => m_Bounds; set => m_Bounds = value; }
        public void MarkDynamic() { }
        /// <summary>
        /// Both calls do nothing, so isReadable stays true and the arrays stay readable even after
        /// UploadMeshData(true), unlike Unity, which frees the CPU copy and makes the mesh
        /// unreadable.
        /// </summary>
        public void UploadMeshData(bool markNoLongerReadable) { }

        public Vector3[] vertices { get => (Vector3[])m_Vertices.Clone(); set => m_Vertices = value == null ? new Vector3[0] : (Vector3[])value.Clone(); }
        public Vector3[] normals { get => (Vector3[])m_Normals.Clone(); set => m_Normals = Checked(value); }
        public Vector4[] tangents { get => (Vector4[])m_Tangents.Clone(); set => m_Tangents = Checked(value); }
        public Color[] colors { get => (Color[])m_Colors.Clone(); set => m_Colors = Checked(value); }
        public Color32[] colors32 { get => m_Colors.Select(c => (Color32)c).ToArray(); set => m_Colors = Checked(value?.Select(c => (Color)c).ToArray()); }
        public Vector2[] uv { get => GetUV(0); set => SetUV(0, value); }
        public Vector2[] uv2 { get => GetUV(1); set => SetUV(1, value); }
        public Vector2[] uv3 { get => GetUV(2); set => SetUV(2, value); }
        public Vector2[] uv4 { get => GetUV(3); set => SetUV(3, value); }

        T[] Checked<T>(T[] value)
        {
            if (value == null || value.Length == 0) return new T[0];
            if (value.Length != m_Vertices.Length) { Debug.LogError("Mesh.SetVertexAttribute: the supplied array needs to be the same size as the Mesh.vertices array."); return new T[0]; }
            return (T[])value.Clone();
        }
        Vector2[] GetUV(int channel) => m_UVs[channel] == null ? new Vector2[0] : (Vector2[])m_UVs[channel].Clone();
        void SetUV(int channel, Vector2[] value) => m_UVs[channel] = value == null || value.Length == 0 ? null : Checked(value);

        public void SetVertices(List<Vector3> inVertices) => vertices = inVertices.ToArray();
        public void SetVertices(Vector3[] inVertices) => vertices = inVertices;
        public void SetNormals(List<Vector3> inNormals) => normals = inNormals.ToArray();
        public void SetNormals(Vector3[] inNormals) => normals = inNormals;
        public void SetTangents(List<Vector4> inTangents) => tangents = inTangents.ToArray();
        public void SetTangents(Vector4[] inTangents) => tangents = inTangents;
        public void SetColors(List<Color> inColors) => colors = inColors.ToArray();
        public void SetColors(Color[] inColors) => colors = inColors;
        public void SetColors(List<Color32> inColors) => colors32 = inColors.ToArray();
        public void SetUVs(int channel, List<Vector2> uvs) => SetUV(channel, uvs.ToArray());
        public void SetUVs(int channel, Vector2[] uvs) => SetUV(channel, uvs);
        public void GetVertices(List<Vector3> result) { result.Clear(); result.AddRange(m_Vertices); }
        public void GetNormals(List<Vector3> result) { result.Clear(); result.AddRange(m_Normals); }
        public void GetTangents(List<Vector4> result) { result.Clear(); result.AddRange(m_Tangents); }
        public void GetColors(List<Color> result) { result.Clear(); result.AddRange(m_Colors); }
        public void GetUVs(int channel, List<Vector2> result) { result.Clear(); if (m_UVs[channel] != null) result.AddRange(m_UVs[channel]); }

        public int subMeshCount
        {
            get => m_SubMeshes.Count;
            set
            {
                if (value < 0) throw new ArgumentException("subMeshCount can't be negative");
                while (m_SubMeshes.Count > value) m_SubMeshes.RemoveAt(m_SubMeshes.Count - 1);
                while (m_SubMeshes.Count < value) m_SubMeshes.Add(new SubMesh { indices = new int[0], topology = MeshTopology.Triangles });
            }
        }

        public int[] triangles
        {
            get => m_SubMeshes.Where(s => s.topology == MeshTopology.Triangles).SelectMany(s => s.indices.Select(i => i + s.baseVertex)).ToArray();
            set { subMeshCount = 1; SetIndices(value, MeshTopology.Triangles, 0, true); }
        }
        public int[] GetTriangles(int submesh) => GetTriangles(submesh, true);
        public int[] GetTriangles(int submesh, bool applyBaseVertex)
        {
            var s = Sub(submesh);
            return s.topology == MeshTopology.Triangles ? GetIndices(submesh, applyBaseVertex) : new int[0];
        }
        public void GetTriangles(List<int> triangles, int submesh) { triangles.Clear(); triangles.AddRange(GetTriangles(submesh)); }
        public void SetTriangles(int[] triangles, int submesh, bool calculateBounds = true, int baseVertex = 0) => SetIndices(triangles, MeshTopology.Triangles, submesh, calculateBounds, baseVertex);
        public void SetTriangles(List<int> triangles, int submesh, bool calculateBounds = true, int baseVertex = 0) => SetIndices(triangles.ToArray(), MeshTopology.Triangles, submesh, calculateBounds, baseVertex);

        public int[] GetIndices(int submesh) => GetIndices(submesh, true);
        public int[] GetIndices(int submesh, bool applyBaseVertex)
        {
            var s = Sub(submesh);
            return applyBaseVertex ? s.indices.Select(i => i + s.baseVertex).ToArray() : (int[])s.indices.Clone();
        }
        public void GetIndices(List<int> indices, int submesh) { indices.Clear(); indices.AddRange(GetIndices(submesh)); }
        public MeshTopology GetTopology(int submesh) => Sub(submesh).topology;
        public uint GetIndexCount(int submesh) => (uint)Sub(submesh).indices.Length;
        public uint GetBaseVertex(int submesh) => (uint)Sub(submesh).baseVertex;
        public void SetIndices(List<int> indices, MeshTopology topology, int submesh, bool calculateBounds = true, int baseVertex = 0) => SetIndices(indices.ToArray(), topology, submesh, calculateBounds, baseVertex);
        public void SetIndices(int[] indices, MeshTopology topology, int submesh, bool calculateBounds = true, int baseVertex = 0)
        {
            if (submesh < 0 || submesh >= m_SubMeshes.Count) throw new IndexOutOfRangeException($"Failed setting triangles. Submesh index is out of bounds.");
            indices = indices ?? new int[0];
            int per = topology == MeshTopology.Triangles ? 3 : topology == MeshTopology.Quads ? 4 : topology == MeshTopology.Lines ? 2 : 1;
            if (indices.Length % per != 0) { Debug.LogError($"Failed setting triangles. The number of supplied indices must be a multiple of {per}."); return; }
            foreach (var i in indices)
                if (i + baseVertex < 0 || i + baseVertex >= m_Vertices.Length) { Debug.LogError("Failed setting triangles. Some indices are referencing out of bounds vertices."); return; }
            m_SubMeshes[submesh] = new SubMesh { indices = (int[])indices.Clone(), topology = topology, baseVertex = baseVertex };
            if (calculateBounds) RecalculateBounds();
        }
        SubMesh Sub(int submesh)
        {
            if (submesh < 0 || submesh >= m_SubMeshes.Count) throw new IndexOutOfRangeException("Submesh index is out of bounds.");
            return m_SubMeshes[submesh];
        }

        public void Clear() => Clear(true);
        /// <summary>
        /// keepVertexLayout is ignored in this stub: every array, channel and submesh is reset to
        /// the empty one-submesh state either way, whereas in Unity the flag decides whether the
        /// vertex attribute layout is kept.
        /// </summary>
        public void Clear(bool keepVertexLayout)
        {
            m_Vertices = new Vector3[0]; m_Normals = new Vector3[0]; m_Tangents = new Vector4[0]; m_Colors = new Color[0];
            m_UVs = new Vector2[8][];
            m_SubMeshes = new List<SubMesh> { new SubMesh { indices = new int[0], topology = MeshTopology.Triangles } };
            m_Bounds = new Bounds();
        }

        public void RecalculateBounds()
        {
            if (m_Vertices.Length == 0) { m_Bounds = new Bounds(Vector3.zero, Vector3.zero); return; }
            Vector3 min = m_Vertices[0], max = m_Vertices[0];
            foreach (var v in m_Vertices) { min = Vector3.Min(min, v); max = Vector3.Max(max, v); }
            var b = new Bounds(); b.SetMinMax(min, max); m_Bounds = b;
        }

        public void RecalculateNormals()
        {
            var n = new Vector3[m_Vertices.Length];
            foreach (var s in m_SubMeshes)
            {
                if (s.topology != MeshTopology.Triangles) continue;
                for (int t = 0; t + 2 < s.indices.Length; t += 3)
                {
                    int a = s.indices[t] + s.baseVertex, b = s.indices[t + 1] + s.baseVertex, c = s.indices[t + 2] + s.baseVertex;
                    var face = Vector3.Cross(m_Vertices[b] - m_Vertices[a], m_Vertices[c] - m_Vertices[a]);
                    n[a] += face; n[b] += face; n[c] += face;
                }
            }
            for (int i = 0; i < n.Length; i++) n[i] = n[i].normalized;
            m_Normals = n;
        }

        public void RecalculateTangents()
        {
            var t = new Vector4[m_Vertices.Length];
            for (int i = 0; i < t.Length; i++)
            {
                var nrm = i < m_Normals.Length ? m_Normals[i] : Vector3.up;
                // Unlike Unity, which derives tangents from the UV layout, this stub ignores the
                // UVs entirely: each tangent is the normal crossed with up, or with forward when
                // the normal is within about 8 degrees of vertical, and w is always -1; a vertex
                // beyond the normals array is treated as having normal up.
                var tan = Vector3.Cross(nrm, Mathf.Abs(nrm.y) < 0.99f ? Vector3.up : Vector3.forward).normalized;
                t[i] = new Vector4(tan.x, tan.y, tan.z, -1f);
            }
            m_Tangents = t;
        }

        internal Mesh Copy(string newName)
        {
            var m = new Mesh { name = newName };
            m.m_Vertices = (Vector3[])m_Vertices.Clone(); m.m_Normals = (Vector3[])m_Normals.Clone();
            m.m_Tangents = (Vector4[])m_Tangents.Clone(); m.m_Colors = (Color[])m_Colors.Clone();
            for (int i = 0; i < m_UVs.Length; i++) m.m_UVs[i] = (Vector2[])m_UVs[i]?.Clone();
            m.m_SubMeshes = m_SubMeshes.Select(s => new SubMesh { indices = (int[])s.indices.Clone(), topology = s.topology, baseVertex = s.baseVertex }).ToList();
            m.m_Bounds = m_Bounds; m.indexFormat = indexFormat;
            return m;
        }
    }
}
