internal partial class GreaterEqualFilter : CssValueFactory, IMediaFeature
{
	public GreaterEqualFilter(TokenReader A_0, TokenReader A_1) : base(A_0, A_1)
	{
		// The second token is parsed as a length; a candidate passes when its measure is at least
		// this value.
		minValue = new LengthParser().Parse(A_1);
	}

	public override bool Accepts(Candidate A_0)
	{
		return A_0.GetMeasure().Value() >= minValue.Value();
	}
}
