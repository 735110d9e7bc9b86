namespace Cooking.Account
{
    /// <summary>
    /// One food kind of a dish: Add sums the size-weighted values, FinishAdding turns them into
    /// averages over the total size.
    /// </summary>
    public class FoodResult
    {
        public float size;
        public float blood;
        public float salt;
        public float ripe;

        public void Add(float size, float bloodXsize, float saltXsize, float ripeXsize)
        {
            this.size += size;
            blood += bloodXsize;
            salt += saltXsize;
            ripe += ripeXsize;
        }

        public void FinishAdding()
        {
            blood /= size;
            salt /= size;
            ripe /= size;
        }
    }
}
