/*
 * Converts pen settings between a PenDefinition and a System.Drawing Pen in both directions,
 * copying width, caps, join, miter limit, dash settings, alignment and compound array. ToPen
 * builds a brush through BrushFactory and returns a new Pen that the caller owns, while FromPen
 * seeds the definition from the pen's Color.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class PenConverter
{
    /// <summary>
    /// Private, so the class is used only through its static methods.
    /// </summary>
    private PenConverter()
    {
    }

    internal static Pen ToPen(PenDefinition A_0)
    {
        Pen result;
        Brush brush = BrushFactory.CreateBrush(A_0.Brush());
        try
        {
            Pen pen = new Pen(brush);
            pen.Width = A_0.Width();
            pen.StartCap = A_0.StartCap();
            pen.EndCap = A_0.EndCap();
            pen.LineJoin = A_0.LineJoin();
            pen.MiterLimit = A_0.MiterLimit();
            pen.DashOffset = A_0.DashOffset();
            pen.DashCap = A_0.DashCapStyle();
            pen.Alignment = A_0.Alignment();
            pen.DashStyle = A_0.DashStyle();
            // The dash pattern is copied only for Custom style; other styles keep the pen's
            // built-in pattern.
            if (A_0.DashStyle() == DashStyle.Custom)
            {
                pen.DashPattern = A_0.DashPattern();
            }
            // The compound array is skipped when it is empty or the alignment is Inset.
            if (A_0.CompoundArray().Length > 0 && pen.Alignment != PenAlignment.Inset)
            {
                pen.CompoundArray = A_0.CompoundArray();
            }
            result = pen;
        }
        finally
        {
            // Runs even if a setter throws, so the temporary brush is always disposed.
            if (brush != null)
            {
                ((IDisposable)brush).Dispose();
            }
        }
        return result;
    }

    internal static PenDefinition FromPen(Pen A_0)
    {
        // Only Color is read from the pen's fill, not its Brush.
        PenDefinition penDefinition = new PenDefinition(A_0.Color);
        penDefinition.SetWidth(A_0.Width);
        penDefinition.SetStartCap(A_0.StartCap);
        penDefinition.SetEndCap(A_0.EndCap);
        penDefinition.SetLineJoin(A_0.LineJoin);
        penDefinition.SetMiterLimit(A_0.MiterLimit);
        penDefinition.SetDashOffset(A_0.DashOffset);
        penDefinition.SetDashCap(A_0.DashCap);
        penDefinition.SetAlignment(A_0.Alignment);
        penDefinition.SetDashStyle(A_0.DashStyle);
        if (penDefinition.DashStyle() == DashStyle.Custom)
        {
            penDefinition.SetDashPattern(A_0.DashPattern);
        }
        if (A_0.CompoundArray.Length > 0 && penDefinition.Alignment() != PenAlignment.Inset)
        {
            penDefinition.SetCompoundArray(A_0.CompoundArray);
        }
        return penDefinition;
    }
}
