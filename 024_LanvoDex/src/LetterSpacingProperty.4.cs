/*
 * Models a letter-spacing declaration holding a CssSpacingValue. No ParseValue is overridden here,
 * so turning terms into a value is left to CssPropertyBase, and the default comes from
 * CssSpacingValue.wmc().
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class LetterSpacingProperty : CssPropertyBase<CssSpacingValue>
{
	internal LetterSpacingProperty(CssTerm term, IList<CssTerm> terms) : base(PropertyType.LetterSpacing, term, terms)
	{
	}

	internal LetterSpacingProperty(CssSpacingValue value) : base(PropertyType.LetterSpacing, value)
	{
	}

	private LetterSpacingProperty()
	{
	}

	protected override CssPropertyBase<CssSpacingValue> CreateEmpty()
	{
		return new LetterSpacingProperty();
	}

	public static LetterSpacingProperty DefaultLetterSpacing()
	{
		return new LetterSpacingProperty(CssSpacingValue.wmc());
	}
}
