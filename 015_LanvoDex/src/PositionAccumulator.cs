/*
 * Holds a long X, Y position and multiplies it in place by the transform's coefficients using
 * FixedMath.htp. A null transform leaves the position unchanged.
 */
using System.Runtime.CompilerServices;

internal class PositionAccumulator {
    public static long[] ArctanTable;

    static PositionAccumulator() {
        ArctanTable = new long[] {4157273L, 2949120L, 1740967L, 919879L, 466945L, 234379L, 117304L, 58666L, 29335L, 14668L, 7334L, 3667L, 1833L, 917L, 458L, 229L, 115L, 57L, 29L, 14L, 7L, 4L, 2L, 1L, };
    }
    public long X;
    public long Y;
    public PositionAccumulator() {
        this.X = 0L;
        this.Y = 0L;
    }

    public void Accumulate(Outline2 transform) {
        if (transform == null) {
            return;
        }

        // Both results are computed from the old X and Y before either is written back. If X were
        // assigned first, newY would use the already updated X.
        long newX = FixedMath.htp(this.X, transform.zxz) + FixedMath.htp(this.Y, transform.zya);
        long newY = FixedMath.htp(this.X, transform.zyb) + FixedMath.htp(this.Y, transform.zyc);
        this.X = newX;
        this.Y = newY;
    }
}
