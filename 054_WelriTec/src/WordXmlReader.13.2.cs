/*
 * Reads tab stops, paragraph format revisions and border elements from an XmlReader into the
 * document's formatting objects. ReadTabs and ReadBorderElements follow one loop pattern: step
 * past the start tag, then visit sibling nodes until an end node with the start element's local
 * name or end of input, acting on each child element. ReadObjectBorders picks which Borders to
 * fill from the owner's type and the revision flags, so tracked-change properties go into the
 * revision's format object instead of the live one. ApplyCurrentRevision tags content with the
 * revision on top of revisionStack.
 */
using System;
using System.Xml;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Documents.Converters;
using WelriTec.Fields;
using WelriTec.Formatting;
using WelriTec.Interface;

internal partial class WordXmlReader : IDisposable
{
	private void ReadTabs(XmlReader reader, ParagraphFormat format)
	{
		int id = 13;
		// The reader must sit on the expected start element; any other element stops parsing with
		// an XmlException.
		if (reader.LocalName != BookmarkStart.b("", id))
		{
			throw new XmlException(BookmarkStart.b("", id));
		}
		// A self-closing element has no tab children, so the format's existing tabs stay
		// unchanged.
		if (reader.IsEmptyElement)
		{
			return;
		}
		string elementName = reader.LocalName;
		reader.Read();
		SkipWhitespace(reader);
		while (reader.LocalName != elementName && !reader.EOF)
		{
			if (reader.NodeType == XmlNodeType.Element && reader.LocalName == BookmarkStart.b("", id))
			{
				Tab item = null;
				// A position of float.MaxValue is treated as no usable position, so no tab is
				// looked up or created.
				float num = GetTwipsAttribute(reader, BookmarkStart.b("", id), attributeNames[BookmarkStart.b("", id)]);
				string attribute = reader.GetAttribute(BookmarkStart.b("", id), attributeNames[BookmarkStart.b("", id)]);
				if (num != float.MaxValue)
				{
					// Reusing a tab at the same position stops a repeated stop from being added
					// twice; only a new position adds a tab.
					foreach (Tab tab in format.Tabs)
					{
						if (tab.Position == num)
						{
							item = tab;
							break;
						}
					}
					if (item == null)
					{
						item = format.Tabs.AddTab();
					}
					// For this value the tab is recorded as a deletion: DeletePosition gets the
					// position times 20 and Position is reset, so 36 gives a DeletePosition of
					// 720.
					if (attribute == BookmarkStart.b("", id))
					{
						item.Justification = TabJustification.Left;
						item.DeletePosition = num * 20f;
						item.Position = 0f;
					}
					else
					{
						item.Position = num;
					}
				}
				// Justification is parsed only for values other than the one handled above, so
				// that case keeps Left.
				if (attribute != null && attribute != BookmarkStart.b("", id))
				{
					item.Justification = ParseTabJustification(attribute);
				}
				// The leader attribute is optional; when it is absent the tab keeps its current
				// leader.
				string leader = reader.GetAttribute(BookmarkStart.b("", id), attributeNames[BookmarkStart.b("", id)]);
				if (leader != null)
				{
					item.TabLeader = ParseTabLeader(leader);
				}
			}
			// The reader advances whether or not the node was a tab element, so unrelated children
			// are skipped.
			reader.Read();
			SkipWhitespace(reader);
		}
	}

	/// <summary>
	/// Null and unrecognised values fall back to Left.
	/// </summary>
	private TabJustification ParseTabJustification(string value)
	{
		int id = 10;
		if (value == null)
		{
			return TabJustification.Left;
		}
		if (value == BookmarkStart.b("", id))
		{
			return TabJustification.Centered;
		}
		if (value == BookmarkStart.b("", id))
		{
			return TabJustification.Right;
		}
		if (value == BookmarkStart.b("", id))
		{
			return TabJustification.Decimal;
		}
		if (value == BookmarkStart.b("", id))
		{
			return TabJustification.Bar;
		}
		if (value == BookmarkStart.b("", id))
		{
			return TabJustification.List;
		}
		return TabJustification.Left;
	}

