/*
 * Reads paragraph-related XML pieces into the document model: tracked paragraph-format changes,
 * revision marks on inline items, border sets, and paragraph and line spacing. ReadObjectBorders
 * picks which Borders object to fill from the owner's type and the reader's state flags
 * (hasContent, hasRowContext, cellRevisionsEnabled, InFormatRevision, or a paragraph's
 * IsChangedFormat), then passes it to ReadBordersWithRevision. ReadParagraphSpacing ends by
 * calling ReadLineSpacing on the same element. The element readers expect the reader to sit on a
 * start element, and they walk its children with SkipWhitespaceNodes.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using WelriTec;
using WelriTec.Fields;
using WelriTec.Delegates;
using WelriTec.Documents;
using WelriTec.General;
using WelriTec.Interface;
using WelriTec.Documents.Converters;
using WelriTec.Formatting;

internal partial class WordXmlReader : IDisposable
{
	private void ReadParagraphFormat(System.Xml.XmlReader reader, WelriTec.Formatting.ParagraphFormat format)
	{
		// This flag is set before any child is read. ReadObjectBorders checks IsChangedFormat on a
		// paragraph's format to decide which Borders object receives border elements.
		format.IsChangedFormat = true;
		// Child properties are read into this new format, not into the live format, so the two
		// stay separate.
		WelriTec.Formatting.ParagraphFormat revisedFormat = new WelriTec.Formatting.ParagraphFormat(document);
		string author = reader.GetAttribute(BookmarkStart.b("", 15), attributeNames[BookmarkStart.b("", 15)]);
		DateTime date = sprẩ.koo(reader.GetAttribute(BookmarkStart.b("", 15), attributeNames[BookmarkStart.b("", 15)]));
		format.FormatRevision = new RevisionInfo(revisedFormat, author, date);
		ListFormat listFormat = null;
		// If the owner is neither a Paragraph nor a ParagraphStyle, no list-format revision is
		// created and listFormat stays null.
		if (format.OwnerBase is Paragraph)
		{
			Paragraph paragraph = format.OwnerBase as Paragraph;
			listFormat = new ListFormat(paragraph);
			paragraph.ListFormat.IsChangedFormat = true;
			paragraph.ListFormat.FormatRevision = new RevisionInfo(listFormat, author, date);
		}
		else if (format.OwnerBase is ParagraphStyle)
		{
			ParagraphStyle style = format.OwnerBase as ParagraphStyle;
			listFormat = new ListFormat(document, style);
			style.ListFormat.IsChangedFormat = true;
			style.ListFormat.FormatRevision = new RevisionInfo(listFormat, author, date);
		}

		((OwnerHolder)revisedFormat).ᜀ(format.OwnerBase);
		// For an empty element the new format keeps its defaults, and the reader stays where it
		// is.
		if (reader.IsEmptyElement)
		{
			return;
		}

		SkipWhitespaceNodes(reader);
		ReadParagraphFormatChildren(reader, revisedFormat);
	}

	/// <summary>
	/// Only the top of revisionStack is checked. A null or empty stack, or a type other than
	/// Deletion or Insertion, leaves the item unchanged.
	/// </summary>
	private void ApplyRevisionMarks(Fields.ParagraphBase item)
	{
		if (revisionStack != null)
		{
			if (revisionStack.Count > 0)
			{
				if (revisionStack.Peek().ᜂ() == WelriTec.Documents.Converters.EditRevisionType.Deletion)
				{
					item.ahd(true);
					// The item keeps a reference to the stack's top revision object itself, so
					// items read under the same revision share it.
					item.CharacterFormat.DeleteRevision = revisionStack.Peek();
				}
				else if (revisionStack.Peek().ᜂ() == WelriTec.Documents.Converters.EditRevisionType.Insertion)
				{
					item.ahc(true);
					item.CharacterFormat.InsertRevision = revisionStack.Peek();
				}
			}
		}
	}

	private void ReadObjectBorders(System.Xml.XmlReader reader, IDocumentObject owner)
	{
		WelriTec.Documents.Borders borders = null;
		// Each owner type has its own flag. When the flag is set, borders come from the format
		// object returned by that owner's FormatRevision. Otherwise they go to the live Borders.
		if (owner is Table)
		{
			if (hasContent)
			{
				// The table case casts its revision's result to RowFormat, not to a table format
				// type.
				borders = ((owner as Table).TableFormat.FormatRevision.ᜀ() as RowFormat).Borders;
			}
			else
			{
				borders = (owner as Table).TableFormat.Borders;
			}
		}
		else if (owner is TableRow)
		{
			// Rows take the revision path when either hasRowContext or hasContent is set.
			if (hasRowContext || hasContent)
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
			if (cellRevisionsEnabled)
			{
				borders = ((owner as TableCell).CellFormat.FormatRevision.ᜀ() as CellFormat).Borders;
			}
			else
			{
				borders = (owner as TableCell).CellFormat.Borders;
			}
		}
		else if (owner is Section)
		{
			if (InFormatRevision)
			{
				borders = ((owner as Section).SectPr.FormatRevision.ᜀ() as SectionFormat).lri();
			}
			else
			{
				borders = (owner as Section).PageSetup.Borders;
			}
		}
		else if (owner is Paragraph)
		{
			if ((owner as Paragraph).Format.IsChangedFormat)
			{
				borders = ((owner as Paragraph).Format.FormatRevision.ᜀ() as WelriTec.Formatting.ParagraphFormat).Borders;
			}
			else
			{
				borders = (owner as Paragraph).Format.Borders;
			}
		}

		// For an owner type not listed above, borders stays null. Nothing is read, and the reader
		// is not advanced.
		if (borders != null)
		{
			ReadBordersWithRevision(reader, borders, owner);
		}
	}

	private void ReadBorders(System.Xml.XmlReader reader, WelriTec.Documents.Borders borders)
	{
		// Maps child element local names to switch cases. Unknown names are skipped without error.
		Dictionary<string, int> borderIndexes = new Dictionary<string, int>(10)
		{
			 { BookmarkStart.b("", 10), 0},
			 { BookmarkStart.b("", 10), 1},
			 { BookmarkStart.b("", 10), 2},
			 { BookmarkStart.b("", 10), 3},
			 { BookmarkStart.b("", 10), 4},
			 { BookmarkStart.b("", 10), 5},
			 { BookmarkStart.b("", 10), 6},
			 { BookmarkStart.b("", 10), 7},
			 { BookmarkStart.b("", 10), 8},
			 { BookmarkStart.b("", 10), 9}
		};
		string name;
		int num;
		if (borders == null)
		{
			// A null target is rejected before the reader moves, so the caller's position is
			// unchanged.
			throw new ArgumentException(BookmarkStart.b("", 10));
		}
		if (reader.IsEmptyElement)
		{
			return;
		}
		// The parent's name is saved so the loop can stop when it reaches the node with the same
		// local name, which is the closing tag. EOF also stops it.
		string parentName = reader.LocalName;
		reader.Read();
		SkipWhitespaceNodes(reader);
		while (reader.LocalName != parentName && !reader.EOF)
		{
			if (reader.NodeType == XmlNodeType.Element)
			{
				name = reader.LocalName;
				if (name != null && borderIndexes.TryGetValue(name, out num))
				{
					switch (num)
					{
						case 0:
							{
								ReadBorder(reader, borders.Top);
								break;
							}

						case 1:
							{
								ReadBorder(reader, borders.Left);
								break;
							}

						case 2:
							{
								ReadBorder(reader, borders.Bottom);
								break;
							}

						case 3:
							{
								ReadBorder(reader, borders.Right);
								break;
							}

						// Two element names both fill Horizontal, and cases 6 and 7 likewise both
						// fill Vertical.
						case 4:
						case 5:
							{
								ReadBorder(reader, borders.Horizontal);
								break;
							}

						case 6:
						case 7:
							{
								ReadBorder(reader, borders.Vertical);
								break;
							}

						case 8:
							{
								ReadBorder(reader, borders.DiagonalDown);
								break;
							}

						case 9:
							{
								ReadBorder(reader, borders.DiagonalUp);
								break;
							}

					}
				}
			}

			// The loop advances after every node, whether it matched or not, and skips whitespace
			// so the next check sees a real node.
			reader.Read();
			SkipWhitespaceNodes(reader);
		}
	}

	/// <summary>
	/// Works like ReadBorders but with twelve names. Pairs 1 and 2, 4 and 5, 6 and 7, and 8 and 9
	/// each share one target, so for example either name for index 4 or 5 fills Right.
	/// </summary>
	private void ReadBordersWithRevision(System.Xml.XmlReader reader, WelriTec.Documents.Borders borders, IDocumentObject owner)
	{
		Dictionary<string, int> borderIndexes = new Dictionary<string, int>(12)
		{
			 { BookmarkStart.b("", 7), 0},
			 { BookmarkStart.b("", 7), 1},
			 { BookmarkStart.b("", 7), 2},
			 { BookmarkStart.b("", 7), 3},
			 { BookmarkStart.b("", 7), 4},
			 { BookmarkStart.b("", 7), 5},
			 { BookmarkStart.b("", 7), 6},
			 { BookmarkStart.b("", 7), 7},
			 { BookmarkStart.b("", 7), 8},
			 { BookmarkStart.b("", 7), 9},
			 { BookmarkStart.b("", 7), 10},
			 { BookmarkStart.b("", 7), 11},
		};
		string name;
		int num;
		if (borders == null)
		{
			throw new ArgumentException(BookmarkStart.b("", 7));
		}
		if (reader.IsEmptyElement)
		{
			return;
		}
		string parentName = reader.LocalName;
		reader.Read();
		SkipWhitespaceNodes(reader);
		while (reader.LocalName != parentName && !reader.EOF)
		{
			if (reader.NodeType == XmlNodeType.Element)
			{
				name = reader.LocalName;
				if (name != null && borderIndexes.TryGetValue(name, out num))
				{
					switch (num)
					{
						case 0:
							{
								ReadBorder(reader, borders.Top);
								break;
							}

						case 1:
						case 2:
							{
								ReadBorder(reader, borders.Left);
								break;
							}

						case 3:
							{
								ReadBorder(reader, borders.Bottom);
								break;
							}

						case 4:
						case 5:
							{
								ReadBorder(reader, borders.Right);
								break;
							}

						case 6:
						case 7:
							{
								ReadBorder(reader, borders.Horizontal);
								break;
							}

						case 8:
						case 9:
							{
								ReadBorder(reader, borders.Vertical);
								break;
							}

						case 10:
							{
								ReadBorder(reader, borders.DiagonalDown);
								break;
							}

						case 11:
							{
								ReadBorder(reader, borders.DiagonalUp);
								break;
							}

					}
				}
			}

			reader.Read();
			SkipWhitespaceNodes(reader);
		}
	}

	private void ReadParagraphSpacing(System.Xml.XmlReader reader, WelriTec.Formatting.ParagraphFormat format)
	{
		float value;
		string src;
		// An element with no attributes changes nothing, not even line spacing.
		if (reader.AttributeCount == 0)
		{
			return;
		}

		// ReadTwipsAttribute's float.MaxValue is treated as "attribute absent", so an absent
		// attribute leaves the existing value in place.
		value = ReadTwipsAttribute(reader, BookmarkStart.b("", 2), attributeNames[BookmarkStart.b("", 2)]);
		if (value != float.MaxValue)
		{
			format.BeforeSpacing = value;
		}
		value = ReadTwipsAttribute(reader, BookmarkStart.b("", 2), attributeNames[BookmarkStart.b("", 2)]);
		if (value != float.MaxValue)
		{
			format.AfterSpacing = value;
		}
		src = reader.GetAttribute(BookmarkStart.b("", 2), attributeNames[BookmarkStart.b("", 2)]);
		if (src != null)
		{
			// A present attribute sets the flag to true only if it matches the compared string
			// exactly. Any other present value sets it to false.
			format.BeforeAutoSpacing = src == BookmarkStart.b("", 2);
		}
		src = reader.GetAttribute(BookmarkStart.b("", 2), attributeNames[BookmarkStart.b("", 2)]);
		if (src != null)
		{
			format.AfterAutoSpacing = src == BookmarkStart.b("", 2);
		}
		// Per-character spacing uses ReadPercentAttribute with the same float.MaxValue sentinel.
		value = ReadPercentAttribute(reader, BookmarkStart.b("", 2), attributeNames[BookmarkStart.b("", 2)]);
		if (value != float.MaxValue)
		{
			format.SpacingBeforeChar = value;
		}
		value = ReadPercentAttribute(reader, BookmarkStart.b("", 2), attributeNames[BookmarkStart.b("", 2)]);
		if (value != float.MaxValue)
		{
			format.SpacingAfterChar = value;
		}

		// Line spacing is read from the same element after the paragraph spacing values.
		ReadLineSpacing(reader, format);
	}

	private void ReadLineSpacing(System.Xml.XmlReader reader, WelriTec.Formatting.ParagraphFormat format)
	{
		string rule;
		float value;
		value = ReadTwipsAttribute(reader, BookmarkStart.b("", 4), attributeNames[BookmarkStart.b("", 4)]);
		// Without a line value the rule attribute is not read either, so the rule stays as it was.
		if (value == float.MaxValue)
		{
			return;
		}

		// LineSpacing is cleared to 0 and then assigned the value read.
		format.LineSpacing = 0f;
		format.LineSpacing = value;
		rule = reader.GetAttribute(BookmarkStart.b("", 4), attributeNames[BookmarkStart.b("", 4)]);
		// A missing rule attribute keeps the existing LineSpacingRule while the new spacing value
		// stays applied.
		if (rule == null)
		{
			return;
		}

		if (rule == BookmarkStart.b("", 4))
		{
			format.LineSpacingRule = LineSpacingRule.AtLeast;
		}
		else if (rule == BookmarkStart.b("", 4))
		{
			format.LineSpacingRule = LineSpacingRule.Exactly;
		}
		else
		{
			// Any rule string other than the two matched above, including an unknown one, becomes
			// Multiple.
			format.LineSpacingRule = LineSpacingRule.Multiple;
		}
	}

}
