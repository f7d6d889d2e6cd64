/*
 * Declares the column-span property as an enumeration-valued property, made from tokens or from a
 * ColumnSpan value. Parsing is inherited from EnumPropertyBase.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class ColumnSpanProperty : EnumPropertyBase<ColumnSpan>
{
	internal ColumnSpanProperty(CssToken token, IList<CssToken> values)
		: base(PropertyType.ColumnSpan, token, values)
	{
	}

	internal ColumnSpanProperty(ColumnSpan value)
		: base(PropertyType.ColumnSpan, value)
	{
	}

	private ColumnSpanProperty()
	{
	}

	/// <summary>
	/// Returns a blank instance for the base class to work with.
	/// </summary>
	protected override PropertyBase<StructValueNode<ColumnSpan>> CreateInstance()
	{
		return new ColumnSpanProperty();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public static ColumnSpanProperty InitialValue()
	{
		// Returns a new object on each call; its value is ColumnSpan.One.
		return new ColumnSpanProperty(ColumnSpan.One);
	}
}
