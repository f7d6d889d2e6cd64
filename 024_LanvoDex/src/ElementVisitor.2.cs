/// <summary>
/// Base visitor whose two Visit overloads do nothing until a subclass overrides them.
/// </summary>
internal abstract class ElementVisitor
{
    internal virtual void Visit(LineShape shape)
    {
    }

    internal virtual void Visit(ImageEditor image)
    {
    }
}
