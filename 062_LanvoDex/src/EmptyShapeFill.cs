/// <summary>
/// A fill whose Paint does nothing, whose Clone returns a fresh instance and whose color is always
/// PredefinedColor142.
/// </summary>
internal class EmptyShapeFill : sprᷧ, IPaintSink
{
	public override void Paint(IHierarchy A_0)
	{
	}

	void IPaintSink.Paint(IHierarchy A_0)
	{
		Paint(A_0);
	}

	public override sprᷧ Clone()
	{
		return new EmptyShapeFill();
	}

	public override ArgbColor GetColor(ChartElement A_0)
	{
		return ArgbColor.PredefinedColor142;
	}
}
