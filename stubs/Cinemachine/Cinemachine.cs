// Stand-in for Cinemachine's cameras: virtual cameras with a priority; after LateUpdate each brain makes the enabled
// vcam with the highest priority live (a later-enabled one wins a tie; only vcams on layers its camera renders), runs
// that vcam's pipeline components and puts its camera at the result with the lens's field of view. No blends.
using System.Linq;
using UnityEngine;

namespace Cinemachine
{
    public sealed class CinemachineCore
    {
        public enum Stage { Body, Aim, Noise, Finalize }
    }

    [System.Serializable]
    public struct LensSettings
    {
        public float FieldOfView, OrthographicSize, NearClipPlane, FarClipPlane, Dutch;
        public static LensSettings Default => new LensSettings { FieldOfView = 40f, OrthographicSize = 10f, NearClipPlane = 0.1f, FarClipPlane = 5000f };
        public LensSettings(float verticalFOV, float orthographicSize, float nearClip, float farClip, float dutch)
        { FieldOfView = verticalFOV; OrthographicSize = orthographicSize; NearClipPlane = nearClip; FarClipPlane = farClip; Dutch = dutch; }
    }

    public struct CameraState
    {
        public LensSettings Lens { get; set; }
        public Vector3 ReferenceUp { get; set; }
        public Vector3 RawPosition { get; set; }
        public Quaternion RawOrientation { get; set; }
        /// <summary>
        /// In this stub the final values equal the raw ones. Cinemachine adds the state's position
        /// and orientation corrections to them.
        /// </summary>
        public Vector3 FinalPosition => RawPosition;
        public Quaternion FinalOrientation => RawOrientation;
    }

    public interface ICinemachineCamera
    {
        string Name { get; }
        int Priority { get; set; }
        GameObject VirtualCameraGameObject { get; }
        bool IsValid { get; }
        CameraState State { get; }
    }

    public abstract class CinemachineVirtualCameraBase : MonoBehaviour, ICinemachineCamera
    {
        public int m_Priority = 10;
        [System.NonSerialized] internal int activation;
        static int activations;
        public int Priority { get => m_Priority; set => m_Priority = value; }
        public string Name => name;
        public GameObject VirtualCameraGameObject => this == null ? null : gameObject;
        public virtual bool IsValid => this != null;
        public abstract CameraState State { get; }
        internal abstract CameraState UpdateState(float deltaTime);
        protected virtual void OnEnable() => activation = ++activations;
    }

    public sealed class CinemachineVirtualCamera : CinemachineVirtualCameraBase
    {
        public LensSettings m_Lens = LensSettings.Default;
        [System.NonSerialized] CameraState state;
        [System.NonSerialized] int stateFrame = -1;
        public override CameraState State => state;

        // Pipeline: the enabled components on this vcam and its children, by stage.
        CinemachineComponentBase[] Pipeline => GetComponentsInChildren<CinemachineComponentBase>()
            .Where(c => c.enabled && c.VirtualCamera == this).OrderBy(c => c.Stage).ToArray();
        public T GetCinemachineComponent<T>() where T : CinemachineComponentBase => Pipeline.OfType<T>().FirstOrDefault();

        internal override CameraState UpdateState(float deltaTime)
        {
            if (stateFrame == Time.frameCount) return state;
            stateFrame = Time.frameCount;
            var s = new CameraState { Lens = m_Lens, ReferenceUp = Vector3.up, RawPosition = transform.position, RawOrientation = transform.rotation };
            foreach (var c in Pipeline) c.MutateCameraState(ref s, deltaTime);
            return state = s;
        }
    }

    public abstract class CinemachineComponentBase : MonoBehaviour
    {
        public CinemachineVirtualCameraBase VirtualCamera => GetComponentInParent<CinemachineVirtualCameraBase>(true);
        public abstract bool IsValid { get; }
        public abstract CinemachineCore.Stage Stage { get; }
        public abstract void MutateCameraState(ref CameraState curState, float deltaTime);
    }

    public class CinemachineBrain : MonoBehaviour
    {
        static CinemachineBrain() { PlayerLoop.AfterLateUpdate += UpdateAll; }
        static void UpdateAll() { foreach (var b in FindObjectsOfType<CinemachineBrain>()) if (b.enabled) b.ApplyLive(); }

        public Camera OutputCamera => GetComponent<Camera>();
        /// <summary>
        /// This stub never blends, so this is always false. Cinemachine's brain reports true while
        /// it blends between two vcams.
        /// </summary>
        public bool IsBlending => false;
        public ICinemachineCamera ActiveVirtualCamera => Live();

        CinemachineVirtualCameraBase Live()
        {
            var cam = OutputCamera;
            return FindObjectsOfType<CinemachineVirtualCameraBase>()
                .Where(v => v.isActiveAndEnabled && (cam == null || (cam.cullingMask & (1 << v.gameObject.layer)) != 0))
                .OrderByDescending(v => v.Priority).ThenByDescending(v => v.activation).FirstOrDefault();
        }

        void ApplyLive()
        {
            var vcam = Live();
            if (vcam == null) return;
            var s = vcam.UpdateState(Time.deltaTime);
            transform.SetPositionAndRotation(s.FinalPosition, s.FinalOrientation);
            var cam = OutputCamera;
            // Only the field of view reaches the camera here. Cinemachine's brain also pushes the
            // lens's clip planes and orthographic size.
            if (cam != null) cam.fieldOfView = s.Lens.FieldOfView;
        }
    }
}
