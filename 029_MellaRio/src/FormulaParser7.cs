/*
 * Splits spreadsheet formula text into tokens, one per ReadToken call, after SetFormula has loaded
 * the text and read its first character. ReadChar is the only step forward: it keeps the current
 * character in m_ch and the next read index in m_iPos, and yields END past the end. ReadToken
 * sends each character to ScanNumber or ScanOperator, which hand off to helpers for strings, sheet
 * names, identifiers, errors and array constants; each sets Token and leaves the token's text in
 * m_sbText, exposed as Output. SaveState and RestoreState move back to a recorded token, and
 * failures surface as FormulaArgumentException.
 */
using System;
using System.Globalization;
using System.Text;
using System.Collections.Generic;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Parser.Biff_Records.Formula;

internal class FormulaParser7
{
    #region Const
    /// <summary>
    /// ReadChar returns this once the text is used up; every scanning loop stops on it.
    /// </summary>
    const char END = (char)1;
    #endregion

    #region Ctor
    public FormulaParser7(XlsWorkbook book)
	{
		if (book == null)
			throw new ArgumentNullException("book");
		m_book = book;
	}
	#endregion

    #region Public Methods
    /// <summary>
    /// Leaves m_ch holding text[0] and m_iPos at 1, so ReadToken can start scanning at once; must
    /// run before any ReadToken.
    /// </summary>
    public void SetFormula(string text)
	{
		m_text = text;
		m_iLength = text.Length;
		m_iPos = 0;
		ReadChar();
	}

	/// <summary>
	/// Each pass tries one scanner; a character no scanner accepts, such as a control character,
	/// leaves Token None and is skipped. A DDELink token is kept so the scanners can treat the next
	/// part as the rest of the link.
	/// </summary>
	public void ReadToken()
	{
		PreviousToken = Token;
		m_savepos = m_curposition;
		m_sbText.Length = 0;
		if (Token != FormulaToken.DDELink)
			Token = FormulaToken.None;

		char chDecimal = m_NumberFormatInformation.NumberDecimalSeparator[0];
		char chFirst = ' ';
		char chSecond = ' ';
		// The neighbours come from the first place the current character occurs in the text. A
		// decimal separator starts a number only when both neighbours are digits.
		if (m_text.IndexOf(m_ch) > 0)
			chFirst = m_text[m_text.IndexOf(m_ch) - 1];
		if (m_text.IndexOf(m_ch) < m_text.Length - 1)
			chSecond = m_text[m_text.IndexOf(m_ch) + 1];

		while (true)
		{
			// m_iPos is already one past m_ch, so this records the index after the token's first
			// character.
			m_curposition = m_iPos;
			if (char.IsDigit(m_ch) || m_ch == '.'
				|| (m_ch == chDecimal && char.IsDigit(chFirst) && char.IsDigit(chSecond)))
				ScanNumber();
			else
				ScanOperator();

			// END always produces EndOfFormula, so the loop ends at the end of the text.
			if (Token != FormulaToken.None)
				return;
			ReadChar();
		}
	}

    public void SaveState()
    {
        m_savepos = m_curposition;
        PreviousToken = Token;
    }

    /// <summary>
    /// Reloads m_ch from the saved index, but m_iPos is left where scanning stopped.
    /// </summary>
    public void RestoreState()
    {
        m_curposition = m_savepos;
        Token = PreviousToken;
        m_ch = m_text[m_curposition];
        m_sbText.Length = 0;
    }

	/// <summary>
	/// Always throws. An inner FormulaArgumentException already carries its context, so only its
	/// message is added; otherwise the position is added.
	/// </summary>
	public void ThrowParseError(string message, Exception innerException)
	{
		if (innerException is FormulaArgumentException)
		{
			message = message + ". " + innerException.Message;
		}
		else
		{
			message = message + ". Position: " + m_curposition;
			if (innerException != null)
				message = message + ". " + innerException.Message;
		}
		throw new FormulaArgumentException(message, m_text, m_iPos, innerException);
	}

