using System.Text;

/// <summary>
/// The HTML output writer of the converters: HtmlWriter (the document-tree walker that renders HTML), StreamChannel (the
/// header/footer text) and ParserOptions/ReaderBuilder (which build it over the output sink MarkupWriterBase) call it. Declared
/// in no copy; written from those callers: tags are opened with WriteStartTag and stay open for BeginAttribute/Write/
/// WriteAttribute until the next tag, text or CloseStartTag; attribute values are written between double quotes with '&amp;'
/// and '"' escaped, text with '&amp;', '&lt;' and '&gt;' escaped and U+00A0 as &amp;nbsp;. Tag and attribute names are the
/// lower-cased ContentType2 member names the callers pass; an id with no known name is refused (NotSupportedException).
/// </summary>
internal class DecoderContext
{
	private readonly MarkupWriterBase output;

	private readonly bool strict;

	private readonly bool decode;

	private bool inStartTag;

	private bool inAttribute;

	private int preformattedDepth;

	private int lineLength;

	internal DecoderContext(MarkupWriterBase output, bool strict, bool decode)
	{
		this.output = output;
		this.strict = strict;
		this.decode = decode;
	}

	internal bool IsInStartTag()
	{
		return inStartTag;
	}

	internal int PreformattedDepth()
	{
		return preformattedDepth;
	}

	/// <summary>Whether the output sink can take more now (HtmlWriter's walk goes on only while it can).</summary>
	internal bool CanAcceptMore()
	{
		return output.IsActive;
	}

	/// <summary>The output's character encoding, when the sink is an encoding stream writer.</summary>
	internal Encoding GetEncoding()
	{
		EncodingStreamWriter encoded = output as EncodingStreamWriter;
		return encoded != null ? encoded.Encoding : null;
	}

	/// <summary>A charset is stated in a meta tag only when the output has an encoding of its own (bytes, not chars).</summary>
	internal bool ShouldWriteCharset()
	{
		return GetEncoding() != null;
	}

	internal void WriteStartTag(ContentType2 tag)
	{
		CloseStartTag();
		WriteRaw("<");
		WriteRaw(NameOf(tag));
		inStartTag = true;
		if (tag == ContentType2.Pre)
		{
			preformattedDepth++;
		}
	}

	internal void WriteEndTag(ContentType2 tag)
	{
		CloseStartTag();
		WriteRaw("</");
		WriteRaw(NameOf(tag));
		WriteRaw(">");
		if (tag == ContentType2.Pre && preformattedDepth > 0)
		{
			preformattedDepth--;
		}
	}

	internal void CloseStartTag()
	{
		if (!inStartTag)
		{
			return;
		}
		EndAttribute();
		WriteRaw(">");
		inStartTag = false;
	}

	/// <summary>Starts an attribute of the open start tag; its value follows through Write / WriteAttributeText.</summary>
	internal void BeginAttribute(ContentType2 name)
	{
		EndAttribute();
		WriteRaw(" ");
		WriteRaw(NameOf(name));
		WriteRaw("=\"");
		inAttribute = true;
	}

	/// <summary>The tag callback's writes (SegmentWriter.WritePart/WriteAll, coded names): an attribute name (its value follows).</summary>
	internal void __n4e07408562bedb8b60ce05c1(ContentType2 name)
	{
		BeginAttribute(name);
	}

	/// <summary>The tag callback's attribute value.</summary>
	internal void __n7902699be42c8a8e46fbbb45(string value)
	{
		WriteAttributeText(value);
	}

	/// <summary>The tag callback's tag (its id; the name for an id without one is not used: such ids are not written).</summary>
	internal void __n5feceb66ffc86f38d952786c(ContentType2 tag, string name, bool endTag, bool reserved1, bool reserved2)
	{
		if (endTag)
		{
			WriteEndTag(tag);
		}
		else
		{
			WriteStartTag(tag);
		}
	}

