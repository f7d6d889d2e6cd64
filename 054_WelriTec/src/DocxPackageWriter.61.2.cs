/*
 * Helpers that DocxPackageWriter uses while writing. They normalize line breaks in text and walk
 * owner chains to find which story an item belongs to: section, header/footer, comment, footnote
 * or endnote. Keyed entries are filed into the collection for that story, and a scan back over
 * siblings finds the field that encloses an item. Other helpers gather attribute values from a
 * stream's XML and test for named table styles. The static constructor fills the HexDigits table.
 */
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Xml;

internal partial class DocxPackageWriter : IDisposable
{
	private string NormalizeLineBreaks(string text)
	{
		// The NewLine pair is replaced first so it becomes a single '\r'; replacing '\n' first
		// would turn "a\r\nb" into "a\r\rb" instead of "a\rb".
		text = text.Replace(Environment.NewLine, '\r'.ToString());
		text = text.Replace('\n', '\r');
		// BEL and backspace characters are dropped entirely.
		text = text.Replace('\u0007'.ToString(), string.Empty);
		text = text.Replace('\b'.ToString(), string.Empty);
		return text;
	}

	/// <summary>
	/// The walk starts at obj's owner, so obj itself is never returned as a story unless it has no
	/// owner; if no story type is met, the topmost owner is returned.
	/// </summary>
	private DocumentObject FindStoryOwner(DocumentObject obj)
	{
		DocumentObject owner = obj;
		while (owner.Owner != null)
		{
			owner = owner.Owner;
			if (owner is Section || owner is HeaderFooter || owner is Comment || owner is Footnote)
			{
				return owner;
			}
		}
		return owner;
	}

	/// <summary>
	/// Only ancestors are tested, not obj itself.
	/// </summary>
	private bool IsInHeaderFooterOrTextBox(DocumentObject obj)
	{
		DocumentObject owner = obj;
		while (owner.Owner != null)
		{
			owner = owner.Owner;
			if (owner is TextBox || owner is Footnote || owner is HeaderFooter)
			{
				return true;
			}
		}
		return false;
	}

	private void CollectEntryIntoStory(ParagraphBase paragraphItem, string key, DictionaryEntry entry)
	{
		DocumentObject owner = FindStoryOwner(paragraphItem);
		if (owner is HeaderFooter)
		{
			HeaderFooter headerFooter = owner as HeaderFooter;
			AddToPartMap(key, headerFooter, entry);
			return;
		}
		if (owner is Comment)
		{
			GetCommentEntries().Add(key, entry);
			return;
		}
		if (owner is Footnote)
		{
			Footnote footnote = owner as Footnote;
			// Any other FootnoteType counts as an endnote.
			if (footnote.FootnoteType == FootnoteType.Footnote)
			{
				GetFootnoteEntries().Add(key, entry);
			}
			else
			{
				GetEndnoteEntries().Add(key, entry);
			}
			return;
		}
		// Items whose story is a Section, or that have no story ancestor, go to the body entries.
		GetBodyEntries().Add(key, entry);
	}

	/// <summary>
	/// Walks back through previous siblings. Each FieldEnd passed raises depth, and a field met
	/// while depth is above zero is a complete nested field, so it is skipped. Example: for [F1,
	/// F2, End, item], End gives depth 1, F2 brings it back to 0, and F1 is returned.
	/// </summary>
	private ParagraphBase FindPrecedingTocField(ParagraphBase paragraphItem)
	{
		int depth = 0;
		WelriTec.Interface.IDocumentObject prev = paragraphItem.PreviousSibling;
		WelriTec.Fields.Field field = null;
		WelriTec.Fields.TableOfContent tableOfContent = null;
		WelriTec.Fields.FieldMark fieldMark = null;
		while (prev != null)
		{
			field = prev as WelriTec.Fields.Field;
			tableOfContent = prev as WelriTec.Fields.TableOfContent;
			fieldMark = prev as WelriTec.Fields.FieldMark;
			if (field != null || tableOfContent != null)
			{
				if (depth == 0)
				{
					if (tableOfContent != null)
					{
						// A table of contents is reported through its underlying TOC field.
						return tableOfContent.TOCField;
					}
					return field;
				}
				depth--;
			}
			if (fieldMark != null && fieldMark.Type == FieldMarkType.FieldEnd)
			{
				depth++;
			}
			prev = prev.PreviousSibling;
		}
		return null;
	}

