using UnityEngine;

namespace Cyletix.CyletixVisual.Line.Jitter
{
    public class AssignShaderRandomSeed : MonoBehaviour
    {
        public string propName = "_RandomSeed";
        // Start is called before the first frame update
        void Start()
        {
            // .material gives each renderer its own copy, so each object gets its own seed in
            // 0..1.
            var mat = GetComponent<Renderer>().material;
            mat.SetFloat(propName, UnityEngine.Random.value);
        }
    }
}
