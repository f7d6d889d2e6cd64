using System;
using System.IO;
using System.Text;

internal class XmlEscapingWriter
{
	private XmlPartWriter	_writer;
	private readonly StringBuilder	_sb;

	public XmlEscapingWriter(Stream stream, Encoding encoding, bool option)
	{
		// Code page 65000 is UTF-7; when that encoding supplies no preamble, the bytes in
		// CodePageTables.Utf7Bom are written to the stream first, so they come before anything the
		// underlying writer emits.
		if (encoding.CodePage == 65000 && encoding.GetPreamble().Length == 0)
		{
			byte[] bom = CodePageTables.Utf7Bom;
			stream.Write(bom, 0, bom.Length);
		}
		this._writer = XmlWriterFactory.rfx(stream, encoding);
		// One builder is kept for the instance and reused by EscapeText, which clears it on each
		// call, so it is not allocated per string.
		this._sb = new StringBuilder(2048);
	}

	public XmlEscapingWriter(XmlPartWriter writer, bool option)
	{
		this._writer = writer;
		this._sb = new StringBuilder(2048);
	}

	public XmlEscapingWriter(Stream stream, bool option)
		:this(stream, Encoding.UTF8, option)
	{}

	public XmlPartWriter GetWriter()
	{
		return this._writer;
	}

	public void SetWriter(XmlPartWriter writer)
	{
		this._writer = writer;
	}

	public void WriteStartElement(string name)
	{
		this._writer.vcp(true);
		this.WriteName(name);
	}

	public void WriteEndElement()
	{
		this._writer.vcq();
		this._writer.vcr();
		this._writer.vct();
	}

	public void WriteName(string name)
	{
		this._writer.vcr(name);
	}

	public void WriteNewLine()
	{
		this._writer.vcq();
	}

	public void WriteIndent(string name)
	{
		this._writer.vcq();
	}

	public void WriteEndOfElement()
	{
		this._writer.vcs();
	}

	public void WriteEndOfElementValue(string name)
	{
		this._writer.vcs();
	}

	public void WriteText(string text)
	{
		this._writer.vcs(text);
	}

	public void WriteStartElementName(string name)
	{
		this.WriteElement(name, null);
	}

	public void WriteElement(string name, string value)
	{
		this.WriteName(name);
		this.WriteEscapedText(value);
		this.WriteNewLine();
	}

	public void WriteAttributeIfNotEmpty(string name, string value)
	{
		if (StringHelper.gnq(value))
		{
			this.WriteElement(name, value);
		}
	}

	public void WriteDateTimeElement(string name, DateTime value)
	{
		// Dates in year 1, such as DateTime.MinValue, are treated as unset and produce no element.
		if (value.Year > 1)
		{
			this.WriteElement(name, NumberParser.vzy(value));
		}
	}

	public void WriteIntElement(string name, int value)
	{
		this.WriteElement(name, NumberParser.wag(value));
	}

	public void WriteEscapedText(string text)
	{
		this._writer.vcp(this.EscapeText(text));
	}

	public void WriteAttributeIfChanged(string name, string value, string defaultValue)
	{
		// String == compares contents, so an equal value, or null against a null default, writes
		// nothing.
		if (value == defaultValue)
		{
			return;
		}
		this.WriteAttributeValue(name, value);
	}

	public void WriteAttributeValue(string name, string value)
	{
		this._writer.vco(name, this.EscapeText(value));
	}

	public void WriteStream(Stream stream)
	{
		if (stream is MemoryStream)
		{
			// GetBuffer returns the whole internal array, which can be longer than the data, so
			// the count is limited to Length; reading starts at index 0 whatever the stream's
			// Position.
			this.WriteBinary(((MemoryStream) stream).GetBuffer(), 0, (int) stream.Length);
		}
		else
		{
			this.WriteBinary(StringHelper.gnl(stream), 0, (int) stream.Length);
		}
	}

	public void WriteBinary(byte[] data, int offset, int count)
	{
		Base64Chunker chunker = new Base64Chunker(data, offset, count);
		// Each chunk is written through the escaping path and then followed by a separator call,
		// so the separator also comes after the last chunk.
		while (!chunker.IsAtEnd())
		{
			this.WriteEscapedText(chunker.NextChunk());
			this._writer.vct(WelriTec.Collections.ColumnCollection.b("MS-oe", 13));
		}
	}

	public string EscapeText(string text)
	{
		// When every code point is valid, the input string itself is returned and the builder is
		// not touched.
		if (!HasInvalidCharacters(text))
		{
			return text;
		}
		this._sb.Length = 0;
		foreach (int current in new CodePointEnumerator(text))
		{
			if (IsValidXmlChar(current))
			{
				this._sb.Append(CharConverter.aeyi(current));
			}
		}
		return this._sb.ToString();
	}

	private static bool HasInvalidCharacters(string text)
	{
		if (StringHelper.gnq(text))
		{
			foreach (int current in new CodePointEnumerator(text))
			{
				if (!IsValidXmlChar(current))
				{
					return true;
				}
			}
			return false;
		}
		return false;
	}

	private static bool IsValidXmlChar(int codePoint)
	{
		// Follows the XML 1.0 Char ranges: tab, line feed and carriage return; 0x20 to 0xD7FF;
		// 0xE000 to 0xFFFD; 0x10000 to 0x10FFFF.
		if (codePoint == 9 || codePoint == 10 || codePoint == 13)
		{
			return true;
		}
		if (codePoint >= 32 && codePoint <= 55295)
		{
			return true;
		}
		if (codePoint >= 57344 && codePoint <= 65533)
		{
			return true;
		}
		// Anything below 65536 that reaches this point fails, including surrogates, 0xFFFE, 0xFFFF
		// and negative values.
		if (codePoint < 65536)
		{
			return false;
		}
		return codePoint <= 1114111;
	}
}
