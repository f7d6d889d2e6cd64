/// <summary>
/// Holds nav-index as a CssValue4 parsed from the current token, which must carry a positive
/// number. The default is auto.
/// </summary>
internal class NavIndexProperty : PropertyBase<CssValue4>
{
	internal NavIndexProperty(CssTokenStream token, System.Collections.Generic.IList<CssTokenStream> tokens) : base(LanvoDex.General.Paper.Css.Model.PropertyType.NavIndex, token, tokens)
	{
	}

	/// <summary>
	/// This constructor is private, so only CreateDefault can build an instance from a ready value.
	/// </summary>
	private NavIndexProperty(CssValue4 value) : base(LanvoDex.General.Paper.Css.Model.PropertyType.NavIndex, value)
	{
	}

	private NavIndexProperty()
	{
	}

	internal override CssValue4 ParseValue(System.Collections.Generic.IList<CssTokenStream> tokens)
	{
		TokenReader reader = new TokenReader(GetPropertyToken(), tokens);
		CssValue4 value = new CssValue4(reader.GetCurrent());
		// Zero and negative numbers are rejected: 0 throws while 1 passes. The check reads the
		// number from the value already built.
		if (value.GetNumber().GetValue() <= 0f)
		{
			throw new ParseErrorException(reader.GetCurrent());
		}
		return value;
	}

	protected override PropertyBase<CssValue4> CreateEmpty()
	{
		return new NavIndexProperty();
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal static NavIndexProperty CreateDefault()
	{
		// The default pairs an empty token with the auto term, so it has no source token.
		return new NavIndexProperty(new CssValue4(CssTokenStream.GetEmpty(), CssTerm.GetAuto()));
	}
}
