/*
 * A ScriptableObject setting a tube mesh's resolution: vertices per ring and segment count,
 * clamped to 2–64 and 4–4096 both when edited and when read. It also stores a mesh that is created
 * on enable if none is saved.
 */
using UnityEngine;
using UnityEngine.Rendering;

namespace Swarm
{
    public sealed class TubeTemplate : ScriptableObject
    {
        [Tooltip("Number of vertices on a ring.")]
        [SerializeField]
        private int _divisions = 6;

        [Tooltip("Number of segments in a tube.")]
        [SerializeField]
        private int _segments = 256;

        [SerializeField]
        private Mesh _mesh;

        /// <summary>
        /// The getters clamp as well, so a value stored without going through OnValidate still
        /// comes out in range.
        /// </summary>
        public int divisions { get { return Mathf.Clamp(_divisions, 2, 64); } }
        public int segments { get { return Mathf.Clamp(_segments, 4, 4096); } }
        public Mesh mesh { get { return _mesh; } }

        void OnEnable()
        {
            // When no mesh is saved, an empty named one is created here, for other code to fill
            // in.
            if (_mesh == null)
            {
                _mesh = new Mesh();
                _mesh.name = "Tube Template";
            }
        }

        void OnValidate()
        {
            _divisions = Mathf.Clamp(_divisions, 2, 64);
            _segments = Mathf.Clamp(_segments, 4, 4096);
        }
    }
}
