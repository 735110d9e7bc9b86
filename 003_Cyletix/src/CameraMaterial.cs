/*
 * Each frame, passes the camera image through the assigned material, in edit mode too; with no
 * material set, the image is copied unchanged.
 */
using UnityEngine;

namespace Cyletix
{
#pragma warning disable 618
	[ExecuteInEditMode]
    public class CameraMaterial : MonoBehaviour
    {
        public Material material;
        [ImageEffectUsesCommandBuffer]
        void OnRenderImage(RenderTexture src, RenderTexture dest)
        {
            if (!material)
            {
                Graphics.Blit(src, dest);
                return;
            }
            Graphics.Blit(src, dest, material);
        }
    }
#pragma warning restore 618
}
