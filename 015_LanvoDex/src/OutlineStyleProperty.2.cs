/*
 * Declares the outline style property, reusing the BorderStyle enum, with parsing inherited from
 * EnumPropertyBase and a default of BorderStyle.None.
 */
using System.Collections.Generic;

using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;
using LanvoDex.General.Paper.Css.Exceptions;

internal class OutlineStyleProperty : EnumPropertyBase<BorderStyle>
{
	internal OutlineStyleProperty(CssToken token, IList<CssToken> values) : base(PropertyType.OutlineStyle, token, values)
	{
	}

	internal OutlineStyleProperty(BorderStyle value) : base(PropertyType.OutlineStyle, value)
	{
	}

	private OutlineStyleProperty()
	{
	}

	/// <summary>
	/// Blank instance from the private constructor, which passes nothing to the base.
	/// </summary>
	protected override PropertyBase<StructValueNode<BorderStyle>> CreateInstance()
	{
		return new OutlineStyleProperty();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public static OutlineStyleProperty CreateDefault()
	{
		return new OutlineStyleProperty(BorderStyle.None);
	}
}
