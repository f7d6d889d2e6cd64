/*
 * Defines the border-left-style property as an enum-valued property of BorderStyle, created from
 * tokens or a given style, with None as its initial value.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class BorderLeftStyleProperty : EnumProperty<BorderStyle>
{
	internal BorderLeftStyleProperty(CssTokenReader reader, IList<CssTokenReader> values) : base(PropertyType.BorderLeftStyle, reader, values)
	{
	}

	private BorderLeftStyleProperty()
	{
	}

	internal BorderLeftStyleProperty(BorderStyle borderStyle) : base(PropertyType.BorderLeftStyle, borderStyle)
	{
	}

	/// <summary>
	/// Supplies a blank instance of this concrete type through the private constructor.
	/// </summary>
	protected override CssProperty<EnumValue<BorderStyle>> CreateDefault()
	{
		return new BorderLeftStyleProperty();
	}

	public static BorderLeftStyleProperty CreateInitial()
	{
		return new BorderLeftStyleProperty(BorderStyle.None);
	}
}
