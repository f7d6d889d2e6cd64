/*
 * Base for layout nodes, each linked to a parent and sharing a CoordinateWriter, with helpers to
 * write an element's bottom edge and to build a default paragraph list.
 */
using System.Drawing;

internal abstract class LayoutNode
{
    protected readonly LayoutNode Parent;
    protected readonly CoordinateWriter Writer;
    internal LayoutNode(LayoutNode parent, CoordinateWriter writer)
    {
        this.Parent = parent;
        this.Writer = writer;
    }

    internal static void WriteBottomEdge(LayoutElement element, CoordinateWriter writer)
    {
        // Maps the bottom-right corner of the element's rectangle through the element's ecu()
        // result and writes only the resulting Y.
        PointF p = element.ecu().__nd4735e3a265e16eee03f5971(new PointF(element.__n7902699be42c8a8e46fbbb45().Right, element.__n7902699be42c8a8e46fbbb45().Bottom));
        writer.jax(p.Y);
    }

    internal virtual bool CanProcess(LayoutElement element)
    {
        bool shouldSkipItem = false;
        if (Parent != null)
        {
            // Asks up the parent chain, so a node with no parent answers false and the root's
            // answer decides unless a subclass overrides this.
            shouldSkipItem = Parent.CanProcess(element);
        }
        return shouldSkipItem;
    }

    internal static ElementList CreateDefaultParagraphs()
    {
        ElementCollection text = new ElementCollection(new TextFormat());

        TextFormat dictionary = new TextFormat();
        dictionary.nbc(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.FontSize, 1f);
        // The list holds a single regular run whose format sets the font size to 1.
        text.Add(new TextRun("", LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Regular, dictionary, 0));

        return text;
    }
}
