/*
 * Splits a formula string into tokens that a caller pulls one at a time. SetFormula loads the text
 * and reads its first character. Each NextToken call then scans from that character, stores the
 * token kind in CurrentToken and its text in Text, and moves the old kind into PreviousToken. All
 * reading goes through NextChar, which yields a sentinel once the text runs out, and the reader
 * loops end on it. SaveState and RestoreState let a caller go back to the last token start, and
 * malformed input ends in a FormulaException2 thrown by ReportError.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using MellaRio.Core.Parser.Biff_Records.Formula;
using MellaRio.Core.Spreadsheet;
using CellsColor = MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor;

internal class FormulaTokenizer
{
	/// <summary>
	/// Sentinel put in currentChar past the end; as a control character it matches no digit,
	/// letter, operator or space branch.
	/// </summary>
	private const char chEOF = '\x0001';

	/// <summary>
	/// The character being examined; position is already one past it.
	/// </summary>
	private char currentChar;

	private int formulaLength;

	private int position;

	private string formula;

	/// <summary>
	/// Value of position when the current token began; ReportError puts it in messages.
	/// </summary>
	private int tokenStart;

	public FormulaToken CurrentToken;

	public FormulaToken PreviousToken;

	private int savedTokenStart;

	private XlsWorkbook workbook;

	private StringBuilder tokenText = new StringBuilder();

	private char listSeparator = ',';

	private NumberFormatInfo numberFormat = NumberFormatInfo.CurrentInfo;

	/// <summary>
	/// When not -1, the index of the only quote that ReadString may treat as closing; NextToken
	/// clears it before each quoted read.
	/// </summary>
	private int lastQuoteIndex = -1;

	public FormulaTokenizer(XlsWorkbook workbook)
	{
		if (workbook == null)
		{
			throw new ArgumentNullException(CellsColor.b("\v\0\0\0\f\0\0\0スト", 12));
		}
		this.workbook = workbook;
	}

	/// <summary>
	/// Must be called before NextToken, because it sets position to 0 and loads the first character
	/// into currentChar.
	/// </summary>
	public void SetFormula(string value)
	{
		formula = value;
		formulaLength = value.Length;
		position = 0;
		NextChar();
	}

	private void NextChar()
	{
		if (position < formulaLength)
		{
			currentChar = formula[position];
			position++;
		}
		else
		{
			currentChar = chEOF;
		}
	}

	/// <summary>
	/// Moves back to the last ch at or before the read point, removes ch and everything appended
	/// after it from tokenText, and makes ch current again; for "S!A:T!" read up to the second '!',
	/// position 6 and colon index 3 give distance 3, so ":T" is removed, leaving "S!A", and
	/// position becomes 4.
	/// </summary>
	private void RollbackTo(char ch)
	{
		int startIndex = Math.Min(formula.Length - 1, position);
		int index = formula.LastIndexOf(ch, startIndex);
		if (index >= 0)
		{
			int distance = position - index;
			position = index + 1;
			tokenText.Remove(tokenText.Length - distance + 1, distance - 1);
			currentChar = ch;
		}
	}

	/// <summary>
	/// Loops until a branch sets CurrentToken; characters below space match no branch and are
	/// skipped by the NextChar at the bottom. A DDELink kind is kept into the next call so later
	/// reads can handle the link's parts.
	/// </summary>
	public void NextToken()
	{
		PreviousToken = CurrentToken;
		savedTokenStart = tokenStart;
		tokenText.Length = 0;
		if (CurrentToken != FormulaToken.DDELink)
		{
			CurrentToken = FormulaToken.None;
		}
		char decimalSeparator = numberFormat.NumberDecimalSeparator[0];
		char previousChar = ' ';
		char nextChar = ' ';
		// previousChar and nextChar come from the first occurrence of currentChar anywhere in the
		// formula, and they decide whether a locale decimal separator starts a number.
		if (formula.IndexOf(currentChar) > 0)
		{
			previousChar = formula[formula.IndexOf(currentChar) - 1];
		}
		if (formula.IndexOf(currentChar) < formula.Length - 1)
		{
			nextChar = formula[formula.IndexOf(currentChar) + 1];
		}
		while (true)
		{
			tokenStart = position;
			// A '.' always starts a number, but the locale separator does so only between digits.
			if (char.IsDigit(currentChar) || currentChar == '.' || (currentChar == decimalSeparator && char.IsDigit(previousChar) && char.IsDigit(nextChar)))
			{
				ReadNumber();
			}
			else
			{
				switch (currentChar)
				{
				case chEOF:
					CurrentToken = FormulaToken.EndOfFormula;
					break;
				case ':':
					// Each single-character operator steps past itself and sets its kind.
					NextChar();
					CurrentToken = FormulaToken.tCellRange;
					break;
				case '(':
					NextChar();
					CurrentToken = FormulaToken.tParentheses;
					break;
				case ')':
					NextChar();
					CurrentToken = FormulaToken.CloseParenthesis;
					break;
				case '^':
					CurrentToken = FormulaToken.tPower;
					NextChar();
					break;
				case '/':
					NextChar();
					CurrentToken = FormulaToken.tDiv;
					break;
				case '*':
					NextChar();
					CurrentToken = FormulaToken.tMul;
					break;
				case '+':
					NextChar();
					CurrentToken = FormulaToken.tAdd;
					break;
				case '-':
					NextChar();
					CurrentToken = FormulaToken.tSub;
					break;
				case '&':
					NextChar();
					CurrentToken = FormulaToken.tConcat;
					break;
				case '%':
					NextChar();
					CurrentToken = FormulaToken.tPercent;
					break;
				case '{':
					// ReadArray leaves the whole braced text in Text, braces included.
					ReadArray();
					CurrentToken = FormulaToken.tArray1;
					break;
				case '=':
					NextChar();
					CurrentToken = FormulaToken.tEqual;
					break;
				case '<':
					ReadLess();
					break;
				case '>':
					ReadGreater();
					break;
				case '#':
					ReadErrorCode();
					break;
				case '"':
					lastQuoteIndex = -1;
					ReadString(true);
					CurrentToken = FormulaToken.tStringConstant;
					break;
				case '\'':
					lastQuoteIndex = -1;
					// When the formula contains this fixed string, the number of quotes, the
					// number of quote-then-'!' pairs and the parentheses outside quotes decide
					// whether only the formula's last quote may close the quoted text.
					if (formula.Contains(CellsColor.b("丷世丕丸⸹", 17)))
					{
						int quoteCount = CountOccurrences(formula, '\'');
						if (quoteCount % 2 != 0 || (quoteCount / CountPreceded(formula, '!', '\'') <= 2 && (CountOutsideQuotes(formula, '(') + CountOutsideQuotes(formula, ')')) % 2 != 0))
						{
							lastQuoteIndex = formula.LastIndexOf('\'');
						}
					}
					// For 'Data'!A1, ReadString leaves "Data" and ReadIdentifier appends "!A1";
					// the '!' then makes the token Identifier3D.
					ReadString(true);
					if (PreviousToken != FormulaToken.DDELink)
					{
						CurrentToken = FormulaToken.Identifier;
						ReadIdentifier();
					}
					else
					{
						// Inside a DDE link the character after the quoted text is skipped and the
						// kind stays DDELink.
						NextChar();
					}
					break;
				default:
					// The configurable list separator is checked before the identifier branch, so
					// it is never read as part of a name.
					if (currentChar == listSeparator)
					{
						NextChar();
						CurrentToken = FormulaToken.Comma;
					}
					else if (currentChar > ' ')
					{
						ReadIdentifier();
					}
					else if (currentChar == ' ')
					{
						ReadSpaces();
					}
					break;
				}
			}
			// None means nothing was recognised, so the loop moves one character on and tries
			// again.
			if (CurrentToken != FormulaToken.None)
			{
				return;
			}
			NextChar();
		}
	}

	private int CountOccurrences(string text, char ch)
	{
		int count = 0;
		char[] chars = text.ToCharArray();
		for (int i = 0; i < chars.Length; i++)
		{
			if (chars[i] == ch)
			{
				count++;
			}
		}
		return count;
	}

	/// <summary>
	/// Each single quote flips the in-quotes state; in "'a(b'(" only the last '(' is counted.
	/// </summary>
	private int CountOutsideQuotes(string text, char ch)
	{
		bool inQuotes = false;
		int count = 0;
		char[] chars = text.ToCharArray();
		for (int i = 0; i < chars.Length; i++)
		{
			char c = chars[i];
			if (c == ch && !inQuotes)
			{
				count++;
			}
			if (c == '\'')
			{
				inQuotes = !inQuotes;
			}
		}
		return count;
	}

	/// <summary>
	/// Counts each ch that directly follows the preceding character.
	/// </summary>
	private int CountPreceded(string text, char ch, char preceding)
	{
		int count = 0;
		char[] chars = text.ToCharArray();
		for (int i = 0; i < chars.Length; i++)
		{
			if (chars[i] == ch && chars[i - 1] == preceding)
			{
				count++;
			}
		}
		return count;
	}

	public void SaveState()
	{
		savedTokenStart = tokenStart;
		PreviousToken = CurrentToken;
	}

	/// <summary>
	/// Restores the saved kind and start, reloads currentChar from the formula at tokenStart and
	/// clears Text; position itself is not changed.
	/// </summary>
	public void RestoreState()
	{
		tokenStart = savedTokenStart;
		CurrentToken = PreviousToken;
		currentChar = formula[tokenStart];
		tokenText.Length = 0;
	}

	/// <summary>
	/// Starts as tInteger; a decimal part or exponent makes it tNumber, so "2.5E-3" is tNumber, and
	/// a colon after the digits makes "1:3" an Identifier.
	/// </summary>
	private void ReadNumber()
	{
		CurrentToken = FormulaToken.tInteger;
		ReadDigits();
		if (currentChar == numberFormat.NumberDecimalSeparator[0])
		{
			CurrentToken = FormulaToken.tNumber;
			tokenText.Append(currentChar);
			NextChar();
			ReadDigits();
		}
		// The exponent marker is matched in either case and may be followed by one sign.
		if (char.ToUpper(currentChar) == 'E')
		{
			CurrentToken = FormulaToken.tNumber;
			tokenText.Append(currentChar);
			NextChar();
			if (currentChar == '-' || currentChar == '+')
			{
				tokenText.Append(currentChar);
				NextChar();
			}
			ReadDigits();
		}
		else if (currentChar == ':')
		{
			CurrentToken = FormulaToken.Identifier;
			tokenText.Append(currentChar);
			NextChar();
			ReadDigits();
		}
	}

	private void ReadGreater()
	{
		NextChar();
		if (currentChar != '=')
		{
			CurrentToken = FormulaToken.tGreater;
			return;
		}
		NextChar();
		CurrentToken = FormulaToken.tGreaterEqual;
	}

	/// <summary>
	/// Produces "&lt;=", "&lt;&gt;" or "&lt;", consuming the second character only when it belongs
	/// to the operator.
	/// </summary>
	private void ReadLess()
	{
		NextChar();
		if (currentChar == '=')
		{
			NextChar();
			CurrentToken = FormulaToken.tLessEqual;
		}
		else if (currentChar == '>')
		{
			NextChar();
			CurrentToken = FormulaToken.tNotEqual;
		}
		else
		{
			CurrentToken = FormulaToken.tLessThan;
		}
	}

	private void ReadDigits()
	{
		while (char.IsDigit(currentChar))
		{
			tokenText.Append(currentChar);
			NextChar();
		}
	}

	/// <summary>
	/// Appends characters up to and including the close that matches open, using a stack for
	/// nesting, so "[a[b]]" is read through its final ']'.
	/// </summary>
	private void ReadBracketed(char open, char close)
	{
		Stack<char> stack = new Stack<char>();
		stack.Push(open);
		do
		{
			NextChar();
			tokenText.Append(currentChar);
			if (currentChar == open)
			{
				stack.Push(open);
			}
			else if (currentChar == close)
			{
				stack.Pop();
				if (stack.Count == 0)
				{
					return;
				}
			}
		}
		while (currentChar != chEOF);
	}

	/// <summary>
	/// Collects letters, digits, characters of code 128 or above and reference punctuation.
	/// Single-quoted stretches are copied whole and bracketed stretches run to their matching
	/// bracket. The result is then classed as a function, a constant, a DDE link, an error or a
	/// plain or 3D reference.
	/// </summary>
	private void ReadIdentifier()
	{
		bool hasExclamation = false;
		bool hasColon = false;
		int exclamationCount = 0;
		while (char.IsLetterOrDigit(currentChar) || currentChar >= 128 || currentChar == '_' || currentChar == '!' || currentChar == ':' || currentChar == '.' || currentChar == '$' || currentChar == '[' || currentChar == '\'' || currentChar == '#' || currentChar == ']')
		{
			if (currentChar == '!')
			{
				hasExclamation = true;
				exclamationCount++;
				// In a DDE link the '!' ends the part and is consumed without being appended.
				if (CurrentToken == FormulaToken.DDELink)
				{
					NextChar();
					break;
				}
				// A second '!' after a colon means the scan has run into a second qualified
				// reference, as in Sheet1!A1:Sheet2!B2. Rolling back to the colon ends this token
				// before it, and the colon is then read as a range token.
				if (exclamationCount > 1 && hasColon)
				{
					RollbackTo(':');
					break;
				}
			}
			else if (currentChar == ':')
			{
				hasColon = true;
			}
			tokenText.Append(currentChar);
			char closing = chEOF;
			if (currentChar == '[')
			{
				ReadBracketed(currentChar, ']');
			}
			else if (currentChar == '\'')
			{
				closing = currentChar;
			}
			if (closing != chEOF)
			{
				do
				{
					NextChar();
					tokenText.Append(currentChar);
				}
				while (currentChar != closing && currentChar != chEOF);
			}
			// Steps past the character just handled, including a closing quote or bracket.
			NextChar();
		}
		string text = tokenText.ToString();
		if (CurrentToken == FormulaToken.DDELink)
		{
			return;
		}
		// A following '(' makes the name a function call; the parenthesis is left for the next
		// token.
		if (currentChar == '(')
		{
			CurrentToken = FormulaToken.tFunction1;
			return;
		}
		// The remaining checks compare the text with fixed strings, most of them ignoring case
		// under the current culture. If none matches, the token is a 3D reference when a '!' was
		// seen.
		if (string.Compare(text, CellsColor.b("", 12), StringComparison.CurrentCultureIgnoreCase) == 0)
		{
			CurrentToken = FormulaToken.ValueTrue;
			return;
		}
		if (string.Compare(text, CellsColor.b("丷世丕丸⸹", 12), StringComparison.CurrentCultureIgnoreCase) == 0)
		{
			CurrentToken = FormulaToken.ValueFalse;
			return;
		}
		if (currentChar == '|')
		{
			NextChar();
			CurrentToken = FormulaToken.DDELink;
			return;
		}
		if (tokenText.ToString() == CellsColor.b("重軙直韉捗揤", 12))
		{
			CurrentToken = FormulaToken.Identifier3D;
			return;
		}
		if (tokenText.ToString().EndsWith(CellsColor.b("", 12)))
		{
			CurrentToken = FormulaToken.tError;
			return;
		}
		CurrentToken = hasExclamation ? FormulaToken.Identifier3D : FormulaToken.Identifier;
	}

	/// <summary>
	/// A run of spaces becomes one Space token holding all of them.
	/// </summary>
	private void ReadSpaces()
	{
		while (currentChar == ' ')
		{
			tokenText.Append(currentChar);
			NextChar();
		}
		CurrentToken = FormulaToken.Space;
	}

	/// <summary>
	/// Content is kept without the outer quotes, and a doubled quote is kept once, so "a""b" gives
	/// a"b. Reaching the end inside quotes throws through ReportError.
	/// </summary>
	private void ReadString(bool quoted)
	{
		char quote = '\0';
		if (quoted)
		{
			quote = currentChar;
			NextChar();
		}
		while (currentChar != chEOF)
		{
			if (quoted && currentChar == quote && IsClosingQuote())
			{
				NextChar();
				if (currentChar != quote)
				{
					return;
				}
			}
			tokenText.Append(currentChar);
			NextChar();
		}
		if (quoted)
		{
			ReportError(CellsColor.b("\vﾀᨆⅇ", 6) + quote + CellsColor.b("\vﾀᨆⅇ", 6), null);
		}
	}

	private bool IsClosingQuote()
	{
		if (lastQuoteIndex != -1)
		{
			// position is one past currentChar, so this is true only when the quote being read
			// sits at lastQuoteIndex.
			return position == lastQuoteIndex + 1;
		}
		return true;
	}

	/// <summary>
	/// Compares each name in FormulaUtil.ErrorNameToCode with the text that starts at the '#' and
	/// takes the first match in enumeration order. For a four-character name at index 0, position
	/// goes from 1 to 4, so NextChar reads index 4.
	/// </summary>
	private void ReadErrorCode()
	{
		ICollection<string> errorNames = FormulaUtil.ErrorNameToCode.Keys;
		string found = null;
		foreach (string errorName in errorNames)
		{
			if (string.Compare(errorName, 0, formula, position - 1, errorName.Length, StringComparison.CurrentCultureIgnoreCase) == 0)
			{
				found = errorName;
				break;
			}
		}
		tokenText.Length = 0;
		tokenText.Append(found);
		position += found.Length - 1;
		CurrentToken = FormulaToken.tError;
		NextChar();
	}

	/// <summary>
	/// Copies from '{' through '}'. Strings inside are read by ReadArrayString, so a '}' within
	/// quotes does not end the array, and an unclosed array throws.
	/// </summary>
	private void ReadArray()
	{
		tokenText.Length = 0;
		while (currentChar != '}' && currentChar != chEOF)
		{
			tokenText.Append(currentChar);
			if (currentChar == '"')
			{
				ReadArrayString();
			}
			else
			{
				NextChar();
			}
		}
		tokenText.Append(currentChar);
		if (currentChar == chEOF)
		{
			ReportError(CellsColor.b("\v\0\0\0\x0001\0\0\0スト", 4), null);
		}
		NextChar();
	}

	/// <summary>
	/// Unlike ReadString, this keeps the closing quote and both characters of a doubled quote, so
	/// the array text stays as written.
	/// </summary>
	private void ReadArrayString()
	{
		char quote = currentChar;
		NextChar();
		while (currentChar != chEOF)
		{
			tokenText.Append(currentChar);
			if (currentChar == quote)
			{
				NextChar();
				if (currentChar != quote)
				{
					break;
				}
				tokenText.Append(currentChar);
			}
			NextChar();
		}
		if (currentChar == chEOF)
		{
			ReportError(CellsColor.b("\vﾀᨆⅇ\v", 13), null);
		}
	}

	/// <summary>
	/// Always throws a FormulaException2 carrying the formula and position. A FormulaException2
	/// inner exception adds only its message; otherwise tokenStart is added, followed by any inner
	/// message.
	/// </summary>
	public void ReportError(string message, Exception innerException)
	{
		if (innerException is FormulaException2)
		{
			message = message + CellsColor.b("\vﾀᨆⅇ\v", 6) + innerException.Message;
		}
		else
		{
			message = message + CellsColor.b("\vﾀᨆⅇ\v", 6) + tokenStart;
			if (innerException != null)
			{
				message = message + CellsColor.b("\vﾀᨆⅇ\v", 6) + innerException.Message;
			}
		}
		throw new FormulaException2(message, formula, position, innerException);
	}

	/// <summary>
	/// Formats the message with the current kind and text, then throws through the other overload;
	/// null becomes empty.
	/// </summary>
	public void ReportError(string message)
	{
		if (message == null || message.Length == 0)
		{
			message = string.Empty;
		}
		string text = string.Format(CellsColor.b("\vﾀᨆⅇ考㴈", 3), message, CurrentToken, tokenText);
		ReportError(text, null);
	}

	public string Text
	{
		get
		{
			return tokenText.ToString();
		}
	}

	/// <summary>
	/// The character that produces Comma tokens; it defaults to ','.
	/// </summary>
	public char ListSeparator
	{
		get
		{
			return listSeparator;
		}
		set
		{
			listSeparator = value;
		}
	}

	/// <summary>
	/// Only the first character of NumberDecimalSeparator is used; it defaults to the current
	/// culture's format.
	/// </summary>
	public NumberFormatInfo NumberFormat
	{
		get
		{
			return numberFormat;
		}
		set
		{
			numberFormat = value;
		}
	}
}
