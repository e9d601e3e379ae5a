/*
 * Single-value enums passed to TheMind's constructor, which ignores both.
 */
namespace Awesome.AI.Variables
{
    public class Enums
    {
        public enum MINDS
        {
            BASIC
        }

        public enum ENV
        {
            S1
        }
    }
}
