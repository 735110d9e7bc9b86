using UnityEngine;

/// <summary>
/// In the editor, fills the field with the asset found at Path (a project path such as
/// "Assets/.../Bread.prefab").
/// </summary>
public class AssetAssignerAttribute : PropertyAttribute
{
    public string Path { get; set; }
}
