using System;
using System.Text;

using LanvoDex.Exporting;

internal class PdfLexer
{
	/// <summary>
	/// Every NextToken branch sets this except the stray-character one, which keeps the old value.
	/// </summary>
	private TokenType currentToken;

	private char current;

	private char next;

	private byte[] data;

	private int position;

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

	public char Current
	{
		get
		{
			return current;
		}
		set
		{
			current = value;
		}
	}

	public char Next
	{
		get
		{
			return next;
		}
		set
		{
			next = value;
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

	public TokenType NextToken()
	{
		ResetBuffer();
		char c = SkipWhitespace();
		// '(' and '[' both go to ReadString, so an array comes back as one String token, and '<'
		// covers hex strings and dictionaries.
		switch (c)
		{
		case '"':
		case '\'':
			currentToken = ReadOperator();
			return currentToken;
		case '%':
			currentToken = ReadComment();
			return currentToken;
		case '(':
		case '[':
			currentToken = ReadString();
			return currentToken;
		case '+':
		case '-':
		case '.':
			currentToken = ReadNumber();
			return currentToken;
		case '/':
			currentToken = ReadName();
			return currentToken;
		case '<':
			currentToken = ReadHexString();
			return currentToken;
		}
		if (char.IsDigit(c))
		{
			currentToken = ReadNumber();
			return currentToken;
		}
		if (char.IsLetter(c))
		{
			currentToken = ReadOperator();
			return currentToken;
		}
		// A stray character such as ')' or ']' is consumed and reported as None without updating
		// CurrentToken.
		if (c != '\uffff')
		{
			AdvanceChar();
			return TokenType.None;
		}
		currentToken = TokenType.Eof;
		return currentToken;
	}

	private void ResetBuffer()
	{
		buffer.Length = 0;
	}

	/// <summary>
	/// Unlike IsWhitespace, this also skips DEL.
	/// </summary>
	private char SkipWhitespace()
	{
		while (current != '\uffff')
		{
			char c = current;
			if (c > '\r')
			{
				if (c != ' ' && c != '\u007f')
				{
					return current;
				}
			}
			else if (c != '\0' && c != '\t' && c != '\n' && c != '\f' && c != '\r')
			{
				return current;
			}
			AdvanceChar();
		}
		return current;
	}

	internal char AdvanceChar()
	{
		if (data.Length <= position)
		{
			current = '\uffff';
			next = '\uffff';
		}
		else
		{
			current = next;
			next = (char)data[position++];
		}
		return current;
	}

	private TokenType ReadComment()
	{
		ResetBuffer();
		char c;
		// Buffer keeps the '%' and the text but not the '\n', which stays current for the next
		// SkipWhitespace.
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
		// For "/F1(x)" this yields "/F1" and leaves '(' current.
		do
		{
			c = AppendAndAdvance();
		}
		while (!IsWhitespace(c) && !IsDelimiter(c));
		return TokenType.Name;
	}

	/// <summary>
	/// Accepts one leading sign, then any run of digits and dots, so "-1.5" also comes back as
	/// Integer and callers must parse the text.
	/// </summary>
	private TokenType ReadNumber()
	{
		char c = current;
		if (c == '+' || c == '-')
		{
			buffer.Append(current);
			c = AdvanceChar();
		}
		while (char.IsDigit(c) || c == '.')
		{
			buffer.Append(current);
			c = AdvanceChar();
		}
		return TokenType.Integer;
	}

	private TokenType ReadString()
	{
		ResetBuffer();
		char first = current;
		char c = AppendAndAdvance();
		if (first == '(')
		{
			// ReadLiteral returns text through the closing ')' but leaves current on it, so this
			// AdvanceChar steps past it.
			buffer.Append(ReadLiteral(c));
			AdvanceChar();
			return TokenType.String;
		}
		while (c != ']')
		{
			// Literal strings inside an array are read whole, so a ']' within parentheses, as in
			// "[(a]) 1]", does not end the array.
			if (c == '(')
			{
				c = AppendAndAdvance();
				buffer.Append(ReadLiteral(c));
				c = AdvanceChar();
				continue;
			}
			if (c == '\uffff')
			{
				return TokenType.String;
			}
			c = AppendAndAdvance();
		}
		AppendAndAdvance();
		return TokenType.String;
	}

	private string ReadLiteral(char A_0)
	{
		// Counts unescaped '(' so balanced pairs stay in the text, and a backslash copies the next
		// character too, so an escaped ')' never closes.
		int depth = 0;
		string text = "";
		while (true)
		{
			if (A_0 == '\\')
			{
				text += A_0.ToString();
				A_0 = AdvanceChar();
				text += A_0.ToString();
				A_0 = AdvanceChar();
			}
			else if (A_0 == '(')
			{
				depth++;
				text += A_0.ToString();
				A_0 = AdvanceChar();
			}
			else if (A_0 == ')' && depth != 0)
			{
				text += A_0.ToString();
				A_0 = AdvanceChar();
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
				A_0 = AdvanceChar();
			}
		}
	}

	private TokenType ReadHexString()
	{
		char c = '<';
		char c2 = '>';
		int num = 0;
		char c3 = AppendAndAdvance();
		while (true)
		{
			// Each extra '<' raises the count, so "<</A<<>>>>" is read whole and only the '>' met
			// at count zero ends it.
			if (c3 == c)
			{
				num++;
				c3 = AppendAndAdvance();
			}
			else if (c3 == c2)
			{
				if (num == 0)
				{
					AppendAndAdvance();
					return TokenType.HexString;
				}
				c3 = AppendAndAdvance();
				num--;
			}
			else if (c3 == '\uffff')
			{
				return TokenType.HexString;
			}
			else
			{
				c3 = AppendAndAdvance();
			}
		}
	}

	private TokenType ReadOperator()
	{
		ResetBuffer();
		char c = current;
		while (IsOperatorChar(c))
		{
			c = AppendAndAdvance();
		}
		return TokenType.Operator;
	}

	private bool IsOperatorChar(char A_0)
	{
		return char.IsLetter(A_0) || A_0 == '"' || A_0 == '\'' || A_0 == '*';
	}

	private char AppendAndAdvance()
	{
		buffer.Append(current);
		return AdvanceChar();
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
}