	public void ThrowFormattedError(string message)
	{
		if (message == null || message.Length == 0)
			message = string.Empty;
		string strError = string.Format("{0} Token: {1}, text: {2}", message, Token, m_sbText);
		ThrowParseError(strError, null);
	}
    #endregion

    #region Private Methods
    /// <summary>
    /// After the last character m_iPos stops at the length and m_ch stays END on every later call.
    /// </summary>
    private void ReadChar()
	{
		if (m_iPos < m_iLength)
		{
			m_ch = m_text[m_iPos];
			m_iPos++;
		}
		else
			m_ch = END;
	}

	/// <summary>
	/// Moves back to the last cChar at or before m_iPos and drops the buffered text read after it.
	/// For m_iPos 17 with the colon at 9, m_iPos becomes 10 and the last 7 buffered characters are
	/// removed.
	/// </summary>
	private void StepBackTo(char cChar)
	{
		int i = Math.Min(m_text.Length - 1, m_iPos);
		int new_pos = m_text.LastIndexOf(cChar, i);
		if (new_pos >= 0)
		{
			int iCount = m_iPos - new_pos;
			m_iPos = new_pos + 1;
			m_sbText.Remove(m_sbText.Length - iCount + 1, iCount - 1);
			m_ch = cChar;
		}
	}

	/// <summary>
	/// Single-character operators consume their character before setting Token, so the next call
	/// starts on the following character.
	/// </summary>
	private void ScanOperator()
	{
		switch (m_ch)
		{
			case END:
				Token = FormulaToken.EndOfFormula;
				break;
			case '"':
				m_SEcharem = -1;
				ScanQuotes(true);
				Token = FormulaToken.tStringConstant;
				break;
			case '#':
				ScanError();
				break;
			case '%':
				ReadChar();
				Token = FormulaToken.tPercent;
				break;
			case '&':
				ReadChar();
				Token = FormulaToken.tConcat;
				break;
			case '\'':
				ScanSheetName();
				break;
			case '(':
				ReadChar();
				Token = FormulaToken.tParentheses;
				break;
			case ')':
				ReadChar();
				Token = FormulaToken.CloseParenthesis;
				break;
			case '*':
				ReadChar();
				Token = FormulaToken.tMul;
				break;
			case '+':
				ReadChar();
				Token = FormulaToken.tAdd;
				break;
			case '-':
				ReadChar();
				Token = FormulaToken.tSub;
				break;
			case '/':
				ReadChar();
				Token = FormulaToken.tDiv;
				break;
			case ':':
				ReadChar();
				Token = FormulaToken.tCellRange;
				break;
			case '<':
				ScanLessOperator();
				break;
			case '=':
				ReadChar();
				Token = FormulaToken.tEqual;
				break;
			case '>':
				ScanGreaterOperator();
				break;
			case '^':
				Token = FormulaToken.tPower;
				ReadChar();
				break;
			case '{':
				ScanArray();
				Token = FormulaToken.tArray1;
				break;
			default:
				// Checked before the identifier case so a separator such as ';' gives Comma rather
				// than an empty identifier.
				if (m_ch == m_cListSeparator)
				{
					ReadChar();
					Token = FormulaToken.Comma;
				}
				else if (m_ch > ' ')
				{
					ScanStringOrIdentifier();
				}
				else if (m_ch == ' ')
				{
					ScanSpace();
				}
				break;
		}
	}

	/// <summary>
	/// When the text has "'!" and its apostrophes are odd in number, m_SEcharem marks the last
	/// apostrophe as the only closing one. In 'a'b'!A1 that is index 4, so the inner apostrophe
	/// stays in the name and the token becomes Identifier3D "a'b!A1".
	/// </summary>
	private void ScanSheetName()
	{
		m_SEcharem = -1;
		if (m_text.Contains("'!"))
		{
			int iQuotes = CommonMembCount(m_text, '\'');
			if (iQuotes % 2 != 0
				|| (iQuotes / CommonStringCount(m_text, '!', '\'') <= 2
					&& (CommonCharCount(m_text, '(') + CommonCharCount(m_text, ')')) % 2 != 0))
			{
				if (m_text.IndexOf('\'', m_iPos) > m_text.IndexOf('"', m_iPos))
					m_SEcharem = m_text.LastIndexOf('\'');
			}
		}
		ScanQuotes(true);
		// After a DDE link only one character past the closing quote is skipped, and Token stays
		// DDELink.
		if (PreviousToken == FormulaToken.DDELink)
		{
			ReadChar();
		}
		else
		{
			Token = FormulaToken.Identifier;
			ScanStringOrIdentifier();
		}
	}

