/*
 * Base of a handler chain in which Handle forwards to the handler fixed at construction, and
 * subclasses override it to act first. Static helpers set a context's baseline from an element's
 * placed corner and build a default span container.
 */
using System.Drawing;

internal abstract class ElementHandler
{
    protected readonly ElementHandler Next;

    protected readonly LayoutContext2 Context;

    internal ElementHandler(ElementHandler next, LayoutContext2 context)
    {
        Next = next;
        Context = context;
    }

    internal static void ApplyBaseline(LayoutElement element, LayoutContext2 context)
    {
        // Maps the element's bottom-right corner through its parent's Offset, and only the Y value
        // becomes the baseline.
        PointF point = element.GetParent().Offset(new PointF(element.Bounds().Right, element.Bounds().Bottom));
        context.Baseline(point.Y);
    }

    internal virtual bool Handle(LayoutElement element)
    {
        bool result = false;
        if (Next != null)
        {
            // The result comes only from the rest of the chain, so a chain ending here yields
            // false.
            result = Next.Handle(element);
        }
        return result;
    }

    internal static FormatContainer CreateDefaultSpans()
    {
        // The shape holds one empty Regular text run with font size 1.
        BoundedShape shape = new BoundedShape(new AttributeCollection());
        AttributeCollection attributes = new AttributeCollection();
        attributes.SetAttribute(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.FontSize, 1f);
        shape.Add(new FormattedTextElement("", LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Regular, attributes, 0));
        return shape;
    }
}
