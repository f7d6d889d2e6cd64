using System.Drawing;

/// <summary>
/// A plain holder for a path's vertex and handle arrays, its closed, filled and selected flags and
/// an origin point, with get and set methods and no logic of its own. The array setters store the
/// reference they are given, so the caller and this object share one array and element changes show
/// through both; both arrays are null until set. Origin is a PointF struct, so it is copied on each
/// get and set.
/// </summary>
internal class ShapeGeometry
{
    private PathPoint[] vertices;
    private PathPoint[] handles;
    private bool isClosed;
    private bool isFilled;
    private PointF origin;
    private bool isSelected;

    [System.Runtime.CompilerServices.SpecialName]
    internal PathPoint[] GetVertices()
    {
        return this.vertices;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void SetVertices(PathPoint[] value)
    {
        this.vertices = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal PathPoint[] GetHandles()
    {
        return this.handles;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void SetHandles(PathPoint[] value)
    {
        this.handles = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal bool GetIsClosed()
    {
        return this.isClosed;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void SetIsClosed(bool value)
    {
        this.isClosed = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal bool GetIsFilled()
    {
        return this.isFilled;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void SetIsFilled(bool value)
    {
        this.isFilled = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal PointF GetOrigin()
    {
        return this.origin;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void SetOrigin(PointF value)
    {
        this.origin = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal bool GetIsSelected()
    {
        return this.isSelected;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void SetIsSelected(bool value)
    {
        this.isSelected = value;
    }
}
