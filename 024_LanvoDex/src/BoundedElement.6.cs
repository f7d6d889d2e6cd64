/*
 * Holds a RectangleF in pmi, which starts as RectangleF.Empty and is read and replaced through
 * GetBounds and SetBounds, and walks a visitor through the element: first a call with hoi() and
 * the bounds, then each child in enumeration order, then a closing call.
 */
using System.Drawing;

internal partial class BoundedElement : Element
{
    [System.Runtime.CompilerServices.SpecialName]
    internal RectangleF GetBounds()
    {
        return pmi;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void SetBounds(RectangleF bounds)
    {
        pmi = bounds;
    }

    internal BoundedElement(OwnerContext context)
        : base(context)
    {
        pmi = RectangleF.Empty;
    }

    internal override void Accept(Visitor visitor)
    {
        visitor.__n5feceb66ffc86f38d952786c(hoi(), GetBounds());
        foreach (Element child in this)
        {
            child.__n5feceb66ffc86f38d952786c(visitor);
        }
        // This runs only after every child has been visited, so the children's calls fall between
        // this element's opening and closing calls.
        visitor.__ne7f6c011776e8db7cd330b54();
    }
}
