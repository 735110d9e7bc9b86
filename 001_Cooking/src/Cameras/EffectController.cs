/*
 * Runs the screen focus effects: a blur and vignette that several requesters can hold together, a
 * field-of-view widening and fade on the active Cinemachine camera, and the eating and tasting
 * effects passed on to a TasteEffectController. Blur requests go through blurRequester, and
 * DOTween moves blurProgress toward a target. While that tween plays, Update maps the progress to
 * blur amount and vignette roundness. SetExclusiveFocus only sets fovDamper's target, and Update
 * feeds the damper's output into the captured camera's FOV and the fader. blurRequester and
 * vignette are only set in Start, so blur calls depend on Start having run.
 */
using System;
using System.Collections.Generic;
using Cinemachine;
using Cooking;
using DG.Tweening;
using I2.Loc;
using Cyletix;
using Cyletix.Runtime.Render;
using MoreMountains.Tools;
using Swarm;
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;

namespace Cameras{
public class EffectController : MonoSingleton<EffectController>{
    [SerializeField]
    protected float eatingDuration = 0.8f;
    public bool debug;
    [SerializeField]
    private Range blurRange = new Range(1, 300);
    protected readonly Range vignetteRoundnessRange = new Range(.6f, .9f);

    public Camera focusCam;
    public PostProcessProfile postProfile;
    [SerializeField]
    protected TasteParticle tasteParticle;
    [SerializeField]
    protected TasteEffectController tasteEffectController;
    [SerializeField]
    protected CameraFader cameraFader;
    [SerializeField]
    protected LayerMask focusDefaultMask;
    /// <summary>
    /// Holds the base FOV captured when exclusive focus starts. Update adds t * focusFOVIncrease to
    /// it, so at t = 1 with the defaults the lens reaches 36 + 5 = 41.
    /// </summary>
    protected float focusingVCamFOV = 36;
    [SerializeField]
    private float focusFOVIncrease = 5;


    /// <summary>
    /// Only the blur tween writes this value, through SetBlurProgress. It heads to 1 when blurred,
    /// to 0 when cleared, or to any value that AdjustBlur passes in.
    /// </summary>
    protected float blurProgress;
    protected Tweener blurTween;
    [SerializeField]
    protected MobileBlur blur;
    protected Blocker<object> blurRequester;
    protected Vignette vignette;
    protected CinemachineVirtualCamera focusingVCam;
    protected SmoothDamper fovDamper;

    private void Awake() {
        focusCam.cullingMask = focusDefaultMask;
        fovDamper = new SmoothDamper(.3f);
    }
    private void Start(){
        blurRequester = new Blocker<object>();
        if(!postProfile.TryGetSettings(out vignette)){
            Debug.LogError("Didn't get vignette Setting");
        }
    }
    private void Update(){
        var dt = Time.deltaTime;
        // Blur and vignette are written only while a tween is playing. At any other time they keep
        // the last values written.
        if(blurTween != null && blurTween.IsActive() && blurTween.IsPlaying()){
            blur.BlurAmount = blurRange.LerpUnclamped(blurProgress);
            vignette.roundness.Override(vignetteRoundnessRange.LerpUnclamped(blurProgress));
        }
        // The fader follows the same eased value as the FOV, capped at 0.8 when t reaches 1.
        if(!fovDamper.IsCompleted){
            var t = fovDamper.Update();
            focusingVCam.m_Lens.FieldOfView = focusingVCamFOV + t * focusFOVIncrease;
            cameraFader.fade = t * .8f;
        }
        tasteEffectController.Update(dt);

        if(debug){
            this.Watch("blurRequesters", blurRequester.GetBlockersNames());
        }
    }
    private void OnDisable() {
        if(blur){
            blur.enabled = false;
            blur.BlurAmount = 0;
        }
         vignette.roundness.Override(vignetteRoundnessRange.LerpUnclamped(0));
    }
    protected float GetBlurProgress() => blurProgress;
    protected void SetBlurProgress(float v) => blurProgress = v;
    /// <summary>
    /// Toggle adds or removes this requester, and toEnable is then replaced by whether anyone still
    /// holds the blur. A release while others hold it therefore keeps the target at 1. Killing the
    /// old tween first makes the new one start from the current progress, so the blur does not
    /// jump.
    /// </summary>
    public void SetBlurWithFocus(object requester, bool toEnable, float duration = .5f, int focusLayerMask = 0){
        blurRequester.Toggle(requester, toEnable);
        toEnable = blurRequester.IsBlocked;
        var toProgress = toEnable ? 1f : 0;
        if(blurTween != null && blurTween.IsActive()){
            blurTween.Kill();
        }
        blurTween = DOTween.To(GetBlurProgress, SetBlurProgress, toProgress, duration);
        // Enabling widens the cull mask at once; disabling narrows it and turns blur off only when
        // the fade-out tween completes, so the focused layer stays visible while blurring out. A
        // release while another requester still holds the blur takes only the releaser's layer out.
        if(toEnable){
            blur.enabled = true;
            if(blurRequester.IsBlockBy(requester))
                focusCam.cullingMask |= focusDefaultMask | focusLayerMask;
            else
                focusCam.cullingMask = focusDefaultMask | LayerMaskHelper.Remove(focusCam.cullingMask, focusLayerMask);
        }else{
            // DOTween does not fire OnComplete on a killed tween. If a new request arrives during
            // the fade-out, it kills this tween, so the blur stays enabled and the mask is left as
            // it is.
            blurTween.OnComplete(() => {
                focusCam.cullingMask = focusDefaultMask | LayerMaskHelper.Remove(focusCam.cullingMask, focusLayerMask);
                blur.enabled = false;
            });
        }
    }
    /// <summary>
    /// Retargets the progress only when no other requester holds the blur. It never touches
    /// blur.enabled or the cull mask.
    /// </summary>
    public void AdjustBlur(object requester, float toProgress, float duration = .5f){
        if(blurRequester.HasOtherBlocker(requester))
            return;
        if(blurTween != null && blurTween.IsActive()){
            blurTween.Kill();
        }
        blurTween = DOTween.To(GetBlurProgress, SetBlurProgress, toProgress, duration);
    }
    /// <summary>
    /// On enable, it captures the brain's active virtual camera and its FOV. The cast requires that
    /// camera to be a CinemachineVirtualCamera. Disabling keeps the captured camera and only lowers
    /// the target, so Update eases the lens back to the captured FOV.
    /// </summary>
    public void SetExclusiveFocus(bool toEnable){
        if(toEnable){
            focusingVCam = (CinemachineVirtualCamera)CamerasManager.Brain.ActiveVirtualCamera;
            focusingVCamFOV = focusingVCam.m_Lens.FieldOfView;
            fovDamper.Target = 1;
        }else{
            fovDamper.Target = 0;
        }
    }
    public bool IsTasting() => tasteEffectController.IsTasting;
    public void PlayEatEffect(){
        tasteEffectController.PlayEatEffect();
    }
    /// <summary>
    /// The eat effect plays at once. After eatingDuration (0.8 s by default) the taste swarms are
    /// shown, with EndTasting passed as their callback.
    /// </summary>
    public void StartTasting(FoodController[] foodControllers, Vector3 tastePos){
        tasteEffectController.PrepareTasteEffect(foodControllers);
        tasteEffectController.PlayEatEffect();
        Timer.Register(eatingDuration, () => {
            tasteEffectController.ShowEatTasteSwarms(EndTasting);
        });
    }
    public void EndTasting(){
    }
}
}