	/// <summary>
	/// Null, the first recognised value and any unrecognised value all give Indent; only the second
	/// recognised value gives Margin.
	/// </summary>
	private TabRelativeToPosition ParseTabRelativeTo(string value)
	{
		int id = 8;
		if (value == null)
		{
			return TabRelativeToPosition.Indent;
		}
		if (value == BookmarkStart.b("", id))
		{
			return TabRelativeToPosition.Indent;
		}
		if (value == BookmarkStart.b("", id))
		{
			return TabRelativeToPosition.Margin;
		}
		return TabRelativeToPosition.Indent;
	}

	/// <summary>
	/// Null and unrecognised values give NoLeader, so a missing or unknown leader never throws.
	/// </summary>
	private TabLeader ParseTabLeader(string value)
	{
		int id = 7;
		if (value == null)
		{
			return TabLeader.NoLeader;
		}
		if (value == BookmarkStart.b("", id))
		{
			return TabLeader.Dotted;
		}
		if (value == BookmarkStart.b("", id))
		{
			return TabLeader.Hyphenated;
		}
		if (value == BookmarkStart.b("", id))
		{
			return TabLeader.Single;
		}
		if (value == BookmarkStart.b("", id))
		{
			return TabLeader.Heavy;
		}
		if (value == BookmarkStart.b("", id))
		{
			return TabLeader.MiddleDot;
		}
		return TabLeader.NoLeader;
	}

	private void ReadParagraphRevision(XmlReader reader, ParagraphFormat format)
	{
		int id = 8;
		// Marks the live format as changed and attaches a fresh ParagraphFormat that will hold the
		// properties recorded inside the revision element.
		format.IsChangedFormat = true;
		ParagraphFormat paragraphFormat = new ParagraphFormat((IDocument)document);
		// Two attributes of the revision element supply the text and date shared by the paragraph
		// and list revision infos.
		string attribute = reader.GetAttribute(BookmarkStart.b("", id), attributeNames[BookmarkStart.b("", id)]);
		DateTime date = sprẩ.kot(reader.GetAttribute(BookmarkStart.b("", id), attributeNames[BookmarkStart.b("", id)]));
		FormatRevisionInfo formatRevision = new FormatRevisionInfo(paragraphFormat, attribute, date);
		format.FormatRevision = formatRevision;
		ListFormat listFormat = null;
		// Paragraph and paragraph-style owners also get a list format revision with the same text
		// and date; other owners get only the paragraph revision.
		if (format.OwnerBase is Paragraph)
		{
			Paragraph paragraph = format.OwnerBase as Paragraph;
			listFormat = new ListFormat((IParagraph)paragraph);
			paragraph.ListFormat.IsChangedFormat = true;
			paragraph.ListFormat.FormatRevision = new FormatRevisionInfo(listFormat, attribute, date);
		}
		else if (format.OwnerBase is ParagraphStyle)
		{
			ParagraphStyle style = format.OwnerBase as ParagraphStyle;
			listFormat = new ListFormat(document, style);
			style.ListFormat.IsChangedFormat = true;
			style.ListFormat.FormatRevision = new FormatRevisionInfo(listFormat, attribute, date);
		}
		((OwnerHolder)paragraphFormat).ᜀ(format.OwnerBase);
		// An empty revision element carries no properties, so the revision format keeps its
		// defaults.
		if (reader.IsEmptyElement)
		{
			return;
		}
		SkipWhitespace(reader);
		// Properties go into the revision format, not the live one, so the two states stay
		// separate.
		ReadParagraphFormatProperties(reader, paragraphFormat);
	}

	private void ApplyCurrentRevision(ParagraphBase item)
	{
		// With no open revision the item is left untouched.
		if (revisionStack == null || revisionStack.Count <= 0)
		{
			return;
		}
		// Only the top of the stack applies, so the innermost enclosing revision wins; other
		// revision types set nothing.
		if (revisionStack.Peek().ᜂ() == EditRevisionType.Deletion)
		{
			item.ahs(true);
			item.CharacterFormat.DeleteRevision = revisionStack.Peek();
			return;
		}
		if (revisionStack.Peek().ᜂ() == EditRevisionType.Insertion)
		{
			item.ahr(true);
			item.CharacterFormat.InsertRevision = revisionStack.Peek();
		}
	}

