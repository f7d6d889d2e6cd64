/*
 * Reads a PDF byte stream as text, turning each byte straight into one char except where
 * PeekBackward and SearchForward decode a window as UTF-8. ReadToken builds on SkipWhiteSpace and
 * the delimiter set to split input into tokens. SearchBackward and SearchForward move Position
 * until a token's bytes match. Read, Peek and Read(char[]) share a one-character lookahead held in
 * peekedChar and hasPeeked.
 */
using System;
using System.IO;
using System.Text;

using LanvoDex.Actions;
using LanvoDex.Exceptions;

class PdfStreamReader : TextReader
{
	Stream stream;
	/// <summary>
	/// Each char here is a one-character token of its own in ReadToken and ends any longer token.
	/// </summary>
	string delimiters = PdfNamedAction.b("0\x03eh\n(\x08l\r", 10);
	/// <summary>
	/// Valid only while hasPeeked is true; Read and Read(char[]) return it before touching the
	/// stream.
	/// </summary>
	int peekedChar;
	bool hasPeeked;


	public long Position
	{
		get
		{ return stream.Position; }
		set
		{ stream.Position = value; }
	}

	public Stream BaseStream
	{
		get
		{ return stream; }
	}

	public PdfStreamReader(Stream stream)
	{
		if (stream == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("2\x03\x06h\f)\b", 10));
		}
		this.stream = stream;
	}

	protected override void Dispose(bool disposing)
	{
		if (stream != null)
		{
			stream.Dispose();
			stream = null;
		}
		base.Dispose(disposing);
	}

	public override void Close()
	{
		Dispose(true);
	}

	public override string ReadLine()
	{
		string line = string.Empty;
		int current = stream.ReadByte();
		while (current != -1 && !IsNewLine((char)current))
		{
			line += (char)current;
			current = stream.ReadByte();
		}

		// Treats "\r\n" as one break: the following '\n' is consumed, and any other byte is
		// stepped back over so it is read next.
		if (current == '\r')
		{
			int next = stream.ReadByte();
			if (next != '\n' && next != -1)
			{ stream.Position -= 1; }
		}
		return line;
	}

	public override int Read()
	{
		int result;
		if (hasPeeked)
		{
			TakePeeked(out result);
		}
		else
		{
			result = stream.ReadByte();
		}
		return result;
	}

	/// <summary>
	/// Repeated calls return the same value: TakePeeked clears the flag and the check below sets it
	/// again. End of stream (-1) is never kept as a lookahead.
	/// </summary>
	public override int Peek()
	{
		int result;
		if (hasPeeked)
		{
			TakePeeked(out result);
		}
		else
		{
			peekedChar = Read();
			result = peekedChar;
		}
		if (peekedChar != -1)
		{ hasPeeked = true; }
		return result;
	}

	public override int Read(char[] buffer, int index, int count)
	{
		if (count < 0)
		{ throw new ArgumentException(PdfNamedAction.b("+\x041].,$&B:;-<2\x051#*)\x01/'\x060", 17), PdfNamedAction.b("0\x03eh\n(\x08l\r", 10)); }
		int offset = index;
		// A pending peeked char fills the first slot; for example, a peeked 'A' with count 3 gives
		// buffer[index] = 'A' and reads at most 2 more bytes.
		if (hasPeeked && count > 0)
		{
			buffer[offset] = (char)peekedChar;
			hasPeeked = false;
			--count;
			++offset;
		}
		if (count <= 0)
		{ return offset - index; }
		byte[] bytes = new byte[count];
		count = stream.Read(bytes, 0, count);
		for (int i = 0; i < count; i++)
		{
			char ch = (char)bytes[i];
			buffer[offset + i] = ch;
		}

		offset += count;
		// Counts the peeked char plus the bytes actually read, which may be fewer than requested
		// near the end.
		return offset - index;
	}

	public override int ReadBlock(char[] buffer, int index, int count)
	{
		{ return Read(buffer, index, count); }
	}

	public override string ReadToEnd()
	{
		string text = string.Empty;
		int current = Read();
		while (current != -1)
		{
			text += (char)current;
			current = stream.ReadByte();
		}
		return text;
	}

	internal string ReadAllText()
	{
		{ return new StreamReader(stream).ReadToEnd(); }
	}

	public bool IsNewLine(char ch)
	{
		{ return ch == '\n' || ch == '\r'; }
	}

	public bool IsSeparator(char ch)
	{
		{
			if (char.IsWhiteSpace(ch))
			{ return true; }
			else
			{ return IsDelimiter(ch); }
		}
	}

	public bool IsDelimiter(char ch)
	{
		for (int i = 0; i < delimiters.Length; i++)
		{
			if (delimiters[i] == ch)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Compares the token-length window that ends at Position, then moves one byte back each try;
	/// for Position 100 and a 4-byte token, bytes 96..99 are tried first, then 95..98. On a match,
	/// Position and the result are the token's first byte.
	/// </summary>
	public long SearchBackward(string token)
	{
		long start = Position;
		SkipWhiteSpaceBackward();
		string text = PeekBackward(token.Length);
		start = Position - token.Length;
		while (text.CompareTo(token) != 0)
		{
			if (start < 0)
			{
				throw new PdfDocumentException(PdfNamedAction.b("0\x03ek\r)\fm*1\x07p\n;<w\x06isSx%~", 15) + token + '.');
			}
			Position = Position - 1;
			text = PeekBackward(token.Length);
			start = Position - token.Length;
		}
		Position = start;
		return start;
	}

	public long SearchForward(string token)
	{
		Encoding encoding = Encoding.UTF8;
		byte[] bytes = new byte[token.Length];
		while (true)
		{
			long start = Position;
			int current = Read();
			bytes[0] = (byte)current;
			// On a first-byte match the rest is read and Position reset to start, so a match
			// returns with Position at the token; otherwise Position moves to the byte after
			// start.
			if (bytes[0] == token[0])
			{
				start = Position - 1;
				int count = stream.Read(bytes, 1, token.Length - 1);
				Position = start;
				if (count < token.Length - 1)
				{ throw new PdfDocumentException("Unexpected end of stream."); }
				if (token.CompareTo(encoding.GetString(bytes, 0, bytes.Length)) == 0)
				{ return start; }
				Position = Position + 1;
			}
			else if (current == -1)
			{
				throw new PdfDocumentException("Unexpected end of stream.");
			}
		}
	}

	/// <summary>
	/// Position ends where it started, because the read moves it forward by the count it first
	/// stepped back.
	/// </summary>
	public string PeekBackward(int count)
	{
		Encoding encoding = Encoding.UTF8;
		byte[] bytes = new byte[count];
		{
			if (Position < count)
			{ throw new PdfDocumentException(PdfNamedAction.b("0\x03ekst~eikm1\x03}v", 11)); }
			Position = Position - count;
			int read = stream.Read(bytes, 0, count);
			if (read < count)
			{ throw new PdfDocumentException(PdfNamedAction.b("0\x03ekst~eikm1\x03}v", 11)); }
			return encoding.GetString(bytes, 0, bytes.Length);
		}
	}

	/// <summary>
	/// Each loop steps back 2 after Read advances 1, so Position moves back one per whitespace byte
	/// and stops just after the last non-whitespace byte.
	/// </summary>
	public void SkipWhiteSpaceBackward()
	{
		if (Position == 0)
		{
			throw new PdfDocumentException("Cannot move before the start of the stream.");
		}
		Position = Position - 1;
		while (char.IsWhiteSpace((char)Read()))
		{
			Position = Position - 2;
		}
	}


	public void SkipWhiteSpace()
	{
		{
			while (Position != stream.Length)
			{
				int current = Read();
				if (char.IsWhiteSpace((char)current))
				{ continue; }
				else
				{
					if (current == -1)
					{
						Position = stream.Length;
					}
					else
					{
						// Steps back over the non-whitespace byte so it is the next one read.
						Position = Position - 1;
					}
					break;
				}
			}
		}
	}

	public string ReadToken()
	{
		string token = string.Empty;
		SkipWhiteSpace();
		int current = Peek();
		// A delimiter is returned alone, so "(" or "/" never joins the text around it.
		if (IsDelimiter((char)current))
		{
			current = AppendNext(ref token);
			return token;
		}
		// AppendNext consumes the peeked char through Read; the next Peek then looks at the
		// following one.
		while (current != -1 && !IsSeparator((char)current))
		{
			current = AppendNext(ref token);
			current = Peek();
		}
		return token;
	}

	public long Seek(long offset, SeekOrigin origin)
	{
		{ return stream.Seek(offset, origin); }
	}

	int AppendNext(ref string text)
	{
		{
			int current = Read();
			if (current != -1)
			{
				text += (char)current;
			}
			return current;
		}
	}

	bool TakePeeked(out int value)
	{
		{
			bool result = hasPeeked;
			if (hasPeeked)
			{
				hasPeeked = false;
				value = peekedChar;
			}
			else
			{
				value = 0;
			}
			return result;
		}
	}
}
