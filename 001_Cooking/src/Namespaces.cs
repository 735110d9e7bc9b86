// Namespaces that the game only names in using directives; no type of theirs is used.
namespace Cooking.Audio.Diegetic
{
    /// <summary>
    /// Without a type in it, this namespace would not exist, and any using directive naming it
    /// would fail to compile; an empty static class gives it one without adding behaviour.
    /// </summary>
    internal static class NamespaceMarker
    {
    }
}

namespace Cooking.Container
{
    /// <summary>
    /// Every marker has the same name, which is allowed because each one sits in a different
    /// namespace.
    /// </summary>
    internal static class NamespaceMarker
    {
    }
}

namespace Cooking.Cutting
{
    internal static class NamespaceMarker
    {
    }
}

namespace Cooking.Goals
{
    internal static class NamespaceMarker
    {
    }
}

namespace Cooking.MobileSim.PhotosApp
{
    internal static class NamespaceMarker
    {
    }
}

namespace Cooking.Scoring
{
    internal static class NamespaceMarker
    {
    }
}

namespace Cooking.UI
{
    internal static class NamespaceMarker
    {
    }
}

namespace Elridor
{
    internal static class NamespaceMarker
    {
    }
}

namespace ObjectSlicer
{
    internal static class NamespaceMarker
    {
    }
}