	private void ReadObjectBorders(XmlReader reader, IDocumentObject owner)
	{
		// Stays null for owner types not tested below, and then nothing is read.
		Borders borders = null;
		if (owner is Table)
		{
			// With a revision flag set, the borders come from the format held by the revision
			// info.
			if (!formatRevisionEnabled)
			{
				borders = (owner as Table).TableFormat.Borders;
			}
			else
			{
				borders = ((owner as Table).TableFormat.FormatRevision.ᜀ() as RowFormat).Borders;
			}
		}
		else if (owner is TableRow)
		{
			if (rowRevisionEnabled || formatRevisionEnabled)
			{
				borders = ((owner as TableRow).RowFormat.FormatRevision.ᜀ() as RowFormat).Borders;
			}
			else
			{
				borders = (owner as TableRow).RowFormat.Borders;
			}
		}
		else if (owner is TableCell)
		{
			if (!cellRevisionEnabled)
			{
				borders = (owner as TableCell).CellFormat.Borders;
			}
			else
			{
				borders = ((owner as TableCell).CellFormat.FormatRevision.ᜀ() as CellFormat).Borders;
			}
		}
		else if (owner is Section)
		{
			if (!inHeaderFooter)
			{
				borders = (owner as Section).PageSetup.Borders;
			}
			else
			{
				borders = ((owner as Section).SectPr.FormatRevision.ᜀ() as SectionFormat).lrn();
			}
		}
		else if (owner is Paragraph)
		{
			// Paragraphs use their revision format only after ReadParagraphRevision has marked the
			// format changed, so that call must come first for borders to land in the revision.
			if (!(owner as Paragraph).Format.IsChangedFormat)
			{
				borders = (owner as Paragraph).Format.Borders;
			}
			else
			{
				borders = ((owner as Paragraph).Format.FormatRevision.ᜀ() as ParagraphFormat).Borders;
			}
		}
		if (borders != null)
		{
			ReadBorders(reader, borders, owner);
		}
	}

	private void ReadBorderElements(XmlReader reader, Borders borders)
	{
		int id = 17;
		// A null target is rejected before any node is consumed.
		if (borders == null)
		{
			throw new ArgumentException(BookmarkStart.b("", id));
		}
		if (reader.IsEmptyElement)
		{
			return;
		}
		string elementName = reader.LocalName;
		reader.Read();
		SkipWhitespace(reader);
		while (reader.LocalName != elementName && !reader.EOF)
		{
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Read();
				SkipWhitespace(reader);
				continue;
			}
			string localName = reader.LocalName;
			if (localName != null)
			{
				// The name-to-index table is built on first use and cached in a static field
				// shared by later calls.
				if (ElementIndexTable.ហ == null)
				{
					System.Collections.Generic.Dictionary<string, int> table = new System.Collections.Generic.Dictionary<string, int>(10);
					table.Add(BookmarkStart.b("", id), 0);
					table.Add(BookmarkStart.b("", id), 1);
					table.Add(BookmarkStart.b("", id), 2);
					table.Add(BookmarkStart.b("", id), 3);
					table.Add(BookmarkStart.b("", id), 4);
					table.Add(BookmarkStart.b("", id), 5);
					table.Add(BookmarkStart.b("", id), 6);
					table.Add(BookmarkStart.b("", id), 7);
					table.Add(BookmarkStart.b("", id), 8);
					table.Add(BookmarkStart.b("", id), 9);
					ElementIndexTable.ហ = table;
				}
				int index;
				if (ElementIndexTable.ហ.TryGetValue(localName, out index))
				{
					// Indexes 4 and 5 both fill Horizontal and 6 and 7 both fill Vertical; names
					// not in the table are skipped without error.
					switch (index)
					{
					case 0:
						ReadBorder(reader, borders.Top);
						break;
					case 1:
						ReadBorder(reader, borders.Left);
						break;
					case 2:
						ReadBorder(reader, borders.Bottom);
						break;
					case 3:
						ReadBorder(reader, borders.Right);
						break;
					case 4:
					case 5:
						ReadBorder(reader, borders.Horizontal);
						break;
					case 6:
					case 7:
						ReadBorder(reader, borders.Vertical);
						break;
					case 8:
						ReadBorder(reader, borders.DiagonalDown);
						break;
					case 9:
						ReadBorder(reader, borders.DiagonalUp);
						break;
					}
				}
			}
			reader.Read();
			SkipWhitespace(reader);
		}
	}
}