	internal void WriteAttribute(ContentType2 name, string value)
	{
		BeginAttribute(name);
		WriteAttributeText(value);
	}

	internal void WriteAttributeText(string value)
	{
		if (value != null)
		{
			WriteEscaped(value.ToCharArray(), 0, value.Length, true);
		}
	}

	internal void WriteAttributeValue(char[] buffer, int start, int count)
	{
		WriteEscaped(buffer, start, count, true);
	}

	/// <summary>Inside an open attribute: more of its value; elsewhere: text.</summary>
	internal void Write(string value)
	{
		if (value == null)
		{
			return;
		}
		if (inAttribute)
		{
			WriteEscaped(value.ToCharArray(), 0, value.Length, true);
			return;
		}
		WriteText(value.ToCharArray(), 0, value.Length);
	}

	internal void WriteText(char value)
	{
		WriteText(new char[1] { value }, 0, 1);
	}

	internal void WriteText(char[] buffer, int start, int count)
	{
		CloseStartTag();
		WriteEscaped(buffer, start, count, false);
	}

	internal void WriteSpaces(int count)
	{
		CloseStartTag();
		for (int i = 0; i < count; i++)
		{
			WriteRaw(" ");
		}
	}

	internal void WriteNonBreakingSpaces(int count)
	{
		CloseStartTag();
		for (int i = 0; i < count; i++)
		{
			WriteRaw("&nbsp;");
		}
	}

	internal void WriteTabs(int count)
	{
		CloseStartTag();
		for (int i = 0; i < count; i++)
		{
			WriteRaw("\t");
		}
	}

	internal void WriteBreak()
	{
		WriteStartTag(ContentType2.Br);
		CloseStartTag();
		NewLine(false);
	}

	/// <summary>Ends the output line; an optional break is written only after something on the line.</summary>
	internal void NewLine(bool optional)
	{
		CloseStartTag();
		if (optional && lineLength == 0)
		{
			return;
		}
		WriteRaw("\r\n");
		lineLength = 0;
	}

	internal void CloseLine()
	{
		NewLine(true);
	}

	internal void WriteRaw(string text)
	{
		if (string.IsNullOrEmpty(text))
		{
			return;
		}
		output.Write(text);
		int newLine = text.LastIndexOf('\n');
		lineLength = newLine < 0 ? lineLength + text.Length : text.Length - newLine - 1;
	}

	internal void Finish()
	{
		CloseStartTag();
		output.Flush();
	}

	private void EndAttribute()
	{
		if (inAttribute)
		{
			WriteRaw("\"");
			inAttribute = false;
		}
	}

	private void WriteEscaped(char[] buffer, int start, int count, bool attribute)
	{
		StringBuilder text = new StringBuilder(count);
		for (int i = start; i < start + count; i++)
		{
			char c = buffer[i];
			switch (c)
			{
				case '&':
					text.Append("&amp;");
					break;
				case '"':
					text.Append(attribute ? "&quot;" : "\"");
					break;
				case '<':
					text.Append(attribute ? "<" : "&lt;");
					break;
				case '>':
					text.Append(attribute ? ">" : "&gt;");
					break;
				case '\u00A0':
					text.Append("&nbsp;");
					break;
				default:
					text.Append(c);
					break;
			}
		}
		WriteRaw(text.ToString());
	}

	private static string NameOf(ContentType2 id)
	{
		if (id == ContentType2.HttpEquiv)
		{
			return "http-equiv";
		}
		string name = id.ToString();
		// Ids without a known name (the ValueN placeholders, unnamed numbers) cannot be written as markup.
		if (name.Length == 0 || char.IsDigit(name[0]) || (name.StartsWith("Value") && name.Length > 5 && char.IsDigit(name[5])))
		{
			throw new System.NotSupportedException("No HTML name is known for element or attribute id " + (int)id + ".");
		}
		return name.ToLowerInvariant();
	}
}
