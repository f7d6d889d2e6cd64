/// <summary>
/// Visitor receiving IEvent items one at a time through Visit.
/// </summary>
internal interface IElementVisitor
{
    void Visit(IEvent item);
}
