/*
 * Declares the grid-column-align property over GridAlign values. The value constructor is private,
 * so other code gets an instance only from tokens or from InitialValue.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class GridColumnAlignProperty : EnumPropertyBase<GridAlign>
{
	internal GridColumnAlignProperty(CssToken token, IList<CssToken> values)
		: base(PropertyType.GridColumnAlign, token, values)
	{
	}

	/// <summary>
	/// Private, so InitialValue is the only caller that passes a value directly.
	/// </summary>
	private GridColumnAlignProperty(GridAlign value)
		: base(PropertyType.GridColumnAlign, value)
	{
	}

	private GridColumnAlignProperty()
	{
	}

	protected override PropertyBase<StructValueNode<GridAlign>> CreateInstance()
	{
		// Gives the base class a blank instance of this type.
		return new GridColumnAlignProperty();
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal static GridColumnAlignProperty InitialValue()
	{
		// Internal, unlike most sibling InitialValue methods, and it builds a new object each
		// call.
		return new GridColumnAlignProperty(GridAlign.Stretch);
	}
}
