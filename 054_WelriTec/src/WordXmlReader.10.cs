/*
 * Turns WordprocessingML run-level XML into paragraph items: breaks, symbols, text runs,
 * backgrounds and inline structured tags. The reader's current node is consumed in place, and the
 * shared characterFormat is applied to each new item. Items go into the given collection, or are
 * queued in breaks when there is none. ReadElementText collects text for the run readers.
 * ReadInlineSdt sends child elements on to the property, content and format readers.
 */
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;
using WelriTec.Interface;
using System;
using System.Globalization;
using System.IO;
using System.Xml;

internal partial class WordXmlReader : IDisposable
{
	private void ReadBreak(XmlReader reader, ParagraphItemCollection items)
	{
		string text = null;
		Break @break = null;
		char c = '\u000e';
		// Only two element names are accepted here; any other node stops reading with an
		// XmlException.
		if (reader.LocalName != BookmarkStart.b("", c) && reader.LocalName != BookmarkStart.b("", c))
		{
			throw new XmlException(BookmarkStart.b("", c));
		}
		text = reader.GetAttribute(BookmarkStart.b("", c), namespaceUris[BookmarkStart.b("", c)]);
		// One type value gives a column break and another a page break, and neither gets the
		// line-break setup below. Any other value, or no attribute, gives a line break.
		if (text == BookmarkStart.b("", c))
		{
			@break = new Break(document, BreakType.ColumnBreak);
		}
		else if (text == BookmarkStart.b("", c))
		{
			@break = new Break(document, BreakType.PageBreak);
		}
		else
		{
			@break = new Break(document, BreakType.LineBreak);
			@break.TextRange.Text = BookmarkStart.b("", c);
			if (reader.LocalName == BookmarkStart.b("", c))
			{
				@break.IsCrBreak = true;
			}
			@break.ClearType = ParseLineBreakClear(reader.GetAttribute(BookmarkStart.b("", c), namespaceUris[BookmarkStart.b("", c)]));
			if (characterFormat != null)
			{
				@break.TextRange.ApplyCharacterFormat(characterFormat);
			}
		}
		// With no target collection, the break is queued and only reaches the document when
		// FlushBreaks runs.
		if (items == null)
		{
			breaks.Add(@break);
			return;
		}
		AppendItem(@break, items);
	}

	/// <summary>
	/// Appends queued breaks in the order they were read, then empties the queue so they cannot be
	/// appended twice.
	/// </summary>
	private void FlushBreaks(ParagraphItemCollection items)
	{
		int i = 0;
		while (i < breaks.Count)
		{
			AppendItem(breaks[i++], items);
		}
		breaks.Clear();
	}

