using System;
using System.Text;
using LanvoDex.Exporting;

internal class PdfLexer
{
	internal TokenType CurrentTokenType
	{
		get
		{
			return this.m_tokenType;
		}
	}

	internal StringBuilder TokenText
	{
		get
		{
			return this.m_buffer;
		}
	}

	/// <summary>
	/// Index of the next byte to load into NextChar; setting it alone leaves CurrentChar and
	/// NextChar holding bytes from the old position.
	/// </summary>
	public int Position
	{
		get
		{
			return this.m_index;
		}
		set
		{
			this.m_index = value;
		}
	}

	public char CurrentChar
	{
		get
		{
			return this.m_currentChar;
		}
		set
		{
			this.m_currentChar = value;
		}
	}

	public char NextChar
	{
		get
		{
			return this.m_nextChar;
		}
		set
		{
			this.m_nextChar = value;
		}
	}

	public byte[] InputBytes
	{
		get
		{
			return this.m_stream;
		}
	}

	public PdfLexer(byte[] data)
	{
		this.m_stream = data;
	}

	/// <summary>
	/// An unmatched character such as ')' is consumed and reported as None, so repeated calls still
	/// make progress.
	/// </summary>
	public TokenType NextToken()
	{
		this.ClearBuffer();
		char currentChar = this.SkipWhiteSpace();
		switch (currentChar)
		{
		case '"':
		case '\'':
			return this.m_tokenType = this.ProcessOperator();
		case '%':
			return this.m_tokenType = this.ProcessComment();
		case '(':
		case '[':
			return this.m_tokenType = this.ProcessString();
		case '+':
		case '-':
		case '.':
			return this.m_tokenType = this.ProcessInteger();
		case '/':
			return this.m_tokenType = this.ProcessName();
		case '<':
			return this.m_tokenType = this.ProcessHexString();
		}
		if (char.IsDigit(currentChar))
		{
			return this.m_tokenType = this.ProcessInteger();
		}
		if (char.IsLetter(currentChar))
		{
			return this.m_tokenType = this.ProcessOperator();
		}
		if (currentChar == '\uffff')
		{
			return this.m_tokenType = TokenType.Eof;
		}
		this.Advance();
		return TokenType.None;
	}

	private void ClearBuffer()
	{
		this.m_buffer.Length = 0;
	}

	private char SkipWhiteSpace()
	{
		while (this.m_currentChar != '\uffff')
		{
			char currentChar = this.m_currentChar;
			if (currentChar != '\u007f' && !this.IsWhiteSpace(currentChar))
			{
				return this.m_currentChar;
			}
			this.Advance();
		}
		return this.m_currentChar;
	}

	/// <summary>
	/// Each byte is cast directly to a char with a code from 0 to 255.
	/// </summary>
	internal char Advance()
	{
		if (this.m_stream.Length > this.m_index)
		{
			this.m_currentChar = this.m_nextChar;
			this.m_nextChar = (char)this.m_stream[this.m_index++];
		}
		else
		{
			this.m_currentChar = '\uffff';
			this.m_nextChar = '\uffff';
		}
		return this.m_currentChar;
	}

	/// <summary>
	/// Stores the current character before moving, so each token keeps its first character.
	/// </summary>
	private char GetNextChar()
	{
		this.m_buffer.Append(this.m_currentChar);
		return this.Advance();
	}

	/// <summary>
	/// Stops at '\n', which stays current and is then skipped as whitespace on the next call.
	/// </summary>
	private TokenType ProcessComment()
	{
		this.ClearBuffer();
		char currentChar;
		do
		{
			currentChar = this.GetNextChar();
		}
		while (currentChar != '\n' && currentChar != '\uffff');
		return TokenType.Comment;
	}

	/// <summary>
	/// Keeps the leading '/' and stops before whitespace or a delimiter, so "/Type/Page" yields
	/// "/Type" and then "/Page".
	/// </summary>
	private TokenType ProcessName()
	{
		this.ClearBuffer();
		char currentChar;
		do
		{
			currentChar = this.GetNextChar();
		}
		while (!this.IsWhiteSpace(currentChar) && !this.IsDelimiter(currentChar) && currentChar != '\uffff');
		return TokenType.Name;
	}

	/// <summary>
	/// Relies on NextToken having cleared the buffer; it takes an optional sign and then digits and
	/// dots, so "-12.5" stays one token.
	/// </summary>
	private TokenType ProcessInteger()
	{
		char currentChar = this.m_currentChar;
		if (currentChar == '+' || currentChar == '-')
		{
			this.m_buffer.Append(this.m_currentChar);
			currentChar = this.Advance();
		}
		while (char.IsDigit(currentChar) || currentChar == '.')
		{
			this.m_buffer.Append(this.m_currentChar);
			currentChar = this.Advance();
		}
		return TokenType.Integer;
	}

