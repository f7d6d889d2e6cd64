/*
 * Drawing helpers. One builds a line segment with the renderer's pen and brush and adds it to the
 * renderer's context. The other picks a border's drawing width from its style.
 */
using System;
using System.Drawing;
using WelriTec.Documents;

internal class ShapeUtils
{


    /// <summary>
    /// Builds a path from the renderer's stroke pen and fill brush plus a ClipRegion spanning start
    /// to end, then adds that path to the renderer's context.
    /// </summary>
    internal static void AddShape(ShapeRenderer renderer, PointF start, PointF end)
    {

        GraphicsPath2 headSegment = new GraphicsPath2(renderer.GetStrokePen());// Create a head segment.
        headSegment.Add(renderer.GetFillBrush());
        ClipRegion LinePath = new ClipRegion(); // Create a line.
        headSegment.Add(LinePath);
        LinePath.SetPoints(start, end);
        renderer.GetContext().Add(headSegment);
    }


    /// <summary>
    /// Single and patterned styles return the line width, multi-line and 3D styles return the total
    /// width, and Thick, Hairline, Outset and Inset return a fixed 1. For example, a Double border
    /// returns GetTotalWidth() converted to float.
    /// </summary>
    internal static float GetBorderWidth(BorderLine border)
    {

        switch (border.GetStyle())
        {
            case BorderStyle.Single:
            case BorderStyle.Dot:
            case BorderStyle.DashLargeGap:
            case BorderStyle.DotDash:
            case BorderStyle.DotDotDash:
            case BorderStyle.Wave:
            case BorderStyle.DoubleWave:
            case BorderStyle.DashSmallGap:
            case BorderStyle.DashDotStroker:
                return border.GetLineWidth();
            case BorderStyle.Thick:
            case BorderStyle.Hairline:
                return 1f;
            case BorderStyle.Double:
            case BorderStyle.Triple:
            case BorderStyle.ThinThickSmallGap:
            case BorderStyle.ThinThinSmallGap:
            case BorderStyle.ThinThickThinSmallGap:
            case BorderStyle.ThinThickMediumGap:
            case BorderStyle.ThickThinMediumGap:
            case BorderStyle.ThickThickThinMediumGap:
            case BorderStyle.ThinThickLargeGap:
            case BorderStyle.ThickThinLargeGap:
            case BorderStyle.ThinThickThinLargeGap:
            case BorderStyle.Emboss3D:
            case BorderStyle.Engrave3D:
                return (float) border.GetTotalWidth();

            case BorderStyle.Outset:
            case BorderStyle.Inset:
                return 1f ;
        }

        // Any style not listed in the switch falls back to the line width.
        return border.GetLineWidth();
    }
}
