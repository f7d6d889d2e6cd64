/// <summary>
/// Visits a group node by calling one visitor method on it, then miv, then a second visitor method,
/// so those two calls bracket whatever miv does.
/// </summary>
internal class GroupElementNode : RenderNodeBase
{
	public override void Accept(RenderVisitor visitor)
	{
		visitor.__n6b86b273ff34fce19d6b804e(this);
		miv(visitor);
		visitor.__nd4735e3a265e16eee03f5971(this);
	}

	public GroupElementNode()
	{
	}
}
