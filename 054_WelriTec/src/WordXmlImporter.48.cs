/*
 * Reads paragraph-level formatting from an XmlReader into the document model: tracked
 * paragraph-format revisions, character insert and delete revisions, border sets and spacing.
 * ReadParagraphFormat records the author and date first, then reads the child properties into a
 * separate ParagraphFormat held by that revision, so the live format keeps its own values.
 * ReadBorders picks which Borders object to fill from the owner's type and the importer's shared
 * state flags, then hands the reader to a loop that dispatches each child element to one border
 * side. Attribute lookups pair a local name with a namespace taken from the shared attributeNames
 * map.
 */
using System;
using System.Text.RegularExpressions;
using System.Xml;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;
using WelriTec.Interface;

internal partial class WordXmlImporter : IDisposable
{
	/// <summary>
	/// The revision must be created before ReadParagraphProperties runs, because the child
	/// properties are read into f (the revision's copy) and not into format itself.
	/// </summary>
	private void ReadParagraphFormat(XmlReader r, ParagraphFormat format)
	{
		format.IsChangedFormat = true;
		ParagraphFormat f = new ParagraphFormat((IDocument)document);
		// The second argument is the namespace URI that attributeNames maps to this local name, as
		// XmlReader.GetAttribute(localName, namespaceURI) expects.
		string author = r.GetAttribute(Regex.Unescape("\\u007718\\u0077\\u0077w-\\u007713\\u0077\\u0077author"), attributeNames[Regex.Unescape("\\u007718\\u0077\\u0077w-\\u007713\\u0077\\u0077author")]);
		DateTime date = ValueConverter2.ParseDateUniversal(r.GetAttribute(Regex.Unescape("\\u007716\\u0077\\u0077w-\\u007713\\u0077\\u0077date"), attributeNames[Regex.Unescape("\\u007716\\u0077\\u0077w-\\u007713\\u0077\\u0077date")]));
		format.FormatRevision = new FormatRevision2(f, author, date);
		// Process Paragraph and ParagraphStyle situation
		ListFormat listFormat = null;
		// List formatting gets its own revision with the same author and date, but only when the
		// owner is a Paragraph or a ParagraphStyle; any other owner gets no list revision.
		if (format.OwnerBase is Paragraph)
		{
			listFormat = new ListFormat((IParagraph)(format.OwnerBase as Paragraph));
			(format.OwnerBase as Paragraph).ListFormat.IsChangedFormat = true;
			(format.OwnerBase as Paragraph).ListFormat.FormatRevision = new FormatRevision2(listFormat, author, date);
		}
		else if (format.OwnerBase is ParagraphStyle)
		{
			listFormat = new ListFormat(document, format.OwnerBase as ParagraphStyle);
			(format.OwnerBase as ParagraphStyle).ListFormat.IsChangedFormat = true;
			(format.OwnerBase as ParagraphStyle).ListFormat.FormatRevision = new FormatRevision2(listFormat, author, date);
		}
		// f takes the same owner as format before any properties are read into it.
		f.SetOwner(format.OwnerBase);
		// An empty element has no child properties, so the revision keeps only its author, date
		// and a default f.
		if (r.IsEmptyElement)
		{
			return;
		}
		SkipToElement(r);
		ReadParagraphProperties(r, f);
	}

	/// <summary>
	/// Only the innermost open revision span, the top of SpanStack, is applied. A null or empty
	/// stack, or a span of any other kind, leaves the item unchanged.
	/// </summary>
	private void ApplyCharacterRevision(ParagraphBase item)
	{
		if (SpanStack == null || SpanStack.Count <= 0)
		{
			return;
		}
		if (SpanStack.Peek().GetSource() == RevisionKind.Delete)
		{
			item.SetIsDeleteRevision(true);
			item.CharacterFormat.DeleteRevision = SpanStack.Peek();
		}
		else if (SpanStack.Peek().GetSource() == RevisionKind.Insert)
		{
			item.SetIsInsertRevision(true);
			item.CharacterFormat.InsertRevision = SpanStack.Peek();
		}
	}

