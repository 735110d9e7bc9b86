/*
 * Gives hover-and-click selection for any component type. When active, a cursor raycast that skips
 * UI and flying layers looks for a hit on targetColliderLayer, and getComponent turns that hit
 * into T. The result becomes currHighlighting, and onHighlightChange receives the new and previous
 * items. A Drag press then invokes onClick with the highlighted item. The owner must set
 * getComponent and call Update each frame.
 */
using System;
using Cyletix;
using MoreMountains.Tools;
using UnityEngine;
namespace Cooking{
[Serializable]
public class FoodSelectHelper<T>{
    static readonly LayerMask foodRayLayerMask = LayerMaskHelper.Remove(Physics.DefaultRaycastLayers, 1 << Layers.UI, 1 << Layers.FlyingPlayer, 1 << Layers.FoodConnector, 1 << Layers.FlyingFood);
    public bool isActive;
    public Layer targetColliderLayer;
    public CachedValue<T> currHighlighting = new CachedValue<T>();
    public System.Action<T, T> onHighlightChange;
    public System.Action<T> onClick;
    /// <summary>
    /// Get Component from raycast hit info which has collider layer = targetColliderLayer
    /// </summary>
    public System.Func<RaycastHit, T> getComponent;
    public void Update(){
        // The default value is kept when the helper is inactive, the ray misses, or the ray hits
        // another layer. In each of these cases the highlight clears.
        T toHighlight = default;
        if(isActive && NainaiCursorManager.I.Raycast(out var hit, foodRayLayerMask) && hit.collider.gameObject.layer == targetColliderLayer.Value){
            toHighlight = getComponent(hit);
        }
        currHighlighting.Change(toHighlight);
        
        var curr = currHighlighting.Curr;
        if(currHighlighting.HasUnhandledChangeThenHandleIt)
            onHighlightChange?.Invoke(curr, currHighlighting.Prev);
        if(isActive && curr != null && CookInput.Player.GetButtonDown(CookInput.Action.Drag)){
            onClick?.Invoke(curr);
        }
    }
}
}