	private void ScanLessOperator()
	{
		ReadChar();
		switch (m_ch)
		{
			case '=':
				ReadChar();
				Token = FormulaToken.tLessEqual;
				break;
			case '>':
				ReadChar();
				Token = FormulaToken.tNotEqual;
				break;
			default:
				Token = FormulaToken.tLessThan;
				break;
		}
	}

	private void ScanGreaterOperator()
	{
		ReadChar();
		switch (m_ch)
		{
			case '=':
				ReadChar();
				Token = FormulaToken.tGreaterEqual;
				break;
			default:
				Token = FormulaToken.tGreater;
				break;
		}
	}

	/// <summary>
	/// "1.5E-3" gives tNumber with that text. Digits followed by ':', as in "2:4", give an
	/// Identifier row range, but only when no exponent was read.
	/// </summary>
	private void ScanNumber()
	{
		Token = FormulaToken.tInteger;
		ScanExact();
		if (m_ch == '.')
		{
			Token = FormulaToken.tNumber;
			m_sbText.Append(m_ch);
			ReadChar();
			ScanExact();
		}
		if (char.ToUpper(m_ch) == 'E')
		{
			Token = FormulaToken.tNumber;
			m_sbText.Append(m_ch);
			ReadChar();
			if (m_ch == '-' || m_ch == '+')
			{
				m_sbText.Append(m_ch);
				ReadChar();
			}
			ScanExact();
		}
		else if (m_ch == ':')
		{
			Token = FormulaToken.Identifier;
			m_sbText.Append(m_ch);
			ReadChar();
			ScanExact();
		}
	}

	private void ScanExact()
	{
		while (char.IsDigit(m_ch))
		{
			m_sbText.Append(m_ch);
			ReadChar();
		}
	}

	/// <summary>
	/// The whole run of spaces stays in Output, so the caller can see how many there were.
	/// </summary>
	private void ScanSpace()
	{
		while (m_ch == ' ')
		{
			m_sbText.Append(m_ch);
			ReadChar();
		}
		Token = FormulaToken.Space;
	}

	/// <summary>
	/// Scans the quoted text; a doubled quotation mark stands for one.
	/// </summary>
	private void ScanQuotes(bool bHasQuotMark)
	{
		char chQuotMark = '\0';
		if (bHasQuotMark)
		{
			chQuotMark = m_ch;
			ReadChar();
		}
		while (m_ch != END)
		{
			// WasApostrophe decides whether this quote can close the string; a doubled quote adds
			// one quote and scanning goes on.
			if (bHasQuotMark && m_ch == chQuotMark && WasApostrophe())
			{
				ReadChar();
				if (m_ch != chQuotMark)
					return;
			}
			m_sbText.Append(m_ch);
			ReadChar();
		}
		if (bHasQuotMark)
			ThrowParseError("Closing " + chQuotMark + " not found", null);
	}

	/// <summary>
	/// Counts every cChar, quoted or not.
	/// </summary>
	private int CommonMembCount(string text, char cChar)
	{
		char ch;
		int num = 0;
		char[] charArray1 = text.ToCharArray();
		for (int i = 0; i < charArray1.Length; i++)
		{
			ch = charArray1[i];
			if (ch == cChar)
			{
				num++;
			}
		}
		return num;
	}

	/// <summary>
	/// Counts each cChar directly preceded by chPrevious, such as each "'!".
	/// </summary>
	private int CommonStringCount(string text, char cChar, char chPrevious)
	{
		int num = 0;
		char[] in_chars = text.ToCharArray();
		for (int num2 = 0; num2 < in_chars.Length; num2++)
		{
			if ((in_chars[num2] == cChar) && (in_chars[num2 - 1] == chPrevious))
			{
				num++;
			}
		}
		return num;
	}

