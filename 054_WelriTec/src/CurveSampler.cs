/*
 * Evaluates a curve given by three points at a parameter t in [0,1] by expanding it once into
 * per-axis coefficients, so each coordinate is a·t² + b·t + c. The constructor reads the first,
 * middle and last coordinates through Coordinates, derives the coefficients, and PointAt then
 * calls Coordinate once for each axis.
 */
using System.Drawing;

internal class CurveSampler
{
    private readonly BezierPoints points;

    private readonly PointF quadratic;

    private readonly PointF linear;

    private readonly PointF constant;

    internal CurveSampler(BezierPoints A_0)
    {
        points = A_0;
        // a = first − 2·middle + last; for points (0,0), (1,2), (2,0) this gives a = (0, −4).
        quadratic = new PointF(QuadraticCoefficient(A_0, true), QuadraticCoefficient(A_0, false));
        // b = 2·(middle − first), giving (2, 4) for that example; c is the first point.
        linear = new PointF(LinearCoefficient(A_0, true), LinearCoefficient(A_0, false));
        constant = A_0.__nef2d127de37b942baad06145();
    }

    internal PointF PointAt(float A_0)
    {
        // Exact endpoints are returned without arithmetic, and parameters outside [0,1] give
        // PointF.Empty instead of extrapolating.
        if (0f == A_0)
        {
            return points.__nef2d127de37b942baad06145();
        }
        if (1f == A_0)
        {
            return points.__n4b227777d4dd1fc61c6f884f();
        }
        if (A_0 > 1f || A_0 < 0f)
        {
            return PointF.Empty;
        }
        float x = Coordinate(A_0, true);
        float y = Coordinate(A_0, false);
        return new PointF(x, y);
    }

    private float Coordinate(float A_0, bool A_1)
    {
        float a;
        float b;
        float c;
        if (A_1)
        {
            a = quadratic.X;
            b = linear.X;
            c = constant.X;
        }
        else
        {
            a = quadratic.Y;
            b = linear.Y;
            c = constant.Y;
        }
        // With the example, t = 0.5 gives x = 0 + 1 + 0 = 1 and y = −1 + 2 + 0 = 1.
        return a * GeometryHelper2.Square(A_0) + A_0 * b + c;
    }

    private static float QuadraticCoefficient(BezierPoints A_0, bool A_1)
    {
        float[] array = Coordinates(A_0, A_1);
        float first = array[0];
        float middle = array[1];
        float last = array[2];
        return first - 2f * middle + last;
    }

    private static float LinearCoefficient(BezierPoints A_0, bool A_1)
    {
        float[] array = Coordinates(A_0, A_1);
        float first = array[0];
        float middle = array[1];
        return -2f * first + 2f * middle;
    }

    private static float[] Coordinates(BezierPoints A_0, bool A_1)
    {
        float[] array = new float[3];
        array[0] = (A_1 ? A_0.__nef2d127de37b942baad06145().X : A_0.__nef2d127de37b942baad06145().Y);
        array[1] = (A_1 ? A_0.__ne7f6c011776e8db7cd330b54().X : A_0.__ne7f6c011776e8db7cd330b54().Y);
        array[2] = (A_1 ? A_0.__n4b227777d4dd1fc61c6f884f().X : A_0.__n4b227777d4dd1fc61c6f884f().Y);
        return array;
    }

    internal BezierPoints Source()
    {
        return points;
    }

    /// <summary>
    /// Returns the t² coefficient, not a point on the curve; Control and End likewise return the t
    /// coefficient and the constant term.
    /// </summary>
    internal PointF Start()
    {
        return quadratic;
    }

    internal PointF Control()
    {
        return linear;
    }

    internal PointF End()
    {
        return constant;
    }
}
