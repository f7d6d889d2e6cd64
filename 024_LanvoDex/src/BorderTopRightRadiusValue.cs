/// <summary>
/// Models the BorderTopRightRadius CSS property with a ValuePair value, built either from token
/// readers or from a ready pair; Initial supplies a zero pair and Clone7 returns a bare instance of
/// this type.
/// </summary>
internal class BorderTopRightRadiusValue : TypedCssProperty<ValuePair>
{
	internal BorderTopRightRadiusValue(CssTokenReader A_0, System.Collections.Generic.IList<CssTokenReader> A_1)
		: base(LanvoDex.General.Paper.Css.Model.PropertyType.BorderTopRightRadius, A_0, A_1)
	{
	}

	internal BorderTopRightRadiusValue(ValuePair A_0)
		: base(LanvoDex.General.Paper.Css.Model.PropertyType.BorderTopRightRadius, A_0)
	{
	}

	private BorderTopRightRadiusValue()
	{
	}

	internal override ValuePair Build(System.Collections.Generic.IList<CssTokenReader> A_0)
	{
		// An empty token list is rejected with an exception instead of producing an empty pair.
		if (A_0.Count == 0)
		{
			throw new UrlParseException(jrp());
		}
		return new ValuePair(A_0);
	}

	protected override TypedCssProperty<ValuePair> Clone7()
	{
		// Uses the private parameterless constructor, so no property type or value is set here.
		return new BorderTopRightRadiusValue();
	}

	public static BorderTopRightRadiusValue Initial()
	{
		return new BorderTopRightRadiusValue(ValuePair.CreateZero());
	}
}
