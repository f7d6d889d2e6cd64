/*
 * Splits the characters supplied by an abt reader into RTF tokens: group braces, line breaks,
 * control words and symbols, semicolons and runs of text. Callers pull tokens with ReadToken, or
 * look ahead with PeekToken, which holds one token that the next ReadToken returns first. Between
 * calls, lastChar and readNext act as a one-character pushback, so a delimiter that ended one
 * token can start the next. IsTextMode, TokenizeText, TableType and TokenType steer the split, and
 * the lexer reads them but never sets them itself.
 */
using WelriTec.Documents;
using System.Text;
using System;
namespace WelriTec
{
	internal class RtfLexer : IDisposable
	{
		private const char GroupStartChar = '{';

		private const char GroupEndChar = '}';

		private const char ControlChar = '\\';

		private const char SpaceChar = ' ';

		private const char CarriageReturnChar = '\r';

		private const char LineFeedChar = '\n';

		private const char SemicolonChar = ';';

		private const char ColonChar = ':';

		private RtfTableType tableType;

		private abt reader;

		private string token;

		private bool tokenizeText = true;

		/// <summary>
		/// When false, ReadToken starts from lastChar instead of calling reader.ᜅ(). It is cleared
		/// after a scan stops on a character that must not be dropped.
		/// </summary>
		private bool readNext = true;

		private char lastChar;

		private int counter;

		private int level;

		private bool textMode;

		private RtfTokenType tokenType;

		/// <summary>
		/// Holds one token of lookahead. An empty string means nothing is held, so an empty token
		/// is never cached.
		/// </summary>
		private string peekedToken;

		public bool IsTextMode
		{
			get
			{
				return textMode;
			}
			set
			{
				textMode = value;
			}
		}

		internal bool TokenizeText
		{
			set
			{
				tokenizeText = value;
			}
		}

		public RtfTableType TableType
		{
			get
			{
				return tableType;
			}
			set
			{
				tableType = value;
			}
		}

		public RtfTokenType TokenType
		{
			get
			{
				return tokenType;
			}
			set
			{
				tokenType = value;
			}
		}

		public abt Reader
		{
			get
			{
				return reader;
			}
		}

		/// <summary>
		/// Nulls the reader after disposing it, so a second call does nothing.
		/// </summary>
		public void Dispose()
		{
			if (reader != null)
			{
				reader.Dispose();
				reader = null;
			}
		}

		public RtfLexer(abt A_0)
		{
			reader = A_0;
		}

		/// <summary>
		/// Repeated peeks return the same token until ReadToken consumes it.
		/// </summary>
		public string PeekToken()
		{
			if (!string.IsNullOrEmpty(peekedToken))
			{
				return peekedToken;
			}
			return peekedToken = ReadToken();
		}

		public string PeekChar()
		{
			if (!reader.ᜂ())
			{
				return reader.ᜀ().ToString();
			}
			return string.Empty;
		}

