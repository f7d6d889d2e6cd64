/*
 * Static helpers for a CSS parser that classify tokens by kind, enforce an expected kind, strip
 * quotes, classify pseudo selectors and group tokens so that Important markers stay with their
 * token. The only shared state is the compiled regex, so the methods can be called in any order.
 */
using System;
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Parser;

internal static class CssParsingHelper {
	private static readonly System.Text.RegularExpressions.Regex pseudoRegex = new System.Text.RegularExpressions.Regex(LanvoDex.Actions.PdfNamedAction.b("JАɈ529Ɠࢿ\x0892ݟ\u08f618ǆ\u0816Ғԁ\u0818ȴ\u05ca\u0818ƨՁ\u1817Ҿ", 13), System.Text.RegularExpressions.RegexOptions.Compiled);

	public static Pseudo ParsePseudo(Token token)
	{
		// Only the length of the first match counts, and no match gives length 0.
		int length = pseudoRegex.Match(token.Value).Length;
		if (length == 1)
		{
			return Pseudo.Class;
		}
		if (length == 2)
		{
			return Pseudo.Element;
		}
		// Reached for length 0 or any length above 2.
		return Pseudo.Unidefined;
	}

	public static bool IsCommentToken(Token token)
	{
		return TokenType.Comment == token.Kind
			|| TokenType.BadComment == token.Kind
			|| TokenType.Cdo == token.Kind
			|| TokenType.Cdc == token.Kind;
	}

	public static void ExpectToken(Token token, TokenType expectedKind)
	{
		if (token.Kind != expectedKind)
		{
			// Rejects the token rather than skipping it, so callers stop at the first mismatch.
			throw new UnexpectedTokenException(token);
		}
	}

	public static bool IsBorderSymbol(Token token)
	{
		return TokenType.TopLeftCornerSym == token.Kind
			|| TokenType.TopLeftSym == token.Kind
			|| TokenType.TopCenterSym == token.Kind
			|| TokenType.TopRightSym == token.Kind
			|| TokenType.TopRightCornerSym == token.Kind
			|| TokenType.BottomLeftCornerSym == token.Kind
			|| TokenType.BottomLeftSym == token.Kind
			|| TokenType.BottomCenterSym == token.Kind
			|| TokenType.BottomRightSym == token.Kind
			|| TokenType.BottomRightCornerSym == token.Kind
			|| TokenType.LeftTopSym == token.Kind
			|| TokenType.LeftMiddleSym == token.Kind
			|| TokenType.LeftBottomSym == token.Kind
			|| TokenType.RightTopSym == token.Kind
			|| TokenType.RightMiddleSym == token.Kind
			|| TokenType.RightBottomSym == token.Kind;
	}

	public static string UnquoteString(Token token)
	{
		// Removes every leading and trailing quote of either kind, so the quotes need not pair up.
		return token.Value.Trim(new char[] { '\'', '"' });
	}

	public static IList<IList<Token>> SplitTokenGroups(IList<Token> tokens)
	{
		IEnumerator<Token> enumerator = tokens.GetEnumerator();
		List<IList<Token>> list = new List<IList<Token>>();
		int groupCount = 0;
		while (enumerator.MoveNext())
		{
			// Each token that is not Important opens its own group, and an Important token is
			// appended to the group before it; for example, [a, Important, b] becomes [[a,
			// Important], [b]].
			if (enumerator.Current.Kind != TokenType.Important)
			{
				list.Add(new List<Token>());
				list[groupCount].Add(enumerator.Current);
				groupCount++;
			}
			else if (groupCount != 0)
			{
				list[groupCount - 1].Add(enumerator.Current);
			}
			else
			{
				// An Important token with no earlier group is placed in a new group at index 0.
				list.Add(new List<Token>());
				list[0].Add(enumerator.Current);
			}
		}
		return list;
	}

	internal enum Pseudo
	{
		Unidefined = 0,
		Class = 1,
		Element = 2
	}
}
