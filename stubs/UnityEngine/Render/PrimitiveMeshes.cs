// Stand-in for Unity's built-in primitive meshes used by GameObject.CreatePrimitive: a 24-vertex unit cube and a UV sphere of radius 0.5.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Builds both meshes afresh on each call: Cube gives each of six faces its own four corners,
    /// normal and UV square; Sphere lays a 25-by-17 longitude-latitude vertex grid, duplicating the
    /// seam, and drops the degenerate pole triangles. Tri sets outward winding; Build copies the
    /// lists into a Mesh.
    /// </summary>
    internal static class PrimitiveMeshes
    {
        // Adds triangle a,b,c so that it faces outward (Unity's clockwise front faces: Cross(b-a, c-a) points along outward).
        static void Tri(List<int> tris, List<Vector3> v, int a, int b, int c, Vector3 outward)
        {
            if (Vector3.Dot(Vector3.Cross(v[b] - v[a], v[c] - v[a]), outward) >= 0) { tris.Add(a); tris.Add(b); tris.Add(c); }
            else { tris.Add(a); tris.Add(c); tris.Add(b); }
        }

        internal static Mesh Cube()
        {
            var verts = new List<Vector3>(); var normals = new List<Vector3>(); var uvs = new List<Vector2>(); var tris = new List<int>();
            var faces = new[] { (Vector3.forward, Vector3.right), (Vector3.back, Vector3.left), (Vector3.up, Vector3.right), (Vector3.down, Vector3.right), (Vector3.right, Vector3.back), (Vector3.left, Vector3.forward) };
            foreach (var (n, u) in faces)
            {
                var v = Vector3.Cross(n, u);
                int i = verts.Count;
                var c = n * 0.5f;
                verts.Add(c + (-u - v) * 0.5f); verts.Add(c + (-u + v) * 0.5f); verts.Add(c + (u + v) * 0.5f); verts.Add(c + (u - v) * 0.5f);
                uvs.Add(new Vector2(0, 0)); uvs.Add(new Vector2(0, 1)); uvs.Add(new Vector2(1, 1)); uvs.Add(new Vector2(1, 0));
                for (int k = 0; k < 4; k++) normals.Add(n);
                Tri(tris, verts, i, i + 1, i + 2, n); Tri(tris, verts, i, i + 2, i + 3, n);
            }
            return Build("Cube", verts, normals, uvs, tris);
        }

        internal static Mesh Sphere()
        {
            const int lon = 24, lat = 16;
            var verts = new List<Vector3>(); var normals = new List<Vector3>(); var uvs = new List<Vector2>(); var tris = new List<int>();
            for (int y = 0; y <= lat; y++)
            {
                float theta = Mathf.PI * y / lat;
                for (int x = 0; x <= lon; x++)
                {
                    float phi = 2f * Mathf.PI * x / lon;
                    var n = new Vector3(Mathf.Sin(theta) * Mathf.Cos(phi), Mathf.Cos(theta), Mathf.Sin(theta) * Mathf.Sin(phi));
                    verts.Add(n * 0.5f); normals.Add(n); uvs.Add(new Vector2((float)x / lon, 1f - (float)y / lat));
                }
            }
            for (int y = 0; y < lat; y++)
                for (int x = 0; x < lon; x++)
                {
                    int a = y * (lon + 1) + x, b = a + 1, c = a + lon + 1, d = c + 1;
                    var outward = (verts[a] + verts[b] + verts[c] + verts[d]).normalized;
                    if (y != 0) Tri(tris, verts, a, b, c, outward);
                    if (y != lat - 1) Tri(tris, verts, b, d, c, outward);
                }
            return Build("Sphere", verts, normals, uvs, tris);
        }

        static Mesh Build(string name, List<Vector3> verts, List<Vector3> normals, List<Vector2> uvs, List<int> tris)
        {
            var mesh = new Mesh { name = name };
            mesh.SetVertices(verts); mesh.SetNormals(normals); mesh.SetUVs(0, uvs);
            mesh.SetTriangles(tris, 0);
            return mesh;
        }
    }
}
