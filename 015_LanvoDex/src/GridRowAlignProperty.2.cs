/*
 * Enumerated grid row alignment property over GridAlign values. One constructor takes source
 * tokens and another a fixed value. CreateInstance returns a blank instance and CreateStretch one
 * set to GridAlign.Stretch.
 */
using System.Collections;
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class GridRowAlignProperty : CssEnumProperty<GridAlign>
{
	internal GridRowAlignProperty(TokenReader value, IList<TokenReader> tokens)
		: base(PropertyType.GridRowAlign, value, tokens)
	{
	}

	private GridRowAlignProperty(GridAlign value)
		: base(PropertyType.GridRowAlign, value)
	{
	}

	private GridRowAlignProperty()
	{
	}

	protected override ValueProperty<CssValue3<GridAlign>> CreateInstance()
	{
		return new GridRowAlignProperty();
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal static GridRowAlignProperty CreateStretch()
	{
		return new GridRowAlignProperty(GridAlign.Stretch);
	}
}