	/// <summary>
	/// Counts cChar only outside apostrophe-quoted runs; each apostrophe flips the state, so
	/// "'a(b'(" counts 1.
	/// </summary>
	private int CommonCharCount(string text, char cChar)
	{
		char[] charArray1 = text.ToCharArray();
		bool flag1 = false;
		int num = 0;
		foreach (char a in charArray1)
		{
			if (a == cChar && !flag1)
			{
				num++;
			}
			if (a == '\'')
			{
				flag1 = !flag1;
			}
		}
		return num;
	}

	/// <summary>
	/// The stack tracks nesting, so "[a[b]]" ends only at the outer ']'. That bracket is appended
	/// and left in m_ch for the caller's ReadChar to pass.
	/// </summary>
	private void ScanBrackets(char chOpen, char chClose)
	{
		Stack<char> _deq = new Stack<char>();
		_deq.Push(chOpen);
		while (true)
		{
			ReadChar();
			m_sbText.Append(m_ch);
			if (m_ch == chOpen)
			{
				_deq.Push(chOpen);
			}
			else if (m_ch == chClose)
			{
				_deq.Pop();
				if (_deq.Count == 0)
					return;
			}
			if (m_ch == END)
				return;
		}
	}

	/// <summary>
	/// With m_SEcharem at -1 any quote can close. Otherwise only the character at index m_SEcharem
	/// can, since m_iPos is one past m_ch.
	/// </summary>
	private bool WasApostrophe()
	{
		if(m_SEcharem != -1)
		{
			return m_iPos == m_SEcharem+1;
		}
		return true;
	}

	private static bool IsIdentifierChar(char ch)
	{
		// Characters at 128 and above count, so names may use non-ASCII letters.
		if (char.IsLetterOrDigit(ch) || ch >= 128)
			return true;
		switch (ch)
		{
			case '_':
			case '!':
			case ':':
			case '.':
			case '$':
			case '[':
			case '\'':
			case '#':
			case ']':
				return true;
			default:
				return false;
		}
	}

	/// <summary>
	/// Reads identifier characters, copying bracketed and apostrophe-quoted parts whole, then sets
	/// the kind from the text and the next character.
	/// </summary>
	private void ScanStringOrIdentifier()
	{
		bool bHasSheet = false;
		bool bHasRange = false;
		int iSheetMarks = 0;
		char chQuotMark;

		while (IsIdentifierChar(m_ch))
		{
			if (m_ch == '!')
			{
				bHasSheet = true;
				iSheetMarks++;
				if (Token == FormulaToken.DDELink)
				{
					ReadChar();
					break;
				}
				// In "Sheet1!A1:Sheet2!B2" the second '!' sends scanning back to the colon. The
				// token becomes "Sheet1!A1", and the next call reads ':' as tCellRange.
				if (iSheetMarks > 1 && bHasRange)
				{
					StepBackTo(':');
					break;
				}
			}
			else if (m_ch == ':')
			{
				bHasRange = true;
			}

			m_sbText.Append(m_ch);
			// END marks that no quoted part follows.
			chQuotMark = END;
			if (m_ch == '[')
				ScanBrackets(m_ch, ']');
			else if (m_ch == '\'')
				chQuotMark = m_ch;

			if (chQuotMark != END)
			{
				// Copies up to and including the next apostrophe; a doubled apostrophe gets no
				// special handling here.
				do
				{
					ReadChar();
					m_sbText.Append(m_ch);
				}
				while (m_ch != chQuotMark && m_ch != END);
			}
			ReadChar();
		}

		string strName; strName = m_sbText.ToString();

		if (Token == FormulaToken.DDELink)
			return;

		if (m_ch == '(')
		{
			Token = FormulaToken.tFunction1;
			return;
		}
		// The comparison ignores case under the current culture, so "true" and "True" also match.
		if (string.Compare(strName, "TRUE", StringComparison.CurrentCultureIgnoreCase) == 0)
		{
			Token = FormulaToken.ValueTrue;
			return;
		}
		if (string.Compare(strName, "FALSE", StringComparison.CurrentCultureIgnoreCase) == 0)
		{
			Token = FormulaToken.ValueFalse;
			return;
		}
		if (m_ch == '|')
		{
			ReadChar();
			Token = FormulaToken.DDELink;
			return;
		}
		// A bare "#REF" is a 3D identifier, while text ending "#REF!", as in "Sheet1!#REF!", is an
		// error constant.
		if (m_sbText.ToString() == "#REF")
		{
			Token = FormulaToken.Identifier3D;
			return;
		}
		if (m_sbText.ToString().EndsWith("#REF!"))
		{
			Token = FormulaToken.tError;
			return;
		}

		Token = bHasSheet ? FormulaToken.Identifier3D : FormulaToken.Identifier;
	}

