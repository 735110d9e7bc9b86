using UnityEngine;

public static class GeneratorHelper
{
    /// <summary>
    /// Instantiates under parent (null for none), then places it at pos, read as a local position
    /// when isLocal is set and as a world position otherwise.
    /// </summary>
    public static T GenFromPrefab<T>(this T prefab, Transform parent, Vector3 pos, bool isLocal) where T : Object
    {
        var instance = GenFromPrefab(prefab, parent);
        var tf = GetTransform(instance);
        if (tf != null)
        {
            if (isLocal)
                tf.localPosition = pos;
            else
                tf.position = pos;
        }
        return instance;
    }

    /// <summary>
    /// Instantiates under parent keeping the prefab's local position, rotation and scale.
    /// </summary>
    public static T GenFromPrefab<T>(this T prefab, Transform parent) where T : Object
    {
        return Object.Instantiate(prefab, parent);
    }

    /// <summary>
    /// Destroy in play mode (at the end of the frame), DestroyImmediate in edit mode.
    /// </summary>
    public static void UniversalDestroy(this Object obj)
    {
        if (obj == null)
            return;
        if (Application.isPlaying)
            Object.Destroy(obj);
        else
            Object.DestroyImmediate(obj);
    }

    public static void ClearChildren(Transform parent)
    {
        for (int i = parent.childCount - 1; i >= 0; i--)
        {
            UniversalDestroy(parent.GetChild(i).gameObject);
        }
    }

    static Transform GetTransform(Object obj)
    {
        if (obj is GameObject go)
            return go.transform;
        if (obj is Component component)
            return component.transform;
        return null;
    }
}
