/// <summary>
/// An effect renderer holding a settable ScaledValue amount, zero by default.
/// </summary>
internal class ScaledAmountEffect : EffectRendererBase
{
	private ScaledValue amount = new ScaledValue(0.0);

	public ScaledAmountEffect(sprὐ A_0)
		: base(A_0)
	{
	}

	public ScaledValue Amount
	{
		get { return amount; }
		set { amount = value; }
	}
}
