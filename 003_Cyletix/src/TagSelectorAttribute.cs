using UnityEngine;

namespace Cyletix
{
    /// <summary>
    /// Shows a string field as a dropdown of the project's tags in the inspector.
    /// </summary>
    public class TagSelectorAttribute : PropertyAttribute
    {
    }
}
