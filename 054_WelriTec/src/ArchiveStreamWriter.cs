internal partial class ArchiveStreamWriter
{
	private XmlContentWriter writer;

	private readonly System.Text.StringBuilder escapeBuffer;

	public ArchiveStreamWriter(System.IO.Stream stream, System.Text.Encoding encoding, bool flag)
	{
		// Code page 65000 is UTF-7. When its encoding reports no preamble, the marker bytes from
		// CodePageTables are written straight to the stream before the content writer is created
		// over it, so they come first.
		if (encoding.CodePage == 65000)
		{
			byte[] preamble = encoding.GetPreamble();
			if (preamble.Length == 0)
			{
				byte[] utf7Preamble = CodePageTables.Utf7Preamble;
				stream.Write(utf7Preamble, 0, utf7Preamble.Length);
			}
		}

		writer = WriterFactory.Create(stream, encoding);
		// Escape reuses this buffer and clears it only on calls that must drop characters; text
		// that needs no change never touches it.
		escapeBuffer = new System.Text.StringBuilder(2048);
	}

	public ArchiveStreamWriter(XmlContentWriter contentWriter, bool flag)
	{
		writer = contentWriter;
		escapeBuffer = new System.Text.StringBuilder(2048);
	}

	public ArchiveStreamWriter(System.IO.Stream stream, bool flag)
		: this(stream, System.Text.Encoding.UTF8, flag)
	{
	}

	public XmlContentWriter Writer
	{
		get
		{
			return writer;
		}
	}

	public void SetWriter(XmlContentWriter contentWriter)
	{
		writer = contentWriter;
	}

	public void BeginSection(string name)
	{
		// Opens a standalone document and its root element. Flush then closes that element before
		// ending the document, so the two calls pair up.
		writer.StartDocumentStandalone(true);
		WriteText(name);
	}

	public void Flush()
	{
		writer.EndElement();
		writer.EndDocument();
		writer.Flush();
	}

	public void WriteText(string name)
	{
		writer.StartElement(name);
	}

	public void EndLine()
	{
		writer.EndElement();
	}

	public void Newline(string name)
	{
		writer.EndElement();
	}

	public void EndGroup()
	{
		writer.EndFullElement();
	}

	public void CloseGroup(string name)
	{
		writer.EndFullElement();
	}

	public void WriteRaw(string text)
	{
		writer.AddRaw(text);
	}

	public void WriteValue(string name)
	{
		WriteEntry(name, null);
	}

	public void WriteEntry(string name, string value)
	{
		WriteText(name);
		WriteEscaped(value);
		EndLine();
	}

	public void BeginSection(string name, string value)
	{
		if (SupportUtils.HasText(value))
		{
			WriteEntry(name, value);
		}
	}

	public void WriteDate(string name, System.DateTime value)
	{
		// A default DateTime has year 1, so unset dates produce no element.
		if (value.Year > 1)
		{
			WriteEntry(name, ValueConverter.adek(value));
		}
	}

	public void WriteNumber(string name, int value)
	{
		WriteEntry(name, ValueConverter.ades(value));
	}

	public void WriteEscaped(string text)
	{
		writer.AddText(Escape(text));
	}

	public void WriteIfChanged(string name, string value, string defaultValue)
	{
		// Equal values, including two nulls, write nothing, so only values that differ from the
		// default appear.
		if (value == defaultValue)
		{
			return;
		}

		WriteAttribute(name, value);
	}

	public void WriteAttribute(string name, string value)
	{
		writer.WriteQualifiedAttribute(name, Escape(value));
	}

	public void WriteStream(System.IO.Stream stream)
	{
		if (stream is System.IO.MemoryStream)
		{
			// GetBuffer can return more bytes than were written, so the count comes from the
			// stream's Length, starting at offset 0.
			WriteBytes(((System.IO.MemoryStream)stream).GetBuffer(), 0, (int)stream.Length);
		}
		else
		{
			WriteBytes(SupportUtils.ReadAllBytesFromStream(stream), 0, (int)stream.Length);
		}
	}

	public void WriteBytes(byte[] data, int offset, int count)
	{
		Base64Lines lines = new Base64Lines(data, offset, count);
		// Each line from Base64Lines is written as filtered text, followed by a whitespace
		// separator returned by WelriTec.BookmarkStart.b.
		while (!lines.IsAtEnd())
		{
			string text = lines.ReadNextLine();
			WriteEscaped(text);
			writer.AddWhitespace(WelriTec.BookmarkStart.b("Ѵ克奆嗨島捄捆敨姐昨氀樠鄨鈸ꥰꦀ灒熜爤瀖瀊瀤摮捄旼昱旸愲愮愼焘愘攰搮旉桮捲捀敒昐愻吠咺唠炴輠꥜ꡈ漒灜樤潞滨漺淌昨撰愊昨篌曚唀呒匀匦嗀話㹜㹈据崀柄柈䰐㗜ꨈ椆困眀痘渀滔湂ㅜꨌ敎ぞ၀", 10));
		}
	}

	public string Escape(string text)
	{
		if (!ContainsInvalidXmlChar(text))
		{
			return text;
		}

		escapeBuffer.Length = 0;
		foreach (int codePoint in new CodePointEnumerable(text))
		{
			if (IsValidXmlChar(codePoint))
			{
				escapeBuffer.Append(CodePointConverter.FromCodePoint(codePoint));
			}
		}

		return escapeBuffer.ToString();
	}

	private static bool ContainsInvalidXmlChar(string text)
	{
		if (!SupportUtils.HasText(text))
		{
			return false;
		}

		foreach (int codePoint in new CodePointEnumerable(text))
		{
			if (!IsValidXmlChar(codePoint))
			{
				return true;
			}
		}

		return false;
	}

	private static bool IsValidXmlChar(int codePoint)
	{
		// Accepts the XML 1.0 Char ranges: tab, line feed and carriage return, then 32–55295
		// (0x20–0xD7FF), 57344–65533 (0xE000–0xFFFD) and 65536–1114111 (0x10000–0x10FFFF).
		// Surrogate values 55296–57343 and 65534–65535 fall below 65536 outside these ranges and
		// are rejected.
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

		if (codePoint < 65536)
		{
			return false;
		}

		return codePoint <= 1114111;
	}
}
