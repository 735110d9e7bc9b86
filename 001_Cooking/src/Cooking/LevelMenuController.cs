/*
 * Level select menu. Each of three buttons writes its zero-based index into the current save
 * slot's levelsPlayed, saves, and loads scene 1, and the clear button wipes saved data through
 * DataManager.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Cooking
{
    public class LevelMenuController : MonoBehaviour
    {
        [SerializeField] protected Button level1;
        [SerializeField] protected Button level2;
        [SerializeField] protected Button level3;
        [SerializeField] protected Button clear;

        void Start()
        {
            // Buttons map to indices 0, 1 and 2, so level2 stores 1.
            level1.onClick.AddListener(() => LoadLevel(0));
            level2.onClick.AddListener(() => LoadLevel(1));
            level3.onClick.AddListener(() => LoadLevel(2));
            clear.onClick.AddListener(Clear);
        }

        void LoadLevel(int levelIndex)
        {
            GameManager.DataManager.GetCurrentSlot().levelsPlayed = levelIndex;
            GameManager.DataManager.Save();
            SceneLoader.Instance.LoadScene(1, 1f);
        }

        void Clear()
        {
            GameManager.DataManager.ClearData();
        }
    }
}
