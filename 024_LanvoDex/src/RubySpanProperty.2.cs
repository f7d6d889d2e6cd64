/*
 * Holds the ruby span value. Parse calls adwl() on the reader and wraps the token from adwj() in a
 * RubySpanValue, and CreateInitial starts from RubySpanValue.adtu().
 */
using LanvoDex.General.Paper.Css.Model;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

internal class RubySpanProperty : TypedCssProperty<RubySpanValue>
{
	[SpecialName]
	public static RubySpanProperty CreateInitial()
	{
		return new RubySpanProperty(RubySpanValue.adtu());
	}

	internal RubySpanProperty(CssTokenReader name, IList<CssTokenReader> values) : base(PropertyType.RubySpan, name, values)
	{
	}

	internal RubySpanProperty(RubySpanValue value) : base(PropertyType.RubySpan, value)
	{
	}

	private RubySpanProperty()
	{
	}

	internal override RubySpanValue Parse(IList<CssTokenReader> tokens)
	{
		TokenReader reader = new TokenReader(this.jrp(), tokens);
		reader.adwl();
		// This method does not look at the token's type before wrapping it.
		return new RubySpanValue(reader.adwj());
	}

	protected override TypedCssProperty<RubySpanValue> CreateDefault()
	{
		return new RubySpanProperty();
	}
}
