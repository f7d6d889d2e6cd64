using System;
using System.Text;
using LanvoDex.Actions;
using LanvoDex.Exporting;

internal class PdfLexer
{
	private TokenType currentToken;
	private char current;
	private char next;
	private StringBuilder buffer;
	private byte[] data;
	/// <summary>
	/// Index of the next byte to load into next. Position, Current and Next are all settable, so
	/// changing Position alone leaves the window showing the old characters.
	/// </summary>
	private int position;
	private static string[] keywords;

	internal TokenType CurrentToken
	{
		get { return this.currentToken; }
	}

	internal StringBuilder Buffer
	{
		get { return this.buffer; }
	}

	public int Position
	{
		get { return this.position; }
		set { this.position = value; }
	}

	public char Current
	{
		get { return this.current; }
		set { this.current = value; }
	}

	public char Next
	{
		get { return this.next; }
		set { this.next = value; }
	}

	public byte[] Data
	{
		get { return this.data; }
	}

	public PdfLexer(byte[] A_0)
	{
		this.buffer = new StringBuilder();
		this.data = A_0;
	}

	public TokenType NextToken()
	{
		this.ClearBuffer();
		// On the first call Current and Next are still '\0', which counts as whitespace. The skip
		// loop therefore advances twice and fills the window with the first two bytes.
		char c = this.SkipWhitespace();
		switch (c)
		{
		// Quote characters are read as operators, the same way letters are.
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
		// Any other character is consumed and reported as None, and CurrentToken keeps its
		// previous value.
		if (c != '\uffff')
		{
			this.Advance();
			return TokenType.None;
		}
		this.currentToken = TokenType.Eof;
		return this.currentToken;
	}

	private void ClearBuffer()
	{
		this.buffer.Length = 0;
	}

	private char SkipWhitespace()
	{
		while (this.current != '\uffff')
		{
			char c = this.current;
			if (c == ' ' || c == '\u007f' || c == '\0' || c == '\t' || c == '\n' || c == '\f' || c == '\r')
			{
				this.Advance();
			}
			else
			{
				return this.current;
			}
		}
		return this.current;
	}

	internal char Advance()
	{
		if (this.data.Length > this.position)
		{
			this.current = this.next;
			this.next = (char)this.data[this.position++];
		}
		else
		{
			this.current = '\uffff';
			this.next = '\uffff';
		}
		return this.current;
	}

	private TokenType ReadComment()
	{
		this.ClearBuffer();
		char c;
		// The newline that stops the loop stays as Current and is not appended, so the token runs
		// from '%' to the character just before it.
		do
		{
			c = this.AppendAndAdvance();
		}
		while (c != '\n' && c != '\uffff');
		return TokenType.Comment;
	}

	private TokenType ReadName()
	{
		this.ClearBuffer();
		// The leading '/' is kept in the buffer. The whitespace or delimiter that ends the name
		// stays as Current for the next token.
		char c = this.AppendAndAdvance();
		while (!this.IsWhitespace(c) && !this.IsDelimiter(c))
		{
			c = this.AppendAndAdvance();
		}
		return TokenType.Name;
	}

	private TokenType ReadNumber()
	{
		// This method does not clear the buffer because NextToken already did. It takes any run of
		// digits and dots, so '-1.5' yields '-1.5', but it always reports Integer.
		char c = this.current;
		if (c == '+' || c == '-')
		{
			this.buffer.Append(this.current);
			c = this.Advance();
		}
		while (char.IsDigit(c) || c == '.')
		{
			this.buffer.Append(this.current);
			c = this.Advance();
		}
		return TokenType.Integer;
	}

	private TokenType ReadString()
	{
		this.ClearBuffer();
		char start = this.current;
		char c = this.AppendAndAdvance();
		string text;
		// ReadBalanced copies a parenthesized string whole, including its closing ')', and the
		// Advance that follows steps past that ')'.
		if (start == '(')
		{
			text = this.ReadBalanced(c);
			this.buffer.Append(text);
			c = this.Advance();
			return TokenType.String;
		}
		// Anything else is read as an array up to ']'. Parenthesized strings inside it go through
		// ReadBalanced, so a ']' inside them does not end the array.
		while (true)
		{
			if (c == '(')
			{
				c = this.AppendAndAdvance();
				text = this.ReadBalanced(c);
				this.buffer.Append(text);
				c = this.Advance();
				continue;
			}
			if (c == ']')
			{
				c = this.AppendAndAdvance();
				return TokenType.String;
			}
			if (c == '\uffff')
			{
				return TokenType.String;
			}
			c = this.AppendAndAdvance();
		}
	}

	/// <summary>
	/// Tracks nesting depth: for '(a(b)c)' the inner '(' raises depth to 1, its ')' lowers it to 0,
	/// and the final ')' at depth 0 is appended and returned while still current. A backslash and
	/// the character after it are copied as a pair, so escaped parentheses never change depth.
	/// </summary>
	private string ReadBalanced(char A_0)
	{
		int depth = 0;
		string result = "";
		while (true)
		{
			if (A_0 == '\\')
			{
				result += A_0.ToString();
				A_0 = this.Advance();
				result += A_0.ToString();
				A_0 = this.Advance();
				continue;
			}
			if (A_0 == '(')
			{
				depth++;
				result += A_0.ToString();
				A_0 = this.Advance();
				continue;
			}
			if (A_0 == ')')
			{
				if (depth != 0)
				{
					result += A_0.ToString();
					A_0 = this.Advance();
					depth--;
					continue;
				}
				result += A_0.ToString();
				return result;
			}
			if (A_0 == '\uffff')
			{
				return result;
			}
			result += A_0.ToString();
			A_0 = this.Advance();
		}
	}

	/// <summary>
	/// Counts '&lt;' and '&gt;' nesting, so '&lt;&lt;...&gt;&gt;' comes back as a single HexString
	/// token. The second '&lt;' sets depth to 1, the first '&gt;' returns it to 0, and the last
	/// '&gt;' is appended and stepped past.
	/// </summary>
	private TokenType ReadHexString()
	{
		char open = '<';
		char close = '>';
		int depth = 0;
		char c = this.AppendAndAdvance();
		while (true)
		{
			if (c == open)
			{
				depth++;
				c = this.AppendAndAdvance();
			}
			else if (c == close)
			{
				if (depth != 0)
				{
					c = this.AppendAndAdvance();
					depth--;
				}
				else
				{
					this.AppendAndAdvance();
					return TokenType.HexString;
				}
			}
			else if (c == '\uffff')
			{
				return TokenType.HexString;
			}
			else
			{
				c = this.AppendAndAdvance();
			}
		}
	}

	private TokenType ReadOperator()
	{
		this.ClearBuffer();
		char c = this.current;
		// Letters, quotes and '*' all continue the operator, so 'T*' is read as one token.
		while (this.IsOperatorChar(c))
		{
			c = this.AppendAndAdvance();
		}
		return TokenType.Operator;
	}

	private bool IsOperatorChar(char A_0)
	{
		if (char.IsLetter(A_0))
		{
			return true;
		}
		char c = A_0;
		return c == '"' || c == '\'' || c == '*';
	}

	private char AppendAndAdvance()
	{
		this.buffer.Append(this.current);
		return this.Advance();
	}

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
		}
		return false;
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
		}
		return false;
	}

	private bool IsKeywordAhead()
	{
		// First checks the lookahead alone against the keywords. It then checks a two-character
		// pair: the lookahead plus the byte at position, or, if the lookahead is whitespace, the
		// byte at position plus the one after it.
		char c = this.next;
		int offset = 0;
		if (Array.IndexOf<string>(PdfLexer.keywords, c.ToString()) >= 0)
		{
			return true;
		}
		if (this.IsWhitespace(c))
		{
			c = (char)this.data[this.position];
			offset++;
		}
		string pair = c.ToString();
		c = (char)this.data[this.position + offset];
		pair += c.ToString();
		return Array.IndexOf<string>(PdfLexer.keywords, pair) >= 0;
	}

	static PdfLexer()
	{
		// Filled once, when the type is first used. IsKeywordAhead searches it for single
		// characters and two-character pairs.
		PdfLexer.keywords = new string[]
		{
			PdfNamedAction.b("", 10),
			PdfNamedAction.b("", 10),
			PdfNamedAction.b("", 10),
			PdfNamedAction.b("", 10)
		};
	}
}
