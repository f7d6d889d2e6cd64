/*
 * Converts the Break enum to and from text through the EnumProcessor<Break> overrides. Serialize
 * maps each member to a keyword string. TryParse lowercases a string and looks it up in a shared
 * keyword table. TryRead takes the member from the next token type a TokenReader yields. TryParse
 * fills KeywordTable.BreakKeywords when that field is null, so later calls reuse the same
 * dictionary.
 */
using System;
using System.Collections.Generic;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;


internal class BreakCodec : EnumProcessor<Break>
{
	/// <summary>
	/// Each of the nine named members has its own case; any other value, such as an integer cast to
	/// Break, reaches default and throws ArgumentException.
	/// </summary>
	public override string Serialize(Break item)
	{
		switch (item)
		{
			case Break.Auto:
				return PdfNamedAction.b("", 3);

			case Break.Left:
				return PdfNamedAction.b("", 3);

			case Break.Right:
				return PdfNamedAction.b("", 3);

			case Break.Page:
				return PdfNamedAction.b("", 3);

			case Break.Column:
				return PdfNamedAction.b("", 3);

			case Break.Always:
				return PdfNamedAction.b("", 3);

			case Break.Avoid:
				return PdfNamedAction.b("", 3);

			case Break.AvoidPage:
				return PdfNamedAction.b("", 3);

			case Break.AvoidColumn:
				return PdfNamedAction.b("", 3);

			default:
				throw new ArgumentException(PdfNamedAction.b("", 3));
		}
	}

	public override bool TryParse(string str, out Break result)
	{
		string value; 
		// Lowercasing the input makes matching case-insensitive; a null str fails at the ToLower
		// call itself.
		if ((value = str.ToLower()) != null)
		{
			Dictionary<string, int> dictionary;
			int num;
			// The table is built lazily while the shared field is still null. Its values are
			// indexes that the switch below turns into members, in the order Auto, Always, Avoid,
			// Left, Right, Page, Column, AvoidPage, AvoidColumn, which differs from the case order
			// in Serialize.
			if (KeywordTable.BreakKeywords == null)
			{
				dictionary = new Dictionary<string, int>(9);
				dictionary.Add(PdfNamedAction.b("", 19), 0);
				dictionary.Add(PdfNamedAction.b("", 19), 1);
				dictionary.Add(PdfNamedAction.b("", 19), 2);
				dictionary.Add(PdfNamedAction.b("", 19), 3);
				dictionary.Add(PdfNamedAction.b("", 19), 4);
				dictionary.Add(PdfNamedAction.b("", 19), 5);
				dictionary.Add(PdfNamedAction.b("", 19), 6);
				dictionary.Add(PdfNamedAction.b("", 19), 7);
				dictionary.Add(PdfNamedAction.b("", 19), 8);
				KeywordTable.BreakKeywords = dictionary;
			}
			// For example, a key stored with index 3 yields Break.Left. Input found in no entry
			// falls through to the throw after the block, so this method either returns true or
			// throws.
			if (KeywordTable.BreakKeywords.TryGetValue(value, out num))
			{
				switch (num)
				{
					case 0:
						result = Break.Auto;
						return true;
					case 1:
						result = Break.Always;
						return true;
					case 2:
						result = Break.Avoid;
						return true;
					case 3:
						result = Break.Left;
						return true;
					case 4:
						result = Break.Right;
						return true;
					case 5:
						result = Break.Page;
						return true;
					case 6:
						result = Break.Column;
						return true;
					case 7:
						result = Break.AvoidPage;
						return true;
					case 8:
						result = Break.AvoidColumn;
						return true;
				}
			}
		}
		throw new ArgumentException(PdfNamedAction.b("", 19));
	}

	public override bool TryRead(TokenReader tokens, out Break result)
	{
		// Consumes one token from the reader; each of the nine keyword token types maps straight
		// to its member.
		switch (tokens.ReadTokenType())
		{
			case TokenType.KeywordAuto:
				result = Break.Auto;
				return true;
			case TokenType.KeywordLeft:
				result = Break.Left;
				return true;
			case TokenType.KeywordRight:
				result = Break.Right;
				return true;
			case TokenType.KeywordPage:
				result = Break.Page;
				return true;
			case TokenType.KeywordColumn:
				result = Break.Column;
				return true;
			case TokenType.KeywordAlways:
				result = Break.Always;
				return true;
			case TokenType.KeywordAvoid:
				result = Break.Avoid;
				return true;
			case TokenType.KeywordAvoidPage:
				result = Break.AvoidPage;
				return true;
			case TokenType.KeywordAvoidColumn:
				result = Break.AvoidColumn;
				return true;
		}
		// Any other token yields false, with result set to Auto because an out parameter must be
		// assigned on every path.
		result = Break.Auto;
		return false;
	}

	public BreakCodec()
	{
	}
}
