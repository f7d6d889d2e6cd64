/*
 * Splits an item's label into a list of tokens. Tokenize creates a new tokenizer for each call and
 * gives the label to a TextTokenReader. Words and spaces become TextRunToken, and special symbols
 * become WordToken, each holding the source item.
 */
using System;
using System.Collections;

internal class TextTokenizer
{
	private readonly System.Collections.ArrayList tokens = new System.Collections.ArrayList();

	private readonly TextTokenReader tokenReader = new TextTokenReader();

	/// <summary>
	/// Private, so instances exist only inside Tokenize and no token list carries over between
	/// calls.
	/// </summary>
	private TextTokenizer()
	{
	}

	[System.Runtime.CompilerServices.SpecialName]
	private System.Collections.ArrayList GetTokens()
	{
		return tokens;
	}

	public static System.Collections.ArrayList Tokenize(ILabeledItem item)
	{
		TextTokenizer tokenizer = new TextTokenizer();
		tokenizer.Fill(item);
		return tokenizer.GetTokens();
	}

	private void Fill(ILabeledItem item)
	{
		tokenReader.SetSource(item.Label());
		while (tokenReader.ReadToken())
		{
			IScalable value = CreateToken(item);
			tokens.Add(value);
		}
	}

	private IScalable CreateToken(ILabeledItem item)
	{
		IScalable result = null;
		switch (tokenReader.TokenType())
		{
		case LanvoDex.General.Paper.Drawing.Rendering.BasicLayout.TextTokenType.Word:
		case LanvoDex.General.Paper.Drawing.Rendering.BasicLayout.TextTokenType.Space:
			result = new TextRunToken(item, tokenReader.Text(), tokenReader.TokenType());
			break;
		case LanvoDex.General.Paper.Drawing.Rendering.BasicLayout.TextTokenType.SpecialSymbols:
			result = new WordToken(item, tokenReader.Text(), tokenReader.TokenType());
			break;
		// Any other token type throws ArgumentOutOfRangeException, so Tokenize returns no list at
		// all.
		default:
			throw new ArgumentOutOfRangeException();
		}
		return result;
	}
}
