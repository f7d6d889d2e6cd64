/*
 * Translates System.Drawing pens, brushes, string formats, colours and line styles into the PDF
 * canvas types, and draws pen end caps and small hatch-marker shapes on a PdfCanvas. Pen and brush
 * conversion also set the canvas transparency as a side effect, so a conversion should happen
 * right before the drawing call that uses its result. Cap drawing brackets its transforms in a
 * canvas Save/Restore pair so the rotation does not leak into later drawing. The marker helpers
 * draw in the current canvas space, so the caller positions and scales the canvas before calling
 * them.
 */
using System;
using System.Drawing.Drawing2D;
using System.Drawing;
using LanvoDex.Actions;
using LanvoDex.Graphics;

/// <summary>
/// Converts GDI+ drawing objects and calls to their PDF canvas equivalents.
/// </summary>
internal partial class PdfGdiGraphics : IDisposable
{
    #region Properties
    // Converts colors to PdfRGBColor
    internal static PdfRGBColor[] ToPdfRgbColors(System.Drawing.Color[] colors)
    {
        // Converts element by element through the explicit PdfRGBColor cast; an empty array gives
        // an empty result, and a null array throws on reading Length.
        int length = colors.Length;
        PdfRGBColor[] result = new PdfRGBColor[length];

        for (int i = 0; i < length; i++)
        {
            System.Drawing.Color color = colors[i];
            result[i] = (PdfRGBColor)color;
        }
        return result;

    }
    internal string GetFontStyleName(FontStyle fontStyle)
    {
        // The same key is passed with each style case, so the cases differ only by the string
        // argument given to DecodeString.
        int key = 15;
        // Underline is cleared first, so Bold|Underline resolves like Bold; other extra flags such
        // as Strikeout are kept and send the value to the default case.
        fontStyle &= ~FontStyle.Underline;
        switch (fontStyle)
        {
            case FontStyle.Bold:
                return PdfNamedAction.DecodeString("", key);

            case FontStyle.Italic:
                return PdfNamedAction.DecodeString("", key);

            case FontStyle.Bold | FontStyle.Italic:
                return PdfNamedAction.DecodeString("", key);

            // Regular style and any combination not listed above yield an empty name.
            default:
                return string.Empty;
        }
    }

    // Gets the brush of a pen
    private PdfBrush GetPenBrush(PdfPen source)
    {
        PdfBrush destination;
        // A brush set on the pen takes priority; otherwise a new solid brush is built from the pen
        // colour on every call.
        if (source.Brush != null)
            destination = source.Brush;
        else
            destination = new PdfSolidBrush(source.Color);
        return destination;
    }
    // Creates pen from brush
    private PdfPen CreatePenFromBrush(PdfBrush source, float linewidth)
    {
        // The width is divided by 60, so a line width of 120 gives a pen 2 units wide.
        PdfPen destination =  new PdfPen(source, linewidth / 60);   
        return destination;

    }

    // Converts stringformat from Graphic to PdfGraphics
    private PdfStringFormat ConvertStringFormat(StringFormat source)
    {
        // A null format maps to a null PdfStringFormat, and nothing is written to the canvas in
        // that case.
        if (source != null)
        {
            int key = 19;
            // The source flags, alignment and line alignment are first written into the output as
            // canvas comments, before any conversion happens.
            GetCanvas().WriteComment(PdfNamedAction.DecodeString("", key) + source.FormatFlags + PdfNamedAction.DecodeString("", key) + (int)source.FormatFlags + PdfNamedAction.DecodeString("", key));
            GetCanvas().WriteComment(PdfNamedAction.DecodeString("", key) + source.Alignment);
            GetCanvas().WriteComment(PdfNamedAction.DecodeString("", key) + source.LineAlignment);
            PdfStringFormat destination = new PdfStringFormat();

            destination.LineLimit = false;
            destination.Alignment = ConvertToTextAlignment(source.Alignment);
            destination.LineAlignment = ConvertToVerticalAlignment(source.LineAlignment);
            float tabOffset;

            source.GetTabStops(out tabOffset);

            // NoClip is always set, so the following check always passes and LineLimit stays
            // false.
            destination.NoClip = true;
            // Only the DirectionRightToLeft flag is carried over as a direction; other format
            // flags are dropped except NoWrap, handled by ConvertWordWrap.
            destination.RightToLeft = (source.FormatFlags & StringFormatFlags.DirectionRightToLeft) != 0;


            if (destination.NoClip)
            {
                destination.LineLimit = false;
            
            }
            destination.WordWrap = ConvertWordWrap(source.FormatFlags);
            return destination;
        }
        return null;
    }

