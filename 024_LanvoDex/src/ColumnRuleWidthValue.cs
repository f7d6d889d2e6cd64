/*
 * Parses a column rule width value into a declaration holding either a thin, medium or thick
 * keyword or a length. ParseTokens validates the tokens as a shorthand, records the important
 * flag, then parses the primary token, raising CssSyntaxException when no parser accepts it.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class ColumnRuleWidthValue : CssProperty<ColumnRuleWidthDeclaration>
{
	private ColumnRuleWidthValue () {
	}

	internal ColumnRuleWidthValue (CssTokenReader property, IList<CssTokenReader> values) : base (PropertyType.ColumnRuleWidth, property, values) {
	}

	internal ColumnRuleWidthValue (ColumnRuleWidthDeclaration declaration) : base (PropertyType.ColumnRuleWidth, declaration) {
	}

	/// <summary>
	/// Each access builds a new instance from the default declaration.
	/// </summary>
	public static ColumnRuleWidthValue Instance {
		get {
			return new ColumnRuleWidthValue (ColumnRuleWidthDeclaration.Default);
		}
	}

	internal override ColumnRuleWidthDeclaration ParseTokens (IList<CssTokenReader> A_0) {
		ShorthandProperty spr = new ShorthandProperty (this.GetPropertyToken (), A_0);
		spr.Validate ();
		base.SetImportant (spr.IsImportant ());
		CssTokenReader aok = spr.Primary ();
		TokenType tokenType = aok.GetTokenType ();
		// Any of these three keywords goes only to the keyword parser, so a rejected keyword
		// throws instead of trying the length parser.
		if (tokenType == TokenType.KeywordThin || tokenType == TokenType.KeywordThick || tokenType == TokenType.KeywordMedium) {
			BorderWidth borderWidth;
			if (new KeywordParser<BorderWidth> ().TryParse (aok, out borderWidth)) {
				return new ColumnRuleWidthDeclaration (aok, borderWidth);
			}
			throw new CssSyntaxException (aok);
		}
		CssLength length;
		if (new LengthParser ().TryParse (aok, out length)) {
			return new ColumnRuleWidthDeclaration (aok, length);
		}
		throw new CssSyntaxException (aok);
	}

	protected override CssProperty<ColumnRuleWidthDeclaration> Create () {
		return new ColumnRuleWidthValue ();
	}
}
