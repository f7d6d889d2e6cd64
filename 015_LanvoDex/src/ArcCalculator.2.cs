/*
 * Turns an ellipse's bounding rectangle plus a start point and an end point into an ArcSegment
 * made of that rectangle, a start angle and a sweep. Each point's angle is measured with Atan2
 * about the rectangle's midpoint. GetSweepAngle then derives the sweep from both angles for the
 * chosen direction, and ComputeArc always asks for Shortest.
 */
using System;
using System.Drawing;

internal class ArcCalculator
{
    #region Services

    public ArcSegment ComputeArc(
        RectangleF boundingRect, 
        PointF start, 
        PointF end)
    {
        return ComputeArcWithDirection(
            boundingRect, start, end,
            LanvoDex.General.Paper.Drawing.Rendering.Ps.PsArcRotationDirection.Shortest);
    }

    public ArcSegment ComputeArcWithDirection(
        RectangleF boundingRect,
        PointF start,
        PointF end,
        LanvoDex.General.Paper.Drawing.Rendering.Ps.PsArcRotationDirection rotationDirection)
    {
        // Example: a rectangle at (0,0) that is 100 wide and 60 high gives radii 50 and 30 and
        // center (50,30).
        SizeF radiusSize = new SizeF(boundingRect.Width / 2, boundingRect.Height / 2);
        PointF circleCenter = new PointF(
            boundingRect.X + radiusSize.Width, 
            boundingRect.Y + radiusSize.Height);
        
        // Atan2 returns values from -PI to PI; with center (50,30), start (100,30) gives 0 and end
        // (50,60) gives PI/2.
        double startAngleRadians = Math.Atan2(
                    start.Y - circleCenter.Y, start.X - circleCenter.X);
        double endAngleRadians = Math.Atan2(
                    end.Y - circleCenter.Y, end.X - circleCenter.X);

        double sweepAngle = GetSweepAngle(
            startAngleRadians, endAngleRadians, rotationDirection);
        
        startAngleRadians = AngleMath.ᜃ(startAngleRadians);
        return new ArcSegment(
            boundingRect,
            startAngleRadians,
            sweepAngle);
    }

    #endregion

    #region Helpers

    /// <summary>
    /// For Shortest the raw difference is folded into -PI..PI, so the arc runs the shorter way
    /// round.
    /// </summary>
    private double GetSweepAngle(
        double   angle1,
        double   angle2,
        LanvoDex.General.Paper.Drawing.Rendering.Ps.PsArcRotationDirection  rotationDirection)
    {
        double sweepAngle = GetUnnormalizedSweepAngle(angle1, angle2, rotationDirection);
        
        if (sweepAngle == 0)
        {
            return 360;
        }

        if (LanvoDex.General.Paper.Drawing.Rendering.Ps.PsArcRotationDirection.Shortest == rotationDirection)
        {
            sweepAngle = NormalizeSweepAngle(sweepAngle);
        }

        return AngleMath.ᜃ(sweepAngle);          
    }

    // Brings the angle into the range between -PI and PI.
    private double NormalizeSweepAngle(double sweepAngle)
    {
        // One step is enough because both angles come from Atan2 in -PI..PI, so their difference
        // lies within -2PI..2PI; for example, 3PI/2 becomes -PI/2.
        if (sweepAngle > Math.PI)
            sweepAngle -= 2 * Math.PI;
        else if (sweepAngle < -Math.PI)
            sweepAngle += 2 * Math.PI;

        return sweepAngle;
    }

    /// <summary>
    /// Clockwise yields a sweep in 0..2PI and Counterclockwise one in -2PI..0; Shortest and any
    /// other value return the plain difference.
    /// </summary>
    private double GetUnnormalizedSweepAngle(
        double angle1, 
        double angle2, 
        LanvoDex.General.Paper.Drawing.Rendering.Ps.PsArcRotationDirection rotationDirection)
    {
        switch (rotationDirection)
        {
            case LanvoDex.General.Paper.Drawing.Rendering.Ps.PsArcRotationDirection.Clockwise:
                {
                    // Example: start PI/2 and end 0 give 0 + 2PI - PI/2 = 3PI/2.
                    if (angle2 < angle1)
                        angle2 += 2 * Math.PI;                        
                    return angle2 - angle1;
                }

            case LanvoDex.General.Paper.Drawing.Rendering.Ps.PsArcRotationDirection.Counterclockwise:
                {
                    // Example: start 0 and end PI/2 give PI/2 - 2PI = -3PI/2.
                    if (angle2 > angle1)
                        angle1 += 2 * Math.PI;
                    return angle2 - angle1;
                }

            case LanvoDex.General.Paper.Drawing.Rendering.Ps.PsArcRotationDirection.Shortest:
            default:
                {
                    break;
                }
        }
        return angle2 - angle1;
    }  
    #endregion
}   
