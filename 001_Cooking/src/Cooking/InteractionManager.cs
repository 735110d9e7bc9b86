/*
 * Decides which interaction managers may run. Each LateUpdate recomputes activation of food
 * moving, seasoning box, world clicks and placer moving from the blockers, from whether another
 * manager is busy, and from whether the phone is being watched, so a drag in one keeps the others
 * off. It also publishes idle and knife-click flags and forwards the phone state to
 * FoodMovingManager.
 */
using Cooking.Classes;
using Cooking.Phone;
using Cooking.Seasoning;
using Cooking.Tutorial;
using Cyletix;
using UnityEngine;
using Watch = Cyletix.Watch;

namespace Cooking
{
    public class InteractionManager : MonoSingleton<InteractionManager>
    {
        [SerializeField] protected bool debug = false;
        
        [SerializeField] protected FoodMovingManager foodMovingManager;
        [SerializeField] protected SeasoningBoxManager seasoningBoxManager;
        [SerializeField] protected WorldClickManager worldClickManager;
        [SerializeField] protected FoodPlacerMovingManager foodPlacerMovingManager;

        public FoodMovingManager FoodMovingManager => foodMovingManager;

        /// <summary>
        /// Blockers keyed by the component that holds them; allBlocker switches everything off, and
        /// each of the others gates one manager.
        /// </summary>
        public Blocker<Component> allBlocker = new Blocker<Component>();
        public Blocker<Component> foodMovingBlocker = new Blocker<Component>();
        public Blocker<Component> seasoningBoxBlocker = new Blocker<Component>();
        public Blocker<Component> worldClickBlocker = new Blocker<Component>();
        public Blocker<Component> foodPlacerBlocker = new Blocker<Component>();

        /// <summary>
        /// Read by FoodMovingManager: picking food up goes straight to examining, and finishing
        /// sends the food back to its old placer.
        /// </summary>
        public bool isInEatingMode;

        public bool isKnifeClickEnabled = true;
        
        /// Whether the player is doing NOTHING
        private bool isPlayerIdling = true;
        public bool IsPlayerIdling => isPlayerIdling;
        
        
        protected bool appQuit;

        private void OnDisable()
        {
            // Skipped when quitting, since Unity calls OnApplicationQuit first and that sets
            // appQuit.
            if (appQuit) return;
            //BEFORE STARTING SCENE OR QUITTING GAME DON'T PLAY THIS
            seasoningBoxManager.SetActive(false);
            foodMovingManager.SetActive(false);
            worldClickManager.SetActive(false);
            foodPlacerMovingManager.SetActive(false);
        }

        private void OnApplicationQuit()
        {
            appQuit = true;
        }

        /// <summary>
        /// Runs after every Update, so the flags set here gate the managers' Update from the next
        /// frame, while SetActive(false) acts on its target at once. Food moving stays on during
        /// phone watching only while it is already focusing. The knife flag ignores phone watching,
        /// and no manager's own drag switches that manager off.
        /// </summary>
        private void LateUpdate()
        {
            // Food interaction includes hovering, so hovering food already disables the other
            // managers and the knife.
            bool isInteractingFood = foodMovingManager.IsInteracting;
            bool isDraggingSeasoning = seasoningBoxManager.IsDragging;
            bool isDraggingPlacer = foodPlacerMovingManager.IsDragging;
            // Phone watching is also forwarded to FoodMovingManager.shouldFocusOnRight at the end
            // of this method.
            bool isWatching = PhoneController.Instance.IsWatching;

            // Player input
            isPlayerIdling = !isInteractingFood && !isDraggingSeasoning && !isDraggingPlacer && !allBlocker.IsBlocked;

            /* Activation */
            // Food Moving
            foodMovingManager.SetActive(!allBlocker.IsBlocked && !foodMovingBlocker.IsBlocked && !isDraggingSeasoning && 
                !isDraggingPlacer && (!isWatching || foodMovingManager.IsEating));
            // Seasoning Box Manager
            seasoningBoxManager.SetActive(!allBlocker.IsBlocked && !seasoningBoxBlocker.IsBlocked && !isInteractingFood
                && !isDraggingPlacer && !isWatching);
            // World Button Click Manager
            worldClickManager.SetActive(!allBlocker.IsBlocked && !worldClickBlocker.IsBlocked && !isInteractingFood && !isDraggingSeasoning
                && !isDraggingPlacer && !isWatching);
            // Food Placer Manager
            foodPlacerMovingManager.SetActive(!allBlocker.IsBlocked && !foodPlacerBlocker.IsBlocked && !isDraggingSeasoning
                && !isInteractingFood && !isWatching);
            
            // Move Knife Manager
            isKnifeClickEnabled = !allBlocker.IsBlocked && !worldClickBlocker.IsBlocked && !isInteractingFood 
                && !isDraggingSeasoning && !isDraggingPlacer;
            
            // Watch phone or not
            foodMovingManager.shouldFocusOnRight.Change(isWatching);
        }

        protected void SetActive(bool toActive)
        {

        }
    }
}
