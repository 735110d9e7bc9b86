/*
 * Exposes the bread template prefab through a singleton, tagged with its asset path.
 */
using UnityEngine;

public class ResourceCenter : MonoSingleton<ResourceCenter>
{
    [AssetAssigner(Path = "Assets/4_Prefabs/Foods/_Extra/Bread/BreadTemplate.prefab")]
    public Object Bread;
}
