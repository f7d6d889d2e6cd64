/// <summary>
/// Holds one ScaledValue, starting at 0.0, that Order() returns and SetOffset replaces.
/// </summary>
internal class OffsetFill : EffectRendererBase
{
	public OffsetFill(ThemeResolver A_0) : base(A_0)
	{
	}

	public ScaledValue Order()
	{
		return this.offset;
	}

	public void SetOffset(ScaledValue A_0)
	{
		this.offset = A_0;
	}

	private ScaledValue offset = new ScaledValue(0.0);
}
