/*
 * Splits RTF read from a TextReader into RtfToken2 tokens, one per ReadToken call, while
 * PeekTokenType reports the next type without consuming it. Carriage returns, line feeds and NUL
 * characters between tokens are consumed and dropped. A backslash leads to ReadControl, which
 * builds a control word with an optional signed number, a starred word, a quote hex escape or an
 * escaped literal. Braces become tokens of their own, and anything else is gathered by ReadText
 * into a text run.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;






internal class RtfTokenizer
{
	private const int EndOfStream = -1;

	/// <summary>
	/// Holds the second byte of a character that the ANSI encoding turned into two bytes, and
	/// ReadText appends it on its next pass.
	/// </summary>
	private byte? pendingByte;

	private Encoding encoding;

	private TextReader reader;

	[SpecialName]
	private Encoding GetAnsiEncoding()
	{
		if (encoding == null)
		{
			// Code page 1252 is looked up once and cached.
			encoding = Encoding.GetEncoding(1252);
		}
		return encoding;
	}

	public RtfTokenizer(TextReader textReader)
	{
		reader = textReader;
	}

	public sprゴ PeekTokenType()
	{
		int num = reader.Peek();
		// Only the skipped line breaks and NUL characters are consumed; the character whose type
		// is returned stays in the reader.
		while (num == 13 || num == 10 || num == 0)
		{
			reader.Read();
			num = reader.Peek();
		}
		if (num == -1)
		{
			return sprゴ.const_5;
		}
		switch (num)
		{
		case 92:
			return sprゴ.const_3;
		case 123:
			return sprゴ.const_6;
		case 125:
			return sprゴ.const_7;
		default:
			return sprゴ.const_4;
		}
	}

	public RtfToken2 ReadToken()
	{
		int num = 0;
		RtfToken2 obj = new RtfToken2();
		num = reader.Read();
		while (num == 13 || num == 10 || num == 0)
		{
			num = reader.Read();
		}
		if (num != -1)
		{
			switch (num)
			{
			case 92:
				ReadControl(obj);
				break;
			case 123:
				obj.SetTokenType(sprゴ.const_6);
				break;
			case 125:
				obj.SetTokenType(sprゴ.const_7);
				break;
			default:
				obj.SetTokenType(sprゴ.const_4);
				ReadText(num, obj);
				break;
			}
		}
		else
		{
			obj.SetTokenType(sprゴ.const_5);
		}
		return obj;
	}

	private void ReadControl(RtfToken2 token)
	{
		int num = 0;
		bool flag = false;
		num = reader.Peek();
		// A non-letter after the backslash is consumed here, and a letter falls through to the
		// control-word loop below.
		if (!char.IsLetter((char)num))
		{
			reader.Read();
			if (num == 42)
			{
				token.SetTokenType(sprゴ.const_1);
				// Consumes the character after the asterisk, e.g. the second backslash in
				// \*\keyword, and flag later gives the token type sprゴ.const_2.
				reader.Read();
				flag = true;
			}
			else
			{
				switch (num)
				{
				// An escaped backslash or brace leaves the switch and becomes a one-character text
				// token.
				case 92:
				case 123:
				case 125:
					break;
				default:
					token.SetTokenType(sprゴ.const_3);
					token.SetText(((char)num).ToString());
					// A quote escape takes up to two following hexadecimal digits and parses them,
					// e.g. "4f" gives 79; with no digit the number is 0.
					if (token.GetText() == "'")
					{
						StringBuilder stringBuilder = new StringBuilder();
						char c = (char)reader.Peek();
						if (Uri.IsHexDigit(c))
						{
							stringBuilder.Append((char)reader.Read());
						}
						c = (char)reader.Peek();
						if (Uri.IsHexDigit(c))
						{
							stringBuilder.Append((char)reader.Read());
						}
						token.SetHasNumber(true);
						// Hex text is stored in lowercase, e.g. "E9" becomes "e9" with Number 233.
						token.SetHexText(Convert.ToString(stringBuilder)!.ToLower());
						token.SetNumber((stringBuilder.Length > 0) ? Convert.ToInt32(token.GetHexText(), 16) : 0);
						if (token.GetNumber() == 0)
						{
							token.SetNumber(0);
						}
					}
					return;
				}
				token.SetTokenType(sprゴ.const_4);
				token.SetText(((char)num).ToString());
				return;
			}
		}
		StringBuilder stringBuilder2 = new StringBuilder();
		num = reader.Peek();
		while (char.IsLetter((char)num))
		{
			reader.Read();
			stringBuilder2.Append((char)num);
			num = reader.Peek();
		}
		if (flag)
		{
			token.SetTokenType(sprゴ.const_2);
		}
		else
		{
			token.SetTokenType(sprゴ.const_1);
		}
		token.SetText(Convert.ToString(stringBuilder2));
		// A minus sign or digit right after the letters starts the parameter, e.g. \li-360 gives
		// Text "li" and Number -360.
		if (char.IsDigit((char)num) || num == 45)
		{
			token.SetHasNumber(true);
			int num2 = 0;
			bool flag2 = false;
			if (num == 45)
			{
				flag2 = true;
				reader.Read();
			}
			num = reader.Peek();
			StringBuilder stringBuilder3 = new StringBuilder();
			while (char.IsDigit((char)num))
			{
				reader.Read();
				stringBuilder3.Append((char)num);
				num = reader.Peek();
			}
			try
			{
				num2 = Convert.ToInt32(Convert.ToString(stringBuilder3));
				token.SetLongNumber(num2);
			}
			catch (OverflowException)
			{
				// A parameter too big for int, e.g. 3000000000, leaves Number at 0 and keeps the
				// value only in LongNumber.
				num2 = 0;
				token.SetLongNumber(Convert.ToInt64(Convert.ToString(stringBuilder3)));
			}
			if (flag2)
			{
				num2 = -num2;
				token.SetLongNumber(-token.GetLongNumber());
			}
			token.SetNumber(num2);
		}
		// A single space after a control word is its delimiter and is dropped, so any further
		// space starts the next text token.
		if (num == 32)
		{
			reader.Read();
		}
	}

	private void ReadText(int current, RtfToken2 token)
	{
		StringBuilder stringBuilder = new StringBuilder(((char)current).ToString());
		current = PeekSignificant();
		// The run stops before a backslash or brace, which stays unread for the next ReadToken
		// call.
		while (current != 92 && current != 125 && current != 123 && current != -1)
		{
			if (pendingByte.HasValue)
			{
				stringBuilder.Append((char)pendingByte.Value);
				pendingByte = null;
				continue;
			}
			reader.Read();
			stringBuilder.Append((char)current);
			current = PeekSignificant();
			// A character above 255 is converted with the ANSI encoding; for a two-byte result the
			// first byte replaces current and the second waits in pendingByte.
			if (current > 255)
			{
				byte[] bytes = GetAnsiEncoding().GetBytes(new char[1] { (char)current });
				if (bytes.Length == 2)
				{
					current = bytes[0];
					pendingByte = bytes[1];
				}
			}
		}
		token.SetText(Convert.ToString(stringBuilder));
	}

	/// <summary>
	/// Applies the same skip as PeekTokenType but returns the raw character code, with -1 at the
	/// end of input.
	/// </summary>
	private int PeekSignificant()
	{
		int num = reader.Peek();
		while (num == 13 || num == 10 || num == 0)
		{
			reader.Read();
			num = reader.Peek();
		}
		return num;
	}
}
