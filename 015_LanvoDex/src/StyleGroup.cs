/// <summary>
/// Hands a visitor itself, then each child in order, then itself again through a second call.
/// </summary>
internal class StyleGroup : StyleNodeContainer
{
	#region Methods

	public override void __nef2d127de37b942baad06145(ElementVisitor visitor)
	{
		visitor.__n6b86b273ff34fce19d6b804e(this);
		base.AcceptChildren(visitor);
		visitor.__nd4735e3a265e16eee03f5971(this);
	}

	#endregion
}
