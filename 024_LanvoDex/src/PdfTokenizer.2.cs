/*
 * Splits a byte array into PDF content-stream tokens, treating each byte as one character. Advance
 * keeps a two-character window (CurrentChar and NextChar) and returns char.MaxValue once the input
 * is used up; every reader stops on that value. NextToken skips whitespace, picks a reader from
 * the first character, and returns the token type. The reader leaves the token text in the shared
 * Buffer and stops on the first character after the token.
 */
using System.Text;
using LanvoDex.Exporting;

internal class PdfTokenizer
{
	private TokenType currentToken;

	private char currentChar;

	private char nextChar;

	private byte[] inputBytes;

	/// <summary>
	/// Index of the next byte to load into NextChar, so it runs one ahead of NextChar and two ahead
	/// of CurrentChar.
	/// </summary>
	private int position;

	private StringBuilder buffer = new StringBuilder();

	/// <summary>
	/// Gets type of the token.
	/// </summary>
	/// <value>Token type.</value>
	internal TokenType CurrentToken
	{
		get
		{
			return this.currentToken;
		}
	}

	/// <summary>
	/// Gets current value of the token.
	/// </summary>
	/// <value>Token contents.</value>
	internal StringBuilder Buffer
	{
		get
		{
			return this.buffer;
		}
	}

	/// <summary>
	/// Gets or sets the position.
	/// </summary>
	/// <value>The position.</value>
	public int Position
	{
		get
		{
			return this.position;
		}
		set
		{
			this.position = value;
		}
	}

	/// <summary>
	/// Gets or sets the current character.
	/// </summary>
	/// <value>The current character.</value>
	public char CurrentChar
	{
		get
		{
			return this.currentChar;
		}
		set
		{
			this.currentChar = value;
		}
	}

	public char NextChar
	{
		get
		{
			return this.nextChar;
		}
		set
		{
			this.nextChar = value;
		}
	}

	public byte[] InputBytes
	{
		get
		{
			return this.inputBytes;
		}
	}

	public PdfTokenizer(byte[] s)
	{
		this.inputBytes = s;
	}

	/// <summary>
	/// The token type comes only from its first character. A character no reader claims, such as
	/// ')', is skipped and reported as None, and CurrentToken keeps its previous value.
	/// </summary>
	public TokenType NextToken()
	{
		this.ClearBuffer();
		char c = this.SkipWhitespace();
		switch (c)
		{
		case '"':
		case '\'':
			this.currentToken = this.ReadOperator();
			return this.currentToken;
		case '%':
			this.currentToken = this.ReadComment();
			return this.currentToken;
		case '(':
		case '[':
			this.currentToken = this.ReadString();
			return this.currentToken;
		case '+':
		case '-':
		case '.':
			this.currentToken = this.ReadNumber();
			return this.currentToken;
		case '/':
			this.currentToken = this.ReadName();
			return this.currentToken;
		case '<':
			this.currentToken = this.ReadHexString();
			return this.currentToken;
		}
		if (char.IsDigit(c))
		{
			this.currentToken = this.ReadNumber();
			return this.currentToken;
		}
		if (char.IsLetter(c))
		{
			this.currentToken = this.ReadOperator();
			return this.currentToken;
		}
		if (c == char.MaxValue)
		{
			this.currentToken = TokenType.Eof;
			return this.currentToken;
		}
		this.Advance();
		return TokenType.None;
	}

	private void ClearBuffer()
	{
		this.buffer.Length = 0;
	}

	/// <summary>
	/// Skips the DEL character (0x7f) as well as the IsWhitespace set.
	/// </summary>
	private char SkipWhitespace()
	{
		while (this.currentChar != char.MaxValue)
		{
			char c = this.currentChar;
			if (!this.IsWhitespace(c) && c != '\u007f')
			{
				return this.currentChar;
			}
			this.Advance();
		}
		return this.currentChar;
	}

	/// <summary>
	/// Moves NextChar into CurrentChar and loads the byte at Position into NextChar. Once Position
	/// reaches the array length, both become char.MaxValue.
	/// </summary>
	internal char Advance()
	{
		if (this.inputBytes.Length <= this.position)
		{
			this.currentChar = char.MaxValue;
			this.nextChar = char.MaxValue;
		}
		else
		{
			this.currentChar = this.nextChar;
			this.nextChar = (char)this.inputBytes[this.position++];
		}
		return this.currentChar;
	}

	/// <summary>
	/// The text runs from '%' up to the newline. The newline is left as the current character and
	/// is not appended.
	/// </summary>
	private TokenType ReadComment()
	{
		this.ClearBuffer();
		char c;
		do
		{
			c = this.AppendAndAdvance();
			if (c == '\n')
			{
				break;
			}
		}
		while (c != char.MaxValue);
		return TokenType.Comment;
	}