    private PdfWordWrapType ConvertWordWrap(StringFormatFlags textOption)
    {
        PdfWordWrapType typeWordWrap;

        // With NoWrap set, text is not wrapped; with any other flags it wraps at word boundaries.
        if ((textOption & StringFormatFlags.NoWrap) != 0)
            typeWordWrap = PdfWordWrapType.None;
        else
            typeWordWrap = PdfWordWrapType.Word;
        return typeWordWrap;
    }

    // Converts stringAlignment from Graphic to PdfGraphics
    internal static PdfVerticalAlignment ConvertToVerticalAlignment(StringAlignment source)
    {
        // Near, Center and Far map to top, middle and bottom; any other value falls back to
        // middle.
        switch (source)
        {
            case StringAlignment.Near:
                return PdfVerticalAlignment.Top;

            case StringAlignment.Center:
                return PdfVerticalAlignment.Middle;

            case StringAlignment.Far:
                return PdfVerticalAlignment.Bottom;

            default:
                return PdfVerticalAlignment.Middle;
        }
    }

    // Converts alignment from Graphic to PdfGraphics
    internal static PdfTextAlignment ConvertToTextAlignment(StringAlignment source)
    {
        // Near maps to left and Far to right, with no adjustment for right-to-left text; unknown
        // values fall back to left.
        switch (source)
        {
            case StringAlignment.Near:
                return PdfTextAlignment.Left;

            case StringAlignment.Center:
                return PdfTextAlignment.Center;

            case StringAlignment.Far:
                return PdfTextAlignment.Right;

            default:
                return PdfTextAlignment.Left;
        }
    }

    // Converts GraphicsPen to PdfGraphics
    private PdfPen ConvertPen(Pen source)
    {
        return ConvertPenWithOptions(source, false);
    }

    // Converts GraphicsPen to PdfGraphics
    private PdfPen ConvertPenWithOptions(Pen source, bool ignoreWidth)
    {
        float strokeOpacity;
        // ToPdfPen reports the stroke opacity through its out parameter, and that value decides
        // both the transparency setting and whether the converted pen is kept.
        PdfPen destination = ToPdfPen(source, out strokeOpacity, ignoreWidth);

        // A non-zero opacity keeps the converted pen; when GetIsOpen is true the transparency
        // comes from GetScaleX, GetScaleY and GetBlendMode instead of the opacity.
        if (strokeOpacity != 0)
        {
            if (!GetIsOpen())
                GetCanvas().SetTransparency(strokeOpacity, strokeOpacity, PdfBlendMode.Normal);
            else
                GetCanvas().SetTransparency(GetScaleX(), GetScaleY(), GetBlendMode());
        }
        else
        {
            // A fully transparent pen (opacity 0) is replaced by a plain white pen, and the canvas
            // transparency is left unchanged.
            destination = new PdfPen(PdfBrushes.White);
        }
        return destination;
    }
    // Converts GraphicBrush to PdfGraphics
    private PdfBrush ConvertBrush(Brush source)
    {
        float nonStrokeOpacity;

        PdfBlendMode blendMode = PdfBlendMode.Normal;
        // Resolves to the two-argument overload, which returns the brush and its fill opacity.
        PdfBrush destination = ConvertBrush(source, out nonStrokeOpacity);

        // Unlike the pen path, transparency is set on every call, including when the opacity is 0.
        if (!GetIsOpen())
            GetCanvas().SetTransparency(nonStrokeOpacity, nonStrokeOpacity, blendMode);
        else
            GetCanvas().SetTransparency(GetScaleX(), GetScaleY(), GetBlendMode());
        return destination;

    }
    #endregion
    #region Methods

    private void ClearState()
    {
    }

    private void Dispose6()
    {
        isRenderPending = true;
    }

