/// <summary>
/// Brackets the walk of its children between two visitor calls.
/// </summary>
internal class GroupNode : ContainerNode
{
	public override void Accept2(GeometryVisitor visitor)
	{
		visitor.__n6b86b273ff34fce19d6b804e(this);
		base.Accept(visitor);
		visitor.__nd4735e3a265e16eee03f5971(this);
	}
}
