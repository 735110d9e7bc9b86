/*
 * Makes a world object clickable: a click runs the onClick callback, highlighting toggles an
 * optional outline, and Awake resolves the target once through an overridable hook.
 */
using UnityEngine;
using System;

namespace Cooking.Phone {
    public class PhoneWorldButton : MonoBehaviour {
        [SerializeField] protected Cooking.BetterOutline.OutlineComponent outline;

        [NonSerialized] public GameObject target;
        [SerializeField] public InteractableData interactable;
        public Action onClick;

        [SerializeField, TextArea(2,3)] protected string note;
        [field: SerializeField] public bool isActivated = true;

        public bool IsInteractingThisFrame { get; set; }

        protected virtual void Awake() {
            // Resolved at runtime rather than serialized; subclasses can override GetTarget to
            // point elsewhere.
            target = GetTarget();
        }

        protected virtual GameObject GetTarget() => gameObject;
        /// <summary>
        /// Does nothing when no handler is assigned.
        /// </summary>
        public virtual void HandleClick() => onClick?.Invoke();
        public virtual void SetHighlight(bool enable) {
            // With no outline assigned, highlighting is silently skipped.
            if (outline)
                outline.enabled = enable;
        }
    }
}
