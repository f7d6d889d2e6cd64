/*
 * Splits a byte buffer of PDF content into tokens one call at a time. next() skips whitespace,
 * then picks a reader by the first character: comment, string or array, number, name, hex string
 * or dictionary, or operator. Each reader collects the token's characters into Text. All of them
 * move through the buffer with pdfnext, which keeps a two-character window (Current and Lookahead)
 * over the bytes at Position. Callers may move Position or the window directly, for example with
 * skipthree, between calls.
 */
using System;
using System.Text;
using LanvoDex.General.Render.PdfElement;

internal class PdfPrivirel
{
	/// <summary>
	/// Index of the next byte to load into the lookahead; it is always one past the byte now held
	/// in nex.
	/// </summary>
	private int pos;

	private byte[] buf;

	private char cur;

	private char nex;

	private static string[] keys;

	private TokenType type;

	/// <summary>
	/// Reused for every token; clear() empties it at the start of next() and of most readers.
	/// </summary>
	private StringBuilder text = new StringBuilder();

	public PdfPrivirel(byte[] content)
	{
		buf = content;
	}

	internal int Position
	{
		get { return pos; }
		set { pos = value; }
	}

	internal byte[] Buffer
	{
		get { return buf; }
	}

	internal char Current
	{
		get { return cur; }
		set { cur = value; }
	}

	internal char Lookahead
	{
		get { return nex; }
		set { nex = value; }
	}

	internal StringBuilder Text
	{
		get { return text; }
	}

	internal TokenType Type
	{
		get { return type; }
	}

	private bool iskey()
	{
		// Looks at the two characters after the current one, shifting one place right when the
		// first is whitespace.
		char c = nex;
		int offset = 0;
		if (Array.IndexOf(keys, c.ToString()) >= 0)
		{
			return true;
		}
		if (iswhite(c))
		{
			c = (char)buf[pos];
			offset++;
		}
		string word = c.ToString() + ((char)buf[pos + offset]).ToString();
		return Array.IndexOf(keys, word) >= 0;
	}

	/// <summary>
	/// Appends the current character to Text before advancing, so a token's text is everything
	/// consumed up to, but not including, the character returned.
	/// </summary>
	private char take()
	{
		return advance(true);
	}

	private char advance(bool keep)
	{
		if (keep)
		{
			text.Append(cur);
		}
		return pdfnext();
	}

	private TokenType readcomment()
	{
		clear();
		char c;
		do
		{
			c = take();
		}
		while (c != '\n' && c != '\uffff');
		return TokenType.Comment;
	}

	/// <summary>
	/// Counts each nested '&lt;' so that a pair like "&lt;&lt;" and "&gt;&gt;" is read as one
	/// token. For "&lt;&lt;&gt;&gt;", the second '&lt;' sets depth to 1, the first '&gt;' drops it
	/// back to 0, and the second '&gt;' is consumed before returning.
	/// </summary>
	private TokenType readhexstring()
	{
		char open = '<';
		char close = '>';
		int depth = 0;
		char c = take();
		while (true)
		{
			if (c == '\uffff')
			{
				return TokenType.HexString;
			}
			if (c == open)
			{
				depth++;
				c = take();
			}
			else if (c != close)
			{
				c = take();
			}
			else if (depth != 0)
			{
				c = take();
				depth--;
			}
			else
			{
				take();
				return TokenType.HexString;
			}
		}
	}

	private TokenType readarray()
	{
		return readstring();
	}

	private TokenType readliteral()
	{
		clear();
		char open = cur;
		char c = take();
		while (c != '\uffff')
		{
			if (open == '(')
			{
				text.Append(unescape(c));
				c = pdfnext();
				return TokenType.String;
			}
			if (c == '(')
			{
				c = take();
				text.Append(unescape(c));
				c = pdfnext();
			}
			else if (c == ']')
			{
				c = take();
				return TokenType.String;
			}
			else
			{
				c = take();
			}
		}
		return TokenType.String;
	}

