namespace Cooking.Seasoning
{
    /// <summary>
    /// What a seasoning box pours and what the pan's liquid is made of.
    /// </summary>
    public enum SeasoningType
    {
        Oil,
        Salt,
        Water,
        SoySauce,
        Starch
    }
}
