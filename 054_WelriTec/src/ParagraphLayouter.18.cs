/*
 * Holds layout helpers for a paragraph renderer. MergeContinuationLines folds marker-only lines
 * into the line before them. Small geometry helpers widen sizes and rotate points by any angle or
 * by right angles. GetRotationAngles and GetAlignedTextOrigin read a layout's text direction and
 * alignment to pick rotation angles and shift the drawing origin for vertical text.
 * MeasureTextLength measures by calling DrawText. The methods share no state beyond the
 * LeadingText value, so they can be called in any order.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

internal partial class ParagraphLayouter : RendererBase, IDisposable
{
    /// <summary>
    /// Builds a new array and leaves the input unchanged. Both the array and each element must be
    /// non-null, since Length is read on each. An empty input gives an empty array. For example,
    /// ["ab", "\x16", "cd"] becomes ["ab" + LeadingText, "cd"].
    /// </summary>
    private string[] MergeContinuationLines(string[] lines)
    {
        int index = default(int), count = default(int);
        string line = default(string);
        string[] result;
        List<string> merged;
        result = new string[0];
        merged = new List<string>();
        for (index = 0, count = lines.Length; index < count; index++)
        {
            line = lines[index];
            // Only a line made of the single 0x16 character counts as a marker. A longer line that
            // contains 0x16 goes to the else branch instead.
            if (line.Length == 1 && line[0] == (char)0x16)
            {
                // A marker before any line has nothing to attach to, so LeadingText becomes its
                // own entry. Later markers extend whatever entry is last, so consecutive markers
                // stack LeadingText onto the same line.
                if (merged.Count > 0)
                    merged[merged.Count - 1] = merged[merged.Count - 1] + LeadingText;
                else
                    merged.Add(LeadingText);
            }
            else
                merged.Add(line.Replace((char)0x16, ' '));
        }
        result = merged.ToArray();
        merged.Clear();
        merged = null;
        return result;
    }
    /// <summary>
    /// Only the width changes; the height is passed through as is.
    /// </summary>
    internal SizeF AdjustSizeWidth(SizeF size, int count, float step)
    {
        return new SizeF(OffsetLength(size.Width, count, step), size.Height);
    }
    /// <summary>
    /// A negative count or step shrinks the length. For example, 100 with count 3 and step 2.5
    /// gives 107.5, and with count -2 it gives 95.
    /// </summary>
    internal float OffsetLength(float length, int count, float step)
    {
        return length + step * count;
    }
    /// <summary>
    /// Angle is in degrees. The point is shifted relative to center, rotated with the cos/sin
    /// matrix, then shifted back. For example, (10,0) about (0,0) at 90 gives about (0,-10),
    /// because Cos(π/2) is not exactly zero in double.
    /// </summary>
    private PointF RotatePoint(PointF point, PointF center, double angle)
    {
        PointF rotated;
        rotated = new PointF();
        double radians = angle * Math.PI / 180;
        double x = (point.X - center.X) * Math.Cos(radians) + (point.Y - center.Y) * Math.Sin(radians) + center.X;
        double y = (point.Y - center.Y) * Math.Cos(radians) - (point.X - center.X) * Math.Sin(radians) + center.Y;
        rotated.X = (float)x;
        rotated.Y = (float)y;
        return rotated;
    }
    /// <summary>
    /// Rotates a point inside a square of side extent without trigonometry, so the result is exact.
    /// With extent 10, point (2,5) becomes (5,8) at 90 and (5,2) at 270. Any other angle returns
    /// the point unchanged.
    /// </summary>
    private PointF RotatePointByRightAngle(PointF point, float extent, int angle)
    {
        PointF rotated;
        rotated = point;
        if (angle == 90)
            rotated = new PointF(point.Y, extent - point.X);
        else if (angle == 270)
            rotated = new PointF(extent - point.Y, point.X);
        return rotated;
    }
    /// <summary>
    /// Directions not covered by the switch return without writing, so both ref arguments keep the
    /// values the caller passed in. Callers should therefore initialise them first.
    /// </summary>
    private void GetRotationAngles(sprᯯ textLayout, ref float textAngle, ref float boxAngle)
    {
        WelriTec.Rendering.DrawingTextDirection direction;
        direction = textLayout.ᜀ;
        switch (direction)
        {
            case WelriTec.Rendering.DrawingTextDirection.Horizontal:
                textAngle = 0; boxAngle = 0;
                return;
            case WelriTec.Rendering.DrawingTextDirection.HorizontalEastAsiaRotation:
                textAngle = 270; boxAngle = 0;
                return;
            case WelriTec.Rendering.DrawingTextDirection.Vertical:
                textAngle = 0; boxAngle = 90;
                return;
            case WelriTec.Rendering.DrawingTextDirection.TopToBottom:
                textAngle = 90; boxAngle = 90;
                return;
            case WelriTec.Rendering.DrawingTextDirection.BottomToTop:
                textAngle = 270; boxAngle = 270;
                return;
        }
    }
    /// <summary>
    /// Returns (x, y) unchanged in three cases: when ᜁ is empty, for horizontal directions, and for
    /// alignment values not matched below. Otherwise it subtracts ᜁ's X and Y, and for Middle or
    /// Bottom it adds a correction based on the gap between ᜁ's width and height.
    /// </summary>
    private PointF GetAlignedTextOrigin(sprᯯ textLayout, float x, float y)
    {
        float offsetTop = 0, offsetLeft = 0, originX = 0, originY = 0;
        WelriTec.Rendering.DrawingTextDirection direction = default(WelriTec.Rendering.DrawingTextDirection);
        // The ᜇ offsets stay 0 when ᜇ is empty. They are added only in the Left/Top case, and
        // offsetLeft also in Left/Middle.
        if (!textLayout.ᜇ.IsEmpty)
        {
            offsetTop = textLayout.ᜇ.Top;
            offsetLeft = textLayout.ᜇ.Left;
        }
        originX = x;
        originY = y;
        if (textLayout.ᜁ.IsEmpty)
            return new PointF(originX, originY);
        direction = textLayout.ᜀ;
        if (direction != WelriTec.Rendering.DrawingTextDirection.Vertical
            && direction != WelriTec.Rendering.DrawingTextDirection.TopToBottom
            && direction != WelriTec.Rendering.DrawingTextDirection.BottomToTop)
            return new PointF(originX, originY);
        if (textLayout.ᜃ == WelriTec.Documents.HorizontalAlignment.Left)
        {
            if (textLayout.ᜂ == WelriTec.Documents.VerticalAlignment.Top)
            {
                originX = x - textLayout.ᜁ.X + offsetLeft;
                originY = y - textLayout.ᜁ.Y + offsetTop;
            }
            else if (textLayout.ᜂ == WelriTec.Documents.VerticalAlignment.Middle)
            {
                originX = x - textLayout.ᜁ.X + offsetLeft;
                // Middle shifts by half of |Width − Height|: downward when Width is larger, upward
                // otherwise. With ᜁ = (X 5, Y 3, W 100, H 40), x 50, y 20 and no ᜇ offset, the
                // result is (45, 47). Equal sides give no shift.
                if (textLayout.ᜁ.Width > textLayout.ᜁ.Height)
                    originY = y - textLayout.ᜁ.Y + Math.Abs(textLayout.ᜁ.Width - textLayout.ᜁ.Height) / 2;
                else
                    originY = y - textLayout.ᜁ.Y - Math.Abs(textLayout.ᜁ.Width - textLayout.ᜁ.Height) / 2;
            }
            else if (textLayout.ᜂ == WelriTec.Documents.VerticalAlignment.Bottom)
            {
                // Bottom uses the full width–height difference instead of half. In the example
                // above, Y becomes 20 − 3 + 60 = 77.
                originX = x - textLayout.ᜁ.X;
                if (textLayout.ᜁ.Width > textLayout.ᜁ.Height)
                    originY = y - textLayout.ᜁ.Y + Math.Abs(textLayout.ᜁ.Width - textLayout.ᜁ.Height);
                else
                    originY = y - textLayout.ᜁ.Y - Math.Abs(textLayout.ᜁ.Width - textLayout.ᜁ.Height);
            }
        }
        else if (textLayout.ᜃ == WelriTec.Documents.HorizontalAlignment.Justify)
        {
            if (textLayout.ᜂ == WelriTec.Documents.VerticalAlignment.Top)
            {
                originX = x - textLayout.ᜁ.X;
                originY = y - textLayout.ᜁ.Y;
            }
            else if (textLayout.ᜂ == WelriTec.Documents.VerticalAlignment.Middle)
            {
                originX = x - textLayout.ᜁ.X;
                if (textLayout.ᜁ.Width > textLayout.ᜁ.Height)
                    originY = y - textLayout.ᜁ.Y + Math.Abs(textLayout.ᜁ.Width - textLayout.ᜁ.Height) / 2;
                else
                    originY = y - textLayout.ᜁ.Y - Math.Abs(textLayout.ᜁ.Width - textLayout.ᜁ.Height) / 2;
            }
            else if (textLayout.ᜂ == WelriTec.Documents.VerticalAlignment.Bottom)
            {
                originX = x - textLayout.ᜁ.X;
                if (textLayout.ᜁ.Width > textLayout.ᜁ.Height)
                    originY = y - textLayout.ᜁ.Y + Math.Abs(textLayout.ᜁ.Width - textLayout.ᜁ.Height);
                else
                    originY = y - textLayout.ᜁ.Y - Math.Abs(textLayout.ᜁ.Width - textLayout.ᜁ.Height);
            }
        }
        else if (textLayout.ᜃ == WelriTec.Documents.HorizontalAlignment.Center)
        {
            if (textLayout.ᜂ == WelriTec.Documents.VerticalAlignment.Top)
            {
                originX = x - textLayout.ᜁ.X;
                originY = y - textLayout.ᜁ.Y;
            }
            else if (textLayout.ᜂ == WelriTec.Documents.VerticalAlignment.Middle)
            {
                originX = x - textLayout.ᜁ.X;
                if (textLayout.ᜁ.Width > textLayout.ᜁ.Height)
                    originY = y - textLayout.ᜁ.Y + Math.Abs(textLayout.ᜁ.Width - textLayout.ᜁ.Height) / 2;
                else
                    originY = y - textLayout.ᜁ.Y - Math.Abs(textLayout.ᜁ.Width - textLayout.ᜁ.Height) / 2;
            }
            else if (textLayout.ᜂ == WelriTec.Documents.VerticalAlignment.Bottom)
            {
                originX = x - textLayout.ᜁ.X;
                if (textLayout.ᜁ.Width > textLayout.ᜁ.Height)
                    originY = y - textLayout.ᜁ.Y + Math.Abs(textLayout.ᜁ.Width - textLayout.ᜁ.Height);
                else
                    originY = y - textLayout.ᜁ.Y - Math.Abs(textLayout.ᜁ.Width - textLayout.ᜁ.Height);
            }
        }
        else if (textLayout.ᜃ == WelriTec.Documents.HorizontalAlignment.Right)
        {
            if (textLayout.ᜂ == WelriTec.Documents.VerticalAlignment.Top)
            {
                originX = x - textLayout.ᜁ.X;
                originY = y - textLayout.ᜁ.Y;
            }
            else if (textLayout.ᜂ == WelriTec.Documents.VerticalAlignment.Middle)
            {
                originX = x - textLayout.ᜁ.X;
                if (textLayout.ᜁ.Width > textLayout.ᜁ.Height)
                    originY = y - textLayout.ᜁ.Y + Math.Abs(textLayout.ᜁ.Width - textLayout.ᜁ.Height) / 2;
                else
                    originY = y - textLayout.ᜁ.Y - Math.Abs(textLayout.ᜁ.Width - textLayout.ᜁ.Height) / 2;
            }
            else if (textLayout.ᜂ == WelriTec.Documents.VerticalAlignment.Bottom)
            {
                originX = x - textLayout.ᜁ.X;
                if (textLayout.ᜁ.Width > textLayout.ᜁ.Height)
                    originY = y - textLayout.ᜁ.Y + Math.Abs(textLayout.ᜁ.Width - textLayout.ᜁ.Height);
                else
                    originY = y - textLayout.ᜁ.Y - Math.Abs(textLayout.ᜁ.Width - textLayout.ᜁ.Height);
            }
        }
        return new PointF(originX, originY);
    }
    /// <summary>
    /// Delegates to DrawText with false as its final argument and returns DrawText's float result
    /// directly.
    /// </summary>
    private float MeasureTextLength(string text, sprᯯ textLayout, Font font, Color color,
        RectangleF bounds, StringFormat format)
    {
        return DrawText(text, textLayout, font, color, bounds, format, false);
    }
}
