/*
 * Named negative integer constants from minus one to minus four.
 */
namespace WelriTec
{
    internal sealed class NegativeConstants
    {
        public const int MinusOne = -1;
        public const int MinusTwo = -2;
        public const int MinusThree = -3;
        public const int MinusFour = -4;
    }
}