	/// <summary>
	/// When the matching state flag or IsChangedFormat is set, the borders come from the object
	/// returned by the owner's FormatRevision.Attributes(), so the revised values are filled
	/// instead of the live ones. Owners of any other type leave borders null, and the reader is not
	/// advanced.
	/// </summary>
	private void ReadBorders(XmlReader r, IDocumentObject ownerBase)
	{
		Borders borders = null;
		if (ownerBase is Table)
		{
			if (IsInTable)
			{
				borders = ((ownerBase as Table).TableFormat.FormatRevision.Attributes() as RowFormat).Borders;
			}
			else
			{
				borders = (ownerBase as Table).TableFormat.Borders;
			}
		}
		else if (ownerBase is TableRow)
		{
			if (IsInField || IsInTable)
			{
				borders = ((ownerBase as TableRow).RowFormat.FormatRevision.Attributes() as RowFormat).Borders;
			}
			else
			{
				borders = (ownerBase as TableRow).RowFormat.Borders;
			}
		}
		else if (ownerBase is TableCell)
		{
			if (IsInHyperlink)
			{
				borders = ((ownerBase as TableCell).CellFormat.FormatRevision.Attributes() as CellFormat).Borders;
			}
			else
			{
				borders = (ownerBase as TableCell).CellFormat.Borders;
			}
		}
		else if (ownerBase is Section)
		{
			if (IsFirstRun)
			{
				borders = ((ownerBase as Section).SectPr.FormatRevision.Attributes() as SectionProperties).GetBorders();
			}
			else
			{
				borders = (ownerBase as Section).PageSetup.Borders;
			}
		}
		else if (ownerBase is Paragraph)
		{
			if ((ownerBase as Paragraph).Format.IsChangedFormat)
			{
				borders = ((ownerBase as Paragraph).Format.FormatRevision.Attributes() as ParagraphFormat).Borders;
			}
			else
			{
				borders = (ownerBase as Paragraph).Format.Borders;
			}
		}
		if (borders != null)
		{
			ReadBorderSetFor(r, borders, ownerBase);
		}
	}

	/// <summary>
	/// The method remembers the container's local name, steps inside it and loops until it reaches
	/// a node with that name or EOF, so the reader stops on the end tag. Non-element nodes are
	/// stepped over, and unmatched elements are read past without effect.
	/// </summary>
	private void ReadBorderSet(XmlReader r, Borders borders)
	{
		if (borders == null)
		{
			// A null target is rejected before the reader is touched.
			throw new ArgumentException(BookmarkStart.b("", 17));
		}
		if (r.IsEmptyElement)
		{
			return;
		}
		string endName = r.LocalName;
		r.Read();
		SkipToElement(r);
		while (r.LocalName != endName && !r.EOF)
		{
			if (r.NodeType != XmlNodeType.Element)
			{
				r.Read();
			}
			else
			{
				string name = r.LocalName;
				// Each matched child element fills one side through ReadBorderAttributes, and then
				// r.Read() moves past it.
				if (name == BookmarkStart.b("", 17))
				{
					ReadBorderAttributes(r, borders.Top);
				}
				else if (name == BookmarkStart.b("", 17))
				{
					ReadBorderAttributes(r, borders.Left);
				}
				else if (name == BookmarkStart.b("", 17))
				{
					ReadBorderAttributes(r, borders.Bottom);
				}
				else if (name == BookmarkStart.b("", 17))
				{
					ReadBorderAttributes(r, borders.Right);
				}
				else if (name == BookmarkStart.b("", 17) || name == BookmarkStart.b("", 17))
				{
					ReadBorderAttributes(r, borders.Horizontal);
				}
				else if (name == BookmarkStart.b("", 17) || name == BookmarkStart.b("", 17))
				{
					ReadBorderAttributes(r, borders.Vertical);
				}
				else if (name == BookmarkStart.b("", 17))
				{
					ReadBorderAttributes(r, borders.DiagonalDown);
				}
				else if (name == BookmarkStart.b("", 17))
				{
					ReadBorderAttributes(r, borders.DiagonalUp);
				}
				r.Read();
			}
			SkipToElement(r);
		}
	}

	/// <summary>
	/// Same loop as ReadBorderSet, except that the dispatch also accepts an alternate element name
	/// for the left and right sides.
	/// </summary>
	private void ReadBorderSetFor(XmlReader r, Borders borders, IDocumentObject ownerBase)
	{
		if (borders == null)
		{
			throw new ArgumentException(BookmarkStart.b("", 3));
		}
		if (r.IsEmptyElement)
		{
			return;
		}
		string endName = r.LocalName;
		r.Read();
		SkipToElement(r);
		// An empty container returns above without moving the reader, so this loop runs only for
		// elements that have content.
		while (r.LocalName != endName && !r.EOF)
		{
			if (r.NodeType != XmlNodeType.Element)
			{
				r.Read();
			}
			else
			{
				string name = r.LocalName;
				if (name == BookmarkStart.b("", 3))
				{
					ReadBorderAttributes(r, borders.Top);
				}
				else if (name == BookmarkStart.b("", 3) || name == BookmarkStart.b("", 3))
				{
					ReadBorderAttributes(r, borders.Left);
				}
				else if (name == BookmarkStart.b("", 3))
				{
					ReadBorderAttributes(r, borders.Bottom);
				}
				else if (name == BookmarkStart.b("", 3) || name == BookmarkStart.b("", 3))
				{
					ReadBorderAttributes(r, borders.Right);
				}
				else if (name == BookmarkStart.b("", 3) || name == BookmarkStart.b("", 3))
				{
					ReadBorderAttributes(r, borders.Horizontal);
				}
				else if (name == BookmarkStart.b("", 3) || name == BookmarkStart.b("", 3))
				{
					ReadBorderAttributes(r, borders.Vertical);
				}
				else if (name == BookmarkStart.b("", 3))
				{
					ReadBorderAttributes(r, borders.DiagonalDown);
				}
				else if (name == BookmarkStart.b("", 3))
				{
					ReadBorderAttributes(r, borders.DiagonalUp);
				}
				r.Read();
			}
			SkipToElement(r);
		}
	}

