/// <summary>
/// Visitor that adds no members, so it keeps every ShapeVisitorBase behaviour unchanged.
/// </summary>
internal class NullVisitor : ShapeVisitorBase
{
}
