/*
 * Groups four public long values that callers read and write directly.
 */
namespace Y0
{
    internal class Measurements
    {
        public long FirstValue;
        public long SecondValue;
        public long ThirdValue;
        public long FourthValue;
    }
}
