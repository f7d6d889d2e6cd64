/*
 * Holds a rectangle for an element, starting empty until set through Bounds(value), and when drawn
 * brackets a visit of each child between BeginElement, given the element name and rectangle, and
 * EndElement.
 */
using System.Drawing;

internal partial class BoundsElement : ElementBase
{
    [System.Runtime.CompilerServices.SpecialName]
    internal RectangleF Bounds() { return bounds; }
    [System.Runtime.CompilerServices.SpecialName]
    internal void Bounds(RectangleF value) { bounds = value; }

    internal BoundsElement(ElementContext context) : base(context)
    {
        bounds = RectangleF.Empty;
    }

    internal override void Draw(IFormatVisitor visitor)
    {
        visitor.BeginElement(ElementName(), Bounds());

        foreach (ElementBase child in this)
        {
            child.Accept(visitor);
        }

        visitor.EndElement();
    }
}
