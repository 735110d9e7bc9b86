/*
 * Per-level ScriptableObject plus the scene references it configures. SetupLevel shows either the
 * cutting board or its replacement, and sets the dialogue start node, the fridge calendar sprite
 * and the starch object. Initialize builds the start time from inspector fields.
 */
using System;
using I2.Loc;
using UnityEngine;
using Yarn.Unity;
using Random = UnityEngine.Random;

namespace Cooking
{
    /// <summary>
    /// Scene objects SetupLevel writes to; every field must be assigned, since each is used without
    /// a null check.
    /// </summary>
    [Serializable]
    public class LevelConfigObjects
    {
        public GameObject cuttingContainer;
        public GameObject starch;
        public DialogueRunner yarnRunner;
        public UnityEngine.UI.Image fridgeCalendarImage;
        public GameObject noCuttingBoardObject;
    }

    [CreateAssetMenu(fileName = "LevelConfig", menuName = "Cooking/LevelConfig", order = 0)]
    public class LevelConfig : ScriptableObject
    {
        public ViewName startView;
        /// <summary>
        /// Holds its default value until Initialize runs.
        /// </summary>
        public DateTime startTime;
        public string startNode;
        public Localized calendar;
        
        // food
        public Transform foodsPrefab;

        // cutting board
        public bool hideCuttingBoard;

        // stage-specific
        public bool hasStarch;

        // Inspector values
        public int month = 1;
        public int day = 23;
        public int hour = 12;
        public int min = 24;

        public void Initialize()
        {
            // Month, day, hour and minute come from the inspector, and seconds from
            // Random.Range(0, 54), which for ints gives 0 to 53; out-of-range fields make the
            // DateTime constructor throw.
            startTime = new DateTime(2020, month, day, hour, min, 
                Random.Range(0, 54));
        }

        public void SetupLevel(LevelConfigObjects levelConfigObjects)
        {
            // Exactly one of the cutting container and the no-board object is active.
            levelConfigObjects.cuttingContainer.SetActive(!hideCuttingBoard);
            levelConfigObjects.noCuttingBoardObject.SetActive(hideCuttingBoard);

            levelConfigObjects.yarnRunner.startNode = startNode;

            levelConfigObjects.fridgeCalendarImage.sprite = calendar.Value<Sprite>();
            
            levelConfigObjects.starch.SetActive(hasStarch);
        }
    }
}
