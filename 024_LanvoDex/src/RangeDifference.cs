/// <summary>
/// Subtracts lrn()'s lrh value from lrm()'s, both evaluated against the same source; ToString joins
/// them with a separator from PdfNamedAction.b.
/// </summary>
internal class RangeDifference : RangeOperand
{
	public RangeDifference(RangeSource left, RangeSource right)
		: base(left, right)
	{
	}

	protected internal override double Difference(ChartValueSource source)
	{
		return lrm().lrh(source) - lrn().lrh(source);
	}

	public override string ToString()
	{
		int num = 7;
		return lrm() + LanvoDex.Actions.PdfNamedAction.b("rrfny-du/", num) + lrn();
	}
}
