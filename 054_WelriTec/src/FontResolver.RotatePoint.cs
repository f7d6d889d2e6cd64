/*
 * Supports the paginator's text rendering with geometry helpers. It rebuilds field arrays around a
 * 0x16 marker, shifts a width by a counted step, and rotates points either by any angle about a
 * center or by quarter turns inside an extent. It also derives the text and layout angles and an
 * aligned origin from a RenderState. SetRotationAngles and ComputeAlignedPosition both branch on
 * state.erw, and MeasureText forwards to DrawText.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

internal partial class FontResolver : DocumentPaginator, IDisposable
{
    /// <summary>
    /// Builds a new array rather than editing the input, so the output can be shorter than the
    /// input when marker fields merge into their predecessor.
    /// </summary>
    private string[] SplitFields(string[] fields)
    {
        string[] strings = new string[0];
        List<string> list = new List<string>();
        int i = 0;
        for (i = 0; i < fields.Length; i++)
        {
            string str = fields[i];
            // A field made of the single character 0x16 is a marker; the carriedText field is used
            // in its place.
            if (str.Length == 1 && str[0] == 0x16)
            {
                if (list.Count > 0)
                {
                    // The carried text is joined onto the previous output entry. It starts a new
                    // entry only when the marker is the first field.
                    list[list.Count - 1] = list[list.Count - 1] + carriedText;
                }
                else
                {
                    list.Add(carriedText);
                }
            }
            else
            {
                // A 0x16 inside a longer field is not a marker, so each one becomes a space.
                list.Add(str.Replace('\x0016', ' '));
            }
        }
        strings = list.ToArray();
        list.Clear();
        list = null;
        return strings;
    }
    internal System.Drawing.SizeF OffsetWidth(System.Drawing.SizeF size, int count, float step)
    {
        return new System.Drawing.SizeF(OffsetValue(size.Width, count, step), size.Height);
    }
    /// <summary>
    /// Worked example: value 10, count 4, step 2.5 gives 10 + 10 = 20. A count of zero returns the
    /// value unchanged.
    /// </summary>
    internal float OffsetValue(float value, int count, float step)
    {
        return value + (step * count);
    }
    /// <summary>
    /// Converts degrees to radians and rotates the point's offset from the center. Worked example:
    /// point (1,0) about (0,0) by 90 gives about (0,-1).
    /// </summary>
    private System.Drawing.PointF RotatePoint(System.Drawing.PointF point, System.Drawing.PointF center, double degrees)
    {
        System.Drawing.PointF scrpt = new System.Drawing.PointF();
        double angle = (degrees * Math.PI) / 180.0;
        double x = ((point.X - center.X) * Math.Cos(angle) + (point.Y - center.Y) * Math.Sin(angle)) + center.X;
        double y = ((point.Y - center.Y) * Math.Cos(angle) - (point.X - center.X) * Math.Sin(angle)) + center.Y;
        scrpt.X = (float)x;
        scrpt.Y = (float)y;
        return scrpt;
    }
    /// <summary>
    /// Quarter turns are done by swapping and mirroring coordinates against extent, with no
    /// trigonometry.
    /// </summary>
    private System.Drawing.PointF RotatePointQuarter(System.Drawing.PointF point, float extent, int angle)
    {
        PointF p;
        switch (angle)
        {
            case 0:
                p = point;
                break;
            case 90:
                // Worked example: extent 100, point (10,20) maps to (20,90).
                p = new PointF(point.Y,
               extent - point.X);
                break;
            case 270:
                p = new PointF(extent - point.Y,
               point.X);
                break;
            // Any angle other than 90 or 270, including 180, returns the point unchanged.
            default:
                p = point;
                break;
        }
        return p;
    }
    /// <summary>
    /// A direction that matches no case leaves both ref angles as the caller passed them.
    /// </summary>
    private void SetRotationAngles(RenderState state, ref float textAngle, ref float layoutAngle)
    {
		switch (state.erw)
		{
			case WelriTec.Rendering.DrawingTextDirection.BottomToTop:
				textAngle = 270f;
				layoutAngle = 270f;
				break;
			case WelriTec.Rendering.DrawingTextDirection.HorizontalEastAsiaRotation:
				textAngle = 270f;
				layoutAngle = 0f;
				break;
			case WelriTec.Rendering.DrawingTextDirection.Horizontal:
				textAngle = 0f;
				layoutAngle = 0f;
				break;
			case WelriTec.Rendering.DrawingTextDirection.Vertical:
				textAngle = 0f;
				layoutAngle = 90f;
				break;
			case WelriTec.Rendering.DrawingTextDirection.TopToBottom:
				textAngle = 90f;
				layoutAngle = 90f;
				break;
		}
    }
    /// <summary>
    /// Top and left padding come from state.esd only when it is non-empty; otherwise both stay
    /// zero.
    /// </summary>
    private System.Drawing.PointF ComputeAlignedPosition(RenderState state, float originX, float originY)
    {
        float top = 0f;
        float left = 0f;
        if (!state.esd.IsEmpty)
        {
            top = state.esd.Top;
            left = state.esd.Left;
        }
        float x = originX;
        float y = originY;
        // An empty erx gives the unadjusted origin before any direction or alignment is examined.
        if (state.erx.IsEmpty)
        {
            return new System.Drawing.PointF(x, y);
        }
        // Only the three rotated flows are realigned; horizontal flow and
        // HorizontalEastAsiaRotation keep the origin.
        switch (state.erw)
        {
            case WelriTec.Rendering.DrawingTextDirection.Vertical:
            case WelriTec.Rendering.DrawingTextDirection.TopToBottom:
            case WelriTec.Rendering.DrawingTextDirection.BottomToTop:
                break;
            default:
                return new System.Drawing.PointF(x, y);
        }
        // Signed difference of the sides. Width 200 and height 50 gives 150, while width 50 and
        // height 200 gives -150; equal sides give 0.
        float extent = Math.Abs(state.erx.Width - state.erx.Height);
        if (!(state.erx.Width > state.erx.Height))
        {
            extent = -extent;
        }
        switch (state.erz)
        {
            // Left alignment is the only branch that adds padding: top and left for Top, left only
            // for Middle, and none for Bottom.
            case WelriTec.Documents.HorizontalAlignment.Left:
                switch (state.ery)
                {
                    case WelriTec.Documents.VerticalAlignment.Top:
                        x = originX - state.erx.X + left;
                        y = originY - state.erx.Y + top;
                        break;
                    // Worked example: originY 300, erx.Y 100, extent 150 gives y = 300 - 100 + 75
                    // = 275.
                    case WelriTec.Documents.VerticalAlignment.Middle:
                        x = originX - state.erx.X + left;
                        y = originY - state.erx.Y + extent / 2f;
                        break;
                    case WelriTec.Documents.VerticalAlignment.Bottom:
                        x = originX - state.erx.X;
                        y = originY - state.erx.Y + extent;
                        break;
                }
                break;
            // Center, Right and Justify share the same offsets and ignore padding. An alignment
            // outside these cases keeps the origin.
            case WelriTec.Documents.HorizontalAlignment.Center:
            case WelriTec.Documents.HorizontalAlignment.Right:
            case WelriTec.Documents.HorizontalAlignment.Justify:
                switch (state.ery)
                {
                    case WelriTec.Documents.VerticalAlignment.Top:
                        x = originX - state.erx.X;
                        y = originY - state.erx.Y;
                        break;
                    case WelriTec.Documents.VerticalAlignment.Middle:
                        x = originX - state.erx.X;
                        y = originY - state.erx.Y + extent / 2f;
                        break;
                    case WelriTec.Documents.VerticalAlignment.Bottom:
                        x = originX - state.erx.X;
                        y = originY - state.erx.Y + extent;
                        break;
                }
                break;
        }
        return new System.Drawing.PointF(x, y);
    }

    /// <summary>
    /// Returns DrawText's float result for the same arguments, passing false as the final argument.
    /// </summary>
    private float MeasureText(string text, RenderState state, System.Drawing.Font font, System.Drawing.Color color, System.Drawing.RectangleF bounds, System.Drawing.StringFormat format)
    {
        return DrawText(text, state, font, color, bounds, format, false);
    }
}