	/// <summary>
	/// Reads a parenthesised string or a bracketed array up to its matching close character,
	/// tracking nesting of unescaped parentheses in depth.
	/// </summary>
	private TokenType readstring()
	{
		int depth = 0;
		clear();
		bool escaped = false;
		bool skipdepth = false;
		char close = (cur == '(') ? ')' : ']';
		char c = take();
		if (close == ')' && c == '\\')
		{
			escaped = !escaped;
		}
		while (c != '\uffff')
		{
			// A close character at depth zero ends the token. At greater depth it ends the token
			// only when iskeyword matches the characters that follow; otherwise it is kept and
			// scanning goes on.
			if (c == close && !escaped)
			{
				if (depth == 0 || (depth > 0 && iskeyword()))
				{
					take();
					return TokenType.String;
				}
				c = take();
				continue;
			}
			escaped = c == '\\' && !escaped;
			bool backslash = c == '\\';
			bool keep = true;
			if (!escaped)
			{
				if (skipdepth)
				{
					skipdepth = false;
				}
				else if (c == '(')
				{
					depth++;
				}
				else if (c == ')')
				{
					depth--;
				}
			}
			// A backslash is kept in Text only when a digit follows it. Otherwise it is dropped,
			// and the switch below handles the escaped character.
			if (backslash)
			{
				keep = nex >= '0' && nex <= '9';
			}
			c = advance(keep);
			if (keep)
			{
				continue;
			}
			switch (cur)
			{
			// Letter escapes are rewritten in place, so \n is appended as a real newline on the
			// next pass through the loop.
			case 'b':
				cur = '\b';
				c = '\b';
				break;
			case 't':
				cur = '\t';
				c = '\t';
				break;
			case 'n':
				cur = '\n';
				c = '\n';
				break;
			case 'r':
				cur = '\r';
				c = '\r';
				break;
			case 'f':
				cur = '\f';
				c = '\f';
				break;
			case '(':
				text.Append(LanvoDex.Actions.PdfNamedAction.b("", 19));
				skipdepth = true;
				break;
			case ')':
				text.Append(LanvoDex.Actions.PdfNamedAction.b("", 19));
				skipdepth = true;
				escaped = true;
				break;
			case '\\':
				text.Append('\\');
				c = advance(true);
				escaped = false;
				break;
			// A backslash followed by a line break is a line continuation, so the break is
			// consumed without being appended.
			case '\r':
			case '\n':
				c = advance(false);
				escaped = false;
				break;
			}
		}
		return TokenType.String;
	}

	/// <summary>
	/// Uses the same two-character peek as getnextword and returns false once the buffer is
	/// exhausted. For example, with Lookahead ' ' and the bytes "ab" at Position, the word compared
	/// is "ab".
	/// </summary>
	internal bool iskeyword()
	{
		if (buf.Length <= pos)
		{
			return false;
		}
		char c = nex;
		int offset = 0;
		if (iswhite(c))
		{
			c = (char)buf[pos];
			offset++;
		}
		string word = c.ToString() + ((char)buf[pos + offset]).ToString();
		return LanvoDex.Actions.PdfNamedAction.b("", 14) == word;
	}

	private string unescape(char c)
	{
		int depth = 0;
		string result = "";
		while (c != '\uffff')
		{
			if (c == '\\')
			{
				c = pdfnext();
				if (c >= '0' && c < '8')
				{
					int count = 0;
					int value = 0;
					// Reads at most three octal digits. For example, \101 gives 1*64 + 0*8 + 1 =
					// 65.
					while (c >= '0' && c < '8' && count < 3)
					{
						value = value * 8 + c - '0';
						c = pdfnext();
						count++;
					}
					pos--;
					c = (char)value;
				}
				else if (c == 'n')
				{
					c = '\n';
				}
				else if (c == 'r')
				{
					c = '\r';
				}
				else if (c == 't')
				{
					c = '\t';
				}
				else if (c == 'b')
				{
					c = '\b';
				}
				else if (c == 'f')
				{
					c = '\f';
				}
				else if (c == ')' || c == '(')
				{
					result += LanvoDex.Actions.PdfNamedAction.b("", 1);
				}
				result += c.ToString();
				c = pdfnext();
			}
			else if (c == '(')
			{
				depth++;
				result += c.ToString();
				c = pdfnext();
			}
			else if (c == ')' && depth == 0)
			{
				result += c.ToString();
				return result;
			}
			else if (c == ')')
			{
				result += c.ToString();
				c = pdfnext();
				depth--;
			}
			else
			{
				result += c.ToString();
				c = pdfnext();
			}
		}
		return result;
	}

