/*
 * Rebroadcasts Awake, Start and LateUpdate as static events from a component with execution order
 * 1000, so listeners run after default-order scripts. Destroying it clears all three events.
 */
using System;
using UnityEngine;

namespace Cyletix
{
    [DefaultExecutionOrder(1000)]
    public class GameLateLifetimeManager : MonoBehaviour
    {
        public static Action OnGameLateAwake;
        public static Action OnGameLateStart;
        public static Action OnLateLateUpdate;

        void Awake()
        {
            OnGameLateAwake?.Invoke();
        }

        void Start()
        {
            OnGameLateStart?.Invoke();
        }

        void LateUpdate()
        {
            OnLateLateUpdate?.Invoke();
        }

        void OnDestroy()
        {
            OnGameLateAwake = null;
            OnGameLateStart = null;
            OnLateLateUpdate = null;
        }
    }
}
