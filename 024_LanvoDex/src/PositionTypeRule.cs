/*
 * Matches an element when the position type of its style, read through element.ᜎ() cast to sprᱡ,
 * is in the list given to the constructor.
 */
using LanvoDex.General.Paper.Css.Model;
using System;
using System.Collections.Generic;

internal partial class PositionTypeRule : sprỀ, sprᶭ<ue>
{
	public PositionTypeRule(params PositionType[] positionTypes)
	{
		// The params array is copied into a list, so an empty call matches nothing.
		this.srp = new List<PositionType>(positionTypes);
	}

	public override bool ᜀ(ue element)
	{
		sprᱡ style = element.ᜎ() as sprᱡ;
		return this.srp.Contains(style.ᜋ());
	}
}
