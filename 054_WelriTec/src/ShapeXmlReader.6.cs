/*
 * Reads font-table and document-body XML into the document model and decodes embedded font data.
 * ReadFontTable2 checks that the root element is "fonts", stores the embed-restriction flag, and
 * dispatches "font" children to ReadBackground and "package" children to ReadDocumentObject2.
 * ReadDocumentObject2 walks one element's children, sending paragraphs, tables, section
 * properties, bookmarks, comments and structure tags to their own readers. ReadEmbeddedFont
 * resolves a font's id to bytes, optionally applies a key, and hands the result to the FontInfo.
 */
using System;
using System.Collections.Generic;
using WelriTec.Documents;
using System.IO;
using WelriTec;
using WelriTec.Fields;
using System.Xml;using Spire.CompoundFile.Doc;
using System.Globalization;
using WelriTec.Collections;
using WelriTec.Interface;
using WelriTec.Fields.Shapes;

internal partial class ShapeXmlReader
	: IDisposable
{
	private void ReadEmbeddedFont(XmlReader reader, FontInfo font, EmbeddedFontStyle style)
	{
		string id = reader.GetAttribute(ClipboardData.b("", 17), ClipboardData.b("", 17));
		if (!string.IsNullOrEmpty(id))
		{
			// ClipboardText is set only while this font's bytes are resolved and added, and is
			// reset to empty once AddEmbeddedFont returns.
			ClipboardText = ClipboardData.b("", 17);
		}
		string key = reader.GetAttribute(ClipboardData.b("", 17), ClipboardData.b("", 17));
		string subsetted = reader.GetAttribute(ClipboardData.b("", 17), ClipboardData.b("", 17));
		// A missing or empty attribute means not subsetted, so ParseOnOffValue only ever sees a
		// non-empty string.
		bool isSubsetted = !string.IsNullOrEmpty(subsetted) ? ParseOnOffValue(subsetted) : false;
		// The bytes are fetched before the key is applied, and ApplyGuidKey receives this array
		// directly.
		byte[] data = DecodeFontKey(id);
		if (!string.IsNullOrEmpty(key))
		{
			FontObfuscation.ApplyGuidKey(data, key);
		}
		font.AddEmbeddedFont(data, EmbeddedFontFormat.OpenType, style, isSubsetted);
		if (!string.IsNullOrEmpty(id))
		{
			ClipboardText = string.Empty;
		}
	}

	/// <summary>
	/// Looks up the id through LookupValue and loads image bytes from the result, returning null
	/// when the lookup yields null or empty.
	/// </summary>
	private byte[] DecodeFontKey(string A_0)
	{
		string text = LookupValue(A_0, false, false);
		return string.IsNullOrEmpty(text) ? null : LoadImageBytes(text);
	}

	/// <summary>
	/// Writes one byte per two hex characters, in increasing index order from A_2. For "A1B2" at
	/// offset 0, A_1[0]=0xA1 and A_1[1]=0xB2. An odd-length string makes the last Substring call
	/// throw.
	/// </summary>
	private void HexDecodeForward(string A_0, byte[] A_1, int A_2)
	{
		for (int i = 0; i < A_0.Length; i += 2)
		{
			A_1[A_2++] = (byte)ParseHexByte(A_0.Substring(i, 2));
		}
	}

	private void HexDecodeBackward(string A_0, byte[] A_1, int A_2)
	{
		// Starts at the last slot the string covers and moves down, so the bytes land in reverse
		// order. For "A1B2" at offset 0, A_2 becomes 1, giving A_1[1]=0xA1 and A_1[0]=0xB2.
		A_2 = A_2 + A_0.Length / 2 - 1;
		for (int i = 0; i < A_0.Length; i += 2)
		{
			A_1[A_2--] = (byte)ParseHexByte(A_0.Substring(i, 2));
		}
	}

	private int ParseHexByte(string A_0)
	{
		// Two hex digits parse to at most 255, so the byte casts in the callers never lose bits.
		return int.Parse(A_0, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
	}

	private FontFamily ParseFontFamily(string A_0)
	{
		// Null or unrecognised names fall through to Auto.
		switch (A_0)
		{
		case "Roman":
			return FontFamily.Roman;
		case "Swiss":
			return FontFamily.Swiss;
		case "Modern":
			return FontFamily.Modern;
		case "Script":
			return FontFamily.Script;
		case "Decorative":
			return FontFamily.Decorative;
		default:
			return FontFamily.Auto;
		}
	}

	private FontPitch ParseFontPitch(string A_0)
	{
		// Null or unrecognised names fall through to Default.
		switch (A_0)
		{
		case "Fixed":
			return FontPitch.Fixed;
		case "Variable":
			return FontPitch.Variable;
		default:
			return FontPitch.Default;
		}
	}

	private void ReadFontTable2(Stream A_0)
	{
		XmlReader xmlReader = TextFormatHelpers.OpenXmlReader(A_0);
		if (xmlReader == null)
		{
			throw new Exception("Unexpected End of File");
		}
		// Skips any declaration, comments or whitespace that come before the root element.
		while (xmlReader.NodeType != XmlNodeType.Element)
		{
			xmlReader.Read();
		}
		if (xmlReader.LocalName != "fonts")
		{
			throw new XmlException("Expecting fonts" + xmlReader.LocalName);
		}
		// An empty <fonts/> returns before isFontEmbedded is assigned.
		if (xmlReader.IsEmptyElement)
		{
			return;
		}
		isFontEmbedded = ReadEmbedRestriction(xmlReader);
		bool flag = false;
		xmlReader.Read();
		SkipWhitespace(xmlReader);
		// Runs until the reader reaches the "fonts" end tag.
		while (xmlReader.LocalName != "fonts")
		{
			// flag records that the handler has already advanced the reader, so the extra Read
			// below is skipped for "font" elements.
			flag = false;
			if (xmlReader.NodeType != XmlNodeType.Element)
			{
				xmlReader.Read();
				SkipWhitespace(xmlReader);
				continue;
			}
			switch (xmlReader.LocalName)
			{
			case "font":
				ReadBackground(xmlReader);
				flag = true;
				break;
			case "package":
				// A new section is added before the package content is read, so its section
				// properties land in document.LastSection.
				document.AddSection();
				ReadDocumentObject2(xmlReader, null);
				break;
			}
			if (!flag)
			{
				xmlReader.Read();
			}
			SkipWhitespace(xmlReader);
		}
	}

	private bool ReadEmbedRestriction(XmlReader A_0)
	{
		string attribute = A_0.GetAttribute(ClipboardData.b("", 5), ClipboardData.b("", 5));
		if (!string.IsNullOrEmpty(attribute))
		{
			return attribute != ClipboardData.b("", 5);
		}
		// An absent or empty attribute counts as true; otherwise the result is false only for one
		// specific value.
		return true;
	}

	private void ReadDocumentObject2(XmlReader A_0, IDocumentObject A_1)
	{
		if (A_0 == null)
		{
			throw new ArgumentNullException(ClipboardData.b("", 17));
		}
		while (A_0.NodeType != XmlNodeType.Element)
		{
			A_0.Read();
		}
		if (A_0.IsEmptyElement)
		{
			return;
		}
		string elementName = A_0.LocalName;
		A_0.Read();
		SkipWhitespace(A_0);
		// When the first child has the same name as its parent, that child is copied to a memory
		// stream and read by a recursive call with the same parent object.
		if (A_0.LocalName == elementName && A_0.NodeType == XmlNodeType.Element)
		{
			MemoryStream memoryStream = CopyNodeToStream(A_0);
			try
			{
				using (XmlReader xmlReader = TextFormatHelpers.OpenXmlReader(memoryStream))
				{
					ReadDocumentObject2(xmlReader, A_1);
					xmlReader.Close();
				}
			}
			finally
			{
				if (memoryStream != null)
				{
					((IDisposable)memoryStream).Dispose();
				}
			}
		}
		while (A_0.LocalName != elementName)
		{
			if (A_0.NodeType != XmlNodeType.Element)
			{
				A_0.Read();
				continue;
			}
			bool inFieldRange = false;
			string localName = A_0.LocalName;
			if (localName != null)
			{
				// The name-to-case map is built once on first use and kept in a static field
				// shared across calls.
				if (AlignmentLookup.AttributeIndexMap == null)
				{
					AlignmentLookup.AttributeIndexMap = new Dictionary<string, int>(10)
					{
						{
							ClipboardData.b("", 17),
							0
						},
						{
							ClipboardData.b("", 17),
							1
						},
						{
							ClipboardData.b("", 17),
							2
						},
						{
							ClipboardData.b("", 17),
							3
						},
						{
							ClipboardData.b("", 17),
							4
						},
						{
							ClipboardData.b("", 17),
							5
						},
						{
							ClipboardData.b("", 17),
							6
						},
						{
							ClipboardData.b("", 17),
							7
						},
						{
							ClipboardData.b("", 17),
							8
						},
						{
							ClipboardData.b("", 17),
							9
						}
					};
				}
				if (AlignmentLookup.AttributeIndexMap.TryGetValue(localName, out int value))
				{
					switch (value)
					{
					case 0:
					{
						IParagraph paragraph = GetTargetParagraph(A_1);
						Field field = PeekField();
						// Membership in the open field's range is checked before the paragraph is
						// read, and IsFieldRange is cleared afterwards only if it was.
						if (field != null && field.Range.mru().Contains(paragraph))
						{
							inFieldRange = true;
						}
						FlushPendingMarks(paragraph);
						ReadParagraphContent(A_0, paragraph.Items);
						if (field != null && field.IsFieldRange && inFieldRange)
						{
							field.IsFieldRange = false;
						}
						if (!string.IsNullOrEmpty(paragraph.StyleName))
						{
							((IStyleHolder)paragraph).ApplyStyle(paragraph.StyleName);
						}
						if (paragraph.Items != null && paragraph.Items.Count > 0 && !(paragraph.Owner is HeaderFooter) && paragraph.Owner is Body && paragraph.Owner.Owner is Section)
						{
							Section section = paragraph.Owner.Owner as Section;
							// In every section except the last, the first Break in a body
							// paragraph is removed, and the paragraph is dropped if that leaves it
							// empty.
							if (section != document.LastSection)
							{
								for (int j = 0; j < paragraph.Items.Count; j++)
								{
									if (paragraph.Items[j] is Break)
									{
										paragraph.Items.RemoveAt(j);
										if (paragraph.Items.Count == 0)
										{
											(paragraph.Owner as Body).ChildObjects.Remove(paragraph);
										}
										break;
									}
								}
							}
						}
						break;
					}
					case 1:
					{
						ITable table = GetOrCreateTable(A_1);
						Field field = PeekField();
						if (field != null && field.Range.mru().Contains(table))
						{
							inFieldRange = true;
						}
						ReadTable(A_0, table as Table);
						if (field != null && field.IsFieldRange && inFieldRange)
						{
							field.IsFieldRange = false;
						}
						// A table that ends up with no rows is removed from its parent.
						if (table.Rows.Count <= 0)
						{
							RemoveChildItem(A_1, table);
						}
						break;
					}
					case 2:
						ReadSectionProperties(A_0, document.LastSection);
						break;
					case 3:
						ReadBookmarkStart(A_0, (ParagraphItemCollection)null);
						break;
					case 4:
						ReadObjectContent(A_0, A_1);
						break;
					case 5:
						ReadComments(A_0);
						break;
					case 6:
						ReadCommentRangeStart(A_0, (ParagraphItemCollection)null);
						break;
					case 7:
						ReadCommentRangeEnd(A_0, (ParagraphItemCollection)null);
						break;
					case 8:
					{
						IStructureDocument structureDocument = GetStructureDocument(A_1);
						ReadStructureTag(A_0, structureDocument as StructureDocumentTag);
						break;
					}
					case 9:
						ReadParagraphItems(A_0, (ParagraphItemCollection)null);
						break;
					}
				}
			}
			// Advances past the element just handled, or past its end tag, before the loop checks
			// the name again.
			A_0.Read();
		}
	}
}
