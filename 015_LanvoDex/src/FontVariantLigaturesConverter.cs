/*
 * Translates FontVariantLigatures values between enum, text and lexer tokens. Format picks a
 * string from PdfNamedAction.b with key 2 for each listed case. The string TryParse lowercases its
 * input and tests it, in a fixed order, against strings from the same helper with key 6. The token
 * TryParse maps keyword token kinds one-to-one onto the enum. The string path throws when nothing
 * matches, while the token path returns false, so callers must handle both styles.
 */
using System;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class FontVariantLigaturesConverter : ValueParser2<FontVariantLigatures>
{
	public override string Format(FontVariantLigatures value)
	{
		int key = 2;
		// Each listed enum value returns its own call, and anything else reaches the throw below.
		switch (value)
		{
		case FontVariantLigatures.Normal:
			return LanvoDex.Actions.PdfNamedAction.b("", key);
		case FontVariantLigatures.None:
			return LanvoDex.Actions.PdfNamedAction.b("", key);
		case FontVariantLigatures.CommonLigatures:
			return LanvoDex.Actions.PdfNamedAction.b("", key);
		case FontVariantLigatures.NoCommonLigatures:
			return LanvoDex.Actions.PdfNamedAction.b("", key);
		case FontVariantLigatures.DiscretionaryLigatures:
			return LanvoDex.Actions.PdfNamedAction.b("", key);
		case FontVariantLigatures.NoDiscretionaryLigatures:
			return LanvoDex.Actions.PdfNamedAction.b("", key);
		case FontVariantLigatures.HistoricalLigatures:
			return LanvoDex.Actions.PdfNamedAction.b("", key);
		case FontVariantLigatures.NoHistoricalLigatures:
			return LanvoDex.Actions.PdfNamedAction.b("", key);
		case FontVariantLigatures.Contextual:
			return LanvoDex.Actions.PdfNamedAction.b("", key);
		case FontVariantLigatures.NoContextual:
			return LanvoDex.Actions.PdfNamedAction.b("", key);
		}
		// Only an enum value not listed in the cases above gets here, for example an integer cast
		// to FontVariantLigatures.
		throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", key));
	}

	public override bool TryParse(string value, out FontVariantLigatures result)
	{
		int key = 6;
		// Lowercasing first makes every comparison case-insensitive, and a null value throws
		// NullReferenceException at this call.
		string text = value.ToLower();
		// The first comparison that matches decides the result, and the blocks after it are not
		// reached.
		if (text == LanvoDex.Actions.PdfNamedAction.b("", key))
		{
			result = FontVariantLigatures.Normal;
			return true;
		}
		if (text == LanvoDex.Actions.PdfNamedAction.b("", key))
		{
			result = FontVariantLigatures.None;
			return true;
		}
		if (text == LanvoDex.Actions.PdfNamedAction.b("", key))
		{
			result = FontVariantLigatures.CommonLigatures;
			return true;
		}
		if (text == LanvoDex.Actions.PdfNamedAction.b("", key))
		{
			result = FontVariantLigatures.NoCommonLigatures;
			return true;
		}
		if (text == LanvoDex.Actions.PdfNamedAction.b("", key))
		{
			result = FontVariantLigatures.DiscretionaryLigatures;
			return true;
		}
		if (text == LanvoDex.Actions.PdfNamedAction.b("", key))
		{
			result = FontVariantLigatures.NoDiscretionaryLigatures;
			return true;
		}
		if (text == LanvoDex.Actions.PdfNamedAction.b("", key))
		{
			result = FontVariantLigatures.HistoricalLigatures;
			return true;
		}
		if (text == LanvoDex.Actions.PdfNamedAction.b("", key))
		{
			result = FontVariantLigatures.NoHistoricalLigatures;
			return true;
		}
		if (text == LanvoDex.Actions.PdfNamedAction.b("", key))
		{
			result = FontVariantLigatures.Contextual;
			return true;
		}
		if (text == LanvoDex.Actions.PdfNamedAction.b("", key))
		{
			result = FontVariantLigatures.NoContextual;
			return true;
		}
		// Nothing matched, and unlike the token overload, this path signals failure with
		// ArgumentException rather than by returning false.
		throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", key));
	}

	public override bool TryParse(Token token, out FontVariantLigatures result)
	{
		// Only Kind is read and the token's text is not, so the match depends entirely on how the
		// lexer classified the keyword.
		TokenType tokenType = token.Kind;
		// None and Normal are tested before the switch. Because each branch maps a distinct kind,
		// this order changes no result.
		if (tokenType == TokenType.KeywordNone)
		{
			result = FontVariantLigatures.None;
			return true;
		}
		if (tokenType == TokenType.KeywordNormal)
		{
			result = FontVariantLigatures.Normal;
			return true;
		}
		// For example, a token of kind KeywordNoHistoricalLigatures lands on its case and yields
		// NoHistoricalLigatures with true.
		switch (tokenType)
		{
		case TokenType.KeywordCommonLigatures:
			result = FontVariantLigatures.CommonLigatures;
			return true;
		case TokenType.KeywordNoCommonLigatures:
			result = FontVariantLigatures.NoCommonLigatures;
			return true;
		case TokenType.KeywordDiscretionaryLigatures:
			result = FontVariantLigatures.DiscretionaryLigatures;
			return true;
		case TokenType.KeywordNoDiscretionaryLigatures:
			result = FontVariantLigatures.NoDiscretionaryLigatures;
			return true;
		case TokenType.KeywordHistoricalLigatures:
			result = FontVariantLigatures.HistoricalLigatures;
			return true;
		case TokenType.KeywordNoHistoricalLigatures:
			result = FontVariantLigatures.NoHistoricalLigatures;
			return true;
		case TokenType.KeywordContextual:
			result = FontVariantLigatures.Contextual;
			return true;
		case TokenType.KeywordNoContextual:
			result = FontVariantLigatures.NoContextual;
			return true;
		}
		// Normal fills the required out value for unmatched kinds, so callers must check the false
		// return rather than the result.
		result = FontVariantLigatures.Normal;
		return false;
	}
}
