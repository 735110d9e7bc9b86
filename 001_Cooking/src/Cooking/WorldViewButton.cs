/*
 * Clicking this scene object asks the shared view manager to switch to a configured view, and it
 * can toggle an outline highlight. Subclasses override GetTarget to choose another object, which
 * Awake stores once in target.
 */
using System;
using UnityEngine;

namespace Cooking
{
    public class WorldViewButton : MonoBehaviour
    {
        [SerializeField] public BaseView targetView;
        [SerializeField] protected bool keepPhoneState;
        [SerializeField] protected BetterOutline.OutlineComponent outline;
        [NonSerialized] public GameObject target;
        [SerializeField] public bool isActivated = true;
        [SerializeField] public InteractableData interactable;
        
        
        [TextArea(2,3)][SerializeField]protected string note;

        public bool IsInteractingThisFrame { get; set; }
        
        protected virtual void Awake()
        {
            // Until Awake runs, target stays null.
            target = GetTarget();
        }

        protected virtual GameObject GetTarget()
        {
            return gameObject;
        }

        public virtual void HandleClick()
        {
            ViewsManager.Instance.ChangeView(targetView, keepPhoneState);
        }

        public virtual void SetHighlight(bool enable)
        {
            // The outline is optional; without one, highlighting does nothing.
            if (outline)
            {
                outline.enabled = enable;
            }
        }
    }
}