	private TokenType readname()
	{
		clear();
		char c;
		do
		{
			c = take();
		}
		while (!iswhite(c) && !isdelimiter(c) && c != '\uffff');
		return TokenType.Name;
	}

	internal void skipthree()
	{
		pos += 3;
	}

	internal char pdfnext()
	{
		if (buf.Length <= pos)
		{
			cur = nex;
			nex = '\uffff';
		}
		else
		{
			cur = nex;
			nex = (char)buf[pos++];
		}
		return cur;
	}

	internal string getnextword()
	{
		if (buf.Length <= pos)
		{
			return string.Empty;
		}
		char c = nex;
		// A single quote is returned alone, without peeking further.
		if ('\'' == c)
		{
			return c.ToString();
		}
		int offset = 0;
		if (iswhite(c))
		{
			c = (char)buf[pos];
			offset++;
		}
		return c.ToString() + ((char)buf[pos + offset]).ToString();
	}

	public TokenType next()
	{
		clear();
		// A fresh reader starts with Current set to '\0'. iswhite counts that as whitespace, so
		// the first call moves the window onto real data.
		char c = skipws();
		switch (c)
		{
		case '"':
		case '\'':
			return type = readoperator();
		case '%':
			return type = readcomment();
		case '(':
		case '[':
			return type = readarray();
		case '+':
		case '-':
		case '.':
			return type = readnumber();
		case '/':
			return type = readname();
		case '<':
			return type = readhexstring();
		}
		if (char.IsDigit(c))
		{
			return type = readnumber();
		}
		if (char.IsLetter(c))
		{
			return type = readoperator();
		}
		if (c == '\uffff')
		{
			return type = TokenType.Eof;
		}
		// An unrecognised character is consumed and None is returned, and the Type field is left
		// unchanged.
		pdfnext();
		return TokenType.None;
	}

	/// <summary>
	/// Accepts an optional sign followed by digits and dots, so "-1.5" yields the text "-1.5" and
	/// is still reported as Integer.
	/// </summary>
	private TokenType readnumber()
	{
		char c = cur;
		if (c == '+' || c == '-')
		{
			text.Append(cur);
			c = pdfnext();
		}
		while (char.IsDigit(c) || c == '.')
		{
			text.Append(cur);
			c = pdfnext();
		}
		return TokenType.Integer;
	}

	private TokenType readoperator()
	{
		clear();
		char c = cur;
		// Operators are runs of letters, quotes and asterisks, such as "T*".
		while (isoperatorchar(c))
		{
			c = take();
		}
		return TokenType.Operator;
	}

	private bool isdelimiter(char c)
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

	private bool isoperatorchar(char c)
	{
		if (char.IsLetter(c))
		{
			return true;
		}
		return c == '"' || c == '\'' || c == '*';
	}

	private bool iswhite(char c)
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

	private char skipws()
	{
		while (cur != '\uffff' && iswhite(cur))
		{
			pdfnext();
		}
		return cur;
	}

	private void clear()
	{
		text.Length = 0;
	}

	internal string getcontent()
	{
		string result = "";
		byte[] data = buf;
		// Maps each byte to the char with the same code, so values 0 to 255 keep their numeric
		// value.
		for (int i = 0; i < data.Length; i++)
		{
			result += ((char)data[i]).ToString();
		}
		return result;
	}

	static PdfPrivirel()
	{
		int index = 4;
		keys = new string[4]
		{
			LanvoDex.Actions.PdfNamedAction.b("", index),
			LanvoDex.Actions.PdfNamedAction.b("", index),
			LanvoDex.Actions.PdfNamedAction.b("", index),
			LanvoDex.Actions.PdfNamedAction.b("", index)
		};
	}
}
