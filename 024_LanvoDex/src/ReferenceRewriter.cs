/*
 * Walks elements and replaces solid brushes whose color the mask contains with a new brush of
 * ArgbColor.abha, in both line brushes and pens. It also installs the mask as an image editor's
 * render handler.
 */
using LanvoDex;

internal class ReferenceRewriter : ElementVisitor
{
    private readonly ColorKeyMask mask;

    public ReferenceRewriter(ColorKeyMask mask)
    {
        this.mask = mask;
    }
    internal override void __n5feceb66ffc86f38d952786c(ImageEditor editor)
    {
        editor.RenderState.Handler = this.mask;
    }
    internal override void __n5feceb66ffc86f38d952786c(LineShape shape)
    {
        if (shape.izq() != null)
        {
            shape.izr(this.ReplaceBrush(shape.izq()));
        }
        if (shape.izs() != null)
        {
            shape.izr(this.ReplacePen(shape.izs()));
        }
    }
    private Pen2 ReplacePen(Pen2 pen)
    {
        Pen2 formfield = pen.yzf();
        formfield.yzf(this.ReplaceBrush(pen.yzn()));
        return formfield;
    }

    /// <summary>
    /// Only solid brushes are checked; other brushes, and solid ones whose color is not in the
    /// mask, come back unchanged.
    /// </summary>
    private BrushElement ReplaceBrush(BrushElement brush)
    {
        if (brush.rvy() == BrushType.Solid)
        {
            ChildInfo array = (ChildInfo)brush;
            if (this.mask.Contains(array.abaz()))
            {
                return new ChildInfo(ArgbColor.abha);
            }
        }
        return brush;
    }
}
