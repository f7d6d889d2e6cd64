/*
 * Base for chained match filters, where each filter defers to an optional parent and matches
 * nothing without one. Two static helpers serve all filters: one stores an item's transformed
 * bottom edge into the page context, and the other builds a default paragraph holding one section
 * break at font size 1.
 */
using System.Drawing;

using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;
using LanvoDex.General.Paper.Word.ToFlowDoucment.Format;

internal abstract class ElementFilter
{
    protected readonly ElementFilter parent;
    protected readonly PageContext context;

    internal ElementFilter(ElementFilter parent, PageContext context)
    {
        this.parent = parent;
        this.context = context;
    }

    internal static void UpdateBottom(LayoutItem item, PageContext context)
    {
        // The item's bottom-right corner is mapped through its transform and only the Y value is
        // kept, so Bottom is the item's lower edge after transformation.
        PointF point = item.GetTransform().TransformPoint(new PointF(item.Bounds().Right, item.Bounds().Bottom));
        context.Bottom = point.Y;
    }

    internal virtual bool Matches(LayoutItem item)
    {
        // The base test is false when there is no parent; subclasses override this to add their
        // own test.
        bool result = false;
        if (parent != null)
        {
            result = parent.Matches(item);
        }

        return result;
    }

    internal static ElementList2 CreateDefaultStyle()
    {
        BoundsElement paragraph = new BoundsElement(new FormatAttributes());
        FormatAttributes attributes = new FormatAttributes();
        attributes.SetAttribute(FormatAttributeEnum.FontSize, 1f);
        paragraph.Add(new SectionBreak("", SuperscriptStateEnum.Regular, attributes, 0));

        return paragraph;
    }
}
