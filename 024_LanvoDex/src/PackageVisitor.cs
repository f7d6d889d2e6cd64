/// <summary>
/// Visitor base whose two Visit overloads do nothing until a subclass overrides them.
/// </summary>
internal abstract class PackageVisitor
{
    #region Visit methods
    internal virtual void Visit(AxisShapeGroup group) { return; }
    internal virtual void Visit(ImageProcessor processor) { return; }
    #endregion
}
