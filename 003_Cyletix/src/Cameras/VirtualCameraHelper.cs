using System;
using Cinemachine;
using UnityEngine;

namespace Cyletix.Cameras
{
    /// <summary>
    /// Moves a virtual camera toward a target position with SmoothDamp. Call Initialize once, then
    /// SetTargetPosition and Update every frame while it is active.
    /// </summary>
    [Serializable]
    public class VirtualCameraHelper
    {
        [SerializeField] protected CinemachineVirtualCamera virtualCamera;

        protected float smoothTime;
        protected Vector3 targetPosition;
        protected Vector3 velocity;

        public Vector3 CurrentPosition => virtualCamera.transform.position;

        public void Initialize(float smoothTime)
        {
            this.smoothTime = smoothTime;
            targetPosition = CurrentPosition;
            velocity = Vector3.zero;
        }

        public void SetActive(bool active)
        {
            virtualCamera.gameObject.SetActive(active);
        }

        /// <summary>
        /// Activates or deactivates and jumps straight to position, with no smoothing.
        /// </summary>
        public void SetActive(bool active, Vector3 position)
        {
            SetActive(active);
            targetPosition = position;
            velocity = Vector3.zero;
            virtualCamera.transform.position = position;
        }

        public void SetTargetPosition(Vector3 position)
        {
            targetPosition = position;
        }

        public void Update()
        {
            virtualCamera.transform.position = Vector3.SmoothDamp(CurrentPosition, targetPosition, ref velocity, smoothTime);
        }
    }
}