    // Draws the custom end cap of a line
    private void DrawCustomCap(Pen pen, PointF[] points, PointF[] capPoints, bool atStart)
    {
        // A pen without cap geometry draws nothing and leaves the canvas state untouched.
        if (capPoints == null)
            return;

        PdfGraphicsState state = GetCanvas().Save();
        PointF end = PointF.Empty;
        PointF start = PointF.Empty;

        // The cap direction comes from the last segment at that end: at the start the line runs
        // from points[0] toward points[1], at the end from the last point toward the one before
        // it.
        if (atStart)
        {
            end = points[1];
            start = points[0];
        }
        else
        {
            end = points[points.Length - 2];
            start = points[points.Length - 1];
        }

        float dx = end.X - start.X;
        float dy = end.Y - start.Y;
        float length = (float)Math.Sqrt(dx * dx + dy * dy);
        // Atan only returns angles between -90 and 90 degrees, so when dx is negative (cosine < 0)
        // half a turn is added; for a segment from (10,0) to (0,0) the angle becomes 180 degrees.
        float slope = dy / dx;
        float angle = (float)Math.Atan(slope);
        float cosine = dx / length;

        if (cosine < 0)
            angle += (float)Math.PI;

        // Moving the origin to the line end and turning the axes by the segment angle plus 90
        // degrees lets the cap points be given in a local frame.
        GetCanvas().TranslateTransform(start.X, start.Y);
        GetCanvas().RotateTransform((float)(angle * 180d / Math.PI) + 90f);

        PointF[] cap = new PointF[capPoints.Length];
        GraphicsPath path = new GraphicsPath();
        float halfWidth = pen.Width / 2;

        // X is scaled by half the pen width and Y by the full width; with a pen 4 wide the cap
        // point (1,1) becomes (2,4).
        cap[0].X = capPoints[0].X * (pen.Width - halfWidth);
        cap[0].Y = capPoints[0].Y * pen.Width;

        for (int i = 1; i < capPoints.Length; i++)
        {
            cap[i].X = capPoints[i].X * (pen.Width - halfWidth);
            cap[i].Y = capPoints[i].Y * pen.Width;
            path.AddLine(cap[i - 1], cap[i]);
        }

        // The cap outline is stroked at half the width, and the Pen object passed in keeps this
        // halved width after the call returns.
        pen.Width = halfWidth;
        DrawPath2(pen, path);
        // Restoring the saved state undoes the translation and rotation so later drawing is
        // unaffected.
        GetCanvas().Restore(state);
    }

    // Checks whether all points lie on one straight line
    private bool IsInsidePolygon(PointF[] points)
    {
        // Returns true when every point has the same X, or every point has the same Y, or every
        // segment after the first has the same slope as the first; it needs at least two points.
        int count = points.Length;
        float x = points[0].X;
        bool result = false;

        for (int i = 1; i < count; i++)
        {
            // The flag is reset before each comparison, so it ends true only if the loop finishes
            // without finding a different coordinate.
            result = false;
            if (x != points[i].X)
                break;
            result = true;
        }

        if (!result)
        {
            float y = points[0].Y;
            for (int i = 1; i < count; i++)
            {
                result = false;
                if (y != points[i].Y)
                    break;
                result = true;
            }
        }

        if (result)
            return result;

        float dx = points[1].X - points[0].X;
        float dy = points[1].Y - points[0].Y;
        // Slopes come from float division, so a vertical segment gives an infinite slope rather
        // than an exception.
        float firstSlope = dy / dx;

        for (int i = 2; i < count; i++)
        {
            dx = points[i].X - points[i - 1].X;
            dy = points[i].Y - points[i - 1].Y;
            float slope = dy / dx;
            result = false;
            // Slopes are compared within float.Epsilon, which means any measurable difference
            // counts as a change of direction.
            if (Math.Abs(firstSlope - slope) > float.Epsilon)
                break;
            result = true;
        }
        return result;
    }

    // Converts line cap from Graphic to PdfGraphics
    internal static PdfLineCap ConvertLineCap(LineCap source)
    {
        // Flat, Square and Round have direct equivalents; every other cap, including the anchor
        // and triangle caps, becomes Flat.
        switch (source)
        {
            case LineCap.Flat:
                return PdfLineCap.Flat;

            case LineCap.Square:
                return PdfLineCap.Square;

            case LineCap.Round:
                return PdfLineCap.Round;

            default:
                return PdfLineCap.Flat;
        }
    }

