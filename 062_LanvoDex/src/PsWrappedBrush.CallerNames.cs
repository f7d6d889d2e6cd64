// The 015 member names (015 PsWrappedBrush.cs/PathGradientBrush2.cs, the same brushes, are not built) that compiled callers use on the 062 brush classes, each onto the 062 member of the same field.
using System.Drawing;

internal abstract partial class PsWrappedBrush
{
    // 015 PageScaler/XpsBoundsVisitor: the brush transform (PsTextureBrush inherits it).
    public TransformMatrix Transform()
    {
        return GetTransform();
    }
}

internal partial class PathGradientBrush2
{
    // 015 PageScaler/XpsBoundsVisitor (062 ExtentCalculator reads Center and walks Path at the same place): the gradient centre and its boundary path.
    public PointF Focus()
    {
        return Center;
    }

    public void Focus(PointF value)
    {
        Center = value;
    }

    public PathGeometry2 Target()
    {
        return Path;
    }
}
