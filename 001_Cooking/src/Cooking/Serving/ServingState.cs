/*
 * Lists the serving progress states: idle, started, half and done.
 */
namespace Cooking.Serving
{
    public enum ServingState
    {
        Idle,
        Started,
        Half,
        Done
    }
}
