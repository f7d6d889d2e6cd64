/*
 * Defines line-break as an enum-valued property over LineBreak, built from tokens or a given
 * value, with Auto supplied by DefaultValue.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using LanvoDex.General.Paper.Css.Model;

/// <summary>
///     Represent a property of type line-break.<br />
///     Initial: auto
/// </summary>
internal class LineBreakProperty : EnumProperty<LineBreak>
{
	internal LineBreakProperty(TokenReader token, IList<TokenReader> list)
		: base(PropertyType.LineBreak, token, list)
	{
	}

	internal LineBreakProperty(LineBreak value)
		: base(PropertyType.LineBreak, value)
	{
	}

	private LineBreakProperty()
	{
	}

	/// <summary>
	/// Returns an empty instance from the private constructor; the type and value are left unset
	/// here.
	/// </summary>
	protected override TypedStyleProperty<EnumPropertyValue<LineBreak>> CreateInstance()
	{
		return new LineBreakProperty();
	}

	[SpecialName]
	public static LineBreakProperty DefaultValue()
	{
		return new LineBreakProperty(LineBreak.Auto);
	}
}
