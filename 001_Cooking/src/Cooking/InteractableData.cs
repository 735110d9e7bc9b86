/*
 * Asset describing one interactable: the button it answers to, its HUD guide, cursor sprites,
 * sound, and whether chopsticks may be used. On a tutorial item, setting isInteractingThisFrame to
 * true marks the item learned. That refreshes the HUD, adds the asset's name to the current save
 * slot's tutor data and saves. hasLearned reads the save slot on first access and caches the
 * result.
 */
using I2.Loc;
using UnityEngine;
using FMODUnity;
using UnityEngine.Serialization;

namespace Cooking
{
    [CreateAssetMenu(fileName = "InteractableData", menuName = "Cooking/InteractableData", order = 1)]
    public class InteractableData : ScriptableObject
    {
        public OperationButton buttonType;
        [FormerlySerializedAs("interactGuide")] public string _interactGuide;
        [FormerlySerializedAs("interactionGuide")] public LocalizedString interactGuide;
        public Sprite defaultCursor;
        public Sprite activeCursor;
        [EventRef(MigrateTo = nameof(_interactSound))] public string interactSound;
        public EventReference _interactSound;
        public bool canUseChopsticks;
        public bool needTutor;
        
        /// <summary>
        /// Private runtime state that Unity does not serialize; it lives on the shared asset, so
        /// every user of this asset sees the same values.
        /// </summary>
        private bool _isInteractingThisFrame;
        private bool _hasLearned;
        private bool _hasLearnedLoaded;

        public bool isInteractingThisFrame
        {
            get => _isInteractingThisFrame;
            set
            {
                _isInteractingThisFrame = value;
                if (value && needTutor)
                {
                    hasLearned = true;
                }
            }
        }

        public bool hasLearned
        {
            get
            {
                // Items without a tutorial count as learned and never touch the save data.
                if (!needTutor)
                {
                    return true;
                }
                if (!_hasLearnedLoaded)
                {
                    _hasLearned = GameManager.DataManager.GetCurrentSlot().tutorData.Has(name);
                    _hasLearnedLoaded = true;
                }
                return _hasLearned;
            }
            private set
            {
                // Only the first change from false to true refreshes the HUD and saves, so later
                // interactions do not write the slot again.
                if (value && !_hasLearned)
                {
                    _hasLearned = true;
                    HudController.Instance.RefreshUI(true);
                    GameManager.DataManager.GetCurrentSlot().tutorData.Add(name);
                    GameManager.DataManager.Save();
                }
            }
        }
    }
}
