/*
 * One reply choice: ID (used as an index), text and skip flag.
 */
namespace Cooking.MobileSim
{
    public class Option
    {
        public int ID;
        public string text;
        public bool isSkip;
    }
}
