/*
 * Binds the Left property type to CssValue5 values, built from parsed terms, from a single value,
 * or empty through the CreateEmpty override.
 */
using System.Collections.Generic;

internal class LeftCssProperty : CssProperty2<CssValue5>
{
	internal LeftCssProperty(CssTerm term, System.Collections.Generic.IList<CssTerm> terms)
		: base(LanvoDex.General.Paper.Css.Model.PropertyType.Left, term, terms)
	{
	}

	internal LeftCssProperty(CssValue5 value)
		: base(LanvoDex.General.Paper.Css.Model.PropertyType.Left, value)
	{
	}

	private LeftCssProperty()
	{
	}

	/// <summary>
	/// Uses the private parameterless constructor, so empty instances come only from inside this
	/// class.
	/// </summary>
	protected override CssProperty2<CssValue5> CreateEmpty()
	{
		return new LeftCssProperty();
	}

	public static LeftCssProperty Create()
	{
		return new LeftCssProperty(CssValue5.lsa());
	}
}
