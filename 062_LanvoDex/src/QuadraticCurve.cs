/*
 * Stores a quadratic Bézier curve as start, control and end points and computes its length in
 * closed form.
 */
using System;
using System.Drawing;

internal struct QuadraticCurve {
    private PointF controlPoint;
    private PointF endPoint;
    private PointF startPoint;

    public PointF StartPoint {
        get {
            return this.startPoint;
        }
        set {
            this.startPoint = value;
        }
    }

    public PointF ControlPoint {
        get {
            return this.controlPoint;
        }
        set {
            this.controlPoint = value;
        }
    }

    public PointF EndPoint {
        get {
            return this.endPoint;
        }
        set {
            this.endPoint = value;
        }
    }

    /// <summary>
    /// Integrates the speed |B'(t)| over t from 0 to 1. With a = P0 - 2P1 + P2 and b = 2(P1 - P0),
    /// the squared speed is c t² + d t + e. The return value is the antiderivative of its square
    /// root taken between t = 0 and t = 1.
    /// </summary>
    public float ArcLength() {
        PointF a = new PointF(startPoint.X - 2f * controlPoint.X + endPoint.X, startPoint.Y - 2f * controlPoint.Y + endPoint.Y);
        // IsEmpty means both components are zero, so B' equals b throughout and the curve is a
        // straight line. The general formula would divide by sqrt(c), which is zero here. For
        // start (0,0), control (1,0) and end (2,0), the chord length 2 is returned.
        if (a.IsEmpty) {
            return (float)(System.Math.Sqrt((double)(GeometryHelper.Square(endPoint.X - startPoint.X) + GeometryHelper.Square(endPoint.Y - startPoint.Y))));
        }
        PointF b = new PointF((2 * controlPoint.X) - (2 * startPoint.X), (2 * controlPoint.Y) - (2 * startPoint.Y));
        float c = 4 * ((a.X * a.X) + (a.Y * a.Y));
        float d = 4 * ((a.X * b.X) + (a.Y * b.Y));
        float e = (b.X * b.X) + (b.Y * b.Y);
        double f = 2 * System.Math.Sqrt((double)(c + d + e));
        double g = System.Math.Sqrt((double)c);
        double h = 2f * c * g;
        double i = 2 * System.Math.Sqrt((double)e);
        double l = d / g;
        return (float)((h * f + g * d * (f - i) + (4f * e * c - d * d) * System.Math.Log((2 * g + l + f) / (l + i))) / (4 * h));
    }

}
