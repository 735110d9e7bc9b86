using Cinemachine;
using UnityEngine;

namespace Cooking
{
    /// <summary>
    /// One camera view of the kitchen. ViewsManager activates one view at a time; a view's virtual
    /// camera is live only while the view is both enabled and activated. The GameObject stays
    /// enabled, so a view keeps updating while another one is shown.
    /// </summary>
    public class BaseView : MonoBehaviour
    {
        [SerializeField] protected bool debug;
        public CinemachineVirtualCamera vCam;
        public CinemachineVirtualCamera vCamForPhoneCam;
        public bool shouldShowPhone;
        /// <summary>
        /// Dolly position the global view returns to when leaving this view; 0 or less keeps it.
        /// </summary>
        public float nearestGlobalCamTrackPos;

        protected bool isActivated;

        protected virtual void OnEnable()
        {
            vCam.gameObject.SetActive(isActivated);
        }

        protected virtual void OnDisable()
        {
            if (vCam)
                vCam.gameObject.SetActive(false);
        }

        public void SetActive(bool toActive)
        {
            isActivated = toActive;
            vCam.gameObject.SetActive(toActive);
            OnSetActive(toActive);
        }

        protected virtual void OnSetActive(bool toActive)
        {
            if (debug)
                Debug.Log($"{name} {(toActive ? "activated" : "deactivated")}");
        }
    }
}
