/// <summary>
/// Reports itself to the visitor before and after its children are visited.
/// </summary>
internal class VisitableElement : StyleNodeContainer
{
	public override void Accept(ElementVisitor visitor)
	{
		visitor.VisitStart(this);
		base.AcceptChildren(visitor);
		visitor.VisitEnd(this);
	}
}
