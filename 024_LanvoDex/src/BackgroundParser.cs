/*
 * Splits a background value into sub-declarations by the type of each token. Colour tokens become
 * ColorProperty entries. Strings and emphasis keywords become TextEmphasisStyleProperty entries. A
 * side keyword together with the token after it becomes one StyleQuery. Parse appends to the list
 * it is given and returns that list; CreateParsers supplies one default of each of the three
 * kinds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class BackgroundParser : ListPropertyBase {
	internal BackgroundParser(TokenReader name, IList<TokenReader> tokens):
		base(PropertyType.Background, name, tokens){
	}
		
	private BackgroundParser() {}

	protected override DeclarationList Parse(IList<TokenReader> tokens, DeclarationList declarations) {
		// An empty value has no token to point at, so the error is raised on the property name
		// instead.
		if (tokens.Count == 0) {
			throw new CssParseException(GetNameToken());
		}

		int index = 0;

		// The do-while relies on the empty case being rejected above. Example: [red, above, x]
		// adds a ColorProperty for red, then a StyleQuery for above and x, and leaves index at 3.
		do {
			var token = tokens[index];
			var type = token.GetTokenType();

			// Ident is checked first, so any plain identifier is taken as a colour.
			if (type == TokenType.Ident || type == TokenType.Color || type == TokenType.Hexcolor) {
				declarations.Add(new ColorProperty(GetNameToken(), new TokenReader[] { token }));
			} else if (type == TokenType.String || type == TokenType.KeywordNone || type == TokenType.KeywordDot || type == TokenType.KeywordCircle || type == TokenType.KeywordDoubleCircle || type == TokenType.KeywordTriangle || type == TokenType.KeywordSesame || type == TokenType.KeywordFilled || type == TokenType.KeywordOpen) {
				declarations.Add(new TextEmphasisStyleProperty(GetNameToken(), new TokenReader[] { token }));
			} else if (type == TokenType.KeywordAbove || type == TokenType.KeywordBelow || type == TokenType.KeywordLeft || type == TokenType.KeywordRight) {
				// A side keyword consumes the token after it as well, so both go into one query.
				// A side keyword as the last token is rejected.
				if (index + 1 >= tokens.Count) {
					throw new CssParseException(token);
				}
				declarations.Add(new StyleQuery(GetNameToken(), new TokenReader[] { token, tokens[++index] }));
			} else {
				throw new CssParseException(token);
			}

			index++;
		} while (index < tokens.Count);

		return declarations;
	}

	protected override DeclarationList CreateParsers() {
		var list = new DeclarationList();

		list.Add(ColorProperty.CreateDefault());
		list.Add(StyleQuery.CreateDefault());
		list.Add(TextEmphasisStyleProperty.CreateDefault());

		return list;
	}

	protected override TypedProperty<CommaSeparatedList> NewInstance() {
		return new BackgroundParser();
	}
}
