using System.Collections.Generic;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Model;

internal class PositionValue : CssValue {
	/// <summary>
	/// The horizontal position (the "X coordinate") and the vertical position (the "Y coordinate").
	/// </summary>
	private CssLength horizontal, vertical;

	/// <summary>
	/// Creates a <code>Position</code> from the specified 
	/// <code>CSSValueTokens</code>.
	/// </summary>
	/// 
	/// <param name="toks">
	/// The <code>CSSValueTokens</code> from which to create the length.
	/// </param>
	internal PositionValue(System.Collections.Generic.IList<CssTerm> toks)
			: base(toks[0]) {
		ValueParser<CssLength> parser = new CssLengthParser(true);

		// The "X" position
		if (toks.Count == 1) {
			horizontal = parser.__n5feceb66ffc86f38d952786c(toks[0]);
			vertical = new CssLength(0, CssUnitType.Number);
		} else if (toks.Count == 2) {
			horizontal = parser.__n5feceb66ffc86f38d952786c(toks[0]);
			vertical = parser.__n5feceb66ffc86f38d952786c(toks[1]);
		} else {
			throw new CssParseException(toks[2]);
		}
	}

	internal PositionValue() : base(CssTerm.ykm()) {
		horizontal = vertical = new CssLength(0, CssUnitType.Number);
	}

	/// <summary>
    /// Returns the textual representation of this <code>CssValue</code>.
    /// </summary>
    ///
    /// <returns>The textual representation of this <code>CssValue</code>.</returns>
    protected override string BuildText() {
		return string.Format(PdfNamedAction.b("", 13), Horizontal(), Vertical());
	}

	public static PositionValue CreateDefault() {
		return new PositionValue();
	}

	/// <summary>
	/// Returns the vertical position (the "Y coordinate").
	/// </summary>
	public CssLength Vertical() {
		return vertical;
	}

	/// <summary>
	/// Returns the horizontal position (the "X coordinate").
	/// </summary>
	public CssLength Horizontal() {
		return horizontal;
	}
}