    // Converts line join from Graphic to PdfGraphics
    internal static PdfLineJoin ConvertLineJoin(LineJoin source)
    {
        switch (source)
        {
            case LineJoin.Miter:
                return PdfLineJoin.Miter;

            case LineJoin.Bevel:
                return PdfLineJoin.Bevel;

            case LineJoin.Round:
                return PdfLineJoin.Round;

            // The PDF side has no clipped miter here, so MiterClipped is drawn as a plain miter.
            case LineJoin.MiterClipped:
                return PdfLineJoin.Miter;

            default:
                return PdfLineJoin.Miter;
        }
    }

    // Converts dash style from Graphic to PdfGraphics
    internal static PdfDashStyle ConvertDashStyle(DashStyle source)
    {
        // Custom passes through as Custom; the dash pattern values themselves are not carried by
        // this mapping.
        switch (source)
        {
            case DashStyle.Solid:
                return PdfDashStyle.Solid;

            case DashStyle.Dash:
                return PdfDashStyle.Dash;

            case DashStyle.Dot:
                return PdfDashStyle.Dot;

            case DashStyle.DashDot:
                return PdfDashStyle.DashDot;

            case DashStyle.DashDotDot:
                return PdfDashStyle.DashDotDot;

            case DashStyle.Custom:
                return PdfDashStyle.Custom;

            default:
                return PdfDashStyle.Solid;
        }
    }

    // Creates a transform with a flipped vertical axis
    private static ContextTransform CreateFlipTransform(Matrix matrix)
    {
        // The input matrix is placed between two (1, -1) scalings, so it acts in a coordinate
        // space whose vertical axis is flipped.
        ContextTransform destination = new ContextTransform();
        ContextTransform source = new ContextTransform();
        source.SetMatrix(matrix);
        destination.Scale(1f, -1f);
        destination.Multiply(source);
        destination.Scale(1f, -1f);
        return destination;
    }

    // Creates a scaled transform with a flipped vertical axis
    private static ContextTransform CreateScaledTransform(Matrix matrix, float scale)
    {
        ContextTransform destination = new ContextTransform();
        ContextTransform source = new ContextTransform();
        source.SetMatrix(matrix);
        // Same as CreateFlipTransform, except the first scaling also applies a uniform factor;
        // with scale 2 it is (2, -2).
        destination.Scale(scale, -scale);
        destination.Multiply(source);
        destination.Scale(1f, -1f);
        return destination;
    }

    // Draw lines on a plus
    private static void DrawPlusMarker(PdfCanvas canvas, PdfPen pen, SizeF size)
    {
        // Draws one vertical and one horizontal line through the centre of the cell; for an 8 by 8
        // cell both cross at (4,4).
        float X1 = size.Width / 2;
        float Y1 = size.Height / 2;
        canvas.DrawLine(pen, X1, 0, X1, size.Height);
        canvas.DrawLine(pen, 0, Y1, size.Width, Y1);
    }

    // Draw lines on cross
    private void DrawAsteriskMarker(PdfCanvas canvas, PdfPen pen, SizeF size)
    {
        // The half-unit shift moves all the fixed coordinates below, which lie in a 0 to 9 grid,
        // so the strokes are centred on pixel positions.
        canvas.TranslateTransform(-0.5f, -0.5f);
        canvas.DrawLine(pen, new PointF(0, 0), new PointF(0.5f, 0.5f));
        canvas.DrawLine(pen, new PointF(0, 1), new PointF(1, 0));
        canvas.DrawLine(pen, new PointF(0, 5), new PointF(5, 0));
        canvas.DrawLine(pen, new PointF(0, 4), new PointF(5, 9));
        canvas.DrawLine(pen, new PointF(2.5f, 2.5f), new PointF(9, 9));
        canvas.DrawLine(pen, new PointF(4, 0), new PointF(6.5f, 2.5f));
        // The start point lies one quarter unit along the perpendicular from (6.5, 2.5), since
        // sqrt(0.125) is about 0.354 in each axis.
        canvas.DrawLine(pen, new PointF((float)(6.5 - Math.Sqrt(0.125)), (float)(2.5 + Math.Sqrt(0.125))), new PointF(9, 0));
        canvas.DrawLine(pen, new PointF(6.5f, 6.5f), new PointF(9, 4));
        canvas.DrawLine(pen, new PointF(2.5f, 6.5f), new PointF(0.5f, 8.5f));
    }

