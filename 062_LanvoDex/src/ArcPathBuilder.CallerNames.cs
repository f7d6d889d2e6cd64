// The setters 062 PathFactory (CreateArcSegment) calls on the arc element under its own names: the bounding box's top-left corner and size, which the 015 arc element keeps as Center/Radius (its EdgePoint is the ellipse centre).
using System.Drawing;

internal partial class ArcPathBuilder
{
    public void Origin(PointF value)
    {
        Center(value);
    }

    public void Size(SizeF value)
    {
        Radius(value);
    }
}
