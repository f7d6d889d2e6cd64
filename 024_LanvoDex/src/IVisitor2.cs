/// <summary>
/// Takes an IVisitor through its Visit method.
/// </summary>
internal interface IVisitor2
{
    void Visit(IVisitor A_0);
}
