/// <summary>
/// Visitor contract with a single Visit method that takes a TextNode.
/// </summary>
internal interface IVisitor
{
    void Visit(TextNode node);
}
