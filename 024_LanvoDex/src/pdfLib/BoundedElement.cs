/*
 * Wraps child element groups in a rectangle that starts as RectangleF.Empty. Accept reports the
 * style sheet and Bounds to the visitor, visits each child in enumeration order, then calls
 * EndVisit so the visitor can close the group.
 */
namespace pdfLib {
using System.Drawing;

internal partial class BoundedElement : ElementGroup
{
    internal RectangleF Bounds
    {
        get
        {
            return this.bounds;
        }
        set
        {
            this.bounds = value;
        }
    }

    internal BoundedElement(ColumnLayout A_0) : base(A_0)
    {
        this.bounds = RectangleF.Empty;
    }

    internal override void Accept(IDocumentVisitor A_0)
    {
        A_0.Visit(this.GetStyleSheet(), this.Bounds);
        foreach (ElementGroup child in this)
        {
            child.Accept(A_0);
        }
        A_0.EndVisit();
    }
}
}
