/*
 * Defines the line stacking ruby property as an enum-valued property over LineStackingRuby, built
 * from tokens or from a given value.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using LanvoDex.General.Paper.Css.Model;

/// <summary>
///     Represent a property of type line stacking ruby.<br />
///     Initial: exclude-ruby
/// </summary>
internal class LineStackingRubyProperty : EnumProperty<LineStackingRuby>
{
	internal LineStackingRubyProperty(TokenReader token, IList<TokenReader> list)
		: base(PropertyType.LineStackingRuby, token, list)
	{
	}

	internal LineStackingRubyProperty(LineStackingRuby value)
		: base(PropertyType.LineStackingRuby, value)
	{
	}

	private LineStackingRubyProperty()
	{
	}

	/// <summary>
	/// Yields a bare instance via the private constructor, carrying no type or value.
	/// </summary>
	protected override TypedStyleProperty<EnumPropertyValue<LineStackingRuby>> CreateInstance()
	{
		return new LineStackingRubyProperty();
	}

	/// <summary>
	/// ExcludeRuby is the starting value, as the summary's Initial line states.
	/// </summary>
	[SpecialName]
	public static LineStackingRubyProperty DefaultValue()
	{
		return new LineStackingRubyProperty(LineStackingRuby.ExcludeRuby);
	}
}
