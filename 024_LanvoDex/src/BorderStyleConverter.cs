/*
 * Converts border style values between the enum, text and parser tokens. Format turns a value into
 * its string, and TryParse maps lowercased text through a keyword table that is built on first use
 * and kept in KeywordTable. TryParseToken maps the current token type of a TokenReader. Format and
 * TryParse throw ArgumentException on input they don't know, while TryParseToken returns false
 * instead.
 */
using System;
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class BorderStyleConverter : ValueConverter<BorderStyle>
{
	/// <summary>
	/// Each of the ten defined styles gets its own string; any other value, such as an integer cast
	/// to BorderStyle, throws.
	/// </summary>
	public override string Format(BorderStyle value)
	{
		string result;
		switch (value)
		{
		case BorderStyle.None:
			result = "";
			break;
		case BorderStyle.Hidden:
			result = "";
			break;
		case BorderStyle.Dotted:
			result = "";
			break;
		case BorderStyle.Dashed:
			result = "";
			break;
		case BorderStyle.Solid:
			result = "";
			break;
		case BorderStyle.Double:
			result = "";
			break;
		case BorderStyle.Groove:
			result = "";
			break;
		case BorderStyle.Ridge:
			result = "";
			break;
		case BorderStyle.Inset:
			result = "";
			break;
		case BorderStyle.Outset:
			result = "";
			break;
		default:
			throw new ArgumentException("");
		}
		return result;
	}

	public override bool TryParse(string value, out BorderStyle result)
	{
		// Lowercasing makes the lookup ignore case, so mixed-case input finds the same entry as
		// its lowercase form.
		string text = value.ToLower();
		if (text == null)
		{
			throw new ArgumentException("");
		}
		// The table is built only while the static field is still null, then stored there, so
		// every later call reuses the same instance; the capacity of 10 matches the ten entries
		// added.
		if (KeywordTable.BorderStyleKeywords == null)
		{
			int num = 10;
			Dictionary<string, int> dictionary = new Dictionary<string, int>(num);
			dictionary.Add("", 0);
			dictionary.Add("", 1);
			dictionary.Add("", 2);
			dictionary.Add("", 3);
			dictionary.Add("", 4);
			dictionary.Add("", 5);
			dictionary.Add("", 6);
			dictionary.Add("", 7);
			dictionary.Add("", 8);
			dictionary.Add("", 9);
			KeywordTable.BorderStyleKeywords = dictionary;
		}
		int index;
		// Text with no entry throws rather than returning false, so this method only ever returns
		// true.
		if (!KeywordTable.BorderStyleKeywords.TryGetValue(text, out index))
		{
			throw new ArgumentException("");
		}
		// The indices follow the style names in alphabetical order (0 Dashed through 9 Solid) and
		// must stay in step with the indices given when the table is built; an index with no case
		// throws.
		switch (index)
		{
		case 0:
			result = BorderStyle.Dashed;
			break;
		case 1:
			result = BorderStyle.Dotted;
			break;
		case 2:
			result = BorderStyle.Double;
			break;
		case 3:
			result = BorderStyle.Groove;
			break;
		case 4:
			result = BorderStyle.Hidden;
			break;
		case 5:
			result = BorderStyle.Inset;
			break;
		case 6:
			result = BorderStyle.None;
			break;
		case 7:
			result = BorderStyle.Outset;
			break;
		case 8:
			result = BorderStyle.Ridge;
			break;
		case 9:
			result = BorderStyle.Solid;
			break;
		default:
			throw new ArgumentException("");
		}
		return true;
	}

	/// <summary>
	/// Only the ten border keyword token types succeed; any other token sets result to None and
	/// returns false, so callers must check the return value before using result.
	/// </summary>
	public override bool TryParseToken(TokenReader reader, out BorderStyle result)
	{
		switch (reader.GetTokenType())
		{
		case TokenType.KeywordNone:
			result = BorderStyle.None;
			break;
		case TokenType.KeywordHidden:
			result = BorderStyle.Hidden;
			break;
		case TokenType.KeywordDotted:
			result = BorderStyle.Dotted;
			break;
		case TokenType.KeywordDashed:
			result = BorderStyle.Dashed;
			break;
		case TokenType.KeywordSolid:
			result = BorderStyle.Solid;
			break;
		case TokenType.KeywordDouble:
			result = BorderStyle.Double;
			break;
		case TokenType.KeywordGroove:
			result = BorderStyle.Groove;
			break;
		case TokenType.KeywordRidge:
			result = BorderStyle.Ridge;
			break;
		case TokenType.KeywordInset:
			result = BorderStyle.Inset;
			break;
		case TokenType.KeywordOutset:
			result = BorderStyle.Outset;
			break;
		default:
			result = BorderStyle.None;
			return false;
		}
		return true;
	}
}
