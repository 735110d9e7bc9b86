// Namespaces that the game only names in using directives; no type of theirs is used.
namespace Cyletix.Attributes
{
    internal static class NamespaceMarker
    {
    }
}

namespace Cyletix.Audio
{
    internal static class NamespaceMarker
    {
    }
}

namespace Cyletix.Rx
{
    internal static class NamespaceMarker
    {
    }
}

namespace Cyletix.CodeAnalysis.FSM
{
    internal static class NamespaceMarker
    {
    }
}
