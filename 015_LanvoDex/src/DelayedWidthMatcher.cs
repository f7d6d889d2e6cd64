using System;

/// <summary>
/// Matches values by comparing their width with the node's size.
/// </summary>
internal class DelayedWidthMatcher : LayoutNode, IAspectMatcher {
	/// <summary>
	/// Initializes a new instance of the <see cref="DelayedWidthMatcher"/> class.
	/// </summary>
	/// <param name="original">The first reader.</param>
	/// <param name="canvas">The second reader.</param>
	public DelayedWidthMatcher(TokenReader original, TokenReader canvas)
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
		// Differs from WidthMatcher only in reading Width through value.ᜁ() rather than value.ᜆ();
		// the left side, read from this node, is the same in both.
		return this.ᜀ().ᜇ() == value.ᜁ().Width;
	}
}
