/*
 * Splits a source's label into tokens: Collect feeds the label to a fresh reader and wraps each
 * token read as a word or symbol token tied to that source, in read order.
 */
using System;
using System.Collections;
using LanvoDex.General.Paper.Drawing.Rendering.BasicLayout;

internal class TokenCollector
{
	private readonly ArrayList tokens = new ArrayList();

	private readonly TokenReader reader = new TokenReader();

	/// <summary>
	/// Being private, this leaves Collect as the only entry point, so each call gets its own reader
	/// and list.
	/// </summary>
	private TokenCollector()
	{
	}

	private ArrayList Tokens
	{
		get
		{
			return tokens;
		}
	}

	public static ArrayList Collect(INamed source)
	{
		TokenCollector collector = new TokenCollector();
		collector.ReadTokens(source);
		return collector.Tokens;
	}

	private void ReadTokens(INamed source)
	{
		reader.Start(source.Label());
		while (reader.Read())
		{
			TextToken2 token = CreateToken(source);
			tokens.Add(token);
		}
	}

	private TextToken2 CreateToken(INamed source)
	{
		TextTokenType textTokenType = reader.CurrentType();
		TextToken2 result;
		switch (textTokenType)
		{
		case TextTokenType.Word:
		case TextTokenType.Space:
			result = new TextWordToken(source, reader.CurrentText(), reader.CurrentType());
			break;
		case TextTokenType.SpecialSymbols:
			result = new SymbolToken(source, reader.CurrentText(), reader.CurrentType());
			break;
		default:
			// Any other token type ends collection with this exception, and Collect returns no
			// list.
			throw new ArgumentOutOfRangeException();
		}
		return result;
	}
}
