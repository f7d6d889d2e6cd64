internal partial class LessEqualFilter : CssValueFactory, IMediaFeature
{
	public LessEqualFilter(TokenReader A_0, TokenReader A_1) : base(A_0, A_1)
	{
		// The second token is parsed as a length; a candidate passes when its measure is at most
		// this value.
		maxValue = new LengthParser().Parse(A_1);
	}

	public override bool Matches(Candidate A_0)
	{
		return A_0.GetMeasure().Value() <= maxValue.Value();
	}
}
