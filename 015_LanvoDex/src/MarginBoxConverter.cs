/*
 * Converts the sixteen MarginBox values to and from names. Format writes camel-case names. The
 * string TryParse lowers its input and resolves it through a name-to-index table shared on
 * SymbolTables, then maps the index to the enum. The token overload maps lexer kinds directly.
 * Because lowering removes the camel case, every name Format returns parses back to the same
 * member.
 */
using System;
using System.Collections.Generic;

using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class MarginBoxConverter : ValueParser2<MarginBox>
{
	public override string Format(MarginBox value)
	{
		switch (value)
		{
		case MarginBox.TopLeftCorner:
			return "topLeftCorner";
		case MarginBox.TopLeft:
			return "topLeft";
		case MarginBox.TopCenter:
			return "topCenter";
		case MarginBox.TopRight:
			return "topRight";
		case MarginBox.TopRightCorner:
			return "topRightCorner";
		case MarginBox.BottomLeftCorner:
			return "bottomLeftCorner";
		case MarginBox.BottomLeft:
			return "bottomLeft";
		case MarginBox.BottomCenter:
			return "bottomCenter";
		case MarginBox.BottomRight:
			return "bottomRight";
		case MarginBox.BottomRightCorner:
			return "bottomRightCorner";
		case MarginBox.LeftTop:
			return "leftTop";
		case MarginBox.LeftMiddle:
			return "leftMiddle";
		case MarginBox.LeftBottom:
			return "leftBottom";
		case MarginBox.RightTop:
			return "rightTop";
		case MarginBox.RightMiddle:
			return "rightMiddle";
		case MarginBox.RightBottom:
			return "rightBottom";
		default:
			throw new ArgumentException("value");
		}
	}

	public override bool TryParse(string value, out MarginBox result)
	{
		// The table is built on the first call to this method and reused afterwards, so later
		// calls only do a lookup.
		if (SymbolTables.NameIndex43 == null)
		{
			// Keys must stay lowercase, because the input is lowered before the lookup; the
			// capacity of 16 matches the sixteen entries.
			SymbolTables.NameIndex43 = new Dictionary<string, int>(16)
			{
				{
					"topleftcorner",
					0
				},
				{
					"topleft",
					1
				},
				{
					"topcenter",
					2
				},
				{
					"topright",
					3
				},
				{
					"toprightcorner",
					4
				},
				{
					"bottomleftcorner",
					5
				},
				{
					"bottomleft",
					6
				},
				{
					"bottomcenter",
					7
				},
				{
					"bottomright",
					8
				},
				{
					"bottomrightcorner",
					9
				},
				{
					"lefttop",
					10
				},
				{
					"leftmiddle",
					11
				},
				{
					"leftbottom",
					12
				},
				{
					"righttop",
					13
				},
				{
					"rightmiddle",
					14
				},
				{
					"rightbottom",
					15
				}
			};
		}
		string lowered;
		int index;
		// For example, Format(MarginBox.BottomRight) gives "bottomRight", which lowers to
		// "bottomright", finds index 8 in the table and returns BottomRight; a name not in the
		// table throws rather than returning false.
		if ((lowered = value.ToLower()) == null || !SymbolTables.NameIndex43.TryGetValue(lowered, out index))
			throw new ArgumentException("value");
		// These indices must match the numbers stored in the table above, so adding or reordering
		// an entry needs the same change here.
		switch (index)
		{
		case 0:
			result = MarginBox.TopLeftCorner;
			return true;
		case 1:
			result = MarginBox.TopLeft;
			return true;
		case 2:
			result = MarginBox.TopCenter;
			return true;
		case 3:
			result = MarginBox.TopRight;
			return true;
		case 4:
			result = MarginBox.TopRightCorner;
			return true;
		case 5:
			result = MarginBox.BottomLeftCorner;
			return true;
		case 6:
			result = MarginBox.BottomLeft;
			return true;
		case 7:
			result = MarginBox.BottomCenter;
			return true;
		case 8:
			result = MarginBox.BottomRight;
			return true;
		case 9:
			result = MarginBox.BottomRightCorner;
			return true;
		case 10:
			result = MarginBox.LeftTop;
			return true;
		case 11:
			result = MarginBox.LeftMiddle;
			return true;
		case 12:
			result = MarginBox.LeftBottom;
			return true;
		case 13:
			result = MarginBox.RightTop;
			return true;
		case 14:
			result = MarginBox.RightMiddle;
			return true;
		case 15:
			result = MarginBox.RightBottom;
			return true;
		default:
			// Reached only if the table holds an index outside 0–15.
			throw new ArgumentException("value");
		}
	}

	public override bool TryParse(Token value, out MarginBox result)
	{
		switch (value.Kind)
		{
		case TokenType.LeftTopSym:
			result = MarginBox.LeftTop;
			return true;
		case TokenType.TopLeftCornerSym:
			result = MarginBox.TopLeftCorner;
			return true;
		case TokenType.TopLeftSym:
			result = MarginBox.TopLeft;
			return true;
		case TokenType.TopCenterSym:
			result = MarginBox.TopCenter;
			return true;
		case TokenType.TopRightSym:
			result = MarginBox.TopRight;
			return true;
		case TokenType.TopRightCornerSym:
			result = MarginBox.TopRightCorner;
			return true;
		case TokenType.BottomLeftCornerSym:
			result = MarginBox.BottomLeftCorner;
			return true;
		case TokenType.BottomLeftSym:
			result = MarginBox.BottomLeft;
			return true;
		case TokenType.LeftMiddleSym:
			result = MarginBox.LeftMiddle;
			return true;
		case TokenType.BottomCenterSym:
			result = MarginBox.BottomCenter;
			return true;
		case TokenType.BottomRightSym:
			result = MarginBox.BottomRight;
			return true;
		case TokenType.BottomRightCornerSym:
			result = MarginBox.BottomRightCorner;
			return true;
		case TokenType.LeftBottomSym:
			result = MarginBox.LeftBottom;
			return true;
		case TokenType.RightTopSym:
			result = MarginBox.RightTop;
			return true;
		case TokenType.RightMiddleSym:
			result = MarginBox.RightMiddle;
			return true;
		case TokenType.RightBottomSym:
			result = MarginBox.RightBottom;
			return true;
		default:
			// TopLeftCorner only fills the out parameter; a false return means the token was not a
			// margin-box symbol.
			result = MarginBox.TopLeftCorner;
			return false;
		}
	}

	public MarginBoxConverter()
	{
	}
}
