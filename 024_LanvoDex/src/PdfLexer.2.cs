using LanvoDex.Exporting;
using System;
using System.Text;

internal class PdfLexer
{
	private TokenType currentToken;

	private char currentChar;

	private char nextChar;

	private byte[] data;

	/// <summary>
	/// Index of the next byte to load into nextChar. Once reading starts, currentChar trails it by
	/// two.
	/// </summary>
	private int position;

	private static string[] markers;

	private StringBuilder buffer = new StringBuilder();

	internal TokenType CurrentToken
	{
		get
		{
			return currentToken;
		}
	}

	internal StringBuilder Buffer
	{
		get
		{
			return buffer;
		}
	}

	public int Position
	{
		get
		{
			return position;
		}
		set
		{
			position = value;
		}
	}

	public char CurrentChar
	{
		get
		{
			return currentChar;
		}
		set
		{
			currentChar = value;
		}
	}

	public char NextChar
	{
		get
		{
			return nextChar;
		}
		set
		{
			nextChar = value;
		}
	}

	public byte[] Data
	{
		get
		{
			return data;
		}
	}

	public PdfLexer(byte[] A_0)
	{
		data = A_0;
	}

	/// <summary>
	/// Dispatches on the first non-whitespace char. Quotes and letters start operators, '(' and '['
	/// start strings, a sign, dot or digit starts a number, '/' starts a name, and '&lt;' starts a
	/// hex string or dictionary.
	/// </summary>
	public TokenType NextToken()
	{
		ResetBuffer();
		char c = SkipWhitespace();
		switch (c)
		{
		case '"':
		case '\'':
			return currentToken = ReadOperator();
		case '%':
			return currentToken = ReadComment();
		case '(':
		case '[':
			return currentToken = ReadString();
		case '+':
		case '-':
		case '.':
			return currentToken = ReadNumber();
		case '/':
			return currentToken = ReadName();
		case '<':
			return currentToken = ReadHexString();
		}
		if (char.IsDigit(c))
		{
			return currentToken = ReadNumber();
		}
		if (char.IsLetter(c))
		{
			return currentToken = ReadOperator();
		}
		if (c == '\uffff')
		{
			currentToken = TokenType.EndOfFile;
			return TokenType.EndOfFile;
		}
		// Any other char is skipped alone. None is returned and CurrentToken keeps the previous
		// token.
		Advance();
		return TokenType.None;
	}

	private void ResetBuffer()
	{
		buffer.Length = 0;
	}

	/// <summary>
	/// Also skips DEL (0x7F). On a new lexer both chars are '\0', which counts as whitespace. The
	/// first call therefore advances twice, leaving currentChar as data[0] and nextChar as data[1].
	/// </summary>
	private char SkipWhitespace()
	{
		while (currentChar != '\uffff')
		{
			if (!IsWhitespace(currentChar) && currentChar != '\u007f')
			{
				return currentChar;
			}
			Advance();
		}
		return currentChar;
	}

	internal char Advance()
	{
		if (data.Length <= position)
		{
			currentChar = '\uffff';
			nextChar = '\uffff';
			return currentChar;
		}
		currentChar = nextChar;
		nextChar = (char)data[position];
		position++;
		return currentChar;
	}

	private TokenType ReadComment()
	{
		ResetBuffer();
		char c;
		do
		{
			c = AppendAndAdvance();
		}
		while (c != '\n' && c != '\uffff');
		return TokenType.Comment;
	}

	private TokenType ReadName()
	{
		ResetBuffer();
		char c;
		do
		{
			c = AppendAndAdvance();
		}
		while (!IsWhitespace(c) && !IsDelimiter(c));
		return TokenType.Name;
	}

	/// <summary>
	/// Takes a sign, then digits and dots, so '-3.5' is one token, still reported as Integer.
	/// </summary>
	private TokenType ReadNumber()
	{
		char c = currentChar;
		if (c == '+' || c == '-')
		{
			buffer.Append(currentChar);
			c = Advance();
		}
		while (char.IsDigit(c) || c == '.')
		{
			buffer.Append(currentChar);
			c = Advance();
		}
		return TokenType.Integer;
	}

