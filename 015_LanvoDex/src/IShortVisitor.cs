/// <summary>
/// Visitor receiving a single short value.
/// </summary>
internal interface IShortVisitor
{
    void Visit(short value);
}