    // Draw lines on a vertical cross 
    private static void DrawDiamondMarker(PdfCanvas canvas, PdfPen pen, SizeF size)
    {
        float X1 = size.Width / 2;
        float Y1 = size.Height / 2;
        // One diagonal runs from the top-right to the bottom-left corner, and two lines join the
        // midpoints of the edges next to the other corners.
        canvas.DrawLine(pen, new PointF(size.Width, 0), new PointF(0, size.Height));
        canvas.DrawLine(pen, new PointF(0, Y1), new PointF(X1, 0));
        canvas.DrawLine(pen, new PointF(X1, size.Height), new PointF(size.Width, Y1));
        // Short two-unit strokes cross the corners at (0,0) and (width,height), so the diagonal
        // continues past the cell edge when cells repeat.
        canvas.DrawLine(pen, new PointF(-1, 1), new PointF(1, -1));
        canvas.DrawLine(pen, new PointF(size.Width - 1, size.Height + 1), new PointF(size.Width + 1, size.Height - 1));
    }
    // Draw lines on a diagonal strip 
    private static void DrawSlashMarker(PdfCanvas canvas, PdfPen pen, SizeF size)
    {
        // A single diagonal from the top-right to the bottom-left corner, with the same corner
        // strokes at (0,0) and (width,height) as the diamond marker.
        canvas.DrawLine(pen, new PointF(size.Width, 0), new PointF(0, size.Height));
        canvas.DrawLine(pen, new PointF(-1, 1), new PointF(1, -1));
        canvas.DrawLine(pen, new PointF(size.Width - 1, size.Height + 1), new PointF(size.Width + 1, size.Height - 1));
    }

    // Draw lines on a forward diagonal strip 
    private static void DrawBackslashMarker(PdfCanvas canvas, PdfPen pen, SizeF size)
    {
        // The diagonal runs from the top-left to the bottom-right corner, with short strokes
        // continuing it past both ends.
        canvas.DrawLine(pen, new PointF(0, 0), new PointF(size.Width, size.Height));
        canvas.DrawLine(pen, new PointF(-1, -1), new PointF(1, 1));
        canvas.DrawLine(pen, new PointF(size.Width - 1, size.Height - 1), new PointF(size.Width + 1, size.Height + 1));
    }

    // Draw lines on a hor line 
    private static void DrawHorizontalBars(PdfCanvas canvas, PdfPen pen, SizeF size)
    {
        // X1 is used as a Y coordinate, so the three rules lie at the top edge, the middle and the
        // bottom edge of the cell.
        float X1 = 0;
        float Y1 = size.Height / 2;
        float Y2 = size.Height;

        canvas.DrawLine(pen, new PointF(0, X1), new PointF(size.Width, X1));
        canvas.DrawLine(pen, new PointF(0, Y1), new PointF(size.Width, Y1));
        canvas.DrawLine(pen, new PointF(0, Y2), new PointF(size.Width, Y2));
    }

    // Draw lines on a ver line 
    private static void DrawVerticalBars(PdfCanvas canvas, PdfPen pen, SizeF size)
    {
        float X1 = 0;
        // All three X positions come from size.Height; for a cell 8 high the bars sit at x = 0, 4
        // and 8.
        float X2 = size.Height / 2;
        float X3 = size.Height;

        canvas.DrawLine(pen, new PointF(X1, 0), new PointF(X1, size.Height));
        canvas.DrawLine(pen, new PointF(X2, 0), new PointF(X2, size.Height));
        canvas.DrawLine(pen, new PointF(X3, 0), new PointF(X3, size.Height));
    }

    // Draw lines on a Horizontal Vertical Cross 
    private static void DrawArrowMarker(PdfCanvas canvas, PdfPen pen, SizeF size)
    {
        // A main diagonal plus two parallel diagonals offset by half the cell size, and short
        // strokes extending the main diagonal past both corners.
        canvas.DrawLine(pen, new PointF(0, 0), new PointF(size.Width, size.Height));
        canvas.DrawLine(pen, new PointF(0, size.Height / 2), new PointF(size.Width / 2, size.Height));
        canvas.DrawLine(pen, new PointF(size.Width / 2, 0), new PointF(size.Width, size.Height / 2));
        canvas.DrawLine(pen, new PointF(-1, -1), new PointF(1, 1));
        canvas.DrawLine(pen, new PointF(size.Width - 1, size.Height - 1), new PointF(size.Width + 1, size.Height + 1));
    }

    #endregion
}
