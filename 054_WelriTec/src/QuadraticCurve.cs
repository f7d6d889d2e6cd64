using WelriTec.Documents;
using System.Drawing;

/// <summary>
/// Evaluates points on a quadratic curve given by three control points.
/// </summary>
internal class QuadraticCurve
{
    private readonly sprᤊ spline;
    private readonly System.Drawing.PointF quadraticCoefficient;
    private readonly System.Drawing.PointF linearCoefficient;
    private readonly System.Drawing.PointF startPoint;

    internal QuadraticCurve(sprᤊ spline)
    {
        this.spline = spline;

        // Coefficients are worked out once here and again in GetPoint, so later changes to the
        // spline's points are not reflected in the curve.
        this.quadraticCoefficient = new PointF(ComputeQuadraticCoefficient(spline, true), ComputeQuadraticCoefficient(spline, false));
        this.linearCoefficient = new PointF(ComputeLinearCoefficient(spline, true), ComputeLinearCoefficient(spline, false));

        this.startPoint = spline.ᜁ();
    }
    //转换从0-1之间的某个数为坐标系统中的点
    internal System.Drawing.PointF GetPoint(float t)
    {
        // Parameters outside [0, 1] return PointF.Empty, which is (0, 0), so callers cannot tell
        // an out-of-range t from a real point at the origin.
        if ((t > 1))
        {
            return System.Drawing.PointF.Empty;
        }
        if ((t < 0))
        {
            return System.Drawing.PointF.Empty;
        }
        // The endpoints come straight from the spline, so t=0 and t=1 hit the control points
        // exactly, without float rounding from the polynomial.
        if ((t == 0))
        {
            return this.spline.ᜁ();
        }
        if ((t == 1))
        {
            return this.spline.ᜀ();
        }
        float x = this.GetCoordinate(t, true);
        float y = this.GetCoordinate(t, false);

        return new PointF(x, y);
    }
    //参数t转换为点，x是true，y是false
    private float GetCoordinate(float t, bool isX)
    {
        float quadratic = (isX) ? this.quadraticCoefficient.X : this.quadraticCoefficient.Y;
        float linear = (isX) ? this.linearCoefficient.X : this.linearCoefficient.Y;
        float constant = (isX) ? this.startPoint.X : this.startPoint.Y;

        // Power form of the Bezier: a*t^2 + b*t + p0, with a = p0 - 2p1 + p2 and b = 2(p1 - p0).
        // Example: p0=0, p1=10, p2=0 gives a=-20, b=20, so t=0.5 yields -5 + 10 = 5.
        return quadratic * sprℱ.ᜀ(t) + t * linear + constant;
    }
    private static float ComputeQuadraticCoefficient(sprᤊ spline, bool isX)
    {
        //  Quadratic Bezier curves: 
        //  p(t) = (1-t)^2 * p0 + 2(1-t)t * p1 + t^2 * p2, 0 <= t <= 1 
        //  px(t) = (1-t)^2 * x0 + 2(1-t)t * x1 + t^2 * x2, 0 <= t <= 1  
        //  py(t) = (1-t)^2 * y0 + 2(1-t)t * y1 + t^2 * y2, 0 <= t <= 1 


        //  x'(t) = 2 * (x0 - 2 * x1 + x2) * t + (-2) * (x0 - x1) 
        //  y'(t) = 2 * (y0 - 2 * y1 + y2) * t + (-2) * (y0 - y1) 


        //  x''(t) = 2 * (x0 - 2 * x1 + x2) 
        //  y''(t) = 2 * (y0 - 2 * y1 + y2) 

        //The first derivative p'(t) of the parameterized quadratic 
        //curve p(t) is linear and is thus determined by the
        //control points p'0 and p'1. Determining the value of the 
        //derivative at parameter value t=0 yields p'(0)=2(p1-p0).
        //Similarly, at t=1, the derivative is given by p'(1)=2(p2-p1).
        //The second derivative is given by p''(t)=2(p0-2p1+p2)

        float[] coordinates = GetControlCoordinates(spline, isX);
        float p0 = coordinates[0];
        float p1 = coordinates[1];
        float p2 = coordinates[2];

        // Half the second derivative; with the t^2 term it gives the full curve. Example: 0, 10, 0
        // yields 0 - 20 + 0 = -20.
        float coefficient = (p0 - (((float)(2)) * p1)) + p2;
        return coefficient;
    }
    private static float ComputeLinearCoefficient(sprᤊ spline, bool isX)
    {
        float[] coordinates = GetControlCoordinates(spline, isX);
        float p0 = coordinates[0];
        float p1 = coordinates[1];

        //2(-P0 + P1)
        float coefficient = ((-2f * p0)
                    + (2 * p1));

        return coefficient;
    }
    private static float[] GetControlCoordinates(sprᤊ spline, bool isX)
    {
        // Order is start, control, end, matching p0, p1, p2 in the coefficient formulas.
        float[] coordinates = new float[3];

        coordinates[0] = (isX) ? spline.ᜁ().X : spline.ᜁ().Y;
        coordinates[1] = (isX) ? spline.ᜂ().X : spline.ᜂ().Y;
        coordinates[2] = (isX) ? spline.ᜀ().X : spline.ᜀ().Y;

        return coordinates;
    }
    /// <summary>
    /// Gets the spline.
    /// </summary>
    internal sprᤊ Spline
    {
        get { return this.spline; }
    }

    /// <summary>
    /// Gets the coefficient of t squared.
    /// </summary>
    internal System.Drawing.PointF QuadraticCoefficient
    {
        get { return this.quadraticCoefficient; }
    }

    /// <summary>
    /// Gets the coefficient of t.
    /// </summary>
    internal System.Drawing.PointF LinearCoefficient
    {
        get { return this.linearCoefficient; }
    }

    /// <summary>
    /// Gets the start point.
    /// </summary>
    internal System.Drawing.PointF StartPoint
    {
        get { return this.startPoint; }
    }
}
