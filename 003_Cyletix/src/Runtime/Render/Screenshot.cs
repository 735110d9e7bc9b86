/*
 * Reads camera or render texture output back into CPU-side textures, and writes textures as PNG
 * files under the persistent data path.
 */
using UnityEngine;
using System.IO;

namespace Cyletix.Runtime.Render
{
    public class Screenshot
    {
        public static Texture2D CaptureRenderTextureLinear(RenderTexture rt,Camera cam)
        {
            var width = rt.width;
            var height = rt.height;

            Texture2D result = new Texture2D(width, height, TextureFormat.RGBA32, false, false);
            // The camera renders once into a temporary sRGB target with the same size and depth.
            // That target is read with ReadPixels, then the camera is pointed back at rt and the
            // temporary texture is destroyed.
            var rtTemp = new RenderTexture(rt.width,rt.height,rt.depth, RenderTextureFormat.ARGB32, RenderTextureReadWrite.sRGB);

            cam.targetTexture = rtTemp;
            cam.Render();
            RenderTexture.active = rtTemp;
            result.ReadPixels(new Rect(0, 0, width, height), 0, 0);
            result.Apply();
            RenderTexture.active= null;
            cam.targetTexture = rt;
            rtTemp.UniversalDestroy();

            return result;
        }
        public static Texture2D CaptureRenderTextureToTexture(RenderTexture rt)
        {
            RenderTexture.active = rt;
            var width = rt.width;
            var height = rt.height;

            Texture2D result = new Texture2D(width, height, TextureFormat.RGBA32, false);
            result.ReadPixels(new Rect(0, 0, width, height), 0, 0);
            RenderTexture.active= null;

            return result;
        }
        public static void SaveToFile(Texture2D tex,string localPath)
        {
            var bytes = tex.EncodeToPNG();
            // localPath is resolved under persistentDataPath; File.WriteAllBytes throws if the
            // folder does not exist.
            File.WriteAllBytes(Path.Combine(Application.persistentDataPath, localPath), bytes);
        }
    }
}
