/*
 * Acts as a Cinemachine Aim-stage component that points the virtual camera by cursor position.
 * Each call eases a tracked screen position toward BaseCursorManager.invisibleScreenPosition and
 * divides it by the screen size to get 0–1 ratios. Those ratios become a yaw between left and
 * right and a pitch between bottom and top, in degrees. The rotation is then taken relative to the
 * parent's rotation when there is a parent. Outside play mode the screen centre is used.
 */
using Cinemachine;
using Cyletix;
using UnityEngine;

namespace Cooking{
public class CMScreenBasedRotation : CinemachineComponentBase{
    [SerializeField]
    private float speed = 5;
    [SerializeField]
    private float left = -10;
    [SerializeField]
    private float right = 10;
    [SerializeField]
    private float bottom = -10;
    [SerializeField]
    private float top = 10;
    [SerializeField]
    private bool revertHorizontal;
    [SerializeField]
    private bool revertVertical = true;
    [SerializeField]
    protected float horizontalDistance;
    [SerializeField]
    protected float verticalDistance;
    protected Vector2 targetScreenPosition;
    protected Vector2 currentScreenPosition;
    protected float screenWidth;
    protected float screenHeight;
    protected bool screenSizeDirty = true;

    /// <summary>
    /// The spans follow the bounds only when OnValidate runs. With the defaults, both spans are 20
    /// degrees.
    /// </summary>
    void OnValidate(){
        horizontalDistance = right - left;
        verticalDistance = top - bottom;
    }
    public override void MutateCameraState(ref CameraState curState, float deltaTime){
        if(!IsValid)
            return;
        //get inputs
        screenWidth = Screen.width;
        screenHeight = Screen.height;
        if(Application.isPlaying){
            this.Watch("invisibleScreenPosition", BaseCursorManager.invisibleScreenPosition);
            targetScreenPosition = BaseCursorManager.invisibleScreenPosition;
            // At 60 fps with speed 5, the factor is about 0.083, so each frame closes roughly 8%
            // of the remaining gap.
            currentScreenPosition = Vector2.Lerp(currentScreenPosition, targetScreenPosition, deltaTime * speed);
        }else{
            currentScreenPosition = targetScreenPosition = new Vector2(screenWidth/2, screenHeight/2);
        }
        this.Watch("deltaTime", deltaTime);
        this.Watch("targetScreenPosition", targetScreenPosition);
        this.Watch("currentScreenPosition", currentScreenPosition);
        // Example: x = 480 on a 1920-wide screen gives a ratio of 0.25 and a yaw of -10 + 20 *
        // 0.25 = -5.
        var horizontalRatio = currentScreenPosition.x / screenWidth;
        var verticalRatio = currentScreenPosition.y / screenHeight;
        if(revertHorizontal){
            horizontalRatio = 1 - horizontalRatio;
        }
        if(revertVertical){
            // A positive Euler x tilts the camera down, so with the default inversion a cursor
            // near the bottom makes the camera look down.
            verticalRatio = 1 - verticalRatio;
        }

        var horizontalAngle = left + horizontalDistance * horizontalRatio;
        var verticalAngle = bottom + verticalDistance * verticalRatio;
        this.Watch("horizontalDistance", horizontalAngle);
        this.Watch("verticalDistance", verticalAngle);

        var rotation = Quaternion.Euler(verticalAngle, horizontalAngle, 0);
        //Apply rotation relative to the parent rotation if there is one.
        var parent = VirtualCamera.transform.parent;
        if (parent != null){
            Debug.DrawLine(parent.position, parent.position + rotation * parent.forward, Color.blue);
            rotation = parent.rotation * rotation;
        }else{
            // With no parent, the rotation is adjusted by the turn from world up to the state's
            // ReferenceUp.
            rotation *= Quaternion.FromToRotation(Vector3.up, curState.ReferenceUp);
        }

        curState.RawOrientation = rotation;
    }
    public override bool IsValid => enabled;

    public override CinemachineCore.Stage Stage => CinemachineCore.Stage.Aim;
}
}
