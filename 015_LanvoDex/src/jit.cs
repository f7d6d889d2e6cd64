/*
 * Two grouping formats that, when a WordprlReander visits them, push a state onto it, pass the
 * same visitor to each child in order, and then pop that state. ClipGroup pushes a clip rectangle
 * and SpacingGroup pushes a table line. Every push is matched by its pop after the children, so
 * nested groups unwind in reverse order.
 */
using System.Drawing;
using LanvoDex.General.Paper.Word.ToFlowDoucment.Format;

internal class ClipGroup : FormatBase
{
    private RectangleF _clipRect;

    internal ClipGroup(AttributeSource aContainer)
        : base(aContainer) 
    {
        // The rectangle is read from the container once, here, so later changes to the container's
        // X, Y, Width or Height do not affect this group.
        _clipRect = new RectangleF((float)aContainer.GetValue(FormatAttributeEnum.X), (float)aContainer.GetValue(FormatAttributeEnum.Y), (float)aContainer.GetValue(FormatAttributeEnum.Width), (float)aContainer.GetValue(FormatAttributeEnum.Height));
    }

    internal override void Accept(WordprlReander XpsWriter)
    {
        XpsWriter.AddClip(_clipRect);
        foreach (FormatBase one in this)
        {
            one.Accept(XpsWriter);
        }
        XpsWriter.RemoveClip();
    }
}

internal class SpacingGroup : FormatBase
{
    private readonly float _width;
    private readonly bool _verical;
    internal SpacingGroup(float aWidth, bool aVerical)
    {
        _width = aWidth;
        _verical = aVerical;
    }
    internal override void Accept(WordprlReander XpsWriter)
    {
        XpsWriter.AddTableLine(_width, Location, _verical);
        foreach (FormatBase one in this)
        {
            one.Accept(XpsWriter);
        }
        XpsWriter.RemoveTableLine();
    }
}
