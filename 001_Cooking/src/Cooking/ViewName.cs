namespace Cooking
{
    /// <summary>
    /// The kitchen's views, one per view component.
    /// </summary>
    public enum ViewName
    {
        Global,
        Cutting,
        FryPan,
        Firing,
        Refrigerator,
        Serving,
        Eating
    }
}
