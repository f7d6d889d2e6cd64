/*
 * Represents the CSS background-origin property, whose value is a Box; it is built either from
 * parsed terms or from a Box value, with a padding-box default.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

// Property 'background-origin'.
internal class BackgroundOriginProperty : CssProperty<Box>
{
	internal BackgroundOriginProperty(CssTerm term, IList<CssTerm> rest) : base(PropertyType.BackgroundOrigin, term, rest)
	{
	}

	internal BackgroundOriginProperty(Box value) : base(PropertyType.BackgroundOrigin, value)
	{
	}

	private BackgroundOriginProperty()
	{
	}

	protected override CssPropertyGeneric<CssValue<Box>> CreateEmpty()
	{
		return new BackgroundOriginProperty();
	}

	public static BackgroundOriginProperty CreateDefault()
	{
		// The default origin is the padding box, and each call returns a new instance.
		return new BackgroundOriginProperty(Box.PaddingBox);
	}
}
