/*
 * Keeps the food highlight outline in step with a cached highlighted food, and blocks the views
 * manager's highlighting while a food is dragged. Handlers are attached in OnEnable and removed in
 * OnDisable, so a disabled view stops reacting.
 */
using UnityEngine;
using Cyletix;
using Cameras;

namespace Cooking{
    public class FiringViewManager : BaseView{
    public FryPanController fryPanController;
    protected CachedValue<FoodController> currHighlightingFood = new CachedValue<FoodController>();
    protected CachedValue<FoodController> currDragging = new CachedValue<FoodController>();
    [SerializeField]
    protected float pickUpYOffset = 1;

    protected override void OnEnable(){
        currHighlightingFood.onChange += HandleHighlightChange;
        currDragging.onChange += HandleDraggingChange;
    }
    protected override void OnDisable(){
        currHighlightingFood.onChange -= HandleHighlightChange;
        currDragging.onChange -= HandleDraggingChange;
    }

    void Update(){
        return;
    }

    void HandleHighlightChange(FoodController curr, FoodController prev){
        if(prev){
            prev.SetHighlight(false);
        }
        if(curr){
            curr.SetHighlight(true);
        }
    }

    void HandleDraggingChange(FoodController curr, FoodController prev){
        // curr converts to a bool, so a dragged food blocks highlighting and null releases this
        // view's hold.
        ViewsManager.Instance.highlightBlocker.Toggle(this, curr);
    }
}
}
