/// <summary>
/// Converts an arc, given as a bounding rectangle plus start and end points, into an
/// ArcBezierBuilder. The rectangle's center and half-size come first, each point's angle is then
/// taken with Atan2 around that center, and GetSweepAngle picks the sweep for the rotation
/// direction. The start angle and sweep go to the builder in degrees. The three-argument overload
/// uses Shortest.
/// </summary>
internal class ArcCalculator {
    public ArcBezierBuilder CalculateArc(System.Drawing.RectangleF rect, System.Drawing.PointF startPoint, System.Drawing.PointF endPoint) {
        return CalculateArc(rect, startPoint, endPoint, LanvoDex.General.Paper.Drawing.Rendering.Ps.PsArcRotationDirection.Shortest);
    }
    public ArcBezierBuilder CalculateArc(System.Drawing.RectangleF rect, System.Drawing.PointF startPoint, System.Drawing.PointF endPoint, LanvoDex.General.Paper.Drawing.Rendering.Ps.PsArcRotationDirection direction) {
        System.Drawing.SizeF radius = new System.Drawing.SizeF(rect.Width / 2, rect.Height / 2);
        // Example: rect (10, 20, 100, 50) gives radius (50, 25) and center (60, 45). A start point
        // (110, 45) then lies at angle 0. The angles use the raw offsets from the center and are
        // not scaled by the radii.
        System.Drawing.PointF center = new System.Drawing.PointF(rect.X + radius.Width, rect.Y + radius.Height);
        double startAngle = System.Math.Atan2(startPoint.Y - center.Y, startPoint.X - center.X);
        double endAngle = System.Math.Atan2(endPoint.Y - center.Y, endPoint.X - center.X);
        double sweepAngle = GetSweepAngle(startAngle, endAngle, direction);
        startAngle = MathUtil.ToDegrees(startAngle);
        return new ArcBezierBuilder(rect, startAngle, sweepAngle);
    }
    private double GetSweepAngle(double startAngle, double endAngle, LanvoDex.General.Paper.Drawing.Rendering.Ps.PsArcRotationDirection direction) {
        double sweep = GetAngleDifference(startAngle, endAngle, direction);
        // Equal angles mean the arc meets itself, so a full 360-degree turn is returned instead of
        // an empty sweep, whatever the direction.
        if (sweep == 0) {
            return 360;
        }
        if (direction == LanvoDex.General.Paper.Drawing.Rendering.Ps.PsArcRotationDirection.Shortest) {
            // Example: start 0 and end 3π/2 differ by 3π/2, which exceeds π and becomes -π/2, a
            // 90-degree sweep the other way round.
            sweep = NormalizeAngle(sweep);
        }
        return MathUtil.ToDegrees(sweep);
    }
    private double NormalizeAngle(double angle) {
        // One step is enough here because both angles come from Atan2 in [-π, π], so their
        // difference lies in [-2π, 2π].
        if (angle > System.Math.PI) {
            angle -= 2 * System.Math.PI;
        } else if (angle < -System.Math.PI) {
            angle += 2 * System.Math.PI;
        }
        return angle;
    }
    private double GetAngleDifference(double startAngle, double endAngle, LanvoDex.General.Paper.Drawing.Rendering.Ps.PsArcRotationDirection direction) {
        switch (direction) {
        case LanvoDex.General.Paper.Drawing.Rendering.Ps.PsArcRotationDirection.Clockwise:
            // Clockwise sweeps come out non-negative. Example: start π/2 and end 0 move end to 2π,
            // giving 3π/2 (270 degrees) rather than -π/2.
            if (endAngle < startAngle) {
                endAngle += 2 * System.Math.PI;
            }
            break;
        case LanvoDex.General.Paper.Drawing.Rendering.Ps.PsArcRotationDirection.Counterclockwise:
            // Nonzero counterclockwise sweeps come out negative. Example: start 0 and end π/2 move
            // start to 2π, giving -3π/2 (-270 degrees). Shortest keeps the raw difference here.
            if (endAngle > startAngle) {
                startAngle += 2 * System.Math.PI;
            }
            break;
        }
        return endAngle - startAngle;
    }
}
