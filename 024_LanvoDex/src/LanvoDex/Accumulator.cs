/*
 * Holds two fixed-point values that Combine updates in place by multiplying them, as a row vector,
 * by the 2×2 matrix held in a Measurements object; a static table of coefficients is also kept
 * here.
 */
namespace LanvoDex
{
    internal class Accumulator
    {
        public long FirstValue;
        public long SecondValue;

        public Accumulator()
        {
            this.FirstValue = 0;
            this.SecondValue = 0;
        }

        public void Combine(Measurements measurements)
        {
            if (measurements == null)
            {
                return;
            }

            // The new pair is (First, Second) times the matrix with rows (First, Third) and
            // (Second, Fourth) of measurements.
            long first = FixedPoint.Multiply(this.FirstValue, measurements.FirstValue) + FixedPoint.Multiply(this.SecondValue, measurements.SecondValue);
            long second = FixedPoint.Multiply(this.FirstValue, measurements.ThirdValue) + FixedPoint.Multiply(this.SecondValue, measurements.FourthValue);

            // Both results are computed before either field is written, so the second product
            // still uses the old FirstValue.
            this.FirstValue = first;
            this.SecondValue = second;
        }

        public static long[] Coefficients;

        static Accumulator()
        {
            // The static constructor fills this table once, before the class is first used; all
            // callers share it.
            Accumulator.Coefficients = new long[]{
                4157273L,
                2949120L,
                1740967L,
                919879L,
                466945L,
                234379L,
                117304L,
                58666L,
                29335L,
                14668L,
                7334L,
                3667L,
                1833L,
                917L,
                458L,
                229L,
                115L,
                57L,
                29L,
                14L,
                7L,
                4L,
                2L,
                1L
            };
        }
    }
}
