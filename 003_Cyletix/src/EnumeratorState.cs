/*
 * Lists three enumerator states; Waiting is explicitly zero, so it is the default value.
 */
namespace Cyletix
{
    public enum EnumeratorState
    {
        Waiting = 0,
        Running,
        Done,
    }
}
