using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace WelnoLio.ObjectSlicer
{
	/// <summary>
	/// Cuts the meshes of the given renderers by a plane. Two copies of this object are made; each
	/// keeps the part of every mesh on its side of the plane, with the cut face closed by a cap in
	/// defaultSliceMaterial. The result goes to OnSliceFinished; this object itself is left as it is.
	/// </summary>
	public abstract class BzSliceableBase : MonoBehaviour, IComponentManager
	{
		/// <summary>
		/// When set, the slice is made on the next frame, so OnSliceFinished comes later than Slice
		/// </summary>
		public bool asynchronously;
		/// <summary>
		/// Material of the caps
		/// </summary>
		public Material defaultSliceMaterial;

		protected abstract AdapterAndMesh GetAdapterAndMesh(Renderer renderer);

		protected abstract void OnSliceFinished(BzSliceTryResult result);

		public void Slice(Plane plane, object addData, Renderer[] renderers)
		{
			var data = new BzSliceTryData { componentManager = this, plane = plane, addData = addData };
			if (asynchronously)
				StartCoroutine(SliceNextFrame(data, renderers));
			else
				OnSliceFinished(SliceNow(data, renderers));
		}

		IEnumerator SliceNextFrame(BzSliceTryData data, Renderer[] renderers)
		{
			yield return null;
			OnSliceFinished(SliceNow(data, renderers));
		}

		/// <summary>
		/// Mesh colliders take their half's new mesh and box colliders its bounds.
		/// </summary>
		public virtual void OnSliced(GameObject half)
		{
			foreach (var filter in half.GetComponentsInChildren<MeshFilter>())
			{
				var mesh = filter.sharedMesh;
				if (filter.TryGetComponent(out MeshCollider meshCollider))
					meshCollider.sharedMesh = mesh;
				if (filter.TryGetComponent(out BoxCollider box))
				{
					box.center = mesh.bounds.center;
					box.size = mesh.bounds.size;
				}
			}
		}

		BzSliceTryResult SliceNow(BzSliceTryData data, Renderer[] renderers)
		{
			var result = new BzSliceTryResult();
			var pieces = new List<(Renderer renderer, Mesh[] meshes, Material[] materials)>();
			bool hasPos = false, hasNeg = false;
			foreach (var renderer in renderers)
			{
				var adapterAndMesh = GetAdapterAndMesh(renderer);
				if (adapterAndMesh == null)
					continue;
				// The caps join the submesh drawn with defaultSliceMaterial, or a new last one.
				var materials = renderer.sharedMaterials;
				int subMeshCount = adapterAndMesh.mesh.subMeshCount;
				int capIndex = Array.IndexOf(materials, defaultSliceMaterial);
				if (capIndex < 0 || capIndex >= subMeshCount)
				{
					capIndex = subMeshCount;
					Array.Resize(ref materials, subMeshCount + 1);
					materials[capIndex] = defaultSliceMaterial;
				}

				var meshes = Split(adapterAndMesh.mesh, adapterAndMesh.adapter.Vertices,
					adapterAndMesh.adapter.GetLocalPlane(data.plane), capIndex, ref hasPos, ref hasNeg);
				pieces.Add((renderer, meshes, materials));
			}

			result.sliced = hasPos && hasNeg;
			result.onlyPos = hasPos && !hasNeg;
			if (!result.sliced)
				return result;

			result.outObjectPos = Instantiate(gameObject);
			result.outObjectNeg = Instantiate(gameObject);
			var halves = new[] { result.outObjectPos, result.outObjectNeg };
			foreach (var (renderer, meshes, materials) in pieces)
			{
				for (int h = 0; h < 2; h++)
				{
					var copy = Counterpart(renderer.transform, transform, halves[h].transform);
					copy.GetComponent<MeshFilter>().mesh = meshes[h];
					copy.GetComponent<Renderer>().sharedMaterials = materials;
				}
			}

			foreach (var half in halves)
				data.componentManager.OnSliced(half);
			return result;
		}

		/// <summary>
		/// The transform in copy at the same place as original is in root.
		/// </summary>
		static Transform Counterpart(Transform original, Transform root, Transform copy)
		{
			return original == root ? copy : Counterpart(original.parent, root, copy).GetChild(original.GetSiblingIndex());
		}

		/// <summary>
		/// Splits a mesh, in its local space, into the part on the positive side of the plane and the
		/// part on the negative side. A triangle crossing the plane is cut at the plane, with normals
		/// and uvs interpolated; the cut edges are closed on both parts by a fan from their centre.
		/// </summary>
		static Mesh[] Split(Mesh mesh, Vector3[] vertices, Plane plane, int capIndex, ref bool hasPos, ref bool hasNeg)
		{
			var normals = mesh.normals;
			var uvs = mesh.uv;
			var distances = new float[vertices.Length];
			for (int i = 0; i < vertices.Length; i++)
			{
				distances[i] = plane.GetDistanceToPoint(vertices[i]);
				hasPos |= distances[i] > 0;
				hasNeg |= distances[i] < 0;
			}

			var source = new Part(vertices, normals, uvs, 0);
			var parts = new[]
			{
				new Part(vertices, normals, uvs, Mathf.Max(mesh.subMeshCount, capIndex + 1)),
				new Part(vertices, normals, uvs, Mathf.Max(mesh.subMeshCount, capIndex + 1))
			};
			var cutPoints = new List<Vector3>();
			for (int s = 0; s < mesh.subMeshCount; s++)
			{
				var triangles = mesh.GetTriangles(s);
				for (int i = 0; i < triangles.Length; i += 3)
				{
					int a = triangles[i], b = triangles[i + 1], c = triangles[i + 2];
					bool sideA = distances[a] >= 0, sideB = distances[b] >= 0, sideC = distances[c] >= 0;
					if (sideA == sideB && sideB == sideC)
					{
						var part = parts[sideA ? 0 : 1];
						part.Add(s, part.Old(a), part.Old(b), part.Old(c));
						continue;
					}

					// Rotated (keeping the winding) so that a is alone on its side.
					if (sideA == sideB)
						(a, b, c) = (c, a, b);
					else if (sideA == sideC)
						(a, b, c) = (b, c, a);
					var ab = source.Lerp(a, b, distances[a] / (distances[a] - distances[b]));
					var ac = source.Lerp(a, c, distances[a] / (distances[a] - distances[c]));
					var lone = parts[distances[a] >= 0 ? 0 : 1];
					var other = parts[distances[a] >= 0 ? 1 : 0];
					lone.Add(s, lone.Old(a), lone.New(ab), lone.New(ac));
					int p = other.New(ab), q = other.New(ac);
					other.Add(s, p, other.Old(b), other.Old(c));
					other.Add(s, p, other.Old(c), q);
					cutPoints.Add(ab.position);
					cutPoints.Add(ac.position);
				}
			}

			if (cutPoints.Count > 0)
			{
				var center = Vector3.zero;
				foreach (var point in cutPoints)
					center += point;
				center /= cutPoints.Count;
				var u = Vector3.Cross(plane.normal, Mathf.Abs(plane.normal.y) < 0.9f ? Vector3.up : Vector3.right).normalized;
				var v = Vector3.Cross(plane.normal, u);
				for (int h = 0; h < 2; h++)
				{
					// Each cap faces away from its part: the positive part's towards -normal.
					var part = parts[h];
					var normal = h == 0 ? -plane.normal : plane.normal;
					Vertex CapVertex(Vector3 position) =>
						new Vertex { position = position, normal = normal, uv = new Vector2(Vector3.Dot(position, u), Vector3.Dot(position, v)) };
					int centerIndex = part.New(CapVertex(center));
					for (int i = 0; i < cutPoints.Count; i += 2)
					{
						Vector3 p = cutPoints[i], q = cutPoints[i + 1];
						if (Vector3.Dot(Vector3.Cross(p - center, q - center), normal) < 0)
							(p, q) = (q, p);
						part.Add(capIndex, centerIndex, part.New(CapVertex(p)), part.New(CapVertex(q)));
					}
				}
			}

			return new[] { parts[0].ToMesh(mesh.name + " Pos"), parts[1].ToMesh(mesh.name + " Neg") };
		}

		struct Vertex
		{
			public Vector3 position;
			public Vector3 normal;
			public Vector2 uv;
		}

		/// <summary>
		/// The vertices and triangles of one side; normals and uvs are kept when the source has them.
		/// </summary>
		class Part
		{
			readonly Vector3[] sourceVertices, sourceNormals;
			readonly Vector2[] sourceUVs;
			readonly bool hasNormals, hasUVs;
			readonly int[] map;
			readonly List<Vector3> vertices = new List<Vector3>(), normals = new List<Vector3>();
			readonly List<Vector2> uvs = new List<Vector2>();
			readonly List<int>[] triangles;

			public Part(Vector3[] vertices, Vector3[] normals, Vector2[] uvs, int subMeshCount)
			{
				sourceVertices = vertices;
				sourceNormals = normals;
				sourceUVs = uvs;
				hasNormals = normals.Length == vertices.Length;
				hasUVs = uvs.Length == vertices.Length;
				map = new int[vertices.Length];
				triangles = new List<int>[subMeshCount];
				for (int s = 0; s < subMeshCount; s++)
					triangles[s] = new List<int>();
			}

			public Vertex Lerp(int from, int to, float t)
			{
				return new Vertex
				{
					position = Vector3.LerpUnclamped(sourceVertices[from], sourceVertices[to], t),
					normal = hasNormals ? Vector3.LerpUnclamped(sourceNormals[from], sourceNormals[to], t).normalized : Vector3.zero,
					uv = hasUVs ? Vector2.LerpUnclamped(sourceUVs[from], sourceUVs[to], t) : Vector2.zero
				};
			}

			/// <summary>
			/// Index in this part of a source vertex, added on first use (map holds index + 1).
			/// </summary>
			public int Old(int index)
			{
				if (map[index] == 0)
					map[index] = New(Lerp(index, index, 0)) + 1;
				return map[index] - 1;
			}

			public int New(Vertex vertex)
			{
				vertices.Add(vertex.position);
				normals.Add(vertex.normal);
				uvs.Add(vertex.uv);
				return vertices.Count - 1;
			}

			public void Add(int subMesh, int a, int b, int c)
			{
				triangles[subMesh].Add(a);
				triangles[subMesh].Add(b);
				triangles[subMesh].Add(c);
			}

			public Mesh ToMesh(string name)
			{
				var mesh = new Mesh { name = name };
				mesh.SetVertices(vertices);
				if (hasNormals)
					mesh.SetNormals(normals);
				if (hasUVs)
					mesh.SetUVs(0, uvs);
				mesh.subMeshCount = triangles.Length;
				for (int s = 0; s < triangles.Length; s++)
					mesh.SetTriangles(triangles[s], s);
				return mesh;
			}
		}
	}
}
