/*
 * A group node that calls BeginGroup with its name and bounds, lets each child write itself, then
 * calls EndGroup; its bounds stay empty until SetBounds is called.
 */
using System.Drawing;

internal partial class ShapeGroup2 : FormatVisitorBase
{
    internal RectangleF GetBounds()
    {
        return bounds;
    }

    internal void SetBounds(RectangleF value)
    {
        bounds = value;
    }

    internal ShapeGroup2(FormatAttributes attributes) : base(attributes)
    {
        bounds = RectangleF.Empty;
    }

    internal override void WriteTo(IFormatWriter writer)
    {
        writer.BeginGroup(GetName(), GetBounds());
        foreach (FormatVisitorBase child in this) child.Write(writer);
        writer.EndGroup();
    }
}
