/*
 * Turns font-table XML into FontInfo objects and also holds a loop that reads a root element's
 * background and body children. ReadFontEntry walks the children of one font element and fills a
 * FontInfo through small parsers for hex bytes, charset names, family and pitch, then passes it to
 * the document's FontInfoList. Embedded font children go through ReadFontFile, which sets
 * ValuePrefix only while ToFontBytes resolves and loads the resource. ReadDocument checks the root
 * name, pushes a namespace scope for the loop and pops it at the end.
 */
using System;
using System.IO;
using System.Globalization;
using WelriTec;
using WelriTec.Interface;
using WelriTec.Collections;
using WelriTec.Formatting;
using WelriTec.Fields;
using WelriTec.Documents;
using System.Xml;
using WelriTec.Fields.Shapes;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics.Contracts;

internal partial class DocxReader : IDisposable
{
	private void ReadFontEntry(XmlReader reader, string fontName)
	{
		FontInfo fontInfo = null;
		string text = null;
		string text2 = null;
		if (reader == null)
		{
			throw new Exception("Reader is not available");
		}
		// Skips declarations, whitespace and comments so that the name check below sees the first
		// element.
		while (reader.NodeType != XmlNodeType.Element)
		{
			reader.Read();
		}
		if (reader.LocalName != "font")
		{
			throw new XmlException("Unexpected element");
		}
		// A self-closing font element returns without creating a FontInfo, so nothing is added to
		// FontInfoList.
		if (reader.IsEmptyElement)
		{
			return;
		}
		reader.Read();
		this.SkipWhitespace(reader);
		fontInfo = new FontInfo(this.document, fontName);
		// The loop ends when the reader reaches the closing font tag, which has the same local
		// name as the start tag. Each pass handles at most one child element and then advances
		// past it.
		while (reader.LocalName != "font")
		{
			if (reader.NodeType == XmlNodeType.Element)
			{
				string localName = reader.LocalName;
				switch (localName)
				{
				case "altName":
					text = reader.GetAttribute("val", this.attributeNames["val"]);
					fontInfo.AltName = text;
					// A later altName for the same font name replaces the earlier substitution
					// instead of adding a duplicate key.
					if (!this.document.FontSubstitutionTable.ContainsKey(fontName))
					{
						this.document.FontSubstitutionTable.Add(fontName, text);
					}
					else
					{
						this.document.FontSubstitutionTable[fontName] = text;
					}
					break;
				case "panose1":
					text = reader.GetAttribute("val", this.attributeNames["val"]);
					// Ten bytes hold twenty hex digits. A longer value overruns the buffer in
					// SkipElement, and a missing val attribute fails there on the null string.
					fontInfo.Panose = new byte[10];
					this.SkipElement(text, fontInfo.Panose, 0);
					break;
				case "charset":
					text = reader.GetAttribute("val", this.attributeNames["val"]);
					// A hex val is preferred. Only when it is absent or empty is the named
					// characterSet attribute mapped through GetCharset. If neither is present,
					// Charset keeps its default.
					if (!string.IsNullOrEmpty(text))
					{
						fontInfo.Charset = this.ParseHexByte(text);
					}
					else
					{
						text = reader.GetAttribute("characterSet", this.attributeNames["val"]);
						if (!string.IsNullOrEmpty(text))
						{
							fontInfo.Charset = this.GetCharset(text);
						}
					}
					break;
				case "notTrueType":
					text = reader.GetAttribute("val", this.attributeNames["val"]);
					fontInfo.IsTrueType = !this.IsKnownTableAttribute(text);
					break;
				case "family":
					text = reader.GetAttribute("val", this.attributeNames["val"]);
					fontInfo.Family = this.ParseFontFamily(text);
					break;
				case "pitch":
					text = reader.GetAttribute("val", this.attributeNames["val"]);
					fontInfo.Pitch = this.ParseFontPitch(text);
					break;
				case "sig":
					// The six 32-bit hex fields fill 24 bytes at offsets 0, 4, 8, 12, 16 and 20.
					// Each field is written with its bytes reversed, so it ends up in
					// little-endian order within its slot.
					fontInfo.Signature = new byte[24];
					text = reader.GetAttribute("usb0", this.attributeNames["val"]);
					this.WriteHexBytesReversed(text, fontInfo.Signature, 0);
					text2 = reader.GetAttribute("usb1", this.attributeNames["val"]);
					this.WriteHexBytesReversed(text2, fontInfo.Signature, 4);
					text = reader.GetAttribute("usb2", this.attributeNames["val"]);
					this.WriteHexBytesReversed(text, fontInfo.Signature, 8);
					text2 = reader.GetAttribute("usb3", this.attributeNames["val"]);
					this.WriteHexBytesReversed(text2, fontInfo.Signature, 12);
					text = reader.GetAttribute("csb0", this.attributeNames["val"]);
					this.WriteHexBytesReversed(text, fontInfo.Signature, 16);
					text2 = reader.GetAttribute("csb1", this.attributeNames["val"]);
					this.WriteHexBytesReversed(text2, fontInfo.Signature, 20);
					break;
				case "embedRegular":
					this.ReadFontFile(reader, fontInfo, EmbeddedFontStyle.Regular);
					break;
				case "embedBold":
					this.ReadFontFile(reader, fontInfo, EmbeddedFontStyle.Bold);
					break;
				case "embedItalic":
					this.ReadFontFile(reader, fontInfo, EmbeddedFontStyle.Italic);
					break;
				case "embedBoldItalic":
					this.ReadFontFile(reader, fontInfo, EmbeddedFontStyle.BoldItalic);
					break;
				}
			}
			reader.Read();
			this.SkipWhitespace(reader);
		}
		// The FontInfo is handed on only after every child has been read, so it reaches
		// FontInfoList fully populated.
		this.document.FontInfoList.ᜀ(fontInfo);
	}