	/// <summary>
	/// A spacing element with no attributes returns at once, so line spacing is not read either.
	/// Otherwise each value overrides the format only when it is present.
	/// </summary>
	private void ReadSpacing(XmlReader r, ParagraphFormat format)
	{
		float value = 0;
		string strVaule = null;
		if (r.AttributeCount == 0)
		{
			return;
		}
		value = ReadFloatAttribute(r, Regex.Unescape("\\u007720\\u0077\\u0077w-\\u007711\\u0077\\u0077spacing"), attributeNames[Regex.Unescape("\\u007720\\u0077\\u0077w-\\u007711\\u0077\\u0077spacing")]);
		// ReadFloatAttribute's float.MaxValue result is treated as absent, so an existing
		// BeforeSpacing is kept.
		if (value != float.MaxValue)
		{
			format.BeforeSpacing = value;
		}
		value = ReadFloatAttribute(r, BookmarkStart.b("", 1), attributeNames[BookmarkStart.b("", 1)]);
		if (value != float.MaxValue)
		{
			format.AfterSpacing = value;
		}
		strVaule = r.GetAttribute(Regex.Unescape("\\u007718\\u0077\\u0077w-\\u007713\\u0077\\u0077before"), attributeNames[Regex.Unescape("\\u007718\\u0077\\u0077w-\\u007713\\u0077\\u0077before")]);
		if (strVaule != null)
		{
			// Any present value other than this literal sets the auto flag to false. Only a
			// missing attribute leaves the flag as it was.
			format.BeforeAutoSpacing = strVaule == Regex.Unescape("\\u007716\\u0077\\u0077w-\\u0077amp\\u0077\\u0077text");
		}
		strVaule = r.GetAttribute(Regex.Unescape("\\u007715\\u0077\\u0077w-\\u007713\\u0077\\u0077after"), attributeNames[Regex.Unescape("\\u007715\\u0077\\u0077w-\\u007713\\u0077\\u0077after")]);
		if (strVaule != null)
		{
			format.AfterAutoSpacing = strVaule == Regex.Unescape("\\u007716\\u0077\\u0077w-\\u0077amp\\u0077\\u0077text");
		}
		// The two character-based spacings go through ReadPercentAttribute rather than
		// ReadFloatAttribute, with the same float.MaxValue check for absence.
		value = ReadPercentAttribute(r, Regex.Unescape("\\u007720\\u0077\\u0077w-\\u007713\\u0077\\u0077framePr"), attributeNames[Regex.Unescape("\\u007720\\u0077\\u0077w-\\u007713\\u0077\\u0077framePr")]);
		if (value != float.MaxValue)
		{
			format.SpacingBeforeChar = value;
		}
		value = ReadPercentAttribute(r, Regex.Unescape("\\u007720\\u0077\\u0077w-\\u007716\\u0077\\u0077autoSpaceDE"), attributeNames[Regex.Unescape("\\u007720\\u0077\\u0077w-\\u007716\\u0077\\u0077autoSpaceDE")]);
		if (value != float.MaxValue)
		{
			format.SpacingAfterChar = value;
		}
		ReadLineSpacing(r, format);
	}

	/// <summary>
	/// The rule is read only when a line-spacing value is present. A present rule that matches
	/// neither literal maps to Multiple, and a missing rule keeps the current LineSpacingRule.
	/// </summary>
	private void ReadLineSpacing(XmlReader r, ParagraphFormat format)
	{
		float value = ReadFloatAttribute(r, BookmarkStart.b("", 16), attributeNames[BookmarkStart.b("", 16)]);
		if (value == float.MaxValue)
		{
			return;
		}
		format.LineSpacing = 0f;
		format.LineSpacing = value;
		string rule = r.GetAttribute(BookmarkStart.b("", 16), attributeNames[BookmarkStart.b("", 16)]);
		if (rule == null)
		{
			return;
		}
		if (rule == BookmarkStart.b("", 16))
		{
			format.LineSpacingRule = LineSpacingRule.AtLeast;
		}
		else if (rule == BookmarkStart.b("", 16))
		{
			format.LineSpacingRule = LineSpacingRule.Exactly;
		}
		else
		{
			format.LineSpacingRule = LineSpacingRule.Multiple;
		}
	}
}
