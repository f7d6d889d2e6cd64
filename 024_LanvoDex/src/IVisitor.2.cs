/// <summary>
/// Visitor receiving a TransformMatrix through its single Visit method.
/// </summary>
internal interface IVisitor
{
    void Visit(TransformMatrix matrix);
}
