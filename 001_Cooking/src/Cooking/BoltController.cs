/*
 * Implements a clickable knob. Hovering while the cursor is visible turns on the outline and a HUD
 * hint, and a Drag press flips isOn. Each flip rotates the model over 0.4 s, to y = 135 when on or
 * back to its starting angles when off, and refreshes the hint.
 */
using Cyletix;
using MoreMountains.Tools;
using UnityEngine;
using DG.Tweening;

namespace Cooking{
public class BoltController : MonoBehaviour{
    public Transform model;
    protected CachedValue<bool> isHighlighting = new CachedValue<bool>();
    public CachedValue<bool> isOn;
    Vector3 initialRotation;
    [SerializeField]
    protected Behaviour outline;
    void Awake(){
        // The off pose is always the pose captured here, and the on pose changes only y.
        initialRotation = model.localEulerAngles;
        isOn.onChange += (on, _) => {
            var rot = initialRotation;
            if (on)
            {
                rot.y = 135;
            }
            model.DORotate(rot, .4f);
        };
        isHighlighting.onChange += (SetHighlight);
        isOn.onChange += (_, __) => UpdateOperation();
    }

    void Update(){
        if(NainaiCursorManager.I.IsVisible && BaseCursorManager.Instance.CheckIsHovering(gameObject)){
            isHighlighting.Change(true);
            if(CookInput.Player.GetButtonDown(CookInput.Action.Drag)){
                HandleClick();
                return;
            }
        }else{
            isHighlighting.Change(false);
        }
    }

    void SetHighlight(bool enable, bool prev){
        if(outline){
            outline.enabled = enable;
        }
        UpdateOperation();
    }
    void UpdateOperation(){
            // The label names the next action: "Off" while on and "Ignite" while off. The
            // highlight state is passed along with it, so the hint follows the hover.
            HudController.Instance.SetOperation(OperationButton.Left, isHighlighting.Curr, this, isOn.Value ? "Off" : "Ignite");
    }
    void HandleClick() {
        isOn.Change(!isOn.Value);
    }
    }
}
