/// <summary>
/// Turns an ellipse's bounding rectangle and two points into an ArcGeometry2 holding the bounds, a
/// start angle and a sweep. Both points become angles around the centre of the bounds using Atan2,
/// so only their direction from the centre counts, not their distance. GetRawSweep takes the plain
/// difference between the angles and lifts one of them by 2π to force the sign for a fixed
/// direction. GetSweepAngle then turns a zero sweep into a full 360 and, for Shortest, folds the
/// sweep into the range −π to π. Both the start angle and any non-zero sweep pass through
/// MathHelper.afry before they are stored.
/// </summary>
internal class ArcBuilder
{
    public ArcGeometry2 ComputeArc(System.Drawing.RectangleF bounds, System.Drawing.PointF start, System.Drawing.PointF end)
    {
        return ComputeArc(bounds, start, end, LanvoDex.General.Paper.Drawing.Rendering.Ps.PsArcRotationDirection.Shortest);
    }

    public ArcGeometry2 ComputeArc(System.Drawing.RectangleF bounds, System.Drawing.PointF start, System.Drawing.PointF end, LanvoDex.General.Paper.Drawing.Rendering.Ps.PsArcRotationDirection direction)
    {
        System.Drawing.SizeF radius = new System.Drawing.SizeF(bounds.Width / 2f, bounds.Height / 2f);
        System.Drawing.PointF center = new System.Drawing.PointF(bounds.X + radius.Width, bounds.Y + radius.Height);
        // Each Atan2 result lies in −π to π, so a raw difference of the two always lies strictly
        // between −2π and 2π.
        double startAngle = System.Math.Atan2((double)(start.Y - center.Y), (double)(start.X - center.X));
        double endAngle = System.Math.Atan2((double)(end.Y - center.Y), (double)(end.X - center.X));
        double sweepAngle = GetSweepAngle(startAngle, endAngle, direction);
        startAngle = MathHelper.afry(startAngle);
        return new ArcGeometry2(bounds, startAngle, sweepAngle);
    }

    private double GetSweepAngle(double startAngle, double endAngle, LanvoDex.General.Paper.Drawing.Rendering.Ps.PsArcRotationDirection direction)
    {
        // Equal angles yield 360 in every direction, and that value bypasses MathHelper.afry.
        double sweep = GetRawSweep(startAngle, endAngle, direction);
        if (sweep == 0d)
        {
            return 360d;
        }

        if (direction == LanvoDex.General.Paper.Drawing.Rendering.Ps.PsArcRotationDirection.Shortest)
        {
            sweep = NormalizeAngle(sweep);
        }

        return MathHelper.afry(sweep);
    }

    /// <summary>
    /// One correction is enough, because the raw Shortest sweep stays inside −2π to 2π; for
    /// example, start 3.0 and end −3.0 give −6.0, which becomes about 0.283.
    /// </summary>
    private double NormalizeAngle(double angle)
    {
        if (angle > 3.141592653589793)
        {
            angle -= 6.283185307179586;
        }
        else if (angle < -3.141592653589793)
        {
            angle += 6.283185307179586;
        }

        return angle;
    }

    private double GetRawSweep(double startAngle, double endAngle, LanvoDex.General.Paper.Drawing.Rendering.Ps.PsArcRotationDirection direction)
    {
        switch (direction)
        {
        // Lifting the end angle makes the clockwise sweep fall in 0 to 2π; for start 1.0 and end
        // 0.5 the sweep is about 5.78.
        case LanvoDex.General.Paper.Drawing.Rendering.Ps.PsArcRotationDirection.Clockwise:
            if (endAngle < startAngle)
            {
                endAngle += 6.283185307179586;
            }

            break;
        // Lifting the start angle makes the sweep zero or negative; Shortest matches no case and
        // keeps the plain difference.
        case LanvoDex.General.Paper.Drawing.Rendering.Ps.PsArcRotationDirection.Counterclockwise:
            if (endAngle > startAngle)
            {
                startAngle += 6.283185307179586;
            }

            break;
        }

        return endAngle - startAngle;
    }
}
