/// <summary>
/// Shape geometry contract with a PointF position, a TransformMatrix from Bounds, a double width
/// and height, and a visibility flag. Position is overloaded: one form maps a MetafilePoint to a
/// PointF, and another accepts x and y doubles. BuildSnapshot returns a PenStyle.
/// </summary>
internal interface IShapeGeometry
{
    [System.Runtime.CompilerServices.SpecialName]
    System.Drawing.PointF Position();
    [System.Runtime.CompilerServices.SpecialName]
    TransformMatrix Bounds();
    [System.Runtime.CompilerServices.SpecialName]
    double Width();
    [System.Runtime.CompilerServices.SpecialName]
    double Height();
    [System.Runtime.CompilerServices.SpecialName]
    bool IsVisible();
    System.Drawing.PointF Position(MetafilePoint point);
    void Position(double x, double y);
    PenStyle BuildSnapshot();
}
