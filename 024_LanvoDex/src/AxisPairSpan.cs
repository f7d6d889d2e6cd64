/// <summary>
/// Pairs two axis sources: the span for an input is the first axis position minus the second, and
/// the key joins both axes' strings.
/// </summary>
internal class AxisPairSpan : AxisPairBase
{
	public AxisPairSpan(AxisSource first, AxisSource second)
		: base(first, second)
	{
	}

	protected internal override double ComputeSpan(AxisInput input)
	{
		return GetFirstAxis().GetPosition(input) - GetSecondAxis().GetPosition(input);
	}

	public override string BuildKey()
	{
		return GetFirstAxis() + LanvoDex.Actions.PdfNamedAction.b("", 15) + GetSecondAxis();
	}
}
