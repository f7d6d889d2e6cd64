/*
 * Word-spacing property whose value type is LetterSpacingValue, built from parsed CSS terms or
 * from a ready value; CreateDefault returns the parameterless form.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class WordSpacingProperty : CssProperty2<LetterSpacingValue>
{
	internal WordSpacingProperty(CssTerm term, IList<CssTerm> terms)
		: base(PropertyType.WordSpacing, term, terms)
	{
	}

	internal WordSpacingProperty(LetterSpacingValue value)
		: base(PropertyType.WordSpacing, value)
	{
	}

	private WordSpacingProperty()
	{
	}

	protected override CssProperty2<LetterSpacingValue> CreateDefault()
	{
		return new WordSpacingProperty();
	}

	public static WordSpacingProperty Default
	{
		get
		{
			// Each read builds a new instance from LetterSpacingValue.wrk().
			return new WordSpacingProperty(LetterSpacingValue.wrk());
		}
	}
}
