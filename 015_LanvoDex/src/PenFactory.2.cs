/*
 * Builds a System.Drawing Pen from a set of line properties: fill brush, width, caps, join, dash
 * settings and compound lines. The caller owns the returned pen.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class PenFactory
{
    private PenFactory()
    {
    }

    internal static Pen CreatePen(ClipRegion2 aLineProperties)
    {
        // The brush is disposed when the method returns, after the pen has been made from it.
        using (Brush brush = BrushFactory.CreateBrush(aLineProperties.GetFill()))
        {
            Pen pen = new Pen(brush);
            pen.Width = aLineProperties.GetWidth();
            pen.StartCap = aLineProperties.GetStartCap();
            pen.EndCap = aLineProperties.GetEndCap();
            pen.LineJoin = aLineProperties.GetLineJoin();
            pen.MiterLimit = aLineProperties.GetMiterLimit();
            pen.DashOffset = aLineProperties.GetDashOffset();
            pen.DashCap = aLineProperties.GetDashCap();
            pen.Alignment = aLineProperties.GetAlignment();
            pen.DashStyle = aLineProperties.GetDashStyle();

            // The dash pattern is set only for custom dash styles.
            if (aLineProperties.GetDashStyle() == DashStyle.Custom)
            {
                pen.DashPattern = aLineProperties.GetDashPattern();
            }

            // The compound array is set only when it has entries and the pen's alignment is not
            // Inset.
            if (aLineProperties.GetCompoundArray().Length > 0 && pen.Alignment != PenAlignment.Inset)
            {
                pen.CompoundArray = aLineProperties.GetCompoundArray();
            }

            return pen;
        }
    }
}
