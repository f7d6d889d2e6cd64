/// <summary>
/// Shape visitor whose per-shape visit does nothing when called.
/// </summary>
internal class NullAttributeHandler : ShapeVisitor
{
    protected override void VisitShape(ShapeContext context, int index)
    {
    }
}
