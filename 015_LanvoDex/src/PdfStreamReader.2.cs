/*
 * Wraps a byte stream as a TextReader that turns each byte into one char, with a one-character
 * peek buffer shared by Read, Peek and the array Read. On top of this it gives position-based
 * parsing helpers: reading a number at an offset and then restoring the position, splitting tokens
 * by whitespace and a delimiter set, and sliding a window backward to find a keyword. The backward
 * helpers set the stream Position directly. Failed searches raise PdfDocumentException.
 */
using System;
using System.IO;
using System.Text;
using LanvoDex.Exceptions;
using LanvoDex.Actions;

internal class PdfStreamReader : TextReader
{
	private Stream stream;

	private string delimiters;

	/// <summary>
	/// Holds the byte returned by Peek; hasPeekedChar tells Read to return it before reading the
	/// stream again.
	/// </summary>
	private int peekedChar;

	private bool hasPeekedChar;

	public long GetPosition()
	{
		return this.stream.Position;
	}

	public void SetPosition(long A_0)
	{
		this.stream.Position = A_0;
	}

	public Stream GetBaseStream()
	{
		return this.stream;
	}

	public PdfStreamReader(Stream A_0)
	{
		this.delimiters = PdfNamedAction.b(string.Empty, 16);
		if (A_0 == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b(string.Empty, 16));
		}
		this.stream = A_0;
	}

	/// <summary>
	/// Disposes the wrapped stream and sets it to null, so a second Dispose skips the stream.
	/// </summary>
	protected override void Dispose(bool A_0)
	{
		if (this.stream != null)
		{
			this.stream.Dispose();
			this.stream = null;
		}
		base.Dispose(A_0);
	}

	public override void Close()
	{
		this.Dispose(true);
	}

	/// <summary>
	/// Reads straight from the stream. After a CR it reads one more byte and steps back unless that
	/// byte is LF, so CRLF ends a single line. For "ab\r\ncd" it returns "ab" and leaves the
	/// position on 'c'.
	/// </summary>
	public override string ReadLine()
	{
		string text = string.Empty;
		int num = this.stream.ReadByte();
		while (num != -1 && !this.IsEndOfLine((char)num))
		{
			text = text.Insert(text.Length, ((char)num).ToString());
			num = this.stream.ReadByte();
		}
		if (num == 13 && this.stream.ReadByte() != 10)
		{
			this.stream.Position -= 1L;
		}
		return text;
	}

	public override int Read()
	{
		if (this.hasPeekedChar)
		{
			int value;
			this.TryTakePeekedChar(out value);
			return value;
		}
		return this.stream.ReadByte();
	}

	public override int Peek()
	{
		int result;
		if (!this.hasPeekedChar)
		{
			this.peekedChar = this.Read();
			result = this.peekedChar;
		}
		else
		{
			this.TryTakePeekedChar(out result);
		}
		if (this.peekedChar != -1)
		{
			this.hasPeekedChar = true;
		}
		return result;
	}

	/// <summary>
	/// Puts any peeked char at A_1 first, then fills the rest from the stream, one byte per char.
	/// With a peeked char, A_2 = 4 and a stream that yields 2 bytes, it returns 3.
	/// </summary>
	public override int Read(char[] A_0, int A_1, int A_2)
	{
		if (A_2 < 0)
		{
			throw new ArgumentException(PdfNamedAction.b(string.Empty, 8), PdfNamedAction.b(string.Empty, 8));
		}
		int num = A_1;
		if (this.hasPeekedChar && A_2 > 0)
		{
			A_0[num] = (char)this.peekedChar;
			this.hasPeekedChar = false;
			A_2--;
			num++;
		}
		if (A_2 > 0)
		{
			byte[] array = new byte[A_2];
			A_2 = this.stream.Read(array, 0, A_2);
			for (int i = 0; i < A_2; i++)
			{
				char c = (char)array[i];
				A_0[num + i] = c;
			}
			num += A_2;
		}
		return num - A_1;
	}

	public override int ReadBlock(char[] A_0, int A_1, int A_2)
	{
		return this.Read(A_0, A_1, A_2);
	}

	public override string ReadToEnd()
	{
		string text = string.Empty;
		for (int i = this.Read(); i != -1; i = this.stream.ReadByte())
		{
			text = text.Insert(text.Length, ((char)i).ToString());
		}
		return text;
	}

	internal string ReadAllText()
	{
		StreamReader streamReader = new StreamReader(this.stream);
		return streamReader.ReadToEnd();
	}

	internal long ReadNumberAt(long A_0)
	{
		long num = this.GetPosition();
		this.stream.Position = A_0;
		char c = (char)this.stream.ReadByte();
		string s = "";
		while (char.IsNumber(c))
		{
			s = s + c;
			c = (char)this.stream.ReadByte();
		}
		this.SetPosition(num);
		if (s.Length > 0)
		{
			return long.Parse(s);
		}
		return -1L;
	}

	public bool IsEndOfLine(char A_0)
	{
		return A_0 == '\n' || A_0 == '\r';
	}

	public bool IsWhitespaceChar(char A_0)
	{
		return char.IsWhiteSpace(A_0) || this.IsKeywordChar(A_0);
	}

	public bool IsKeywordChar(char A_0)
	{
		string delimiters = this.delimiters;
		for (int i = 0; i < delimiters.Length; i++)
		{
			char value = delimiters[i];
			if (value == A_0)
			{
				return true;
			}
		}
		return false;
	}

	public long LocateKeyword(string A_0)
	{
		return this.LocateKeywordBefore(A_0, A_0);
	}

	/// <summary>
	/// Each round, ReadBytesAsString reads the A_0.Length bytes that end at the current position.
	/// On a miss, the end moves back one byte. On success, the position is left at the start of the
	/// match and that offset is returned. It throws once the start would be negative.
	/// </summary>
	public long LocateKeywordBefore(string A_0, string A_1)
	{
		this.SkipWhitespaceBack();
		string text = this.ReadBytesAsString(A_0.Length);
		long num2 = this.GetPosition() - (long)A_0.Length;
		while (text.CompareTo(A_0) != 0 && text.IndexOf(A_1) < 0)
		{
			if (num2 < 0L)
			{
				throw new PdfDocumentException(PdfNamedAction.b("", 13) + A_0 + PdfNamedAction.b(string.Empty, 13));
			}
			this.SetPosition(this.GetPosition() - 1L);
			text = this.ReadBytesAsString(A_0.Length);
			num2 = this.GetPosition() - (long)A_0.Length;
		}
		this.SetPosition(num2);
		return num2;
	}

	/// <summary>
	/// Reads forward byte by byte. When the first char matches, it reads the rest, goes back to the
	/// candidate start and compares. On a mismatch it moves one byte past that start.
	/// </summary>
	public long FindStringBackward(string A_0)
	{
		Encoding uTF = Encoding.UTF8;
		byte[] array = new byte[A_0.Length];
		while (true)
		{
			int num2 = this.Read();
			array[0] = (byte)num2;
			if (array[0] == A_0[0])
			{
				long num3 = this.GetPosition() - 1L;
				int num4 = this.stream.Read(array, 1, A_0.Length - 1);
				this.SetPosition(num3);
				if (num4 < A_0.Length - 1)
				{
					throw new PdfDocumentException(PdfNamedAction.b(string.Empty, 12));
				}
				if (A_0.CompareTo(uTF.GetString(array, 0, array.Length)) == 0)
				{
					return num3;
				}
				this.SetPosition(this.GetPosition() + 1L);
			}
			else if (num2 == -1)
			{
				throw new PdfDocumentException(PdfNamedAction.b(string.Empty, 12));
			}
		}
	}

	/// <summary>
	/// Steps back A_0 bytes and reads them again, so the position ends where it began. It throws if
	/// fewer than A_0 bytes come before it.
	/// </summary>
	public string ReadBytesAsString(int A_0)
	{
		if (this.GetPosition() < (long)A_0)
		{
			throw new PdfDocumentException(PdfNamedAction.b(string.Empty, 10));
		}
		this.SetPosition(this.GetPosition() - (long)A_0);
		Encoding uTF = Encoding.UTF8;
		byte[] array = new byte[A_0];
		int num = this.stream.Read(array, 0, A_0);
		if (num < A_0)
		{
			throw new PdfDocumentException(PdfNamedAction.b(string.Empty, 10));
		}
		string @string = uTF.GetString(array, 0, array.Length);
		return @string;
	}

	/// <summary>
	/// After reading a whitespace byte it steps back two: one to undo the read and one to move on.
	/// For "x  " at position 3 it ends at 1, just after 'x'.
	/// </summary>
	public void SkipWhitespaceBack()
	{
		if (this.GetPosition() == 0L)
		{
			throw new PdfDocumentException(PdfNamedAction.b(string.Empty, 10));
		}
		this.SetPosition(this.GetPosition() - 1L);
		while (char.IsWhiteSpace((char)this.Read()))
		{
			this.SetPosition(this.GetPosition() - 2L);
		}
	}

	public void SkipWhitespaceToEnd()
	{
		if (this.GetPosition() == this.stream.Length)
		{
			return;
		}
		int i = this.Read();
		while (char.IsWhiteSpace((char)i))
		{
			i = this.Read();
		}
		if (i != -1)
		{
			this.SetPosition(this.GetPosition() - 1L);
		}
		else
		{
			this.SetPosition(this.stream.Length);
		}
	}

	/// <summary>
	/// A delimiter char alone forms a one-char token. Otherwise chars are collected until
	/// whitespace, a delimiter or the end, which gives an empty string.
	/// </summary>
	public string ReadToken()
	{
		string text = string.Empty;
		this.SkipWhitespaceToEnd();
		int num = this.Peek();
		if (this.IsKeywordChar((char)num))
		{
			this.AppendNextChar(ref text);
			return text;
		}
		while (num != -1 && !this.IsWhitespaceChar((char)num))
		{
			this.AppendNextChar(ref text);
			num = this.Peek();
		}
		return text;
	}

	public long Seek(long A_0, SeekOrigin A_1)
	{
		return this.stream.Seek(A_0, A_1);
	}

	private int AppendNextChar(ref string A_0)
	{
		int num = this.Read();
		if (num != -1)
		{
			A_0 = A_0.Insert(A_0.Length, ((char)num).ToString());
		}
		return num;
	}

	/// <summary>
	/// Reports whether a char was buffered, gives 0 when none was, and clears the buffer.
	/// </summary>
	private bool TryTakePeekedChar(out int A_0)
	{
		bool hasPeekedChar = this.hasPeekedChar;
		if (this.hasPeekedChar)
		{
			this.hasPeekedChar = false;
			A_0 = this.peekedChar;
		}
		else
		{
			A_0 = 0;
		}
		return hasPeekedChar;
	}
}
