/*
 * Models the CSS word-break property as an enum-valued property, built from parsed terms, from a
 * WordBreak value, or empty through CreateEmpty; CreateNormal gives one set to Normal.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class WordBreakProperty : EnumProperty<LanvoDex.General.Paper.Css.Model.WordBreak>
{
	internal WordBreakProperty(CssTerm value, IList<CssTerm> values)
		: base(PropertyType.WordBreak, value, values)
	{
	}

	internal WordBreakProperty(LanvoDex.General.Paper.Css.Model.WordBreak value)
		: base(PropertyType.WordBreak, value)
	{
	}

	private WordBreakProperty()
	{
	}

	/// <summary>
	/// Returns a new instance made by the parameterless private constructor.
	/// </summary>
	protected override CssProperty<CssValue2<LanvoDex.General.Paper.Css.Model.WordBreak>> CreateEmpty()
	{
		return new WordBreakProperty();
	}

	public static WordBreakProperty CreateNormal()
	{
		return new WordBreakProperty(LanvoDex.General.Paper.Css.Model.WordBreak.Normal);
	}
}
