/*
 * Treats an int as a set of bit flags; each helper returns the combined value and leaves its
 * arguments alone.
 */
namespace Cyletix
{
    public class BitwiseHelper
    {
        public static bool Has(int main, int target)
        {
            // True only if every bit of target is already set in main: Has(5, 4) is true, while
            // Has(5, 6) gives 7, which is not 5, so it is false.
            return (main | target) == main;
        }

        public static int Add(int main, int target)
        {
            return main | target;
        }

        public static int Remove(int main, int target)
        {
            return main & (~target);
        }

        public static int Toggle(int main, int target)
        {
            return main ^ target;
        }
    }
}
