/*
 * Represents a layout element of fixed size: measuring returns the size given to the constructor,
 * and its children are held in a horizontal ChildrenLayout exposed both through Children and
 * through the IChildProvider interface.
 */
using System.Drawing;
using Spire.Layouting;

internal class LayoutPanel : IMeasurable
{
    private SizeF size;

    private ChildrenLayout childrenLayout;

    public LayoutPanel(SizeF size)
    {
        this.childrenLayout = new ChildrenLayout(ChildrenLayoutDirection.Horizontal);
        this.size = size;
    }

    /// <summary>
    /// The layout context is not consulted, and the size cannot change after construction.
    /// </summary>
    public SizeF MeasureSize(spr᪻ layoutContext)
    {
        return this.size;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public sprẫ Children()
    {
        return this.childrenLayout;
    }

    sprẫ IChildProvider.ᜁ()
    {
        return this.Children();
    }

    public void Arrange(spr᪻ layoutContext, DrawContext drawContext)
    {
    }

    public void Measure(spr᪻ layoutContext, DrawContext drawContext)
    {
    }
}
