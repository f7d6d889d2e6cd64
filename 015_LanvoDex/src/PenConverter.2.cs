/*
 * Converts between ElementStyle and System.Drawing Pen in both directions, copying width, caps,
 * line join, miter limit, dash settings and alignment. ToPen builds the pen from a brush made from
 * the style's fill, while FromPen seeds the style with the pen's color. Both copy the dash pattern
 * only for Custom dash style, and the compound array only when it is non-empty and alignment is
 * not Inset.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class PenConverter
{
    /// <summary>
    /// Private constructor, so the class is used only through its static methods.
    /// </summary>
    private PenConverter()
    {
    }
    internal static Pen ToPen(ElementStyle style)
    {
        Pen pen = null;
        System.Drawing.Brush brush = BrushFactory.CreateBrush(style.GetFill());
        try
        {
            Pen pen2 = pen = new Pen(brush);
            pen2.Width = style.GetWidth();
            pen2.StartCap = style.GetStartCap();
            pen2.EndCap = style.GetEndCap();
            pen2.LineJoin = style.GetLineJoin();
            pen2.MiterLimit = style.GetMiterLimit();
            pen2.DashOffset = style.GetDashOffset();
            pen2.DashCap = style.GetDashCap();
            pen2.Alignment = style.GetAlignment();
            pen2.DashStyle = style.GetDashStyle();
            if (pen2.DashStyle == DashStyle.Custom)
            {
                pen2.DashPattern = style.GetDashPattern();
            }
            // An empty compound array or Inset alignment returns the pen without setting
            // CompoundArray.
            if (style.GetCompoundArray().Length <= 0 || pen2.Alignment == PenAlignment.Inset)
            {
                return pen;
            }
            pen2.CompoundArray = style.GetCompoundArray();
            return pen;
        }
        finally
        {
            // The brush is disposed on every exit, including exceptions, and the returned pen
            // stays with the caller.
            if (brush != null)
            {
                ((IDisposable)brush).Dispose();
            }
        }
    }

    internal static ElementStyle FromPen(Pen pen)
    {
        // Only the pen's Color is carried into the style, not its Brush.
        ElementStyle style = new ElementStyle(pen.Color);
        style.SetWidth(pen.Width);
        style.SetStartCap(pen.StartCap);
        style.SetEndCap(pen.EndCap);
        style.SetLineJoin(pen.LineJoin);
        style.SetMiterLimit(pen.MiterLimit);
        style.SetDashOffset(pen.DashOffset);
        style.SetDashCap(pen.DashCap);
        style.SetAlignment(pen.Alignment);
        style.SetDashStyle(pen.DashStyle);
        if (style.GetDashStyle() == DashStyle.Custom)
        {
            style.SetDashPattern(pen.DashPattern);
        }
        if (pen.CompoundArray.Length <= 0 || style.GetAlignment() == PenAlignment.Inset)
        {
            return style;
        }
        style.SetCompoundArray(pen.CompoundArray);
        return style;
    }
}
