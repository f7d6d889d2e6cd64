/*
 * Converts the Break enumeration to and from CSS keyword text. Format maps each enum member to its
 * keyword constant. TryParseText lowercases a string and looks it up in a keyword table that is
 * built on first use. TryParseToken picks a member from the token type that the term list reports,
 * without reading any text. The keyword table is a static field shared by all instances.
 */
using System;
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class BreakConverter : EnumConverter<Break>
{
	/// <summary>
	/// Maps each keyword to an index from 0 to 8; the switch in TryParseText turns that index into
	/// a Break member.
	/// </summary>
	private static Dictionary<string, int> keywords;

	public BreakConverter()
	{
	}

	public override string Format(Break value)
	{
		return value switch
		{
			Break.Left => Keywords.KeywordLeft, 
			Break.Right => Keywords.KeywordRight, 
			Break.Avoid => Keywords.KeywordAvoid, 
			Break.Column => Keywords.KeywordColumn, 
			Break.AvoidColumn => Keywords.KeywordAvoidColumn, 
			Break.Page => Keywords.KeywordPage, 
			Break.AvoidPage => Keywords.KeywordAvoidPage, 
			Break.Always => Keywords.KeywordAlways, 
			Break.Auto => Keywords.KeywordAuto, 
			_ => throw new ArgumentException(Keywords.KeywordAuto), 
		};
	}

	public override bool TryParseText(string input, out Break value)
	{
		// Lowercasing means input that differs from a lowercase keyword constant only in letter
		// case still matches it.
		string key = input.ToLower();
		if (key != null)
		{
			// Built on the first call; later calls reuse the same table.
			if (keywords == null)
			{
				Dictionary<string, int> obj = new Dictionary<string, int>(9)
				{
					{
						Keywords.KeywordAuto,
						0
					},
					{
						Keywords.KeywordAlways,
						1
					},
					{
						Keywords.KeywordAvoid,
						2
					},
					{
						Keywords.KeywordLeft,
						3
					},
					{
						Keywords.KeywordRight,
						4
					},
					{
						Keywords.KeywordPage,
						5
					},
					{
						Keywords.KeywordColumn,
						6
					},
					{
						Keywords.KeywordAvoidPage,
						7
					},
					{
						Keywords.KeywordAvoidColumn,
						8
					}
				};
				keywords = obj;
			}
			int num;
			if (keywords.TryGetValue(key, out num))
			{
				// Example: a key equal to KeywordAvoidPage yields 7 from the table, and case 7
				// sets Break.AvoidPage.
				switch (num)
				{
				case 0:
					value = Break.Auto;
					return true;
				case 1:
					value = Break.Always;
					return true;
				case 2:
					value = Break.Avoid;
					return true;
				case 3:
					value = Break.Left;
					return true;
				case 4:
					value = Break.Right;
					return true;
				case 5:
					value = Break.Page;
					return true;
				case 6:
					value = Break.Column;
					return true;
				case 7:
					value = Break.AvoidPage;
					return true;
				case 8:
					value = Break.AvoidColumn;
					return true;
				}
			}
		}
		throw new ArgumentException(Keywords.KeywordAuto);
	}

	public override bool TryParseToken(TermList input, out Break value)
	{
		// Only the token's type decides the result; no term text is compared.
		TokenType tokenType = input.GetTokenType();
		switch (tokenType)
		{
		case TokenType.KeywordLeft:
			value = Break.Left;
			return true;
		case TokenType.KeywordRight:
			value = Break.Right;
			return true;
		case TokenType.KeywordAuto:
			value = Break.Auto;
			return true;
		case TokenType.KeywordAvoid:
			value = Break.Avoid;
			return true;
		case TokenType.KeywordAlways:
			value = Break.Always;
			return true;
		case TokenType.KeywordColumn:
			value = Break.Column;
			return true;
		case TokenType.KeywordPage:
			value = Break.Page;
			return true;
		case TokenType.KeywordAvoidPage:
			value = Break.AvoidPage;
			return true;
		case TokenType.KeywordAvoidColumn:
			value = Break.AvoidColumn;
			return true;
		}
		// An out parameter must be assigned, so an unrecognized token type sets Auto and returns
		// false.
		value = Break.Auto;
		return false;
	}
}
