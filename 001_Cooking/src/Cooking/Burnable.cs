/*
 * Records where an object has been burned and passes those burn points to its material shader.
 * While burning is active, each DoUpdate finds the object's lowest collider surface point. If an
 * existing point lies close enough and faces a similar way, that point deepens; otherwise a new
 * point is added, up to ten. Points are stored in the object's local space and converted to world
 * space on every call. They are then packed into the Vector4 arrays and count that the shader
 * reads through matPropBlock.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Cooking
{
    public class Burnable : MonoBehaviour
    {
        /// <summary>
        /// Compared against a squared distance in UpdateBurn, so 0.1 accepts points within about
        /// 0.316 units of the burning position.
        /// </summary>
        public float samePointMaxDistance = 0.1f;
        /// <summary>
        /// Degrees allowed between the current burning direction and a stored point's world
        /// direction for the two to count as one point.
        /// </summary>
        public float samePointMaxAngle = 80f;
        /// <summary>
        /// Upper limit for each point's progress.
        /// </summary>
        public float maxBurnDepth = 1f;
        public Vector3 burningDirection = Vector3.up;
        public float burningStrength = 0.1f;

        /// <summary>
        /// Must be assigned, because UpdateBurn takes the burning position from this collider.
        /// </summary>
        public new Collider collider;
        public Transform model;
        [Header("Burning State")] public bool isBurning;
        public Vector3 burningPosition;
        /// <summary>
        /// Not created in this class, so it must be set before DoUpdate runs.
        /// </summary>
        public MaterialPropertyBlock matPropBlock;
        public Renderer[] renderers;

        /// <summary>
        /// Kept in local space so burns follow the object as it moves. The check in UpdateBurn
        /// keeps it at ten entries or fewer.
        /// </summary>
        [SerializeField] protected List<BurnPointInfo> burnPoints = new List<BurnPointInfo>();
        /// <summary>
        /// Fixed at maxBurnPointLength so every SetVectorArray call passes the same size. Only the
        /// first count entries are meaningful.
        /// </summary>
        protected Vector4[] burnPositions = new Vector4[maxBurnPointLength];
        protected Vector4[] burnDirections = new Vector4[maxBurnPointLength];

        private static readonly int BurnPositions = Shader.PropertyToID("_BurnPositions");
        private static readonly int BurnDirections = Shader.PropertyToID("_BurnDirections");
        private static readonly int BurnPointsLength = Shader.PropertyToID("_BurnPointLength");

        private const int maxBurnPointLength = 10;

        private void Awake()
        {
        }


        private void Start()
        {
        }

        /// <summary>
        /// UpdateBurn matches against the world vectors written by the previous DoUpdate.
        /// UpdateWorldVectors then republishes every point, including one just added.
        /// </summary>
        public void DoUpdate()
        {
            UpdateBurn();
            UpdateWorldVectors();
        }

        /// <summary>
        /// Only direction and strength last, because UpdateBurn overwrites burningPosition on each
        /// call while burning.
        /// </summary>
        public void ActiveBurning(Vector3 burningPosition, Vector3 burningDirection, float burningStrength)
        {
            isBurning = true;
            this.burningPosition = burningPosition;
            this.burningDirection = burningDirection;
            this.burningStrength = burningStrength;
        }

        public void DeactiveBurning()
        {
            isBurning = false;
        }


        protected void UpdateWorldVectors()
        {
            int count = Mathf.Min(burnPoints.Count, maxBurnPointLength);
            if (count > 0)
            {
                for (int i = 0; i < count; i++)
                {
                    var burnPointInfo = burnPoints[i];
                    var localToWorldMatrix = transform.localToWorldMatrix;
                    var localPosition = burnPointInfo.localPosition;
                    var worldPosition = localToWorldMatrix.MultiplyPoint3x4(localPosition);
                    burnPositions[i] = worldPosition;
                    // The w component carries the point's progress into the shader alongside its
                    // world position.
                    burnPositions[i].w = burnPointInfo.progress;
                    var localDirection = burnPointInfo.localDirection;
                    var worldDirection = localToWorldMatrix.MultiplyVector(localDirection);
                    burnDirections[i] = worldDirection;
                    // The w component carries the random per-point texture offset.
                    burnDirections[i].w = burnPointInfo.textureOffset;
                }

                matPropBlock.SetVectorArray(BurnPositions, burnPositions);
                matPropBlock.SetVectorArray(BurnDirections, burnDirections);
                matPropBlock.SetInt(BurnPointsLength, count);
            }
            else
            {
                // With no points only the count of zero is sent, and the arrays are left
                // untouched.
                matPropBlock.SetInt(BurnPointsLength, count);
            }
        }

        private void UpdateBurn()
        {
            if (!isBurning)
            {
                return;
            }

            // Aims 10 units below the bounds centre so ClosestPoint returns the underside. For a
            // centre at (0, 0.5, 0) the search point is (0, -9.5, 0).
            var searchPos = collider.bounds.center;
            searchPos.y -= 10f;
            burningPosition = collider.ClosestPoint(searchPos);

            var count = Mathf.Min(burnPoints.Count, maxBurnPointLength);
            for (var i = 0; i < count; i++)
            {
                // The first stored point close in both distance and angle absorbs this frame's
                // burn, and no new point is made.
                if ((burningPosition - (Vector3)burnPositions[i]).sqrMagnitude < samePointMaxDistance &&
                    Vector3.Angle(burningDirection, burnDirections[i]) < samePointMaxAngle)
                {
                    // With burningStrength 0.1 and deltaTime 0.02, progress grows by 0.002 per
                    // frame until it reaches maxBurnDepth.
                    burnPoints[i].progress = Mathf.Min(maxBurnDepth,
                        burnPoints[i].progress + burningStrength * Time.deltaTime);
                    return;
                }
            }

            // Only the first maxBurnPointLength points are compared and drawn, so none is added past them.
            if (burnPoints.Count < maxBurnPointLength)
                AddBurnPoint(burningPosition, burningDirection, burningStrength * Time.deltaTime);
        }

        /// <summary>
        /// Converts the world-space position and direction to local space. The starting depth is
        /// one frame's burn, and textureOffset is a random value from 0 to 1.
        /// </summary>
        private void AddBurnPoint(Vector3 position, Vector3 direction, float depth = 0f)
        {
            Vector3 localPos = transform.InverseTransformPoint(position);
            Vector3 localDir = transform.InverseTransformDirection(direction);
            burnPoints.Add(new BurnPointInfo()
            {
                localPosition = localPos,
                localDirection = localDir,
                progress = depth,
                textureOffset = UnityEngine.Random.value
            });
        }
    }
}