	private List<string> ReadBookmarkNames(Stream stream)
	{
		// Rewound so the scan covers the whole stream, one node per iteration until EOF.
		stream.Position = 0L;
		XmlReader xmlReader = XmlReaderFactory.Create(stream);
		List<string> colFromBookmarks = new List<string>();
		bool remSpace = false;
		do
		{
			remSpace = false;
			xmlReader.Read();
			string value = string.Empty;
			string secondValue = string.Empty;
			if (xmlReader.NodeType == XmlNodeType.Element)
			{
				string localName = xmlReader.LocalName;
				// For these element names, up to two attributes under the given prefix are taken,
				// one into value and one into secondValue, and both are added after the attribute
				// loop.
				if (localName == BookmarkStart.b("", 13)
					|| localName == BookmarkStart.b("", 13)
					|| localName == BookmarkStart.b("", 13)
					|| localName == BookmarkStart.b("", 13)
					|| localName == BookmarkStart.b("", 13)
					|| localName == BookmarkStart.b("", 13)
					|| localName == BookmarkStart.b("", 13))
				{
					int count = xmlReader.AttributeCount;
					for (int i = 0; i < count; i++)
					{
						xmlReader.MoveToAttribute(i);
						if (xmlReader.Prefix == BookmarkStart.b("", 13))
						{
							if (xmlReader.LocalName == BookmarkStart.b("", 13))
							{
								value = xmlReader.Value;
							}
							else if (xmlReader.LocalName == BookmarkStart.b("", 13))
							{
								secondValue = xmlReader.Value;
							}
						}
					}
				}
				else if (localName == BookmarkStart.b("", 13))
				{
					int count = xmlReader.AttributeCount;
					for (int i = 0; i < count; i++)
					{
						xmlReader.MoveToAttribute(i);
						if (xmlReader.Prefix == BookmarkStart.b("", 13) && xmlReader.LocalName == BookmarkStart.b("", 13))
						{
							value = xmlReader.Value;
						}
					}
				}
				else if (localName == BookmarkStart.b("", 13))
				{
					int count = xmlReader.AttributeCount;
					for (int i = 0; i < count; i++)
					{
						xmlReader.MoveToAttribute(i);
						if (xmlReader.Prefix == BookmarkStart.b("", 13))
						{
							if (xmlReader.LocalName == BookmarkStart.b("", 13)
								|| xmlReader.LocalName == BookmarkStart.b("", 13)
								|| xmlReader.LocalName == BookmarkStart.b("", 13)
								|| xmlReader.LocalName == BookmarkStart.b("", 13))
							{
								value = xmlReader.Value;
								if (!string.IsNullOrEmpty(value))
								{
									colFromBookmarks.Add(value);
								}
							}
						}
					}
					remSpace = true;
				}
			}
			if (!string.IsNullOrEmpty(value) && !remSpace)
			{
				colFromBookmarks.Add(value);
			}
			if (!string.IsNullOrEmpty(secondValue))
			{
				colFromBookmarks.Add(secondValue);
			}
		}
		while (!xmlReader.EOF);
		return colFromBookmarks;
	}

	/// <summary>
	/// Four names are tried in order. A name that exists but is not a table style does not end the
	/// search; the first table style found returns true.
	/// </summary>
	private bool HasTableStyle()
	{
		Style style;
		if ((style = document.Styles.FindByName(BookmarkStart.b("", 17))) != null && style.StyleType == StyleType.TableStyle)
		{
			return true;
		}
		if ((style = document.Styles.FindByName(BookmarkStart.b("", 17))) != null && style.StyleType == StyleType.TableStyle)
		{
			return true;
		}
		if ((style = document.Styles.FindByName(BookmarkStart.b("", 17))) != null && style.StyleType == StyleType.TableStyle)
		{
			return true;
		}
		if ((style = document.Styles.FindByName(BookmarkStart.b("", 17))) != null && style.StyleType == StyleType.TableStyle)
		{
			return true;
		}
		return false;
	}

	static DocxPackageWriter()
	{
		// Uppercase hex digits indexed by nibble value, so 10 maps to 'A' and 15 to 'F'.
		HexDigits = new char[16]
		{
			'0', '1', '2', '3', '4', '5', '6', '7', '8', '9',
			'A', 'B', 'C', 'D', 'E', 'F'
		};
	}
}
