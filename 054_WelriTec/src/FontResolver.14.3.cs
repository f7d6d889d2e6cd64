using System;
using System.Collections.Generic;
using System.Drawing;

using WelriTec.Documents;

internal partial class FontResolver : PageLayouter, IDisposable
{
    private string[] JoinWrappedLines(string[] lines)
    {
        string[] result;
        List<string> joined = new List<string>();
        for (int i = 0; i < lines.Length; i++)
        {
            string line = lines[i];
            if (line.Length == 1 && line[0] == '\u0016')
            {
                // With nothing collected yet, there is no line to attach to, so defaultText starts
                // a new entry instead.
                if (joined.Count > 0)
                    joined[joined.Count - 1] = joined[joined.Count - 1] + defaultText;
                else
                    joined.Add(defaultText);
            }
            else
            {
                // Only a marker standing alone triggers the join; a marker mixed with other text
                // is kept as whitespace so the line's length is unchanged.
                joined.Add(line.Replace('\u0016', ' '));
            }
        }
        result = joined.ToArray();
        joined.Clear();
        return result;
    }

    /// <summary>
    /// Only the width grows; the height is carried over untouched.
    /// </summary>
    internal SizeF ExtendSize(SizeF size, int padding, float borderWidth)
    {
        return new SizeF(ExtendLength(size.Width, padding, borderWidth), size.Height);
    }
    /// <summary>
    /// The offset is border width multiplied by the padding count, not padding added to width. For
    /// example, 100 with padding 2 and border 1.5 gives 103. A zero padding or border returns the
    /// location unchanged, and negative values shrink it.
    /// </summary>
    internal float ExtendLength(float location, int padding, float borderWidth)
    {
        return location + borderWidth * padding;
    }

    /// <summary>
    /// Subtracts the pivot, applies the rotation and adds the pivot back. With pivot (0,0) and
    /// angle 90, the point (1,0) maps to about (0,-1). The cosine of 90 degrees is not exactly zero
    /// in double math, so results carry tiny float errors.
    /// </summary>
    private PointF RotatePoint(PointF point, PointF pivot, double angle)
    {
        PointF Rotatedpoint = new PointF();

        // The angle arrives in degrees and is converted to radians for Math.Cos and Math.Sin.
        double Radian = angle * Math.PI / 180;
        double dcos = Math.Cos(Radian);
        double dsin = Math.Sin(Radian);
        double newx = (point.X - pivot.X) * dcos + (point.Y - pivot.Y) * dsin + pivot.X;
        double newy = (point.Y - pivot.Y) * dcos - (point.X - pivot.X) * dsin + pivot.Y;

        Rotatedpoint.X = (float)newx;
        Rotatedpoint.Y = (float)newy;
        return Rotatedpoint;
    }



    /// <summary>
    /// Swaps the axes and mirrors one of them against rows; other angle values, including 0 and
    /// 180, return the point unchanged. For example, with rows 10 and point (2,3), 90 gives (3,8)
    /// and 270 gives (7,2).
    /// </summary>
    private PointF RotatePointByQuarterTurn(PointF point, float rows, int rotateAngle)
    {
        PointF temp = point;
        if (rotateAngle == 270)
        {
            temp = new PointF(rows - point.Y, point.X);
        }
        else if (rotateAngle == 90)
        {
            temp = new PointF(point.Y, rows - point.X);
        }
        return temp;
    }

    /// <summary>
    /// Both ref values are overwritten for the five listed render modes. Any other mode leaves
    /// whatever the caller passed in, so callers should initialise them.
    /// </summary>
    private void GetTextAngles(DrawContext context, ref float xOffset, ref float yOffset)
    {
        switch (context.RenderMode)
        {
            case RenderMode.Horizontal:
                xOffset = 0;
                yOffset = 0;
                break;
            case RenderMode.BottomToTop:
                xOffset = 270;
                yOffset = 0;
                break;
            case RenderMode.HorizontalRotated:
                xOffset = 0;
                yOffset = 90;
                break;
            case RenderMode.TopToBottom:
                xOffset = 90;
                yOffset = 90;
                break;
            case RenderMode.BottomToTopRotated:
                xOffset = 270;
                yOffset = 270;
                break;

        }
    }