	private WelriTec.Fields.ParagraphBase NormalizeImageName(XmlReader reader, ParagraphItemCollection items)
	{
		if (reader.LocalName != BookmarkStart.b("", 13))
		{
			throw new XmlException(BookmarkStart.b("", 13));
		}
		// Only elements with exactly two attributes become symbols, and either of them missing
		// also gives null, so callers must handle null.
		if (reader.AttributeCount != 2)
		{
			return null;
		}
		string text = reader.GetAttribute(BookmarkStart.b("", 13), namespaceUris[BookmarkStart.b("", 13)]);
		string text2 = reader.GetAttribute(BookmarkStart.b("", 13), namespaceUris[BookmarkStart.b("", 13)]);
		if (text == null)
		{
			return null;
		}
		if (text2 == null)
		{
			return null;
		}
		// The code is read as hexadecimal, so a value that is not hex throws FormatException.
		int num = int.Parse(text2, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
		if (text2.StartsWith(BookmarkStart.b("", 13)))
		{
			num -= 61440;
		}
		// Codes above 255 do not fit the byte CharacterCode, so they become a plain text range in
		// the named font. For example, a code of "41" without the checked prefix parses to 65,
		// which gives a Symbol with code 65.
		if (num > 255)
		{
			WelriTec.Fields.TextRange textRange = new WelriTec.Fields.TextRange(document);
			if (characterFormat != null)
			{
				textRange.CharacterFormat.ImportContainer(characterFormat);
			}
			textRange.CharacterFormat.FontName = text;
			textRange.Text = Convert.ToString((char)num);
			return textRange;
		}
		WelriTec.Fields.Symbol symbol = new WelriTec.Fields.Symbol(document);
		symbol.CharacterCode = (byte)num;
		symbol.FontName = text;
		if (characterFormat != null)
		{
			symbol.CharacterFormat.ImportContainer(characterFormat);
		}
		return symbol;
	}

	private void ApplyTextFormat(WelriTec.Fields.TextRange textRange, string text, CharacterFormat format)
	{
		// The format is applied before the text is set.
		textRange.ApplyCharacterFormat(format);
		textRange.Text = text;
	}

	private WelriTec.Fields.TextRange ReadTextRun(XmlReader reader, ParagraphItemCollection items)
	{
		return ReadRun(reader, items, null, false, false);
	}

	private WelriTec.Fields.TextRange ReadRun(XmlReader reader, ParagraphItemCollection items, ContentSpan span, bool applyToResult, bool applyToSpan)
	{
		WelriTec.Fields.TextRange textRange = null;
		int @enum = 8;
		// Text inside a merge field is added to that field's own text rather than to a new range.
		// Null is returned so that the caller adds nothing.
		if (CurrentField() is MergeField)
		{
			textRange = CurrentField();
			string text = ReadElementText(reader);
			if (characterFormat != null && characterFormat.Bidi && text != null)
			{
				// Right-to-left text is reversed once, and Bidi is cleared on the shared format so
				// later runs are not reversed again.
				text = Reverse(text);
				characterFormat.Bidi = false;
			}
			if (textRange.Text != string.Empty)
			{
				textRange.Text += text;
			}
			else
			{
				textRange.Text = text;
				if (textRange.CharacterFormat.IsDefault)
				{
					textRange.ApplyCharacterFormat(characterFormat);
				}
			}
			return null;
		}
		// A pending field character uses this run in place of its text, and the flag is reset so
		// the next run is read normally.
		if (hasPendingField)
		{
			ProcessFieldCharacter(reader, items);
			hasPendingField = false;
			return textRange;
		}
		string text2 = ReadElementText(reader);
		if (text2.Length > 0)
		{
			text2 = text2.Replace(BookmarkStart.b("", @enum), "").Replace(BookmarkStart.b("", @enum), "");
		}
		if (text2.Contains(BookmarkStart.b("", @enum)))
		{
			string[] array = text2.Split('\u000b');
			for (int num = 0; num < array.Length; num++)
			{
				if (!string.IsNullOrEmpty(array[num]))
				{
					textRange = new WelriTec.Fields.TextRange(document);
					if (characterFormat != null)
					{
						textRange.ApplyCharacterFormat(characterFormat);
					}
					textRange.Text = array[num];
					AppendItem(textRange, items);
				}
				if (num + 1 < array.Length)
				{
					Break @break = new Break(document, BreakType.LineBreak);
					@break.TextRange.Text = BookmarkStart.b("", @enum);
					if (characterFormat != null)
					{
						@break.TextRange.ApplyCharacterFormat(characterFormat);
					}
					AppendItem(@break, items);
				}
			}
			return null;
		}
		if (span == null)
		{
			textRange = new WelriTec.Fields.TextRange(document);
			if (characterFormat != null)
			{
				textRange.ApplyCharacterFormat(characterFormat);
			}
			textRange.Text = text2;
			return textRange;
		}
		// The two flags are independent, so both the span's result range and the span itself may
		// receive the text.
		if (applyToResult)
		{
			span.GetTextRange().ApplyCharacterFormat(characterFormat);
			span.GetTextRange().Text = text2;
		}
		if (applyToSpan)
		{
			span.ApplyCharacterFormat(characterFormat);
			span.Text = text2;
		}
		return span;
	}

	private string ReadElementText(XmlReader reader)
	{
		string text = string.Empty;
		if (reader.IsEmptyElement)
		{
			return text;
		}
		bool flag = CheckObfuscationAttribute(reader);
		int num = 0;
		reader.Read();
		SkipToElement(reader);
		// num counts the nested elements that are open. After a recursive call returns on the
		// child's end tag, the EndElement check below decrements num, so only the outer end tag
		// ends the loop.
		while (num > 0 || reader.NodeType != XmlNodeType.EndElement)
		{
			if (reader.NodeType == XmlNodeType.Text || reader.NodeType == XmlNodeType.SignificantWhitespace)
			{
				text += reader.Value;
			}
			else if (reader.NodeType == XmlNodeType.Element && !reader.IsEmptyElement)
			{
				num++;
				string text2 = ReadElementText(reader);
				// Line endings in nested text are replaced, and bare '\n' becomes a space.
				text2 = text2.Replace(TextConstants.CrLf, BookmarkStart.b("", 3));
				text2 = text2.Replace(TextConstants.Cr, BookmarkStart.b("", 3));
				text2 = text2.Replace('\n', ' ');
				text += text2;
			}
			else if (reader.NodeType == XmlNodeType.Element && reader.LocalName == BookmarkStart.b("", 3))
			{
				text += TextConstants.Tab;
			}
			if (reader.NodeType == XmlNodeType.EndElement)
			{
				if (num == 0)
				{
					break;
				}
				num--;
			}
			reader.Read();
			SkipToElement(reader);
		}
		// Trimming needs both the reader-wide autoTrim setting and the attribute check done on
		// entry.
		if (autoTrim && flag)
		{
			return text.Trim(' ');
		}
		return text;
	}

	private string Reverse(string value)
	{
		char[] array = value.ToCharArray();
		string text = string.Empty;
		// Characters are copied from last to first, so "abc" becomes "cba".
		for (int num = array.Length - 1; num >= 0; num--)
		{
			text += array[num].ToString();
		}
		return text;
	}

	private string DecodeEscapes(string value)
	{
		// The replacements run in this order, and each one sees the output of the previous one.
		value = value.Replace(BookmarkStart.b("", 6), BookmarkStart.b("", 6));
		value = value.Replace(BookmarkStart.b("", 6), BookmarkStart.b("", 6));
		value = value.Replace(BookmarkStart.b("", 6), BookmarkStart.b("", 6));
		return value;
	}

	private void ReadBackground(XmlReader reader)
	{
		if (reader.LocalName != BookmarkStart.b("", 15))
		{
			throw new XmlException(BookmarkStart.b("", 15));
		}
		Stream stream = CopyNodeToStream(reader);
		// The copied node is built into a shape. The cast throws if the factory returns anything
		// that is not a ShapeBase.
		document.Background = new WelriTec.Background(document, (WelriTec.Fields.Shape.ShapeBase)ShapeFactory.Create(new ShapeSource(stream, document, this)));
	}

	private void ReadBackgroundImage(XmlReader reader, WelriTec.Background background)
	{
		string attribute = reader.GetAttribute(BookmarkStart.b("", 8));
		string value = reader.GetAttribute(BookmarkStart.b("", 8), namespaceUris[BookmarkStart.b("", 8)]);
		// Both the unqualified attribute and the namespaced attribute must be present, or the
		// background is left unchanged.
		if (attribute == null || value == null)
		{
			return;
		}
		background.Type = (attribute == BookmarkStart.b("", 8)) ? BackgroundType.Texture : BackgroundType.Picture;
		string text = ResolveValue(value, false, false);
		// Images are cached by resolved name, so a repeated name reuses the stored record instead
		// of reading the data again.
		if (NameIndexes().ContainsKey(text))
		{
			background.ImageRecord = document.Images.GetRecord(NameIndexes()[text]);
		}
		else
		{
			background.ImageBytes = ReadImageData(text);
			NameIndexes().Add(text, background.ImageRecord.GetIndex());
		}
	}

	private IStructureDocument GetStructureContainer(IDocumentObject owner)
	{
		IStructureDocument result = null;
		// Headers and footers, footnotes, comments and structured tags each have their own
		// container. Any other owner, including null, falls back to the document's last section.
		if (owner is HeaderFooter)
		{
			result = ((HeaderFooter)owner).GetStructureDocument();
		}
		else if (owner is Footnote)
		{
			result = ((Footnote)owner).TextBody.GetStructureDocument();
		}
		else if (owner is Comment)
		{
			result = ((Comment)owner).Body.GetStructureDocument();
		}
		else if (owner is StructureDocumentTag)
		{
			result = ((StructureDocumentTag)owner).SDTContent.GetStructureDocument();
		}
		else
		{
			result = document.LastSection.GetStructureDocument();
		}
		return result;
	}

	private void ReadInlineSdt(XmlReader reader, StructureDocumentTagInline sdt)
	{
		// Advances to the tag's start element and returns at once if it has no content.
		while (reader.NodeType != XmlNodeType.Element)
		{
			reader.Read();
		}
		if (reader.IsEmptyElement)
		{
			return;
		}
		string localName = reader.LocalName;
		reader.Read();
		SkipToElement(reader);
		// Reading stops at the first node whose local name matches the opening tag. Unknown
		// children are passed over one node at a time.
		while (reader.LocalName != localName)
		{
			if (reader.NodeType == XmlNodeType.Element)
			{
				string text = reader.LocalName;
				if (text == BookmarkStart.b("", 19))
				{
					ParseSdtProperties(reader, sdt.SDTProperties);
				}
				else if (text == BookmarkStart.b("", 19))
				{
					ReadSdtContent(reader, sdt.SDTContent);
				}
				else if (text == BookmarkStart.b("", 19))
				{
					ReadCharacterFormat2(reader, sdt.BreakCharacterFormat);
				}
			}
			reader.Read();
		}
	}

	private void ReadSdtContent(XmlReader reader, SDTInlineContent content)
	{
		// Inline tag content is read with the same routine as paragraph items.
		ReadParagraphItems(reader, content.Items);
	}
}
