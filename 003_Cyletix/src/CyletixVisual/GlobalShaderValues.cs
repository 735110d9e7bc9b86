/*
 * Each frame, publishes unscaled game time as a global shader float, which keeps advancing even
 * when Time.timeScale is zero.
 */
using UnityEngine;

namespace Cyletix.CyletixVisual
{
    public class GlobalShaderValues : MonoBehaviour
    {
        static readonly int GlobalUnscaledTime = Shader.PropertyToID("_GlobalUnscaledTime");
        // Update is called once per frame
        void Update()
        {
            Shader.SetGlobalFloat(GlobalUnscaledTime, Time.unscaledTime);
        }
    }
}
