/*
 * Names the three focus states: inactive, focusing and tasting.
 */
namespace Cooking.Classes
{
    public enum FocusState
    {
        Inactive,
        Focusing,
        Tasting
    }
}
