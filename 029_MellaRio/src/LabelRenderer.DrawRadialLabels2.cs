/*
 * Draws one text label per segment around a circular chart: labels are spaced evenly, starting at
 * the top and moving clockwise, each placed just outside the circle's edge. The axis supplies the
 * values, font, colour and rotation, and the owning preview supplies the node list that feeds
 * automatic label names.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct LabelRenderer
{
    internal static void DrawRadialLabels2(Canvas canvas, SegmentCollection segments, LogarithmicAxis axis, System.Drawing.Rectangle bounds)
    {
        if (RenderHelpers.HasPositiveSize(bounds))
        {
            return;
        }
        if (!axis.ShowGridlines())
        {
            return;
        }
        if (axis.Scaling() == Alignment6.None)
        {
            return;
        }

        PagePreview preview = axis.Owner2();
        ItemTextFormat format = axis.Painter();
        segments.SegmentAt(0);

        System.Collections.ArrayList items;
        // Mode 0 takes node names from the primary list; any other mode takes them from the
        // secondary list.
        if (axis.Mode2() == 0)
        {
            items = preview.PageListHost().PrimaryList;
            _ = preview.PageListHost().PrimaryBuckets;
        }
        else
        {
            items = preview.PageListHost().SecondaryList;
            _ = preview.PageListHost().SecondaryBuckets;
        }

        float distance = axis.Painter().GetPointSize();
        Int32 count = ArrayConstantReader.MaxGroupWidth(segments.Items);
        // The step is the angle between neighbouring labels; for example, 4 segments give a step
        // of PI/2.
        Double step = (System.Math.PI * 2d) / count;
        Double centerX = bounds.X + (bounds.Width / 2d);
        Double centerY = bounds.Y + (bounds.Height / 2d);
        // The angle starts one step past PI/2, so the first decrement puts label 0 at exactly 90
        // degrees (the top). Angles then fall to no lower than -270 degrees.
        Double angle = System.Math.PI / 2d + step;
        Double radius = bounds.Width / 2;
        for (Int32 i = 0; i < count; i++)
        {
            angle -= step;
            String text;
            System.Drawing.Color fillCol = format.ForeColor();
            System.Drawing.SizeF area = new System.Drawing.SizeF(axis.leftMargin, axis.topMargin);

            if (format.IsAutoText && items.Count > 0)
            {
                // Indexes past the end of the node list get an empty name and no value, instead of
                // failing.
                String name = i < items.Count ? ((ModelNode)items[i]).GetName() : "";
                bool hasValue = i < items.Count && ((ModelNode)items[i]).HasValue();
                text = CellTextRenderer.FormatValue(preview.RendererHost(), axis.values[i], name, hasValue);
                fillCol = CellTextRenderer.PickHighlightColor(axis.values[i], name, fillCol);
            }
            else
            {
                text = FormatAxisValue(axis, axis.values[i]);
                fillCol = CellTextRenderer.PickHighlightColor(axis.values[i], format.Caption(), fillCol);
            }

            System.Drawing.Font font = format.Font();
            int rotation = format.Depth();
            System.Drawing.Size size = RotatedTextHelper.MeasureRotatedTextArea(axis.Owner2().Canvas, text, rotation, font, area, PatternKind.Center, PatternKind.Center);
            // The label anchor sits at radius plus the font's point size from the centre.
            double dx = (radius + distance) * System.Math.Cos(angle);
            double dy = (radius + distance) * System.Math.Sin(angle);
            double degrees = angle / System.Math.PI * 180d;

            // These bands slide the box sideways so it stays clear of the circle. At 90 degrees it
            // shifts by half its width (w/2), which centres it above the top. At -180 degrees it
            // shifts by a full width, so it sits to the left.
            if (degrees >= -135d && degrees <= -45d)
            {
                dx = (float)(dx + (degrees + 45d) * size.Width / 90d);
            }
            else if (degrees <= -225d && degrees >= -270d)
            {
                dx = (float)(dx - (degrees + 315d) * size.Width / 90d);
            }
            else if (degrees <= 90d && degrees >= 45d)
            {
                dx = (float)(dx - (degrees - 45d) * size.Width / 90d);
            }
            else if (degrees <= -135d && degrees >= -225d)
            {
                dx -= size.Width;
            }

            // The vertical shift works the same way. At 0 degrees it adds h/2, which centres the
            // box vertically beside the right edge. At 90 degrees it adds the full height, which
            // lifts the box above the top.
            if (degrees >= -225d && degrees <= -135d)
            {
                dy = (float)(dy - (degrees + 135d) * size.Height / 90d);
            }
            else if (degrees >= -45d && degrees <= 45d)
            {
                dy = (float)(dy + (degrees + 45d) * size.Height / 90d);
            }
            else if ((degrees <= -225d && degrees >= -270d) || (degrees <= 90d && degrees >= 45d))
            {
                dy += size.Height;
            }

            dx = centerX + dx;
            // Y is subtracted because screen Y grows downward while the angle math treats up as
            // positive.
            dy = centerY - dy;
            System.Drawing.Rectangle labelRect = new System.Drawing.Rectangle((int)dx, (int)dy, size.Width, size.Height);
            DrawRotatedText(canvas, labelRect, text, rotation, font, fillCol, PatternKind.Center, PatternKind.Center);
        }
    }
}