	/// <summary>
	/// For '(' the helper returns text through the matching ')', then Advance steps past it, so
	/// "(a(b)c)" is kept whole. For '[' characters are copied until ']', with parenthesized parts
	/// read through the helper so that a ']' inside them does not end the token.
	/// </summary>
	private TokenType ProcessString()
	{
		this.ClearBuffer();
		char opening = this.m_currentChar;
		char c = this.GetNextChar();
		if (opening == '(')
		{
			this.m_buffer.Append(this.ProcessString(c));
			this.Advance();
			return TokenType.String;
		}
		while (true)
		{
			if (c == '(')
			{
				c = this.GetNextChar();
				this.m_buffer.Append(this.ProcessString(c));
				c = this.Advance();
			}
			else if (c == ']')
			{
				this.GetNextChar();
				return TokenType.String;
			}
			else if (c == '\uffff')
			{
				return TokenType.String;
			}
			else
			{
				c = this.GetNextChar();
			}
		}
	}

	/// <summary>
	/// num counts open nested parentheses; a backslash copies itself and the next character, so
	/// "\)" never closes the string. The final ')' is left current for the caller to step past.
	/// </summary>
	private string ProcessString(char in_chr)
	{
		int num = 0;
		string text = "";
		while (true)
		{
			if (in_chr == '\\')
			{
				text += in_chr.ToString();
				in_chr = this.Advance();
				text += in_chr.ToString();
				in_chr = this.Advance();
			}
			else if (in_chr == '(')
			{
				num++;
				text += in_chr.ToString();
				in_chr = this.Advance();
			}
			else if (in_chr == ')')
			{
				if (num == 0)
				{
					text += in_chr.ToString();
					return text;
				}
				text += in_chr.ToString();
				in_chr = this.Advance();
				num--;
			}
			else if (in_chr == '\uffff')
			{
				return text;
			}
			else
			{
				text += in_chr.ToString();
				in_chr = this.Advance();
			}
		}
	}

	/// <summary>
	/// Counts nested '&lt;', so "&lt;&lt;a&gt;&gt;" comes back whole as one HexString with all four
	/// delimiters in the buffer.
	/// </summary>
	private TokenType ProcessHexString()
	{
		int i = 0;
		char c = this.GetNextChar();
		while (true)
		{
			if (c == '<')
			{
				i++;
				c = this.GetNextChar();
			}
			else if (c == '>')
			{
				if (i == 0)
				{
					this.GetNextChar();
					return TokenType.HexString;
				}
				c = this.GetNextChar();
				i--;
			}
			else if (c == '\uffff')
			{
				return TokenType.HexString;
			}
			else
			{
				c = this.GetNextChar();
			}
		}
	}

	private TokenType ProcessOperator()
	{
		this.ClearBuffer();
		char currentChar = this.m_currentChar;
		while (this.IsOperatorCharacter(currentChar))
		{
			currentChar = this.GetNextChar();
		}
		return TokenType.Operator;
	}

	private bool IsOperatorCharacter(char c)
	{
		return char.IsLetter(c) || c == '"' || c == '\'' || c == '*';
	}

	/// <summary>
	/// Checks NextChar against s_keywords, then checks a two-character string from the following
	/// bytes, starting one byte later when NextChar is whitespace.
	/// </summary>
	private bool IsKeyword()
	{
		char c = this.m_nextChar;
		int offset = 0;
		if (Array.IndexOf<string>(PdfLexer.s_keywords, c.ToString()) >= 0)
		{
			return true;
		}
		if (this.IsWhiteSpace(c))
		{
			c = (char)this.m_stream[this.m_index];
			offset++;
		}
		string text = c.ToString();
		c = (char)this.m_stream[this.m_index + offset];
		text += c.ToString();
		return Array.IndexOf<string>(PdfLexer.s_keywords, text) >= 0;
	}

	private bool IsDelimiter(char c)
	{
		switch (c)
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

	private bool IsWhiteSpace(char c)
	{
		switch (c)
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

	private byte[] m_stream;

	private int m_index;

	private static string[] s_keywords = new string[]
	{
		"n",
		"f",
		"t",
		"true"
	};

	private TokenType m_tokenType;

	private char m_currentChar;

	private char m_nextChar;

	private StringBuilder m_buffer = new StringBuilder();
}
