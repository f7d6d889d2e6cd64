/*
 * Converts MarginBox values, the sixteen CSS page-margin box positions, between enum form, keyword
 * text and parser tokens for the CssEnumAttribute base. Format and TryRead each map the sixteen
 * members one to one. TryParse goes through a lookup table of integer indices that it builds on
 * first use and keeps in KeywordTable.MarginBoxKeywords for later calls. The indices 0 to 15
 * follow the same member order as Format's cases, so the table entries and the switch in TryParse
 * must be changed together.
 */
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;
using System;
using System.Collections.Generic;

internal class MarginBoxConverter : CssEnumAttribute<MarginBox>
{
	public override string Format(MarginBox value)
	{
		string result;
		switch (value)
		{
		case MarginBox.TopLeftCorner:
			result = "top-left-corner";
			break;
		case MarginBox.TopLeft:
			result = "top-left";
			break;
		case MarginBox.TopCenter:
			result = "top-center";
			break;
		case MarginBox.TopRight:
			result = "top-right";
			break;
		case MarginBox.TopRightCorner:
			result = "top-right-corner";
			break;
		case MarginBox.BottomLeftCorner:
			result = "bottom-left-corner";
			break;
		case MarginBox.BottomLeft:
			result = "bottom-left";
			break;
		case MarginBox.BottomCenter:
			result = "bottom-center";
			break;
		case MarginBox.BottomRight:
			result = "bottom-right";
			break;
		case MarginBox.BottomRightCorner:
			result = "bottom-right-corner";
			break;
		case MarginBox.LeftTop:
			result = "left-top";
			break;
		case MarginBox.LeftMiddle:
			result = "left-middle";
			break;
		case MarginBox.LeftBottom:
			result = "left-bottom";
			break;
		case MarginBox.RightTop:
			result = "right-top";
			break;
		case MarginBox.RightMiddle:
			result = "right-middle";
			break;
		case MarginBox.RightBottom:
			result = "right-bottom";
			break;
		default:
			// Reached for any integer cast to MarginBox that is not one of the sixteen named
			// members.
			throw new ArgumentException("value");
		}
		return result;
	}

	public override bool TryRead(TokenReader token, out MarginBox value)
	{
		// Assigned up front so the out parameter is set on the default path; the value means
		// nothing when false is returned.
		value = MarginBox.TopLeftCorner;
		// Only the token's type is inspected, and each margin-box symbol token maps to the member
		// of the same name.
		switch (token.GetTokenType())
		{
		case TokenType.TopLeftCornerSym:
			value = MarginBox.TopLeftCorner;
			return true;
		case TokenType.TopLeftSym:
			value = MarginBox.TopLeft;
			return true;
		case TokenType.TopCenterSym:
			value = MarginBox.TopCenter;
			return true;
		case TokenType.TopRightSym:
			value = MarginBox.TopRight;
			return true;
		case TokenType.TopRightCornerSym:
			value = MarginBox.TopRightCorner;
			return true;
		case TokenType.BottomLeftCornerSym:
			value = MarginBox.BottomLeftCorner;
			return true;
		case TokenType.BottomLeftSym:
			value = MarginBox.BottomLeft;
			return true;
		case TokenType.BottomCenterSym:
			value = MarginBox.BottomCenter;
			return true;
		case TokenType.BottomRightSym:
			value = MarginBox.BottomRight;
			return true;
		case TokenType.BottomRightCornerSym:
			value = MarginBox.BottomRightCorner;
			return true;
		case TokenType.LeftTopSym:
			value = MarginBox.LeftTop;
			return true;
		case TokenType.LeftMiddleSym:
			value = MarginBox.LeftMiddle;
			return true;
		case TokenType.LeftBottomSym:
			value = MarginBox.LeftBottom;
			return true;
		case TokenType.RightTopSym:
			value = MarginBox.RightTop;
			return true;
		case TokenType.RightMiddleSym:
			value = MarginBox.RightMiddle;
			return true;
		case TokenType.RightBottomSym:
			value = MarginBox.RightBottom;
			return true;
		default:
			return false;
		}
	}

	/// <summary>
	/// Lowercasing first makes the lookup case-insensitive, and a null value fails on the ToLower
	/// call before any lookup.
	/// </summary>
	public override bool TryParse(string value, out MarginBox marginBox)
	{
		string text;
		int index;
		if ((text = value.ToLower()) != null)
		{
			// The table is built only while the shared field is still null, so later calls reuse
			// it, and the capacity of 16 matches the sixteen entries added.
			if (KeywordTable.MarginBoxKeywords == null)
			{
				var hashtable = new Dictionary<string, int>(16);
				hashtable.Add("", 0);
				hashtable.Add("", 1);
				hashtable.Add("", 2);
				hashtable.Add("", 3);
				hashtable.Add("", 4);
				hashtable.Add("", 5);
				hashtable.Add("", 6);
				hashtable.Add("", 7);
				hashtable.Add("", 8);
				hashtable.Add("", 9);
				hashtable.Add("", 10);
				hashtable.Add("", 11);
				hashtable.Add("", 12);
				hashtable.Add("", 13);
				hashtable.Add("", 14);
				hashtable.Add("", 15);
				KeywordTable.MarginBoxKeywords = hashtable;
			}
			// Text absent from the table skips the switch and reaches the throw below, so this
			// method never reports failure by returning false.
			if (KeywordTable.MarginBoxKeywords.TryGetValue(text, out index))
			{
				// Each index from 0 to 15 returns the member in the same position as in Format;
				// for example, index 5 gives BottomLeftCorner.
				switch (index)
				{
				case 0:
					marginBox = MarginBox.TopLeftCorner;
					return true;
				case 1:
					marginBox = MarginBox.TopLeft;
					return true;
				case 2:
					marginBox = MarginBox.TopCenter;
					return true;
				case 3:
					marginBox = MarginBox.TopRight;
					return true;
				case 4:
					marginBox = MarginBox.TopRightCorner;
					return true;
				case 5:
					marginBox = MarginBox.BottomLeftCorner;
					return true;
				case 6:
					marginBox = MarginBox.BottomLeft;
					return true;
				case 7:
					marginBox = MarginBox.BottomCenter;
					return true;
				case 8:
					marginBox = MarginBox.BottomRight;
					return true;
				case 9:
					marginBox = MarginBox.BottomRightCorner;
					return true;
				case 10:
					marginBox = MarginBox.LeftTop;
					return true;
				case 11:
					marginBox = MarginBox.LeftMiddle;
					return true;
				case 12:
					marginBox = MarginBox.LeftBottom;
					return true;
				case 13:
					marginBox = MarginBox.RightTop;
					return true;
				case 14:
					marginBox = MarginBox.RightMiddle;
					return true;
				case 15:
					marginBox = MarginBox.RightBottom;
					return true;
				}
			}
		}
		throw new ArgumentException("");
	}
}
