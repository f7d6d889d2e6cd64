/*
 * Models a transition-delay declaration holding a CssTime. It parses the same way as
 * animation-duration and defaults to CssTime.sdn().
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class TransitionDelayProperty : CssPropertyBase<CssTime>
{
	internal TransitionDelayProperty(CssTerm term, IList<CssTerm> terms) : base(PropertyType.TransitionDelay, term, terms)
	{
	}

	private TransitionDelayProperty()
	{
	}

	internal TransitionDelayProperty(CssTime value) : base(PropertyType.TransitionDelay, value)
	{
	}

	/// <summary>
	/// Only the first term becomes the delay, and terms after it are never looked at.
	/// </summary>
	internal override CssTime ParseValue(IList<CssTerm> terms)
	{
		return new CssTime(terms[0]);
	}

	protected override CssPropertyBase<CssTime> CreateEmpty()
	{
		return new TransitionDelayProperty();
	}

	public static TransitionDelayProperty DefaultTransitionDelay()
	{
		return new TransitionDelayProperty(CssTime.sdn());
	}
}