	/// <summary>
	/// The leading '/' is kept in the text, and the terminating whitespace or delimiter is left
	/// unconsumed. For example, "/F1(" yields "/F1" and stops on '('.
	/// </summary>
	private TokenType ReadName()
	{
		this.ClearBuffer();
		for (;;)
		{
			char c = this.AppendAndAdvance();
			if (this.IsWhitespace(c) || this.IsDelimiter(c) || c == char.MaxValue)
			{
				return TokenType.Name;
			}
		}
	}

	/// <summary>
	/// Any run of digits and dots after an optional sign is reported as Integer, so "-1.5" gives
	/// text "-1.5" with type Integer.
	/// </summary>
	private TokenType ReadNumber()
	{
		char c = this.currentChar;
		if (c == '+' || c == '-')
		{
			this.buffer.Append(this.currentChar);
			c = this.Advance();
		}
		while (char.IsDigit(c) || c == '.')
		{
			this.buffer.Append(this.currentChar);
			c = this.Advance();
		}
		return TokenType.Integer;
	}

	/// <summary>
	/// A '(' opener reads one literal string, including both parentheses. A '[' opener reads a
	/// whole array up to ']' as one String token, copying any literal strings inside it through
	/// ReadStringBody so a ']' inside them does not end the array.
	/// </summary>
	private TokenType ReadString()
	{
		this.ClearBuffer();
		char opener = this.currentChar;
		char c = this.AppendAndAdvance();
		for (;;)
		{
			if (opener == '(')
			{
				string text = this.ReadStringBody(c);
				this.buffer.Append(text);
				this.Advance();
				return TokenType.String;
			}
			if (c == '(')
			{
				c = this.AppendAndAdvance();
				string text = this.ReadStringBody(c);
				this.buffer.Append(text);
				c = this.Advance();
			}
			else if (c == ']')
			{
				this.AppendAndAdvance();
				return TokenType.String;
			}
			else
			{
				if (c == char.MaxValue)
				{
					return TokenType.String;
				}
				c = this.AppendAndAdvance();
			}
		}
	}

	/// <summary>
	/// Nested parentheses raise the depth, and the string ends only at a ')' seen at depth 0. A
	/// backslash is copied together with the character after it, so "\)" does not close or
	/// unbalance the string. For example, "a(b)c)" returns all six characters.
	/// </summary>
	private string ReadStringBody(char c)
	{
		int depth = 0;
		string text = "";
		for (;;)
		{
			if (c == '\\')
			{
				text += c.ToString();
				c = this.Advance();
				text += c.ToString();
				c = this.Advance();
			}
			else if (c == '(')
			{
				depth++;
				text += c.ToString();
				c = this.Advance();
			}
			else if (c == ')')
			{
				if (depth == 0)
				{
					text += c.ToString();
					return text;
				}
				text += c.ToString();
				c = this.Advance();
				depth--;
			}
			else
			{
				if (c == char.MaxValue)
				{
					return text;
				}
				text += c.ToString();
				c = this.Advance();
			}
		}
	}

	/// <summary>
	/// Nested '&lt;' characters are counted, so a dictionary such as "&lt;&lt; /A 1 &gt;&gt;"
	/// becomes one HexString token. The first '&lt;' is appended, the second raises the depth to 1,
	/// the first '&gt;' lowers it to 0, and the second '&gt;' ends the token.
	/// </summary>
	private TokenType ReadHexString()
	{
		char opener = '<';
		char closer = '>';
		int depth = 0;
		char c = this.AppendAndAdvance();
		for (;;)
		{
			if (c == opener)
			{
				depth++;
				c = this.AppendAndAdvance();
			}
			else if (c == closer)
			{
				if (depth == 0)
				{
					this.AppendAndAdvance();
					return TokenType.HexString;
				}
				c = this.AppendAndAdvance();
				depth--;
			}
			else
			{
				if (c == char.MaxValue)
				{
					return TokenType.HexString;
				}
				c = this.AppendAndAdvance();
			}
		}
	}

	/// <summary>
	/// Letters, quotes and '*' form one operator, so "T*" is one token and "'" on its own is one
	/// token.
	/// </summary>
	private TokenType ReadOperator()
	{
		this.ClearBuffer();
		char c = this.currentChar;
		while (this.IsOperatorChar(c))
		{
			c = this.AppendAndAdvance();
		}
		return TokenType.Operator;
	}

	private bool IsOperatorChar(char c)
	{
		if (char.IsLetter(c))
		{
			return true;
		}
		return c == '"' || c == '\'' || c == '*';
	}

	private char AppendAndAdvance()
	{
		this.buffer.Append(this.currentChar);
		return this.Advance();
	}

	/// <summary>
	/// '\0' counts as whitespace, and both characters start as '\0'. The first SkipWhitespace
	/// therefore advances twice to bring byte 0 into CurrentChar.
	/// </summary>
	private bool IsWhitespace(char c)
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
}
