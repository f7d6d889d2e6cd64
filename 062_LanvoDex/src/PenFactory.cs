/*
 * Builds a GDI+ pen from a settings object by copying its width, caps, join, dashing and
 * alignment. The brush made for the pen is disposed when the method returns, and the caller owns
 * the returned pen.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class PenFactory
{
    private PenFactory()
    {
    }

    internal static Pen CreatePen(PenSettings spec)
    {
        using (Brush brush = BrushFactory.CreateBrush(spec.Brush))
        {
            Pen pen = new Pen(brush);
            pen.Width = spec.Width;
            pen.StartCap = spec.StartCap;
            pen.EndCap = spec.EndCap;
            pen.LineJoin = spec.Join;
            pen.MiterLimit = spec.MiterLimit;
            pen.DashOffset = spec.DashOffset;
            pen.DashCap = spec.DashEnd;
            pen.Alignment = spec.Alignment;
            pen.DashStyle = spec.Dashing;
            if (spec.Dashing == DashStyle.Custom)
            {
                pen.DashPattern = spec.DashPattern;
            }

            // A compound array is applied only when it has entries and the pen is not
            // inset-aligned.
            if (spec.CompoundArray.Length > 0 && pen.Alignment != PenAlignment.Inset)
            {
                pen.CompoundArray = spec.CompoundArray;
            }

            return pen;
        }
    }
}
