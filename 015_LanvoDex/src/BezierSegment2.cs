/// <summary>
/// Quadratic Bézier segment running from start through control to end; ArcLength gives the curve's
/// length in closed form rather than by summing sampled points.
/// </summary>
internal struct BezierSegment2
{
    private System.Drawing.PointF control;
    private System.Drawing.PointF end;
    private System.Drawing.PointF start;
    public System.Drawing.PointF GetStart()
    {
        return start;
    }

    public void SetStart(System.Drawing.PointF value)
    {
        {
            start = value;
            return;
        }
    }

    public System.Drawing.PointF GetControl()
    {
        return control;
    }

    public void SetControl(System.Drawing.PointF value)
    {
        {
            control = value;
            return;
        }
    }

    public System.Drawing.PointF GetEnd()
    {
        return end;
    }

    public void SetEnd(System.Drawing.PointF value)
    {
        {
            end = value;
            return;
        }
    }

    public float ArcLength()
    {
        // Equals P0 − 2·P1 + P2, half the constant second derivative; it is zero only when control
        // is the exact midpoint of start and end, and then the curve is a straight line.
        System.Drawing.PointF accel = new System.Drawing.PointF(start.X - 2f * control.X + end.X, start.Y - 2f * control.Y + end.Y);
        if (accel.IsEmpty)
        {
            {
                // The straight case returns the chord length. For start (0,0), control (1,0) and
                // end (2,0), accel is (0,0) and the result is 2.
                return (float) System.Math.Sqrt((double) (RectangleGeometry2.Square(end.X - start.X) + RectangleGeometry2.Square(end.Y - start.Y)));
            }
        }

        // Derivative at t = 0; the speed at any t is |velocity + 2·accel·t|.
        System.Drawing.PointF velocity = new System.Drawing.PointF(2f * control.X - 2f * start.X, 2f * control.Y - 2f * start.Y);
        // termA, termB and termC are the coefficients of the squared speed A·t² + B·t + C. The
        // return value is the closed-form integral of its square root over t from 0 to 1, where
        // sumRoot and rootC2 are twice the speed at t = 1 and t = 0.
        float termA = 4f * (accel.X * accel.X + accel.Y * accel.Y);
        float termB = 4f * (accel.X * velocity.X + accel.Y * velocity.Y);
        float termC = velocity.X * velocity.X + velocity.Y * velocity.Y;
        double sumRoot = 2d * System.Math.Sqrt((double) (termA + termB + termC));
        double rootA = System.Math.Sqrt((double) termA);
        double rootA32 = 2f * termA * rootA;
        double rootC2 = 2d * System.Math.Sqrt((double) termC);
        double ratioBA = termB / rootA;
        return (float) ((rootA32 * sumRoot + rootA * termB * (sumRoot - rootC2) + (4f * termC * termA - termB * termB) * System.Math.Log((2d * rootA + ratioBA + sumRoot) / (ratioBA + rootC2))) / (4d * rootA32));
    }
}
