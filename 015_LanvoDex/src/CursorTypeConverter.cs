/*
 * Maps cursor settings between CursorType values, their lowercase keyword text and parser tokens.
 * Format gives each of the 18 values its keyword. The token overload of TryParse maps keyword
 * tokens and Url tokens and returns false for anything else. The string overload lowercases the
 * text and looks it up in a name-to-index table kept in the shared field SymbolTables.NameIndex31.
 * It then turns the index into the enum value and throws for unknown text. The table holds the
 * same 18 strings Format produces, so formatting any listed value and parsing the text back
 * returns that value.
 */
using System;
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class CursorTypeConverter : ValueParser2<CursorType>
{
	public override string Format(CursorType cursorType)
	{
		switch (cursorType)
		{
		case CursorType.Auto:
			return "auto";
		case CursorType.Crosshair:
			return "crosshair";
		case CursorType.Default:
			return "default";
		case CursorType.Pointer:
			return "pointer";
		case CursorType.Move:
			return "move";
		case CursorType.EResize:
			return "e-resize";
		case CursorType.NEResize:
			return "ne-resize";
		case CursorType.NWResize:
			return "nw-resize";
		case CursorType.NResize:
			return "n-resize";
		case CursorType.SEResize:
			return "se-resize";
		case CursorType.SWResize:
			return "sw-resize";
		case CursorType.SResize:
			return "s-resize";
		case CursorType.WResize:
			return "w-resize";
		case CursorType.Text:
			return "text";
		case CursorType.Wait:
			return "wait";
		case CursorType.Progress:
			return "progress";
		case CursorType.Help:
			return "help";
		case CursorType.Url:
			return "url";
		}
		// Reached only for values outside the 18 listed cases, such as an integer cast to
		// CursorType.
		throw new ArgumentException("Invalid Cursor enumeration value: ");
	}

	public override bool TryParse(Token token, out CursorType value)
	{
		TokenType tokenType = token.Kind;
		// A Url token is checked before the keyword switch and becomes CursorType.Url. Nothing
		// else from the token is kept in the result.
		if (tokenType == TokenType.Url)
		{
			value = CursorType.Url;
			return true;
		}
		switch (tokenType)
		{
		case TokenType.KeywordAuto:
			value = CursorType.Auto;
			return true;
		case TokenType.KeywordCrosshair:
			value = CursorType.Crosshair;
			return true;
		case TokenType.KeywordDefault:
			value = CursorType.Default;
			return true;
		case TokenType.KeywordEResize:
			value = CursorType.EResize;
			return true;
		case TokenType.KeywordHelp:
			value = CursorType.Help;
			return true;
		case TokenType.KeywordMove:
			value = CursorType.Move;
			return true;
		case TokenType.KeywordNEResize:
			value = CursorType.NEResize;
			return true;
		case TokenType.KeywordNResize:
			value = CursorType.NResize;
			return true;
		case TokenType.KeywordNWResize:
			value = CursorType.NWResize;
			return true;
		case TokenType.KeywordPointer:
			value = CursorType.Pointer;
			return true;
		case TokenType.KeywordProgress:
			value = CursorType.Progress;
			return true;
		case TokenType.KeywordText:
			value = CursorType.Text;
			return true;
		case TokenType.KeywordWait:
			value = CursorType.Wait;
			return true;
		case TokenType.KeywordSResize:
			value = CursorType.SResize;
			return true;
		case TokenType.KeywordSEResize:
			value = CursorType.SEResize;
			return true;
		case TokenType.KeywordSWResize:
			value = CursorType.SWResize;
			return true;
		case TokenType.KeywordWResize:
			value = CursorType.WResize;
			return true;
		}
		// Any other token kind leaves Auto in the out value and returns false.
		value = CursorType.Auto;
		return false;
	}

	public override bool TryParse(string styleValue, out CursorType cursorType)
	{
		string text = styleValue;
		// Lowercasing makes the lookup case-insensitive: "Pointer" becomes "pointer", which the
		// table maps to index 3 and the switch maps to Pointer.
		string key = text.ToLower();
		int num;
		// The table is built on the first call that finds the shared field null, and later calls
		// reuse the stored instance.
		if (SymbolTables.NameIndex31 == null)
		{
			// The integers are only indices for the switch below, so each string's number must
			// stay paired with the matching case there. The capacity of 18 equals the entry count.
			Dictionary<string, int> dictionary = new Dictionary<string, int>(18)
			{
				{
					"auto",
					0
				},
				{
					"crosshair",
					1
				},
				{
					"default",
					2
				},
				{
					"pointer",
					3
				},
				{
					"move",
					4
				},
				{
					"e-resize",
					5
				},
				{
					"ne-resize",
					6
				},
				{
					"nw-resize",
					7
				},
				{
					"n-resize",
					8
				},
				{
					"se-resize",
					9
				},
				{
					"sw-resize",
					10
				},
				{
					"s-resize",
					11
				},
				{
					"w-resize",
					12
				},
				{
					"text",
					13
				},
				{
					"wait",
					14
				},
				{
					"progress",
					15
				},
				{
					"help",
					16
				},
				{
					"url",
					17
				}
			};
			SymbolTables.NameIndex31 = dictionary;
		}
		// A key missing from the table skips the switch and falls through to the exception.
		if (SymbolTables.NameIndex31.TryGetValue(key, out num))
		{
			switch (num)
			{
			case 0:
				cursorType = CursorType.Auto;
				return true;
			case 1:
				cursorType = CursorType.Crosshair;
				return true;
			case 2:
				cursorType = CursorType.Default;
				return true;
			case 3:
				cursorType = CursorType.Pointer;
				return true;
			case 4:
				cursorType = CursorType.Move;
				return true;
			case 5:
				cursorType = CursorType.EResize;
				return true;
			case 6:
				cursorType = CursorType.NEResize;
				return true;
			case 7:
				cursorType = CursorType.NWResize;
				return true;
			case 8:
				cursorType = CursorType.NResize;
				return true;
			case 9:
				cursorType = CursorType.SEResize;
				return true;
			case 10:
				cursorType = CursorType.SWResize;
				return true;
			case 11:
				cursorType = CursorType.SResize;
				return true;
			case 12:
				cursorType = CursorType.WResize;
				return true;
			case 13:
				cursorType = CursorType.Text;
				return true;
			case 14:
				cursorType = CursorType.Wait;
				return true;
			case 15:
				cursorType = CursorType.Progress;
				return true;
			case 16:
				cursorType = CursorType.Help;
				return true;
			case 17:
				cursorType = CursorType.Url;
				return true;
			}
		}
		// Unknown text throws here, whereas the token overload reports the same kind of mismatch
		// by returning false.
		throw new ArgumentException("Invalid CSS property value: ");
	}
}
