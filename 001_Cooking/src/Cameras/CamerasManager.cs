using Cinemachine;
using DG.Tweening;
using UnityEngine;

namespace Cameras
{
    /// <summary>
    /// The scene's cameras: the main camera the brain drives, the focus camera drawing the phone
    /// and focused food over it, and the rig the virtual cameras hang from, which is shaken.
    /// </summary>
    public class CamerasManager : MonoSingleton<CamerasManager>
    {
        [SerializeField] protected Camera mainCam;
        [SerializeField] protected Camera focusCamera;
        [SerializeField] protected CinemachineBrain brain;
        [SerializeField] protected Transform shakeRoot;

        public static Camera MainCam => Instance.mainCam;
        public static Camera FocusCamera => Instance.focusCamera;
        public static CinemachineBrain Brain => Instance.brain;

        /// <summary>
        /// A shake already running is finished first, so the rig returns to its rest position.
        /// </summary>
        public void ShakeCamera(float duration, float strength)
        {
            shakeRoot.DOComplete();
            shakeRoot.DOShakePosition(duration, Vector3.one * strength);
        }
    }
}
