/*
 * Text-layout helpers for a partial FontResolver. SplitLines folds lines that are only the 0x16
 * marker into fallbackText, ScaleSize and ScaleValue add a linear step to widths, and two routines
 * rotate points. GetRotationOffset maps a DrawState direction to text and layout angles.
 * GetAlignedPosition moves a drawing origin into bounds-relative coordinates for the rotated
 * directions only. MeasureText is DrawRunText called with a final false flag.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using WelriTec.Documents;

internal partial class FontResolver : DocumentLayouter, IDisposable
{
    private string fallbackText;

    /// <summary>
    /// A line made only of 0x16 appends fallbackText to the previous part, or becomes its own part
    /// if it comes first; in any other line each 0x16 becomes a space. For example, ["ab", "\x16",
    /// "c\x16d"] gives ["ab" + fallbackText, "c d"]. A null array throws when Length is read.
    /// </summary>
    private string[] SplitLines(string[] lines)
    {
        int index, count;
        string line;
        string[] result;
        List<string> parts;
        result = new string[0];
        parts = new List<string>();
        for (index = 0, count = lines.Length; index < count; index++)
        {
            line = lines[index];
            if (line.Length == 1 && line[0] == '\x16')
            {
                if (parts.Count > 0)
                    parts[parts.Count - 1] = parts[parts.Count - 1] + fallbackText;
                else
                    parts.Add(fallbackText);
            }
            else
                parts.Add(line.Replace('\x16', ' '));
        }
        result = parts.ToArray();
        parts.Clear();
        parts = null;
        return result;
    }

    /// <summary>
    /// Only the width grows; the height is passed through unchanged.
    /// </summary>
    internal SizeF ScaleSize(SizeF size, int count, float step)
    {
        return new SizeF(ScaleValue(size.Width, count, step), size.Height);
    }

    /// <summary>
    /// This is a linear offset: value 10, count 3 and step 2 give 16, and a negative count or step
    /// shrinks the value.
    /// </summary>
    internal float ScaleValue(float value, int count, float step)
    {
        return value + step * count;
    }

    /// <summary>
    /// The angle is in degrees and the rotation is about center. For example, 90 degrees moves
    /// (1,0) about (0,0) to (0,-1).
    /// </summary>
    private PointF RotatePoint(PointF point, PointF center, double angle)
    {
        PointF ret = new PointF();
        double radians = angle * Math.PI / 180;
        double x = (Math.Cos(radians) * (point.X - center.X) + Math.Sin(radians) * (point.Y - center.Y) + center.X);
        double y = (-Math.Sin(radians) * (point.X - center.X) + Math.Cos(radians) * (point.Y - center.Y) + center.Y);
        ret.X = (float)x;
        ret.Y = (float)y;
        return ret;
    }

    /// <summary>
    /// Quarter turns inside a square of side length: at 90 degrees, (2,5) with length 10 becomes
    /// (5,8). Any angle other than 0, 90 or 270, including 180, returns the point unchanged.
    /// </summary>
    private PointF RotatePointQuarter(PointF point, float length, int angle)
    {
        PointF result;
        result = point;
        switch (angle)
        {
            case 0:
                result = point;
                break;
            case 90:
                result = new PointF(point.Y, length - point.X);
                break;
            case 270:
                result = new PointF(length - point.Y, point.X);
                break;
        }
        return result;
    }

    /// <summary>
    /// Directions not listed leave both ref arguments as the caller set them.
    /// </summary>
    private void GetRotationOffset(DrawState state, ref float textAngle, ref float layoutAngle)
    {
        switch (state.Direction)
        {
            case RenderMode2.LeftToRight:
                textAngle = 0f;
                layoutAngle = 0f;
                break;
            case RenderMode2.UpToDown:
                textAngle = 270f;
                layoutAngle = 0f;
                break;
            case RenderMode2.TopToBottomRotated90:
                textAngle = 0f;
                layoutAngle = 90f;
                break;
            case RenderMode2.LeftToRightRotated90degreens:
                textAngle = 90f;
                layoutAngle = 90f;
                break;
            case RenderMode2.DownToUp:
                textAngle = 270f;
                layoutAngle = 270f;
                break;
        }

    }

    /// <summary>
    /// The origin is returned unchanged when Bounds is empty or the direction is not one of the
    /// three rotated modes.
    /// </summary>
    private PointF GetAlignedPosition(DrawState state, float left, float top)
    {
        float x;
        float y;
        float texttop;
        float textleft;
        float skew;
        RenderMode2 direction;

        textleft = texttop = 0;
        if (!state.Margins.IsEmpty)
        {
            texttop = state.Margins.Top;
            textleft = state.Margins.Left;
        }

        x = left;
        y = top;
        if (state.Bounds.IsEmpty)
            return new PointF(x, y);

        direction = state.Direction;
        if (direction != RenderMode2.TopToBottomRotated90
            && direction != RenderMode2.LeftToRightRotated90degreens
            && direction != RenderMode2.DownToUp)
            return new PointF(x, y);

        // Both branches yield Width - Height, which is positive when the bounds are wider. For
        // example, 200x50 bounds give a skew of 150, and Middle adds 75.
        if (state.Bounds.Width > state.Bounds.Height)
            skew = Math.Abs(state.Bounds.Width - state.Bounds.Height);
        else
            skew = -Math.Abs(state.Bounds.Width - state.Bounds.Height);

        // Margins are added only for Left alignment: both margins at Top, and the left margin
        // alone at Middle. Combinations that are not matched fall through to the unchanged origin.
        switch (state.HorizontalAlign)
        {
            case HorizontalAlignment.Left:
                if (state.VerticalAlign == VerticalAlignment.Top)
                    return new PointF(left - state.Bounds.X + textleft, top - state.Bounds.Y + texttop);
                if (state.VerticalAlign == VerticalAlignment.Middle)
                    return new PointF(left - state.Bounds.X + textleft, top - state.Bounds.Y + skew / 2);
                if (state.VerticalAlign == VerticalAlignment.Bottom)
                    return new PointF(left - state.Bounds.X, top - state.Bounds.Y + skew);
                break;
            case HorizontalAlignment.Center:
            case HorizontalAlignment.Right:
            case HorizontalAlignment.Justify:
                if (state.VerticalAlign == VerticalAlignment.Top)
                    return new PointF(left - state.Bounds.X, top - state.Bounds.Y);
                if (state.VerticalAlign == VerticalAlignment.Middle)
                    return new PointF(left - state.Bounds.X, top - state.Bounds.Y + skew / 2);
                if (state.VerticalAlign == VerticalAlignment.Bottom)
                    return new PointF(left - state.Bounds.X, top - state.Bounds.Y + skew);
                break;
        }
        return new PointF(x, y);
    }

    private float MeasureText(string text, DrawState state, Font font, Color color, RectangleF bounds, StringFormat format)
    {
        return DrawRunText(text, state, font, color, bounds, format, false);
    }
}
