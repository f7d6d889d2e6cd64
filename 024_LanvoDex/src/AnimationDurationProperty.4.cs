/*
 * Models an animation-duration declaration that holds a CssTime. Parsing turns the first term into
 * the time, and the default comes from CssTime.sdn().
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class AnimationDurationProperty : CssPropertyBase<CssTime>
{
	internal AnimationDurationProperty(CssTerm term, IList<CssTerm> terms) : base(PropertyType.AnimationDuration, term, terms)
	{
	}

	private AnimationDurationProperty()
	{
	}

	internal AnimationDurationProperty(CssTime value) : base(PropertyType.AnimationDuration, value)
	{
	}

	/// <summary>
	/// Only terms[0] becomes the duration, and any terms after it are ignored.
	/// </summary>
	internal override CssTime ParseValue(IList<CssTerm> terms)
	{
		return new CssTime(terms[0]);
	}

	protected override CssPropertyBase<CssTime> CreateEmpty()
	{
		return new AnimationDurationProperty();
	}

	public static AnimationDurationProperty DefaultAnimationDuration()
	{
		return new AnimationDurationProperty(CssTime.sdn());
	}
}