	/// <summary>
	/// A '(' reads one literal, then steps past its closing ')', which ReadLiteral appends but
	/// leaves current. A '[' reads a whole array as one String token. Literals inside it go through
	/// ReadLiteral, so brackets within them don't end the array.
	/// </summary>
	private TokenType ReadString()
	{
		ResetBuffer();
		char open = currentChar;
		char c = AppendAndAdvance();
		if (open == '(')
		{
			string text = ReadLiteral(c);
			buffer.Append(text);
			Advance();
			return TokenType.String;
		}
		while (true)
		{
			if (c == '(')
			{
				c = AppendAndAdvance();
				string text = ReadLiteral(c);
				buffer.Append(text);
				c = Advance();
			}
			else if (c == ']')
			{
				AppendAndAdvance();
				return TokenType.String;
			}
			else if (c == '\uffff')
			{
				return TokenType.String;
			}
			else
			{
				c = AppendAndAdvance();
			}
		}
	}

	/// <summary>
	/// Counts nested parentheses, so '(a(b)c)' ends only at the final ')'. A backslash copies
	/// itself and the next char, so an escaped ')' never closes. The result includes the closing
	/// ')' but not the opening one, which the caller already appended.
	/// </summary>
	private string ReadLiteral(char A_0)
	{
		int depth = 0;
		string text = "";
		while (true)
		{
			if (A_0 == '\\')
			{
				text += A_0.ToString();
				A_0 = Advance();
				text += A_0.ToString();
				A_0 = Advance();
			}
			else if (A_0 == '(')
			{
				depth++;
				text += A_0.ToString();
				A_0 = Advance();
			}
			else if (A_0 == ')' && depth != 0)
			{
				text += A_0.ToString();
				A_0 = Advance();
				depth--;
			}
			else if (A_0 == ')')
			{
				text += A_0.ToString();
				return text;
			}
			else if (A_0 == '\uffff')
			{
				return text;
			}
			else
			{
				text += A_0.ToString();
				A_0 = Advance();
			}
		}
	}

	/// <summary>
	/// Tracks nesting so '&lt;&lt;a&gt;&gt;' comes back whole. Depth reaches 1 at the second '&lt;'
	/// and returns to 0 at the first '&gt;', then the second '&gt;' ends the token. Dictionaries
	/// therefore arrive as HexString tokens.
	/// </summary>
	private TokenType ReadHexString()
	{
		char open = '<';
		char close = '>';
		int depth = 0;
		char c = AppendAndAdvance();
		while (true)
		{
			if (c == open)
			{
				depth++;
				c = AppendAndAdvance();
			}
			else if (c == close)
			{
				if (depth == 0)
				{
					AppendAndAdvance();
					return TokenType.HexString;
				}
				c = AppendAndAdvance();
				depth--;
			}
			else if (c == '\uffff')
			{
				return TokenType.HexString;
			}
			else
			{
				c = AppendAndAdvance();
			}
		}
	}

	private TokenType ReadOperator()
	{
		ResetBuffer();
		char c = currentChar;
		while (IsOperatorChar(c))
		{
			c = AppendAndAdvance();
		}
		return TokenType.Operator;
	}

	/// <summary>
	/// Takes letters plus quote and '*' characters, so an operator like T* is read as one token.
	/// </summary>
	private bool IsOperatorChar(char A_0)
	{
		if (char.IsLetter(A_0))
		{
			return true;
		}
		return A_0 == '"' || A_0 == '\'' || A_0 == '*';
	}

	private char AppendAndAdvance()
	{
		buffer.Append(currentChar);
		return Advance();
	}

	/// <summary>
	/// Treats '\0' as whitespace along with the usual space and control characters.
	/// </summary>
	private bool IsWhitespace(char A_0)
	{
		switch (A_0)
		{
		case '\0':
		case '\t':
		case '\n':
		case '\f':
		case '\r':
		case ' ':
			return true;
		default:
			return false;
		}
	}

	private bool IsDelimiter(char A_0)
	{
		switch (A_0)
		{
		case '%':
		case '(':
		case ')':
		case '/':
		case '<':
		case '>':
		case '[':
		case ']':
			return true;
		default:
			return false;
		}
	}

	/// <summary>
	/// First checks whether nextChar alone is a marker. Then it checks a two-char string: nextChar
	/// plus data[position], or, when nextChar is whitespace, data[position] plus the byte after it.
	/// </summary>
	private bool IsAtMarker()
	{
		char c = nextChar;
		int offset = 0;
		if (Array.IndexOf<string>(markers, c.ToString()) >= 0)
		{
			return true;
		}
		if (IsWhitespace(c))
		{
			c = (char)data[position];
			offset++;
		}
		string text = c.ToString();
		c = (char)data[position + offset];
		text += c.ToString();
		if (Array.IndexOf<string>(markers, text) >= 0)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Markers that IsAtMarker compares against.
	/// </summary>
	static PdfLexer()
	{
		markers = new string[4]
		{
			"%PDF-",
			"%PDF",
			"<<",
			">>"
		};
	}
}
