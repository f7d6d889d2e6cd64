/*
 * Splits the tokens of the background shorthand into separate longhand declarations, and supplies
 * the set of defaults. ParseList reads the tokens once and picks the longhand from each token's
 * type. After each component, a sxl check on the next token may flag the declaration just added
 * with jtm(true) and use up that token. CreateDefaultList returns one default for each of the five
 * longhands.
 */
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;
using System.Collections.Generic;

internal class BackgroundProperty: ShorthandProperty {
	internal BackgroundProperty(CssToken2 token, IList<CssToken2> values): base(PropertyType.Background, token, values) {
	}

	private BackgroundProperty() {
	}

	protected override DeclarationList ParseList(IList<CssToken2> values, DeclarationList declarations) {
		CssToken2 term = null;
		TokenType type;
		CssToken2 term2 = null;
		TokenType type2;
		for (int i = 0; i < values.Count; i++) {
			term = values[i];
			type = term.zdu();
			switch (type) {
			// Any identifier not caught by a keyword token type ends up here, so a name such as
			// red becomes a BackgroundColorProperty.
			case TokenType.Ident:
			case TokenType.Hexcolor:
				declarations.Add(new BackgroundColorProperty(this.jtl(), new CssToken2[] {
					term
				}));
				// When sxl accepts the next token, the entry just added is looked up by its
				// PropertyType and flagged with jtm(true). The extra i++ then skips that token.
				if (CssTokenHelper.sxl(values, i + 1)) {
					declarations.__n4e07408562bedb8b60ce05c1(PropertyType.BackgroundColor).jtm(true);
					i++;
				}
				continue;
			case TokenType.Url:
			case TokenType.KeywordNone:
				declarations.Add(new CssUrlValue(this.jtl(), new CssToken2[] {
					term
				}));
				if (CssTokenHelper.sxl(values, i + 1)) {
					declarations.__n4e07408562bedb8b60ce05c1(PropertyType.BackgroundImage).jtm(true);
					i++;
				}
				continue;
			case TokenType.KeywordRepeat:
			case TokenType.KeywordRepeatX:
			case TokenType.KeywordRepeatY:
			case TokenType.KeywordNoRepeat:
				declarations.Add(new CssRepeatValue(this.jtl(), new CssToken2[] {
					term
				}));
				if (CssTokenHelper.sxl(values, i + 1)) {
					declarations.__n4e07408562bedb8b60ce05c1(PropertyType.BackgroundRepeat).jtm(true);
					i++;
				}
				continue;
			case TokenType.KeywordScroll:
			case TokenType.KeywordFixed:
				declarations.Add(new BackgroundAttachmentProperty(this.jtl(), new CssToken2[] {
					term
				}));
				if (CssTokenHelper.sxl(values, i + 1)) {
					declarations.__n4e07408562bedb8b60ce05c1(PropertyType.BackgroundAttachment).jtm(true);
					i++;
				}
				continue;
			case TokenType.Number:
			case TokenType.ValueEms:
			case TokenType.ValueExs:
			case TokenType.ValuePx:
			case TokenType.ValueCm:
			case TokenType.ValueMm:
			case TokenType.ValueIn:
			case TokenType.ValuePt:
			case TokenType.ValuePc:
			case TokenType.ValuePercent:
			case TokenType.KeywordLeft:
			case TokenType.KeywordCenter:
			case TokenType.KeywordRight:
			case TokenType.KeywordTop:
			case TokenType.KeywordBottom:
				// Two position tokens in a row form one position. For left top 10px, left and top
				// pair up and i moves to 2. 10px is then the last token, so it becomes a
				// single-token position.
				if (i < values.Count - 1) {
					term2 = values[i + 1];
					type2 = term2.zdu();
					switch (type2) {
					case TokenType.Number:
					case TokenType.ValueEms:
					case TokenType.ValueExs:
					case TokenType.ValuePx:
					case TokenType.ValueCm:
					case TokenType.ValueMm:
					case TokenType.ValueIn:
					case TokenType.ValuePt:
					case TokenType.ValuePc:
					case TokenType.ValuePercent:
					case TokenType.KeywordLeft:
					case TokenType.KeywordCenter:
					case TokenType.KeywordRight:
					case TokenType.KeywordTop:
					case TokenType.KeywordBottom:
						declarations.Add(new CssBackgroundPosition(this.jtl(), new CssToken2[] {
							term, term2
						}));
						i++;
						if (CssTokenHelper.sxl(values, i + 1)) {
							declarations.__n4e07408562bedb8b60ce05c1(PropertyType.BackgroundPosition).jtm(true);
							i++;
						}
						continue;
					}
				}
				declarations.Add(new CssBackgroundPosition(this.jtl(), new CssToken2[] {
					term
				}));
				if (CssTokenHelper.sxl(values, i + 1)) {
					declarations.__n4e07408562bedb8b60ce05c1(PropertyType.BackgroundPosition).jtm(true);
					i++;
				}
				continue;
			// Any token type not listed aborts the whole shorthand, with the error raised against
			// that token.
			default:
				throw new CssSyntaxException(term);
			}
		}
		// If the parameterless call returns zero, the error is raised against jtl() instead of
		// against a value token.
		if (declarations.__n4e07408562bedb8b60ce05c1() != 0) {
			return declarations;
		}
		throw new CssSyntaxException(this.jtl());
	}

	protected override DeclarationList CreateDefaultList() {
		var span = new DeclarationList();
		span.Add(BackgroundAttachmentProperty.Default());
		span.Add(BackgroundColorProperty.CreateInitial());
		span.Add(CssUrlValue.adwc());
		span.Add(CssRepeatValue.apjd());
		span.Add(CssBackgroundPosition.afjj());
		return span;
	}

	protected override CssPropertyBase<CssPropertyItemBase> CreateEmpty() {
		return new BackgroundProperty();
	}
}
