namespace Cooking
{
    /// <summary>
    /// Shape of a hand slot a fridge food fits in.
    /// </summary>
    public enum SlotType
    {
        LargeSquare,
        GroundPork,
        LongFat,
        LongThin,
        Small
    }
}
