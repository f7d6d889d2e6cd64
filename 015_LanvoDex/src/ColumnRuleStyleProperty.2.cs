/*
 * Defines column-rule-style as an enum-valued property that reuses the BorderStyle enum, built
 * from tokens or from a BorderStyle value, with None as its default.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using LanvoDex.General.Paper.Css.Model;

/// <summary>
///     Represent a property of type column-rule-style.<br />
///     Initial: none
/// </summary>
internal class ColumnRuleStyleProperty : EnumProperty<BorderStyle>
{
	internal ColumnRuleStyleProperty(TokenReader token, IList<TokenReader> list)
		: base(PropertyType.ColumnRuleStyle, token, list)
	{
	}

	internal ColumnRuleStyleProperty(BorderStyle value)
		: base(PropertyType.ColumnRuleStyle, value)
	{
	}

	private ColumnRuleStyleProperty()
	{
	}

	/// <summary>
	/// Gives back a blank instance through the private constructor, so no type or value is attached
	/// here.
	/// </summary>
	protected override TypedStyleProperty<EnumPropertyValue<BorderStyle>> CreateInstance()
	{
		return new ColumnRuleStyleProperty();
	}

	[SpecialName]
	public static ColumnRuleStyleProperty DefaultValue()
	{
		return new ColumnRuleStyleProperty(BorderStyle.None);
	}
}