	private int GetCharset(string charsetName)
	{
		// Comparison is made on the lowercased name. Any name not listed falls through to the
		// default value of 1.
		string text = charsetName.ToLower();
		switch (text)
		{
		case "ansi":
			return 0;
		case "default":
			return 77;
		case "symbol":
			return 128;
		case "invalid":
			return 129;
		case "mac":
			return 130;
		case "haiku":
			return 134;
		case "sjis":
			return 136;
		case "thai":
			return 161;
		case "eastEurope":
			return 162;
		case "johab":
			return 163;
		case "gb2312":
			return 177;
		case "chineseBig5":
			return 178;
		case "jis":
			return 186;
		case "hangul":
			return 204;
		case "ms921":
			return 222;
		case "russian":
			return 238;
		}
		return 1;
	}

	private void ReadFontFile(XmlReader reader, FontInfo fontInfo, EmbeddedFontStyle style)
	{
		// When a fontKey is present, ValuePrefix is set to "word/" for the ToFontBytes call below
		// and cleared to empty afterwards. If a call in between throws, the prefix stays set.
		string attribute = reader.GetAttribute("fontKey", this.attributeNames["val"]);
		if (!string.IsNullOrEmpty(attribute))
		{
			this.ValuePrefix = "word/";
		}
		string attribute2 = reader.GetAttribute("name", this.attributeNames["val"]);
		string text = reader.GetAttribute("subsetted", this.attributeNames["val"]);
		bool flag;
		// A missing or empty subsetted attribute counts as not subsetted.
		if (!string.IsNullOrEmpty(text))
		{
			flag = this.IsKnownTableAttribute(text);
		}
		else
		{
			flag = false;
		}
		bool flag2 = flag;
		// The bytes come from the fontKey value. ToFontBytes returns null when that value does not
		// resolve, and the null is passed on as is.
		byte[] array = this.ToFontBytes(attribute);
		if (!string.IsNullOrEmpty(attribute2))
		{
			// FontKeyDecoder.ᜀ is given the loaded bytes and the name attribute only when the name
			// is non-empty.
			FontKeyDecoder.ᜀ(array, attribute2);
		}
		fontInfo.AddEmbeddedFont(array, EmbeddedFontFormat.OpenType, style, flag2);
		if (!string.IsNullOrEmpty(attribute))
		{
			this.ValuePrefix = string.Empty;
		}
	}

	private byte[] ToFontBytes(string key)
	{
		string text = this.ResolveValue(key, false, false);
		if (!string.IsNullOrEmpty(text))
		{
			return this.LoadResource(text);
		}
		return null;
	}

	/// <summary>
	/// Reads two hex digits at a time into consecutive bytes. For example, "0A1B" at offset 0 gives
	/// buffer[0]=0x0A and buffer[1]=0x1B. An odd-length string makes the last Substring call throw.
	/// </summary>
	private void SkipElement(string hex, byte[] buffer, int offset)
	{
		for (int i = 0; i < hex.Length; i += 2)
		{
			buffer[offset++] = (byte)this.ParseHexByte(hex.Substring(i, 2));
		}
	}

