// The 062 member name (BoundsVisitor, an alias of BoundsCalculator3) that compiled callers use on the element-tree bounds visitor.
using System.Drawing;

internal partial class BoundsCalculator3
{
    // 024 GraphicsHelper/RenderResult.2/p1362_SeriesBase, 062 DataLabelLayout/HtmlWriter.2/MarkerRenderer: the bounds of an element tree.
    public RectangleF MeasureBounds(PathElement2 element)
    {
        return Measure(element);
    }
}
