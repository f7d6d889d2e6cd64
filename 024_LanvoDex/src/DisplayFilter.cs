/*
 * Matches an element when the value read through its StyleContext, via ᜎ(), then ᝯ().ᜃ(), equals
 * one of the Display values given to the constructor.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class DisplayFilter : ElementMatcher, Combinator2<DomElement> {

	private readonly List<Display> displays;

	public DisplayFilter(params Display[] displays) {
		// The params array is copied into a new list, so later changes to the caller's array do
		// not change what matches.
		this.displays = new List<Display>(displays);
	}

	public override bool Matches(DomElement element) {
		// The 'as' cast gives null when ᜎ() returns anything other than a StyleContext, and the
		// next line then throws NullReferenceException.
		StyleContext context = element.ᜎ() as StyleContext;
		return displays.Contains(context.ᝯ().ᜃ());
	}
}
