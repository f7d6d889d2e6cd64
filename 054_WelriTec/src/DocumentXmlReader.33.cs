/*
 * Converts XML elements into document objects. Symbol elements become Symbol or TextRange items,
 * text runs become text ranges and line breaks, the background native part becomes document
 * background settings, and structure-tag inline elements supply their properties and content. The
 * methods share the reader's fields document, characterFormat, fieldOpen and isAttributeEmpty, so
 * the current character format set elsewhere is copied onto each item created here. Every method
 * advances the caller's XmlReader, and ReadElementText recurses through nested elements and leaves
 * the reader on the element's end tag.
 */
using System;
using System.Xml;
using System.IO;
using System.Globalization;

using System.Drawing;

using WelriTec;

using WelriTec.Fields;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Interface;
using WelriTec.Formatting;

using System.Windows.Forms;
using System.Xml.Serialization;
using System.Security.Cryptography;

/// <summary>
/// Reads document content from XML.
/// </summary>
internal partial class DocumentXmlReader :  IDisposable
{

	#region Symbols

	/// <summary>
	/// Parses Symbol element.
	/// </summary>

	private ParagraphBase ReadSymbolOrText(XmlReader reader, ParagraphItemCollection paraItems)
	{
		string fontName, charCodeStr;
		int charCode;
		Symbol symbol;
		TextRange Text;

		if (reader.LocalName != "symbol") throw new XmlException("symbol");

		// Only an element with exactly two attributes is read; any other count gives null, and so
		// does a missing font or char attribute.
		if (reader.AttributeCount == 2)
		{
			fontName = reader.GetAttribute("font", "natives");
			charCodeStr = reader.GetAttribute("char", "natives");
		}
		else
		{
			return null;
		}

		if (fontName == null) return null;
		if (charCodeStr == null) return null;

		// The char attribute is read as hexadecimal, so "41" gives 65 and "2022" gives 8226.
		charCode = int.Parse(charCodeStr, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
		if (charCodeStr.StartsWith("0x"))
		{
			charCode -= 0xf000;
		}

		// Codes up to 0xFF fit the byte CharacterCode of a Symbol, so "41" becomes a Symbol with
		// code 65, while 8226 becomes a one-character TextRange in the given font.
		if (charCode > 0xff)
		{
			Text = new TextRange(document);
		}
		else
		{
			symbol = new Symbol(document);
			symbol.CharacterCode = (byte) charCode;
			symbol.FontName = fontName;
			if (characterFormat != null)
			{
				symbol.CharacterFormat.ImportContainer(characterFormat);
			}
			return symbol;
		}

		if (characterFormat != null)
		{
			Text.CharacterFormat.ImportContainer(characterFormat);
		}

		Text.CharacterFormat.FontName = fontName;
		Text.Text = Convert.ToString((char)charCode);

		return Text;
	}

	#endregion

	#region Common Methods

	private void ApplyFormattedText(TextRange range, string text, CharacterFormat charFormat)
	{
		range.ApplyCharacterFormat(charFormat);
		range.Text = text;
	}

	/// <summary>
	/// A null result means the text was already placed, either into an open merge field or as items
	/// appended directly to paraItems; only a non-null range is left for the caller to add.
	/// </summary>
	private TextRange ReadTextRun(XmlReader reader, ParagraphItemCollection paraItems)
	{
		string txt, t;
		int i;
		string[] splitText;
		TextRange trng = null;

		// When the innermost field is a MergeField, the run's text goes into that field's existing
		// range instead of a new item.
		if (PeekField() is MergeField)
		{
			trng = PeekField();
			txt = ReadElementText(reader);
			// Right-to-left text is reversed and the Bidi flag is cleared on the shared format, so
			// later runs using that format are not reversed again; "abc" becomes "cba".
			if (characterFormat != null && characterFormat.Bidi && txt != null)
			{
				txt = ReverseString(txt);
				characterFormat.Bidi = false;
			}
			// Only the first text placed into an empty field range takes on the current format;
			// later pieces are concatenated onto it.
			if (trng.Text == string.Empty)
			{
				trng.Text = txt;
				trng.ApplyCharacterFormat(characterFormat);
			}
			else
			{
				trng.Text += txt;
			}
			return null;
		}

		// An open field consumes this run as field items and the flag is reset; trng is still null
		// here, so null is returned.
		if (fieldOpen)
		{
			ReadFieldItems(reader, paraItems);
			fieldOpen = false;
			return trng;
		}

		t = ReadElementText(reader);
		if (t.Length > 0)
		{
			t = t.Replace('\n', ' ').Replace(((char)11).ToString(), "");
		}

		if (t.Contains(""))
		{
			splitText = t.Split('\v');
			// Each empty piece becomes a line break and each non-empty piece a formatted
			// TextRange, appended in their original order.
			for (i = 0; i < splitText.Length; i++)
			{
				if (splitText[i] == string.Empty)
				{
					Break lineBreak = new Break(document, BreakType.LineBreak);
					lineBreak.TextRange.Text = "";
					if (characterFormat != null)
					{
						lineBreak.TextRange.ApplyCharacterFormat(characterFormat);
					}
					AppendParagraphItem(lineBreak, paraItems);
				}
				else
				{
					trng = new TextRange(document);
					if (characterFormat != null)
					{
						trng.ApplyCharacterFormat(characterFormat);
					}
					trng.Text = splitText[i];
					AppendParagraphItem(trng, paraItems);
				}
			}
			return null;
		}

		// Otherwise the whole text becomes one new TextRange returned to the caller.
		trng = new TextRange(document);
		if (characterFormat != null)
		{
			trng.ApplyCharacterFormat(characterFormat);
		}
		trng.Text = t;
		return trng;
	}

	/// <summary>
	/// Returns text value of current node. Reads all tokens until 
	/// EndElement.
	/// </summary>

	private string ReadElementText(XmlReader reader)
	{
		string text = string.Empty;
		int depth;
		bool emptyValue;
		string text2;

		// An empty element returns an empty string without moving the reader.
		if (reader.IsEmptyElement)
		{
			return text;
		}

		// Taken before the reader moves, while it still sits on the element being read.
		emptyValue = IsEmptyAttributeValue(reader);
		depth = 0;

		reader.Read();
		SkipEntity(reader);

		// A non-empty child is read by a recursive call that stops on the child's end tag; the
		// depth raised before that call is lowered by the end-tag check below, so only the
		// starting element's own end tag ends the loop.
		while (depth > 0 || reader.NodeType != XmlNodeType.EndElement)
		{
			switch (reader.NodeType)
			{
				case XmlNodeType.Text:
				case XmlNodeType.SignificantWhitespace:
					text += reader.Value;
					break;

				case XmlNodeType.Element:
					if (!reader.IsEmptyElement)
					{
						depth++;
						text2 = ReadElementText(reader);
						// Text from nested elements has CrLf and CarriageReturnCopy removed and
						// newlines turned into spaces before it is joined.
						text2 = text2.Replace(SpecialCharacters.CrLf, "");
						text2 = text2.Replace(SpecialCharacters.CarriageReturnCopy, "");
						text2 = text2.Replace('\n', ' ');
						text += text2;
					}
					else if (reader.LocalName == "")
					{
						text += SpecialCharacters.VerticalTabString;
					}
					break;
			}

			if (reader.NodeType == XmlNodeType.EndElement)
			{
				if (depth == 0) break;
				depth--;
			}

			reader.Read();
			SkipEntity(reader);
		}

		// Spaces are trimmed from both ends only when the shared isAttributeEmpty flag and this
		// element's own empty-attribute check both hold.
		if (isAttributeEmpty && emptyValue)
		{
			return text.Trim(' ');
		}

		return text;
	}

	/// <summary>
	/// Builds the reversed copy one character at a time from last to first; an empty input returns
	/// an empty string.
	/// </summary>
	private string ReverseString(string value)
	{
		char[] chars = value.ToCharArray();
		string result = string.Empty;
		for (int i = chars.Length - 1; i >= 0; i--)
		{
			result += chars[i].ToString();
		}
		return result;
	}

	private string NormalizeEscapes(string value)
	{
		value = value.Replace("", "");
		value = value.Replace("", "");
		value = value.Replace("", "");
		return value;
	}

	#endregion

	#region Background

	/// <summary>
	/// Reads background.
	/// </summary>
	private void ReadDocumentBackground(XmlReader reader)
	{
		XmlReader backgroundReader;
		string docColor;
		string fillType;
		Stream stream;
		Color color;

		if (reader.LocalName != "natives")
			throw new XmlException("natives");

		// The inner content is copied into a stream and parsed by a second reader, so the caller's
		// reader is not advanced through the background's children.
		stream = ReadInnerStream(reader);
		backgroundReader = XmlReaderFactory.CreateReader(stream);
		// Before any node is read, the value attribute sets an initial colour with the Color type;
		// a later bgextract with a non-empty value overrides only the colour.
		color = ParseColor(backgroundReader.GetAttribute("value", "natives"));
		document.Background.Color = color;
		document.Background.Type = BackgroundType.Color;

		while (backgroundReader.Read())
		{
			if (backgroundReader.NodeType != XmlNodeType.Element)
				continue;

			switch (backgroundReader.LocalName)
			{
				case "bgextract":
					docColor = backgroundReader.GetAttribute("value");
					if (!string.IsNullOrEmpty(docColor))
					{
						color = ParseColor(docColor);
						document.Background.Color = color;
					}
					break;

				case "bgfill":
					fillType = backgroundReader.GetAttribute("type");
					if (fillType.StartsWith(""))
					{
						ParseBackground(backgroundReader, document.Background);
					}
					else if (fillType == "image" || fillType == "")
					{
						ReadBackgroundImage(backgroundReader, document.Background);
					}
					break;
			}
		}
	}

	/// <summary>
	/// Reads bgfill native element.
	/// </summary>
	private void ReadBackgroundImage(XmlReader reader, Background back)
	{
		string fillType;
		string svalue;
		string skey;

		fillType = reader.GetAttribute("type");
		svalue = reader.GetAttribute("value", "natives");
		if (fillType == null || svalue == null)
			return;

		// "image" gives a Texture background; any other non-null type gives Picture.
		if (fillType == "image")
			back.Type = BackgroundType.Texture;
		else
			back.Type = BackgroundType.Picture;

		// An image already loaded under the resolved key is reused by record; otherwise its bytes
		// are loaded and the new record id is stored under that key for later lookups.
		skey = ResolveSetting(svalue, false, false);
		if (GetIndexMap().ContainsKey(skey))
		{
			back.ImageRecord = document.Images.GetRecord(GetIndexMap()[skey]);
			return;
		}

		back.ImageBytes = GetPartBytes(skey);
		GetIndexMap().Add(skey, back.ImageRecord.GetRecordId());
	}

	#endregion

	#region Object

	/// <summary>
	/// Gets the structure document that receives the content of the owner.
	/// </summary>
	/// <param name="owner">The owner.</param>
	private IStructureDocument GetStructureDocument(IDocumentObject owner)
	{
		IStructureDocument document;

		// Each owner type is flushed to its own text body; any other owner falls back to the last
		// section's body, reached through this.document because the local variable shares the
		// field's name.
		if (owner is Comment)
		{
			document = ((Comment)owner).Body.Flush();
		}
		else if (owner is HeaderFooter)
		{
			document = ((HeaderFooter)owner).Flush();
		}
		else if (owner is Footnote)
		{
			document = ((Footnote)owner).TextBody.Flush();
		}
		else if (owner is StructureDocumentTag)
		{
			document = ((StructureDocumentTag)owner).SDTContent.Flush();
		}
		else
		{
			document = this.document.LastSection.FlushBody();
		}

		return document;
	}

	/// <summary>
	/// Read structure document tag inline.
	/// </summary>
	/// <param name="reader"></param>
	/// <param name="sdt"></param>
	private void ReadStructureTagInline(XmlReader reader, StructureDocumentTagInline sdt)
	{
		string name;
		string localName;

		// Skips leading non-element nodes; an empty element carries no content, so nothing is
		// read.
		while (reader.NodeType != XmlNodeType.Element)
		{
			reader.Read();
		}

		if (reader.IsEmptyElement)
			return;

		name = reader.LocalName;
		reader.Read();
		SkipEntity(reader);

		// The loop stops at the first node with the starting element's local name, matched by name
		// only and not by depth.
		while (reader.LocalName != name)
		{
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Read();
				continue;
			}

			localName = reader.LocalName;
			if (localName == "")
			{
				ReadSdtProperties(reader, sdt.SDTProperties);
			}
			else if (localName == "")
			{
				ReadInlineContent(reader, sdt.SDTContent);
			}
			else if (localName == "")
			{
				ReadCharacterFormat(reader, sdt.BreakCharacterFormat);
			}

			reader.Read();
		}
	}

	/// <summary>
	/// Read inline content.
	/// </summary>
	private void ReadInlineContent(XmlReader reader, SDTInlineContent sdt)
	{
		// Inline content is read as paragraph content into the tag content's own item collection.
		ReadParagraphContent(reader, sdt.Items);
	}
	#endregion
}
