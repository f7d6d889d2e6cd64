/*
 * Converts the CSS align-content property between its AlignContent enum values and the six
 * keywords flex-start, flex-end, center, space-between, space-around and stretch. Format writes a
 * keyword, TryParse reads one from plain text through a shared lookup table, and TryParseToken
 * reads one from a token stream.
 */
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;
using System;
using System.Collections.Generic;

internal class AlignContentConverter : PropertyBuilder<AlignContent>
{
	public override string Format(AlignContent value)
	{
		switch (value)
		{
		case AlignContent.FlexStart:
			return "flex-start";
		case AlignContent.FlexEnd:
			return "flex-end";
		case AlignContent.Center:
			return "center";
		case AlignContent.SpaceBetween:
			return "space-between";
		case AlignContent.SpaceAround:
			return "space-around";
		case AlignContent.Stretch:
			return "stretch";
		default:
			throw new ArgumentException("value");
		}
	}

	public override bool TryParse(string stringValue, out AlignContent result)
	{
		// Lowercasing makes the match case-insensitive: "Space-Between" becomes "space-between",
		// which the table maps to 3 and the switch then maps to SpaceBetween.
		string text = stringValue.ToLower();
		if (text == null)
		{
			throw new ArgumentException("value");
		}
		// The table is kept in KeywordTable, built on the first call and reused by later calls;
		// its integer codes must stay in step with the case labels of the switch below.
		if (KeywordTable.AlignContentKeywords == null)
		{
			Dictionary<string, int> dictionary = new Dictionary<string, int>(6);
			dictionary.Add("flex-start", 0);
			dictionary.Add("flex-end", 1);
			dictionary.Add("center", 2);
			dictionary.Add("space-between", 3);
			dictionary.Add("space-around", 4);
			dictionary.Add("stretch", 5);
			KeywordTable.AlignContentKeywords = dictionary;
		}
		int num;
		// An unknown keyword throws ArgumentException instead of returning false, so this method
		// only ever returns true.
		if (!KeywordTable.AlignContentKeywords.TryGetValue(text, out num))
		{
			throw new ArgumentException("value");
		}
		switch (num)
		{
		case 0:
			result = AlignContent.FlexStart;
			return true;
		case 1:
			result = AlignContent.FlexEnd;
			return true;
		case 2:
			result = AlignContent.Center;
			return true;
		case 3:
			result = AlignContent.SpaceBetween;
			return true;
		case 4:
			result = AlignContent.SpaceAround;
			return true;
		case 5:
			result = AlignContent.Stretch;
			return true;
		default:
			throw new ArgumentException("value");
		}
	}

	public override bool TryParseToken(TokenReader parser, out AlignContent result)
	{
		TokenType tokenType = parser.Token();
		TokenType tokenType2 = tokenType;
		switch (tokenType2)
		{
		case TokenType.KeywordFlexStart:
			result = AlignContent.FlexStart;
			return true;
		case TokenType.KeywordFlexEnd:
			result = AlignContent.FlexEnd;
			return true;
		case TokenType.KeywordCenter:
			result = AlignContent.Center;
			return true;
		case TokenType.KeywordSpaceBetween:
			result = AlignContent.SpaceBetween;
			return true;
		case TokenType.KeywordSpaceAround:
			result = AlignContent.SpaceAround;
			return true;
		case TokenType.KeywordStretch:
			result = AlignContent.Stretch;
			return true;
		}
		// Any other token yields false; FlexStart is set only because the out parameter must be
		// assigned.
		result = AlignContent.FlexStart;
		return false;
	}
}