		public string ReadToken()
		{
			if (!string.IsNullOrEmpty(peekedToken))
			{
				token = peekedToken;
				peekedToken = string.Empty;
				return token;
			}
			// When reader.ᜂ() is true, the empty string is returned.
			if (reader.ᜂ())
			{
				return string.Empty;
			}
			token = null;
			char c = readNext ? reader.ᜅ() : lastChar;
			char next;
			switch (c)
			{
			// Line breaks and braces are single-character tokens and leave no pushback.
			case '\n':
			case '\r':
			{
				readNext = true;
				token = c.ToString();
				return token;
			}
			case '{':
			case '}':
			{
				readNext = true;
				return c.ToString();
			}
			case ' ':
			{
				// In text mode with TokenizeText off, the space is dropped and whatever reader.ᜄ()
				// returns becomes the token, unless a backslash comes next.
				if (IsTextMode && !tokenizeText && reader.ᜀ() != '\\')
				{
					token = reader.ᜄ();
					readNext = true;
					return token;
				}
				// An empty group "{ }" yields the space itself as a token.
				if (lastChar == '{' && reader.ᜀ() == '}')
				{
					readNext = true;
					return c.ToString();
				}
				next = reader.ᜅ();
				while (!reader.ᜂ() && next != '\\' && next != ';' && next != '{' && next != '}' && next != '\r' && next != '\n')
				{
					token += next;
					next = reader.ᜅ();
				}
				lastChar = next;
				readNext = false;
				if (token != null)
				{
					// After a text or group-end token, the run is returned with the
					// BookmarkStart.b prefix in front.
					if (TokenType == RtfTokenType.Text || TokenType == RtfTokenType.GroupEnd)
					{
						return BookmarkStart.b("", 3) + token;
					}
					return token;
				}
				if (lastChar != '\\')
				{
					readNext = true;
				}
				// For "} {", the space is returned and the brace waits in peekedToken for the next
				// call.
				if (next == '{' && TokenType == RtfTokenType.GroupEnd)
				{
					peekedToken = next.ToString();
					return c.ToString();
				}
				return next.ToString();
			}
			case '\\':
			{
				token = BookmarkStart.b("", 3);
				char peek = reader.ᜀ();
				// Punctuation other than ', ~ or * makes a two-character control symbol. For "\{",
				// the token is the prefix plus '{', and the next read starts fresh.
				if (peek != '\'' && peek != '~' && peek != '*' && char.IsPunctuation(peek))
				{
					next = reader.ᜅ();
					token += next;
					readNext = true;
				}
				else
				{
					next = reader.ᜅ();
					char following = reader.ᜀ();
					bool isUnicode = next == 'u' && char.IsDigit(following);
					if (isUnicode || (TableType == RtfTableType.None && (next == '\'' || next == '~')))
					{
						while (!reader.ᜂ() && next != '}' && next != '\\' && next != '{' && next != '\r' && next != '\n' && next != ':')
						{
							token += next;
							next = reader.ᜅ();
						}
					}
					else
					{
						// Control words also stop at ';' and ' '. The stopping character stays in
						// lastChar, so a trailing space comes back through the space case on the
						// next call.
						while (!reader.ᜂ() && next != '}' && next != '{' && next != '\\' && next != '\r' && next != '\n' && next != ';' && next != ':' && next != ' ' && !IsTokenTerminator(next, token))
						{
							token += next;
							next = reader.ᜅ();
						}
					}
					readNext = false;
				}
				lastChar = next;
				if (token != null)
				{
					return token;
				}
				return next.ToString();
			}
			default:
			{
				if (IsTextMode && !tokenizeText)
				{
					token = c.ToString() + reader.ᜄ();
					readNext = true;
					return token;
				}
				// A delimiter met before any text comes back as a one-character token. For "abc;",
				// one call returns "abc" and keeps ';' in lastChar, and the next call returns ";".
				StringBuilder stringBuilder = new StringBuilder();
				while (!reader.ᜂ() && c != '\\' && c != ';' && c != '{' && c != '}' && c != '\r' && c != '\n')
				{
					stringBuilder.Append(c);
					c = reader.ᜅ();
				}
				readNext = true;
				if (stringBuilder.Length == 0)
				{
					return c.ToString();
				}
				if (c == '\\' || c == ';' || c == '{' || c == '}' || c == '\r' || c == '\n')
				{
					lastChar = c;
					readNext = false;
				}
				return stringBuilder.ToString();
			}
			}
		}

		/// <summary>
		/// Returns true only when the character is '~' and the token so far has at least two
		/// characters, the second not an apostrophe. Every other input returns false.
		/// </summary>
		private bool IsTokenTerminator(char A_0, string A_1)
		{
			if (string.IsNullOrEmpty(A_1))
			{
				return false;
			}
			if (A_1.Length < 2)
			{
				return false;
			}
			char c = A_1[1];
			if (c.Equals('\''))
			{
				return false;
			}
			if (A_0.Equals('*') || A_0.Equals('-'))
			{
				return false;
			}
			if (!A_0.Equals('~'))
			{
				return false;
			}
			if (char.IsPunctuation(A_0))
			{
				return true;
			}
			return char.IsSymbol(A_0);
		}
	}
}