    /// <summary>
    /// Returns the point unchanged unless the shape bounds are non-empty and the mode is one of the
    /// three rotated ones. Otherwise it translates the point relative to the shape's top-left
    /// corner and shifts y by the width/height difference according to alignment.
    /// </summary>
    private PointF ComputeTextOrigin(DrawContext context, float x, float y)
    {
        float xOffset = 0, yOffset = 0;

        // Margin offsets are read here but added only in the Left cases under Top and Middle
        // alignment.
        if (!context.Margins.IsEmpty)
        {
            yOffset = context.Margins.Top;
            xOffset = context.Margins.Left;
        }

        // An empty shape bounds has no corner to be relative to, so the absolute point is kept.
        if (context.ShapeBounds.IsEmpty)
            return new PointF(x, y);

        switch (context.RenderMode)
        {
            case RenderMode.HorizontalRotated:
            case RenderMode.TopToBottom:
            case RenderMode.BottomToTopRotated:
                break;
            default:
                return new PointF(x, y);
        }

        // Alignment values not matched below leave x and y as given; they are still returned.
        switch (context.VerticalAlignment)
        {
            case VerticalAlignment.Top:
                switch (context.HorizontalAlignment)
                {
                    case HorizontalAlignment.Left:
                        x = x - context.ShapeBounds.X + xOffset;
                        y = y - context.ShapeBounds.Y + yOffset;
                        break;
                    case HorizontalAlignment.Right:
                        x = x - context.ShapeBounds.X;
                        y = y - context.ShapeBounds.Y;
                        break;
                    case HorizontalAlignment.Justify:
                        x = x - context.ShapeBounds.X;
                        y = y - context.ShapeBounds.Y;
                        break;
                    case HorizontalAlignment.Center:
                        x = x - context.ShapeBounds.X;
                        y = y - context.ShapeBounds.Y;
                        break;
                }
                break;
            // The half difference is added when the shape is wider than tall and subtracted
            // otherwise; a square adds nothing. For example, bounds (10,20,200,100) with x=50,
            // y=60 under Center gives (40, 90).
            case VerticalAlignment.Middle:
                switch (context.HorizontalAlignment)
                {
                    case HorizontalAlignment.Left:
                        x = x - context.ShapeBounds.X + xOffset;
                        if (context.ShapeBounds.Width > context.ShapeBounds.Height)
                            y = y - context.ShapeBounds.Y + Math.Abs(context.ShapeBounds.Width - context.ShapeBounds.Height) / 2;
                        else
                            y = y - context.ShapeBounds.Y - Math.Abs(context.ShapeBounds.Width - context.ShapeBounds.Height) / 2;
                        break;
                    case HorizontalAlignment.Right:
                        x = x - context.ShapeBounds.X;
                        if (context.ShapeBounds.Width > context.ShapeBounds.Height)
                            y = y - context.ShapeBounds.Y + Math.Abs(context.ShapeBounds.Width - context.ShapeBounds.Height) / 2;
                        else
                            y = y - context.ShapeBounds.Y - Math.Abs(context.ShapeBounds.Width - context.ShapeBounds.Height) / 2;
                        break;
                    case HorizontalAlignment.Justify:
                        x = x - context.ShapeBounds.X;
                        if (context.ShapeBounds.Width > context.ShapeBounds.Height)
                            y = y - context.ShapeBounds.Y + Math.Abs(context.ShapeBounds.Width - context.ShapeBounds.Height) / 2;
                        else
                            y = y - context.ShapeBounds.Y - Math.Abs(context.ShapeBounds.Width - context.ShapeBounds.Height) / 2;
                        break;
                    case HorizontalAlignment.Center:
                        x = x - context.ShapeBounds.X;
                        if (context.ShapeBounds.Width > context.ShapeBounds.Height)
                            y = y - context.ShapeBounds.Y + Math.Abs(context.ShapeBounds.Width - context.ShapeBounds.Height) / 2;
                        else
                            y = y - context.ShapeBounds.Y - Math.Abs(context.ShapeBounds.Width - context.ShapeBounds.Height) / 2;
                        break;
                }
                break;
            // Same pattern as Middle but with the full difference. The same bounds and point give
            // (40, 140).
            case VerticalAlignment.Bottom:
                switch (context.HorizontalAlignment)
                {
                    case HorizontalAlignment.Left:
                        x = x - context.ShapeBounds.X;
                        if (context.ShapeBounds.Width > context.ShapeBounds.Height)
                            y = y - context.ShapeBounds.Y + Math.Abs(context.ShapeBounds.Width - context.ShapeBounds.Height);
                        else
                            y = y - context.ShapeBounds.Y - Math.Abs(context.ShapeBounds.Width - context.ShapeBounds.Height);
                        break;
                    case HorizontalAlignment.Right:
                        x = x - context.ShapeBounds.X;
                        if (context.ShapeBounds.Width > context.ShapeBounds.Height)
                            y = y - context.ShapeBounds.Y + Math.Abs(context.ShapeBounds.Width - context.ShapeBounds.Height);
                        else
                            y = y - context.ShapeBounds.Y - Math.Abs(context.ShapeBounds.Width - context.ShapeBounds.Height);
                        break;
                    case HorizontalAlignment.Justify:
                        x = x - context.ShapeBounds.X;
                        if (context.ShapeBounds.Width > context.ShapeBounds.Height)
                            y = y - context.ShapeBounds.Y + Math.Abs(context.ShapeBounds.Width - context.ShapeBounds.Height);
                        else
                            y = y - context.ShapeBounds.Y - Math.Abs(context.ShapeBounds.Width - context.ShapeBounds.Height);
                        break;
                    case HorizontalAlignment.Center:
                        x = x - context.ShapeBounds.X;
                        if (context.ShapeBounds.Width > context.ShapeBounds.Height)
                            y = y - context.ShapeBounds.Y + Math.Abs(context.ShapeBounds.Width - context.ShapeBounds.Height);
                        else
                            y = y - context.ShapeBounds.Y - Math.Abs(context.ShapeBounds.Width - context.ShapeBounds.Height);
                        break;
                }
                break;


        }
        return new PointF(x, y);
    }

    /// <summary>
    /// Does no measuring of its own: the value is whatever DrawText returns for these arguments
    /// with false as its final flag.
    /// </summary>
    private float MeasureTextWidth(string text, DrawContext context, Font textFont, Color textColor, RectangleF shapeBounds, StringFormat stringFormat)
    {
        float stringAlignRect = 0;
        stringAlignRect = DrawText(text, context, textFont, textColor, shapeBounds, stringFormat, false);

        return stringAlignRect;
    }
}
