/*
 * Represents grid-columns as a list of track values. The whole token list goes to GridTrackValues
 * unchanged, without the DeclarationValues step, and the default is the none track list. The value
 * constructor is private and is called only by CreateDefault.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class GridColumnsProperty : CssPropertyValue<GridTrackValues>
{
	internal GridColumnsProperty(Token keyword, IList<Token> tokens)
		: base(PropertyType.GridColumns, keyword, tokens)
	{
	}

	private GridColumnsProperty(GridTrackValues value)
		: base(PropertyType.GridColumns, value)
	{
	}

	private GridColumnsProperty()
	{
	}

	internal override GridTrackValues ParseValue(IList<Token> tokens)
	{
		return new GridTrackValues(tokens);
	}

	protected override CssPropertyValue<GridTrackValues> CreateInstance()
	{
		return new GridColumnsProperty();
	}

	internal static GridColumnsProperty CreateDefault()
	{
		return new GridColumnsProperty(GridTrackValues.CreateNone());
	}
}
