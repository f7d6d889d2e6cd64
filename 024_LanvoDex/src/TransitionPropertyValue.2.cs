/*
 * CSS transition-property over TransitionValue, built from parsed terms, from an explicit value,
 * or in the private empty form returned by CreateDefault; Default wraps TransitionValue.ajcb().
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class TransitionPropertyValue : CssProperty2<TransitionValue>
{
	internal TransitionPropertyValue(CssTerm term, IList<CssTerm> terms)
		: base(PropertyType.TransitionProperty, term, terms)
	{
	}

	private TransitionPropertyValue()
	{
	}

	internal TransitionPropertyValue(TransitionValue value)
		: base(PropertyType.TransitionProperty, value)
	{
	}

	internal override TransitionValue CreateValue(IList<CssTerm> terms)
	{
		// Only the first term is used, and an empty list makes terms[0] throw.
		return new TransitionValue(terms[0]);
	}

	protected override CssProperty2<TransitionValue> CreateDefault()
	{
		return new TransitionPropertyValue();
	}

	public static TransitionPropertyValue Default
	{
		get
		{
			return new TransitionPropertyValue(TransitionValue.ajcb());
		}
	}
}
