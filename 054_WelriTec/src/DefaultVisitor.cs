/// <summary>
/// Visitor that declares nothing of its own, so it behaves exactly as VisitorBase does.
/// </summary>
internal class DefaultVisitor : VisitorBase
{
}
