/*
 * Holds the border image repeat value. Parse rejects an empty token list and otherwise passes
 * every token to RepeatStyleValue, so this class checks nothing beyond emptiness.
 */
using LanvoDex.General.Paper.Css.Model;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

internal class BorderImageRepeatProperty : TypedCssProperty<RepeatStyleValue>
{
	[SpecialName]
	public static BorderImageRepeatProperty CreateInitial()
	{
		// The initial value comes from RepeatStyleValue.adut() rather than from parsed tokens.
		return new BorderImageRepeatProperty(RepeatStyleValue.adut());
	}

	internal BorderImageRepeatProperty(CssTokenReader name, IList<CssTokenReader> values) : base(PropertyType.BorderImageRepeat, name, values)
	{
	}

	internal BorderImageRepeatProperty(RepeatStyleValue value) : base(PropertyType.BorderImageRepeat, value)
	{
	}

	private BorderImageRepeatProperty()
	{
	}

	internal override RepeatStyleValue Parse(IList<CssTokenReader> tokens)
	{
		if (tokens.Count == 0)
		{
			// With no token to point at, the error is reported against jrp().
			throw new UrlParseException(this.jrp());
		}
		return new RepeatStyleValue(tokens);
	}

	protected override TypedCssProperty<RepeatStyleValue> CreateDefault()
	{
		return new BorderImageRepeatProperty();
	}
}