	/// <summary>
	/// Matches error names at the '#' (index m_iPos - 1), taking the first key that fits. For
	/// "#N/A" at index 0, m_iPos moves from 1 to 4, and ReadChar then reads the character after the
	/// name.
	/// </summary>
	private void ScanError()
	{
		string strError = null;
		foreach (string strName in FormulaUtil.ErrorNameToCode.Keys)
		{
			if (string.Compare(strName, 0, m_text, m_iPos - 1, strName.Length, StringComparison.CurrentCultureIgnoreCase) == 0)
			{
				strError = strName;
				break;
			}
		}

		m_sbText.Length = 0;
		m_sbText.Append(strError);
		m_iPos += strError.Length - 1;
		Token = FormulaToken.tError;
		ReadChar();
	}

	/// <summary>
	/// Copies the braces and their contents into Output. Strings go through ScanArrayString so that
	/// a '}' inside quotes does not end the array.
	/// </summary>
	private void ScanArray()
	{
		m_sbText.Length = 0;
		while (m_ch != '}' && m_ch != END)
		{
			m_sbText.Append(m_ch);
			if (m_ch == '"')
				ScanArrayString();
			else
				ReadChar();
		}
		m_sbText.Append(m_ch);
		if (m_ch == END)
			ThrowParseError("Array constant is not closed", null);
		ReadChar();
	}

	/// <summary>
	/// Keeps the quotes and both halves of a doubled quote. It stops on the character after the
	/// closing quote without appending it, and ScanArray appends it next.
	/// </summary>
	private void ScanArrayString()
	{
		char chQuotMark = m_ch;
		ReadChar();
		while (m_ch != END)
		{
			m_sbText.Append(m_ch);
			if (m_ch == chQuotMark)
			{
				ReadChar();
				if (m_ch != chQuotMark)
					break;
				m_sbText.Append(m_ch);
			}
			ReadChar();
		}
		if (m_ch == END)
			ThrowParseError("String in array constant is not closed", null);
	}

	#endregion

	#region Private fields
	private char m_ch;
	private int m_iLength = 0;
	/// <summary>
	/// Index of the next character to read, one past the index of m_ch.
	/// </summary>
	private int m_iPos = 0;
	private string m_text;
	private int m_curposition;
	/// <summary>
	/// Public fields that the caller reads after each ReadToken.
	/// </summary>
	public FormulaToken Token;
	public FormulaToken PreviousToken;
	private int m_savepos;
	private XlsWorkbook m_book = null;
	private StringBuilder m_sbText = new StringBuilder();
	private char m_cListSeparator = ',';
	private NumberFormatInfo m_NumberFormatInformation = NumberFormatInfo.CurrentInfo;
	/// <summary>
	/// Index of the only apostrophe ScanQuotes may treat as closing; -1 allows any.
	/// </summary>
	private int m_SEcharem = -1;
	#endregion

	#region Properties
    /// <summary>
    /// Text of the last scanned token; error and array tokens replace any earlier buffer contents.
    /// </summary>
    public string Output { get { return m_sbText.ToString(); } }
    public char ListSeparator { get { return m_cListSeparator; } set { m_cListSeparator = value; } }
    public NumberFormatInfo NumberFormat
    {
        get { return m_NumberFormatInformation; }
        set { m_NumberFormatInformation = value; }
    }
    #endregion
}
