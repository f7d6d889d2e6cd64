/*
 * Writes XML through a MarkupWriter that is either built from a stream and encoding or passed in.
 * It adds helpers that escape text and attribute values, skip empty or default values, and emit
 * binary data as base64 chunks. Elements are opened with WriteText or WriteStartElement and closed
 * with EndElement. Finish ends the outermost element, then flushes and closes the writer. Static
 * helpers test text against XML character ranges and names against name-character ranges, and
 * rewrite names that fail.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;
using WelriTec.Collections;

internal partial class XmlContentWriter
{
	private MarkupWriter writer;

	private readonly StringBuilder buffer;

	public XmlContentWriter(Stream stream, Encoding encoding, bool indent)
	{
		// Code page 65000 is UTF-7; when that encoding supplies no preamble, its byte order mark
		// is written to the stream by hand before the writer exists, so the mark comes first in
		// the output.
		if (encoding.CodePage == 65000)
		{
			byte[] preamble = encoding.GetPreamble();
			if (preamble.Length == 0)
			{
				preamble = ByteOrderMarks.Utf7;
				stream.Write(preamble, 0, preamble.Length);
			}
		}
		writer = WriterFactory.Create(stream, encoding);
		buffer = new StringBuilder(2048);
	}

	public XmlContentWriter(MarkupWriter writer, bool indent)
	{
		this.writer = writer;
		buffer = new StringBuilder(2048);
	}

	public XmlContentWriter(Stream stream, bool indent)
		: this(stream, Encoding.UTF8, indent)
	{
	}

	public MarkupWriter Writer
	{
		get
		{
			return writer;
		}
	}

	/// <summary>
	/// Later calls go to the new writer; the old one is neither flushed nor closed here.
	/// </summary>
	public void ReplaceWriter(MarkupWriter writer)
	{
		this.writer = writer;
	}

	public void WriteStartElement(string name)
	{
		writer.WriteStartDocument(true);
		WriteText(name);
	}

	public void Finish()
	{
		// Flush comes before Close so buffered output reaches the underlying stream.
		writer.WriteEndElement();
		writer.Flush();
		writer.Close();
	}

	public void WriteText(string name)
	{
		writer.WriteStartElement(name);
	}

	public void EndElement()
	{
		writer.WriteEndElement();
	}

	public void EndElement(string name)
	{
		writer.WriteEndElement();
	}

	public void StartAttributes()
	{
		writer.StartAttributes();
	}

	public void StartAttributes(string name)
	{
		writer.StartAttributes();
	}

	public void AddAttribute(string value)
	{
		writer.AddAttribute(value);
	}

	public void WriteSimpleElement(string name)
	{
		WriteElement(name, null);
	}

	/// <summary>
	/// Opens, fills and closes the element in one call, so callers need no matching EndElement.
	/// </summary>
	public void WriteElement(string name, string text)
	{
		WriteText(name);
		WriteEscaped(text);
		EndElement();
	}

	public void WriteElementIfNotEmpty(string name, string text)
	{
		// Null or empty text, as judged by HasText, writes nothing, not even an empty element.
		if (StringHelper.HasText(text))
		{
			WriteElement(name, text);
		}
	}

	public void WriteDateElement(string name, DateTime value)
	{
		// Year 1 covers default(DateTime) and DateTime.MinValue, which are treated as unset and
		// skipped.
		if (value.Year > 1)
		{
			WriteElement(name, DateFormatter.FormatDate(value));
		}
	}

	public void WriteIntElement(string name, int value)
	{
		WriteElement(name, DateFormatter.FormatNumber(value));
	}

	public void WriteEscaped(string text)
	{
		writer.WriteString(EscapeText(text));
	}

	private string TranslateName(string name)
	{
		string result = string.Empty;
		string key = ElementWriter.GetLocalName(name);
		// The result stays an empty string when the local name is null or matches none of the
		// branches.
		if (key != null)
		{
			if (key == ColumnCollection.DecodeString("\u0001\0\u0001ã\u0001\u0005\u0001à\u0003", 16))
			{
				result = ColumnCollection.DecodeString("\u0001\0\u0001ã\u0001\u0005\u0001à\u0003", 16);
			}
			else if (key == ColumnCollection.DecodeString("\u0001\0\u0001ã\u0001\u0005\u0001à\u0003", 16))
			{
				result = ColumnCollection.DecodeString("\u0001\0\u0001ã\u0001\u0005\u0001à\u0003", 16);
			}
			else if (key == ColumnCollection.DecodeString("\u0001\0\u0001ã\u0001\u0005\u0001à\u0003", 16))
			{
				result = ColumnCollection.DecodeString("\u0001\0\u0001ã\u0001\u0005\u0001à\u0003", 16);
			}
			else if (key == ColumnCollection.DecodeString("\u0001\0\u0001ã\u0001\u0005\u0001à\u0003", 16))
			{
				result = ColumnCollection.DecodeString("\u0001\0\u0001ã\u0001\u0005\u0001à\u0003", 16);
			}
		}
		return result;
	}

	public void WriteElementIfChanged(string name, string text, string defaultValue)
	{
		// String == is ordinal, so a value differing only in case is written; two nulls count as
		// equal and write nothing.
		if (text == defaultValue)
		{
			return;
		}
		WriteAttribute(name, text);
	}

	public void WriteAttribute(string name, string text)
	{
		writer.WriteAttributeString(name, EscapeText(text));
	}

	public void WriteStream(Stream stream)
	{
		// GetBuffer returns the backing array, which can be longer than the data, so only the
		// first Length bytes are encoded, starting at index 0 whatever the stream's Position.
		if (stream is MemoryStream)
		{
			WriteBase64(((MemoryStream)stream).GetBuffer(), 0, (int)stream.Length);
			return;
		}
		WriteBase64(StringHelper.ReadAllBytes(stream), 0, (int)stream.Length);
	}

	public void WriteBase64(byte[] inData, int offset, int length)
	{
		Base64Chunker chunker = new Base64Chunker(inData, offset, length);
		// Each chunk of at most 76 characters is escaped and followed by the raw separator, the
		// last chunk included; a length of 0 writes nothing.
		while (!chunker.EndReached)
		{
			WriteEscaped(chunker.NextChunk());
			writer.WriteRaw(ColumnCollection.DecodeString("\u0003\0", 3));
		}
	}

	private static bool ContainsInvalidChars(string text)
	{
		if (!StringHelper.HasText(text))
		{
			return false;
		}
		IEnumerator enumerator = new CharEnumerable(text).GetEnumerator();
		try
		{
			// Stops at the first value outside the allowed ranges; the finally block disposes the
			// enumerator the way a foreach loop would.
			while (enumerator.MoveNext())
			{
				int code = (int)enumerator.Current;
				if (!IsValidXmlChar(code))
				{
					return true;
				}
			}
		}
		finally
		{
			IDisposable disposable = enumerator as IDisposable;
			if (disposable != null)
			{
				disposable.Dispose();
			}
		}
		return false;
	}

	private static bool IsValidXmlChar(int c)
	{
		// Accepts tab, LF and CR, then 0x20–0xD7FF, 0xE000–0xFFFD and 0x10000–0x10FFFF. Surrogates
		// 0xD800–0xDFFF and 0xFFFE–0xFFFF fall through to false; for example, 65534 reaches the c
		// < 65536 test and fails.
		if (c == 9 || c == 10 || c == 13)
		{
			return true;
		}
		if (c >= 32 && c <= 55295)
		{
			return true;
		}
		if (c >= 57344 && c <= 65533)
		{
			return true;
		}
		if (c < 65536)
		{
			return false;
		}
		return c <= 1114111;
	}

	private static bool IsValidName(string text)
	{
		// Null or empty text is never a valid name.
		if (!StringHelper.HasText(text))
		{
			return false;
		}
		bool isFirst = true;
		IEnumerator enumerator = new CharEnumerable(text).GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				int code = (int)enumerator.Current;
				// The first value must be a name-start character and every later one a name
				// character, so "-a" fails while "a-" passes.
				if (!IsNameCharAt(code, isFirst))
				{
					return false;
				}
				isFirst = false;
			}
		}
		finally
		{
			IDisposable disposable = enumerator as IDisposable;
			if (disposable != null)
			{
				disposable.Dispose();
			}
		}
		return true;
	}

	private static void SanitizeName(string text, StringBuilder result)
	{
		// Clears the caller's builder first so one builder can be reused; empty input leaves it
		// empty.
		result.Length = 0;
		if (!StringHelper.HasText(text))
		{
			return;
		}
		string replacement = new string('_', 1);
		bool isFirst = true;
		IEnumerator enumerator = new CharEnumerable(text).GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				int code = (int)enumerator.Current;
				// Each rejected value becomes one underscore, keeping the value count: "1a b"
				// becomes "_a_b", since '1' cannot start a name and a space is never allowed.
				result.Append(IsNameCharAt(code, isFirst) ? CharFormatter.FromCodePoint(code) : replacement);
				isFirst = false;
			}
		}
		finally
		{
			IDisposable disposable = enumerator as IDisposable;
			if (disposable != null)
			{
				disposable.Dispose();
			}
		}
	}

	private static bool IsNameCharAt(int c, bool isFirst)
	{
		if (!isFirst)
		{
			return IsNameChar(c);
		}
		return IsNameStartChar(c);
	}

	private static bool IsNameStartChar(int c)
	{
		// Start characters are A–Z, underscore, a–z and the listed letter ranges up to 0xEFFFF;
		// digits, '-', '.' and combining marks are left out here and allowed only after the first
		// position.
		if (c >= 65 && c <= 90)
		{
			return true;
		}
		if (c == 95)
		{
			return true;
		}
		if (c >= 97 && c <= 122)
		{
			return true;
		}
		if (c >= 192 && c <= 214)
		{
			return true;
		}
		if (c >= 216 && c <= 246)
		{
			return true;
		}
		if (c >= 248 && c <= 767)
		{
			return true;
		}
		if (c >= 880 && c <= 893)
		{
			return true;
		}
		if (c >= 895 && c <= 8191)
		{
			return true;
		}
		if (c >= 8204 && c <= 8205)
		{
			return true;
		}
		if (c >= 8304 && c <= 8591)
		{
			return true;
		}
		if (c >= 11264 && c <= 12271)
		{
			return true;
		}
		if (c >= 12289 && c <= 55295)
		{
			return true;
		}
		if (c >= 63744 && c <= 64975)
		{
			return true;
		}
		if (c >= 65008 && c <= 65533)
		{
			return true;
		}
		if (c < 65536)
		{
			return false;
		}
		return c <= 983039;
	}

	private static bool IsNameChar(int c)
	{
		// Extends the start set with '-', '.', digits, the middle dot (183), combining marks
		// 0x300–0x36F and the values 8255–8256.
		if (IsNameStartChar(c))
		{
			return true;
		}
		if (c == 45 || c == 46)
		{
			return true;
		}
		if (c >= 48 && c <= 57)
		{
			return true;
		}
		if (c == 183)
		{
			return true;
		}
		if (c >= 768 && c <= 879)
		{
			return true;
		}
		if (c < 8255)
		{
			return false;
		}
		return c <= 8256;
	}
}
