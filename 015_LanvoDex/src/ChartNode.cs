/// <summary>
/// Accept calls visitor.ᜀ on this node, then the base Accept, then visitor.ᜁ.
/// </summary>
internal class ChartNode : ChartVisitable
{
	public override void Accept(ChartVisitor visitor)
	{
		visitor.ᜀ(this);
		base.Accept(visitor);
		visitor.ᜁ(this);
	}
}
