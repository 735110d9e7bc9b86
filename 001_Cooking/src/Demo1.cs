/*
 * Shows a scrolling list of Count rows. Start registers two callbacks on the InfiniteScroll and
 * then calls InitData: one callback writes each row's index into its Text, the other gives every
 * row a height of 150. SceneLoad loads a scene by its build index.
 */
using Mopsicus.InfiniteScroll;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Demo1 : MonoBehaviour
{

    [SerializeField]
    private InfiniteScroll Scroll;
    [SerializeField]
    private int Count = 100;

    private void Start()
    {
        // add delegates
        Scroll.OnFill += OnFillItem;
        Scroll.OnHeight += OnHeightItem;
        // fill data
        Scroll.InitData(Count);
    }

    private void OnFillItem(int index, GameObject item)
    {
        item.GetComponentInChildren<Text>().text = index.ToString();
    }

    private int OnHeightItem(int index)
    {
        return 150;
    }
    
    public void SceneLoad(int index)
    {
        SceneManager.LoadScene(index);
    }
}
