// Stand-in for NaughtyAttributes: the game imports the namespace without using a type from it; the inspector button
// attribute names the namespace.
namespace NaughtyAttributes
{
    [System.AttributeUsage(System.AttributeTargets.Method)]
    public class ButtonAttribute : System.Attribute { }
}
