/*
 * Redraws another mesh's vertices with a chosen primitive topology. MeshTopologyRenderer owns a
 * private mesh and rebuilds it every LateUpdate from the target filter's shared mesh, copying the
 * vertices and indexing them in order. It reuses the index array while the vertex count is
 * unchanged, and destroys the mesh along with the component. SetMeshTopology instead converts each
 * submesh of its own filter's mesh once, at Start.
 */
using UnityEngine;

namespace Cyletix.Render
{
    [RequireComponent(typeof(MeshRenderer))]
    [RequireComponent(typeof(MeshFilter))]
    [ExecuteInEditMode]
    public class MeshTopologyRenderer : MonoBehaviour
    {
        public MeshFilter targetMeshFilter;

        public MeshTopology meshTopology;
        Mesh targetMesh;
        MeshFilter meshFilter;
        MeshRenderer meshRenderer;
        Mesh mesh;
        int prevIndicesLength;
        int[] prevIndices;
        public Material Material
        {
            get { return meshRenderer.material; }
        }

        private void Awake()
        {
            meshFilter = GetComponent<MeshFilter>();
            // Only the source mesh's vertices are read; all changes go to this separate mesh.
            meshFilter.mesh = mesh = new Mesh();

            meshRenderer = GetComponent<MeshRenderer>();
        }
        void OnEnable()
        {
            meshRenderer.enabled = true;
        }

        void OnDisable()
        {
            meshRenderer.enabled = false;
        }

        void OnDestroy()
        {
            mesh.UniversalDestroy();
        }
        
        private void LateUpdate()
        {

            // Clearing first lets the vertex array shrink without leaving indices that point past
            // its end.
            mesh.Clear();
            targetMesh = targetMeshFilter.sharedMesh;
            {
                var vertices = targetMesh.vertices;
                mesh.vertices = vertices;


                var vertexCount = vertices.Length;
                if (vertexCount > 0)
                {
                    int[] indices;
                    // Sequential indices depend only on the vertex count, so the last array is
                    // reused when the count matches.
                    if (prevIndicesLength == vertexCount)
                    {
                        indices = prevIndices;
                    }
                    else
                    {
                        indices = new int[vertexCount];
                        // For 4 vertices the indices are 0, 1, 2, 3.
                        indices[0] = 0;
                        for (int i = 1; i < vertexCount; i++)
                        {
                            indices[i] = i;
                        }

                    }

                    // The final true recalculates bounds, so culling follows the changing
                    // vertices.
                    mesh.SetIndices(indices, meshTopology, 0, true);
                    prevIndicesLength = vertexCount;
                    prevIndices = indices;
                }
            }

        }
    }
    public class SetMeshTopology : MonoBehaviour
    {
        public Mesh mesh;
        public MeshTopology meshTopology = MeshTopology.Lines;
        MeshFilter meshFilter;
        private void Awake()
        {
            meshFilter = GetComponent<MeshFilter>();
        }

        // Start is called before the first frame update
        void Start()
        {
            // meshFilter.mesh returns an instance, so the changes below stay off the shared asset.
            mesh = meshFilter.mesh;
            for (int i = 0; i < mesh.subMeshCount; i++)
            {
                // Each submesh keeps its index list, now read under the new topology.
                mesh.SetIndices(mesh.GetIndices(i), meshTopology, i);
            }
            meshFilter.mesh = mesh;
        }
    }
}
