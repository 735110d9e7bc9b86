namespace Cyletix.Random
{
    public static class RandomHelper
    {
        /// <summary>
        /// Turns a per-second rate into a whole count for one frame of length dt. The fractional
        /// part becomes the chance of one extra, so the average over many frames is
        /// perSecond * dt: 3 per second at dt 0.05 gives 0 or 1, with 1 in 15% of frames.
        /// </summary>
        public static int AmountByDt(float perSecond, float dt)
        {
            float expected = perSecond * dt;
            if (expected <= 0)
                return 0;
            int amount = (int)expected;
            if (UnityEngine.Random.value < expected - amount)
                amount++;
            return amount;
        }
    }
}
