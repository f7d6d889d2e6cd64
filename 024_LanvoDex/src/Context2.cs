/*
 * Holds an X, Y pair that Accumulate maps through an Offset's four coefficients, plus a static
 * table of 24 decreasing values filled once by the static constructor.
 */
using System.Runtime;


internal class Context2
{
    public static long[] ArcTangents;
    public long X;
    public long Y;
    public Context2()
    {
        X = 0;
        Y = 0;
    }
    public void Accumulate(Offset matrix)
    {
        if (matrix == null)
        {
            return;
        }
        // Both sums read the old X and Y, hence the temporaries; a null matrix leaves the pair as
        // it was.
        long x = FixedMath.ixy(X, matrix.adit) + FixedMath.ixy(Y, matrix.adiu);
        long y = FixedMath.ixy(X, matrix.adiv) + FixedMath.ixy(Y, matrix.adiw);
        X = x;
        Y = y;
    }
    static Context2()
    {
        ArcTangents = new long[] { 4157273, 2949120, 1740967, 919879, 466945, 234379, 117304, 58666, 29335, 14668, 7334, 3667, 1833, 917, 458, 229, 115, 57, 29, 14, 7, 4, 2, 1 };
    }
}
