using System;

/// <summary>
/// Matches values by comparing their width with the node's size.
/// </summary>
internal class WidthMatcher : LayoutNode, IAspectMatcher {
	/// <summary>
	/// Initializes a new instance of the <see cref="WidthMatcher"/> class.
	/// </summary>
	/// <param name="original">The first reader.</param>
	/// <param name="canvas">The second reader.</param>
	public WidthMatcher(TokenReader original, TokenReader canvas)
		: base(original, canvas) {
	}

	/// <summary>
	/// Determines whether the width of the specified value matches.
	/// </summary>
	/// <param name="value">The value to check.</param>
	/// <returns>
	/// <c>true</c> if the width matches; otherwise, <c>false</c>.
	/// </returns>
	public override Boolean MatchesWidth(CssValue value) {
		// Compares with == and no tolerance, so any difference in width means no match;
		// DelayedWidthMatcher runs the same check but reads Width through value.ᜁ().
		return this.ᜀ().ᜇ() == value.ᜆ().Width;
	}
}
