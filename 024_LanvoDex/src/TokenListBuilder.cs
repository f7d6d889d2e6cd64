/*
 * Splits a layout container's text into a list of tokens using a TextTokenizer. Words and spaces
 * become TextRun objects and special symbols become SpecialSymbolToken objects.
 */
using System;
using System.Collections;
using LanvoDex.General.Paper.Drawing.Rendering.BasicLayout;

internal class TokenListBuilder
{
	private readonly TextTokenizer tokenizer = new TextTokenizer();

	private readonly ArrayList tokens = new ArrayList();

	private TokenListBuilder()
	{
	}

	private ArrayList Tokens
	{
		get
		{
			return tokens;
		}
	}

	/// <summary>
	/// Uses a fresh builder for each call, so tokens from separate containers never mix.
	/// </summary>
	public static ArrayList Tokenize(LayoutContainer container)
	{
		TokenListBuilder builder = new TokenListBuilder();
		builder.ReadTokens(container);
		return builder.Tokens;
	}

	private void ReadTokens(LayoutContainer container)
	{
		tokenizer.SetSource(container.__nd4735e3a265e16eee03f5971());
		while (tokenizer.ReadNextToken())
		{
			TextToken value = CreateToken(container);
			tokens.Add(value);
		}
	}

	private TextToken CreateToken(LayoutContainer container)
	{
		TextTokenType textTokenType = tokenizer.TokenKind();
		switch (textTokenType)
		{
		case TextTokenType.Word:
		case TextTokenType.Space:
			return new TextRun(container, tokenizer.__n4e07408562bedb8b60ce05c1(), tokenizer.TokenKind());
		case TextTokenType.SpecialSymbols:
			return new SpecialSymbolToken(container, tokenizer.__n4e07408562bedb8b60ce05c1(), tokenizer.TokenKind());
		// Any other token kind stops tokenizing with ArgumentOutOfRangeException.
		default:
			throw new ArgumentOutOfRangeException();
		}
	}
}
