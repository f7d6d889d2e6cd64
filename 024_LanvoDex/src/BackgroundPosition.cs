using System.Text;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class BackgroundPosition : CssValue {
	/// <summary>
	/// The <code>CssLength</code> containing the length.
	/// </summary>
	private readonly CssLength offset;

	/// <summary>
	/// Creates a <code>BackgroundPosition</code> from the specified 
	/// <code>CSSValueTokens</code>.
	/// </summary>
	/// 
	/// <param name="value">
	/// The <code>CSSValueTokens</code> from which to create the length.
	/// </param>
	internal BackgroundPosition(CssTerm value) : base(value) {
		switch (value.ykk()) {
		case TokenType.KeywordLeft:
		case TokenType.KeywordTop:
			offset = new CssLength(0, CssUnitType.Percent);
			break;
		case TokenType.KeywordCenter:
			offset = new CssLength(50, CssUnitType.Percent);
			break;
		case TokenType.KeywordRight:
		case TokenType.KeywordBottom:
			offset = new CssLength(100, CssUnitType.Percent);
			break;
		default:
			offset = new CssLengthParser(false).__n5feceb66ffc86f38d952786c(value);
			break;
		}
	}

	BackgroundPosition(CssLength offset) : base(CssTerm.ykm()) {
		this.offset = offset;
	}

	/// <summary>
	/// Returns the length.
	/// </summary>
	/// 
	/// <returns>The length.</returns>
	public CssLength Offset() {
		return offset;
	}

	/// <summary>
    /// Returns the textual representation of this <code>CssValue</code>.
    /// </summary>
    ///
    /// <returns>The textual representation of this <code>CssValue</code>.</returns>
    protected override string BuildText() {
        StringBuilder result = new StringBuilder();
		result.AppendFormat(PdfNamedAction.b("", 10), Offset());

		return result.ToString();
	}

	internal static BackgroundPosition CreateStart() {
		return new BackgroundPosition(new CssLength(0, CssUnitType.Percent));
	}

	internal static BackgroundPosition CreateCenter() {
		return new BackgroundPosition(new CssLength(50, CssUnitType.Percent));
	}
}
