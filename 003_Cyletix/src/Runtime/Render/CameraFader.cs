/*
 * Fades the camera image through a material whose _Fade value eases toward a target. FadeTo sets
 * the damper's target and smoothing time. Update steps the damper until it completes and copies
 * its value into fade. OnRenderImage applies the material only while fade is above zero and
 * otherwise copies the image unchanged.
 */
using System;
using System.Collections;
using Cyletix.Extensions;
using UnityEngine;

namespace Cyletix.Runtime.Render
{
    public class CameraFader:MonoBehaviour
    {
        [SerializeField]
        protected Material material;
        protected SmoothDamper smoothDamper = new SmoothDamper(1);

        private static readonly int _Fade = Shader.PropertyToID("_Fade");

        public float fade;

        void Awake()
        {
            smoothDamper.approximatelyThreshold = 0.01f;
            smoothDamper.Value = fade;
        }

        void OnRenderImage(RenderTexture src, RenderTexture dest)
        {
            if(fade>0)
            {
                material.SetFloat(_Fade,fade);
                Graphics.Blit(src,dest,material);
            }else
                Graphics.Blit(src,dest);
        }

        void Update()
        {
            if(!smoothDamper.IsCompleted)
            {
                fade = smoothDamper.Update();
            }
        }

        public void FadeTo(float fade,float duration)
        {
            smoothDamper.Target = fade;
            smoothDamper.smoothTime = duration;
        }
        public IEnumerator DoFadeTo(float fade,float duration)
        {
            FadeTo(fade, duration);
            // The coroutine ends once fade is within 0.001 of the requested value.
            yield return new WaitUntil(()=>Math.Abs(this.fade-fade)<0.001f);
        }
    }
}