	private void WriteHexBytesReversed(string hex, byte[] buffer, int offset)
	{
		// Starts at the last byte of the field and writes backwards. For example, "0000A0FF" at
		// offset 4 begins at 4+4-1=7, so 0x00 goes to 7, 0x00 to 6, 0xA0 to 5 and 0xFF to 4.
		offset = offset + hex.Length / 2 - 1;
		for (int i = 0; i < hex.Length; i += 2)
		{
			buffer[offset--] = (byte)this.ParseHexByte(hex.Substring(i, 2));
		}
	}

	private int ParseHexByte(string hex)
	{
		// Accepts hex digits only, with no "0x" prefix, and ignores the current culture. Non-hex
		// text throws FormatException.
		return int.Parse(hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
	}

	private FontFamily ParseFontFamily(string value)
	{
		string text;
		// Null and any unlisted value both map to FontFamily.Auto. Matching is exact and
		// case-sensitive.
		if ((text = value) != null)
		{
			if (text == "swiss")
			{
				return FontFamily.Swiss;
			}
			if (text == "modern")
			{
				return FontFamily.Modern;
			}
			if (text == "roman")
			{
				return FontFamily.Roman;
			}
			if (text == "script")
			{
				return FontFamily.Script;
			}
			if (text == "decorative")
			{
				return FontFamily.Decorative;
			}
		}
		return FontFamily.Auto;
	}

	private FontPitch ParseFontPitch(string value)
	{
		string text;
		if ((text = value) != null)
		{
			if (text == "variable")
			{
				return FontPitch.Variable;
			}
			if (text == "fixed")
			{
				return FontPitch.Fixed;
			}
		}
		return FontPitch.Default;
	}

	private void ReadNamespaceAttributes(XmlReader reader)
	{
		if (reader == null)
		{
			return;
		}
		// Attributes are recorded only inside a namespace scope that has a name.
		if (string.IsNullOrEmpty(this.currentNamespace))
		{
			return;
		}
		int i = 0;
		while (i < reader.AttributeCount)
		{
			reader.MoveToAttribute(i);
			// Only attributes with the w prefix or the default xmlns declaration are stored under
			// the current scope. The reader is left positioned on the last attribute visited.
			if (reader.Prefix == "w" || reader.LocalName == "xmlns")
			{
				this.document.DocxNameSpace.AddNamespace(this.currentNamespace, reader.LocalName, reader.Value);
			}
			i++;
		}
	}

	private void ReadDocument(Stream stream)
	{
		XmlReader xmlReader = XmlReaderFactory.ᜀ(stream);
		if (xmlReader == null)
		{
			throw new Exception("Font Table File");
		}
		while (xmlReader.NodeType != XmlNodeType.Element)
		{
			xmlReader.Read();
		}
		if (xmlReader.LocalName != "fonts")
		{
			throw new XmlException("Unexpected element: " + xmlReader.LocalName);
		}
		if (xmlReader.IsEmptyElement)
		{
			return;
		}
		this.PushNamespace(xmlReader, "fonts");
		this.emitTextNodes = this.TryReadAttributes(xmlReader);
		string b = xmlReader.LocalName;
		bool isFirstBody = true;
		xmlReader.Read();
		this.SkipWhitespace(xmlReader);
		// The loop stops at the element that has the root's name, which is normally its end tag,
		// or at end of stream.
		while (xmlReader.LocalName != b && !xmlReader.EOF)
		{
			bool flag = false;
			if (xmlReader.NodeType != XmlNodeType.Element)
			{
				xmlReader.Read();
			}
			else
			{
				string localName = xmlReader.LocalName;
				if (localName == "background")
				{
					this.ReadBackground(xmlReader);
					// ReadBackground is relied on to advance the reader itself, so the extra Read
					// below is skipped for it. After a body element or an unrecognised element,
					// that Read does run.
					flag = true;
				}
				else if (localName == "body")
				{
					// Only the first body creates a section. Later bodies are parsed into the
					// section that already exists.
					if (isFirstBody)
					{
						this.document.AddSection();
						isFirstBody = false;
					}
					this.ParseElement(xmlReader, null);
				}
				if (!flag)
				{
					xmlReader.Read();
				}
			}
			this.SkipWhitespace(xmlReader);
		}
		this.PopNamespace();
	}
}
