/*
 * Lays out a shape by handing kqs() and kqq to a ShapeRenderer, which builds the part at the given
 * size.
 */
using System.Drawing;

internal class ShapeFactory : ShapeBase
{

    public ShapeFactory(ElementBase element, StyleBase style)
        : base(element, style)
    {
    }

    protected override LabelPart CreateLayout(SizeF size, LayoutContext context)
    {
        ShapeBuilder builder = new ShapeRenderer(this.kqs(), this.kqq);
        return builder.koy(size, context.ajyj());
    }
}
