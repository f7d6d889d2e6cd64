/*
 * Turns an ellipse's bounding box and two points into an arc given as bounds, start angle and
 * sweep in degrees. Build takes the box center, measures each point's angle from it with Atan2,
 * and has GetSweepAngle get a signed difference from GetAngleDifference for the chosen direction.
 * Only the shortest direction is folded into (-π, π]. Equal angles give a full 360-degree sweep.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Ps;
using System;
using System.Drawing;

internal class ArcBuilder
{
    public ArcGeometry Build(RectangleF bounds, PointF startPoint, PointF endPoint)
    {
        // With no direction given, the shorter way round is used.
        return Build(bounds, startPoint, endPoint, PsArcRotationDirection.Shortest);
    }

    public ArcGeometry Build(RectangleF bounds, PointF startPoint, PointF endPoint, PsArcRotationDirection direction)
    {
        SizeF radius = new SizeF(bounds.Width / 2f, bounds.Height / 2f);
        PointF center = new PointF(bounds.X + radius.Width, bounds.Y + radius.Height);
        double startAngle = Math.Atan2(startPoint.Y - center.Y, startPoint.X - center.X);
        double endAngle = Math.Atan2(endPoint.Y - center.Y, endPoint.X - center.X);
        double sweepAngle = GetSweepAngle(startAngle, endAngle, direction);
        startAngle = MathHelper.ToDegrees(startAngle);
        return new ArcGeometry(bounds, startAngle, sweepAngle);
    }

    private double GetSweepAngle(double startAngle, double endAngle, PsArcRotationDirection direction)
    {
        double sweep = GetAngleDifference(startAngle, endAngle, direction);
        // Equal start and end angles are treated as a closed loop, not an empty arc.
        if (sweep == 0.0)
        {
            return 360.0;
        }
        if (direction == PsArcRotationDirection.Shortest)
        {
            // Atan2 results lie in [-π, π], so the raw difference is inside (-2π, 2π) and one wrap
            // is enough. For example, a start of 3.0 and an end of -3.0 give -6.0, which becomes
            // about 0.28.
            sweep = NormalizeAngle(sweep);
        }
        return MathHelper.ToDegrees(sweep);
    }

    private double NormalizeAngle(double angle)
    {
        if (angle > System.Math.PI)
        {
            angle -= System.Math.PI * 2.0;
        }
        else if (angle < -System.Math.PI)
        {
            angle += System.Math.PI * 2.0;
        }
        return angle;
    }

    private double GetAngleDifference(double startAngle, double endAngle, PsArcRotationDirection direction)
    {
        switch (direction)
        {
            case PsArcRotationDirection.Clockwise:
                // Raises the end so that end minus start is zero or positive. For example, a start
                // of 1 and an end of -1 make the end about 5.28, a difference of about 4.28.
                if (endAngle < startAngle)
                {
                    endAngle += System.Math.PI * 2.0;
                }
                break;
            case PsArcRotationDirection.Counterclockwise:
                // Raises the start instead, so the difference is zero or negative.
                if (endAngle > startAngle)
                {
                    startAngle += System.Math.PI * 2.0;
                }
                break;
        }
        return endAngle - startAngle;
    }
}
