/*
 * Reads characters from a TextReader with one slot of pushback. A character above 255 whose
 * encoding gives two bytes is split: ReadChar returns the first byte, and the next ReadChar or
 * PeekChar gets the second. ReadLiteral stores the '}' it stops at in the same slot. Dispose
 * closes only a reader this instance created.
 */
using System;
using System.IO;
using System.Text;
using System.Runtime.CompilerServices;

internal class CharReader : global::System.IDisposable
{
	private TextReader reader;

	private bool leaveOpen;

	private int? pendingChar = null;

	private Encoding encoding;

	[global::System.Runtime.CompilerServices.SpecialName]
	public Encoding GetEncoding()
	{
		// A null encoding from the constructor falls back to code page 1252, and that result is
		// then cached in the field.
		Encoding obj = encoding;
		if (obj == null)
		{
			encoding = Encoding.GetEncoding(1252);
		}
		return encoding;
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	public bool IsEndOfStream()
	{
		return reader.Peek() == -1;
	}

	public CharReader(Stream stream, Encoding encoding)
	{
		this.encoding = encoding;
		reader = new StreamReader(stream, GetEncoding(), detectEncodingFromByteOrderMarks: true);
	}

	public CharReader(TextReader reader)
	{
		this.reader = reader;
		// The caller keeps ownership of a reader passed in here, so Dispose skips closing it and
		// keeps the reference.
		leaveOpen = true;
	}

	public void Dispose()
	{
		TextReader textReader = reader;

		if (textReader == null)
		{
			return;
		}
		if (!leaveOpen)
		{
			TextReader textReader2 = reader;
			if (textReader2 != null)
			{
				textReader2.Close();
			}
			TextReader textReader3 = reader;
			if (textReader3 != null)
			{
				textReader3.Dispose();
			}
			reader = null;
		}
	}

	public char ReadChar()
	{
		char result;
		if (pendingChar.HasValue)
		{
			result = (char)pendingChar.Value;
			pendingChar = null;
		}
		else
		{
			result = (char)reader.Read();
		}
		if (result > 255)
		{
			byte[] bytes = GetEncoding().GetBytes(new char[1] { result });
			// If the encoding turns the char into bytes b0 and b1, b0 is returned now and b1 waits
			// in pendingChar. A one-byte result leaves the char as read.
			if (bytes.Length == 2)
			{
				result = (char)bytes[0];
				pendingChar = bytes[1];
			}
		}
		return result;
	}

	public char PeekChar()
	{
		char c;
		if (pendingChar.HasValue)
		{
			c = (char)pendingChar.Value;
		}
		else
		{
			c = (char)reader.Peek();
		}
		if (c > 255)
		{
			byte[] bytes = GetEncoding().GetBytes(new char[1] { c });
			if (bytes.Length == 2)
			{
				c = (char)bytes[0];
			}
		}
		return c;
	}

	public string ReadLiteral()
	{
		StringBuilder stringBuilder = new StringBuilder();
		int num;
		while ((num = reader.Read()) > -1)
		{
			if (num == 125)
			{
				pendingChar = num;
				break;
			}
			if (num == 13 || num == 10)
			{
				continue;
			}
			stringBuilder.Append((char)num);
		}
		return stringBuilder.ToString();
	}
}
