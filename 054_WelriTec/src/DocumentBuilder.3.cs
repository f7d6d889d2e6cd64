/*
 * Builds a WelriTec document tree from a stream of parser callbacks that arrive through
 * IDocumentContext: each callback either creates an object and descends into it, or finishes the
 * container under the cursor and climbs back to its parent. The field current is the single
 * insertion cursor, and most callbacks move it through AppendAndEnter, EnterContainer and
 * ExitContainer, which also flush marks queued in pendingObjects. Open and close callbacks must
 * arrive in matching pairs, so a section wraps a body, a table wraps rows that wrap cells, and a
 * paragraph is closed by the callback that carries its format. Fields are tracked on fieldStack
 * from begin through separator to end, shapes on the shapes stack, and comment marks on
 * commentMarks, so that later callbacks can link or rewrite what earlier ones produced.
 */
using System;
using System.Collections;
using System.Collections.Generic;

internal class DocumentBuilder : IDocumentContext
{
	/// <summary>
	/// Target document, fixed for the builder's lifetime; every object created here is constructed
	/// with it as owner.
	/// </summary>
	private readonly WelriTec.Document document;

	/// <summary>
	/// Supplies the style-index lookup tables used by ApplyParagraphStyle, ApplyList and
	/// ApplyTableStyle, and its Context2 is called back when a page field ends without a separator.
	/// </summary>
	private DocumentContext5 context;

	/// <summary>
	/// Insertion cursor: the container that receives new children. It starts at the document, moves
	/// down on open callbacks and moves up through ParentObject on close callbacks.
	/// </summary>
	private WelriTec.DocumentObject current;

	/// <summary>
	/// Container that was current before a shape was entered, restored when that shape closes; only
	/// one saved level is held.
	/// </summary>
	private WelriTec.DocumentObject savedContainer;

	/// <summary>
	/// Shape flagged IsOle while it is open. While set, paragraph start and end callbacks are
	/// ignored, and ConvertToOleObject and FindOleShape use it instead of the shapes stack.
	/// </summary>
	private WelriTec.Fields.ShapeObject oleShape;

	/// <summary>
	/// Helper that gets the first chance at custom XML nodes and processes table structure when
	/// loading finishes.
	/// </summary>
	private readonly DocumentWalker walker;

	private readonly DocumentLoadOptions loadOptions;

	/// <summary>
	/// Picture bullets keyed by the decimal string of their arrival order, starting at "0". The
	/// dictionary is static, so it is shared by all builder instances and is emptied by the
	/// finishing callback.
	/// </summary>
	private static Dictionary<string, WelriTec.Fields.DocPicture> pictureBullets = new Dictionary<string, WelriTec.Fields.DocPicture>();

	/// <summary>
	/// Open fields, innermost on top: field begin pushes, field end pops, and the text and
	/// separator callbacks read the top to decide where content goes.
	/// </summary>
	private readonly Stack fieldStack = new Stack();

	/// <summary>
	/// Properties captured at the separator of embed or link fields; popped at field end only when
	/// a shape is waiting for OLE conversion.
	/// </summary>
	private Stack<CustomProperties2> linkProperties = new Stack<CustomProperties2>();

	/// <summary>
	/// Shapes placed in the current paragraph; cleared when the paragraph ends, and the top is
	/// taken by ConvertToOleObject when no OLE shape is open.
	/// </summary>
	private Stack<WelriTec.Fields.ShapeObject> shapes = new Stack<WelriTec.Fields.ShapeObject>();

	/// <summary>
	/// Comment start and end marks in arrival order; a comment object later pops the two most
	/// recent and links those whose ids match.
	/// </summary>
	private Stack<WelriTec.Documents.CommentMark> commentMarks = new Stack<WelriTec.Documents.CommentMark>();

	/// <summary>
	/// Stage of the most recent field: Begin after field begin, Seperate after the separator, End
	/// after field end. Text that arrives at the Begin stage for a field that is still the last
	/// child is treated as field code.
	/// </summary>
	private WelriTec.Documents.FieldCharType fieldCharType = WelriTec.Documents.FieldCharType.Unknown;

	/// <summary>
	/// Marks that are not inline and so wait until the cursor reaches a paragraph or a container
	/// whose last child is a paragraph.
	/// </summary>
	private readonly ArrayList pendingObjects = new ArrayList();

	/// <summary>
	/// The cursor starts at the document, so the first callbacks must open a section or a footnote
	/// separator directly under it.
	/// </summary>
	internal DocumentBuilder(WelriTec.Document document, DocumentLoadOptions loadOptions, DocumentContext5 context)
	{
		this.context = context;
		this.document = document;
		current = document;
		walker = new DocumentWalker();
		this.loadOptions = loadOptions;
	}

	void IDocumentContext.__n5feceb66ffc86f38d952786c()
	{
		// Runs StyleNormalizer.pta over the whole style collection of the document.
		StyleNormalizer.pta(document.Styles, false);
	}

	void IDocumentContext.__n5feceb66ffc86f38d952786c(bool finished)
	{
		// The walker's pending table work runs first, then the static picture-bullet cache is
		// emptied so the next load numbers bullets from "0" again.
		walker.ProcessTableStructure();
		pictureBullets.Clear();
	}

	void IDocumentContext.__n5feceb66ffc86f38d952786c(SectionProperties properties)
	{
		// Section properties are loaded with cbb; when they carry a format change, the revision's
		// attributes are applied to the same section through agtw. The section then becomes
		// current so that a body or a header/footer can be entered from it.
		WelriTec.Section section = new WelriTec.Section(document);
		section.cbb(properties);
		if (properties.IsChangedFormat)
		{
			(properties.FormatRevision.Attributes() as SectionProperties).agtw(section);
		}
		AppendAndEnter(section);
	}

	void IDocumentContext.__n6b86b273ff34fce19d6b804e()
	{
		// A section closes only while it is the cursor; a body, table or paragraph still open at
		// this point raises an error instead of being closed here.
		if (current.DocumentObjectType != WelriTec.Documents.DocumentObjectType.Section)
		{
			throw new InvalidOperationException(WelriTec.BookmarkStart.b("", 3));
		}
		ExitContainer();
	}

	void IDocumentContext.__nd4735e3a265e16eee03f5971()
	{
		// Body entry is ignored unless the cursor is a section; the section's existing Body
		// becomes current and nothing new is created.
		if (current is WelriTec.Section)
		{
			EnterContainer((current as WelriTec.Section).Body);
		}
	}

	void IDocumentContext.__n4e07408562bedb8b60ce05c1()
	{
		// Open table structure is unwound first, then the cursor steps up from the body to the
		// section.
		EndContainer(WelriTec.Documents.DocumentObjectType.Body);
		ExitContainer();
	}

	void IDocumentContext.__n5feceb66ffc86f38d952786c(WelriTec.Documents.HeaderFooterType type)
	{
		// Header/footer entry is ignored unless the cursor is a section. Each of the six types
		// maps to the matching existing slot of the section, and any other value leaves the cursor
		// where it is.
		if (!(current is WelriTec.Section))
		{
			return;
		}
		WelriTec.Section section = current as WelriTec.Section;
		switch (type)
		{
		case WelriTec.Documents.HeaderFooterType.HeaderEven:
			EnterContainer(section.HeadersFooters.EvenHeader);
			break;
		case WelriTec.Documents.HeaderFooterType.HeaderOdd:
			EnterContainer(section.HeadersFooters.OddHeader);
			break;
		case WelriTec.Documents.HeaderFooterType.FooterEven:
			EnterContainer(section.HeadersFooters.EvenFooter);
			break;
		case WelriTec.Documents.HeaderFooterType.FooterOdd:
			EnterContainer(section.HeadersFooters.OddFooter);
			break;
		case WelriTec.Documents.HeaderFooterType.HeaderFirstPage:
			EnterContainer(section.HeadersFooters.FirstPageHeader);
			break;
		case WelriTec.Documents.HeaderFooterType.FooterFirstPage:
			EnterContainer(section.HeadersFooters.FirstPageFooter);
			break;
		}
	}

	void IDocumentContext.__n4b227777d4dd1fc61c6f884f()
	{
		// Mirrors body closing: unwind open tables or drop a trailing empty paragraph, then return
		// to the section.
		EndContainer(WelriTec.Documents.DocumentObjectType.HeaderFooter);
		ExitContainer();
	}

	/// <summary>
	/// Brings the cursor back to a container of the given type before the caller exits it. When
	/// current already has that type, or current belongs to a text box, no unwinding happens;
	/// otherwise one open cell, row or table is closed. Example: current is a TableCell of an
	/// unfinished row: exit to the row, exit to the table, call aph on the row, split incompatible
	/// rows, then exit to the table's parent. A trailing empty paragraph is dropped only on the
	/// no-unwinding path, and only for header/footer and shape containers.
	/// </summary>
	private void EndContainer(WelriTec.Documents.DocumentObjectType type)
	{
		if (current.DocumentObjectType != type && !(current.Owner is WelriTec.Fields.TextBox))
		{
			if (current.DocumentObjectType == WelriTec.Documents.DocumentObjectType.TableCell)
			{
				ExitContainer();
				WelriTec.TableRow row = (WelriTec.TableRow)current;
				ExitContainer();
				// aph is called on the row only after the cursor has moved to the table, so
				// current never refers to the row at that moment.
				row.aph();
				WelriTec.Table table = (WelriTec.Table)current;
				SplitIncompatibleRows(table);
				ExitContainer();
				return;
			}
			if (current.DocumentObjectType == WelriTec.Documents.DocumentObjectType.TableRow)
			{
				WelriTec.TableRow row = (WelriTec.TableRow)current;
				ExitContainer();
				row.aph();
				ExitContainer();
				return;
			}
			if (current.DocumentObjectType == WelriTec.Documents.DocumentObjectType.Table)
			{
				ExitContainer();
				return;
			}
			// Any other container type here means the open and close callbacks arrived out of
			// order.
			throw new InvalidOperationException(WelriTec.BookmarkStart.b("", 2));
		}
		if (type == WelriTec.Documents.DocumentObjectType.HeaderFooter || type == WelriTec.Documents.DocumentObjectType.Shape)
		{
			RemoveTrailingEmptyParagraph(current);
		}
	}

	void IDocumentContext.__n5feceb66ffc86f38d952786c(FootnoteId separatorId)
	{
		// Footnote separators sit directly under the document, so this is accepted only while the
		// cursor is the document.
		if (current != document)
		{
			throw new InvalidOperationException(WelriTec.BookmarkStart.b("", 16));
		}
		AttributeValue4 separator = new AttributeValue4(document, separatorId);
		document.FootnoteSeparators.ksd(separatorId, separator);
		// The separator becomes the cursor without AppendAndEnter, so pending marks are not
		// flushed at this step.
		current = separator;
	}

	void IDocumentContext.__nef2d127de37b942baad06145()
	{
		// Drops an empty last paragraph, then jumps straight back to the document instead of
		// climbing through ParentObject.
		RemoveTrailingEmptyParagraph(current);
		current = document;
	}

	private static void RemoveTrailingEmptyParagraph(WelriTec.DocumentObject container)
	{
		// Only the very last child is checked; an earlier empty paragraph, or a last paragraph
		// that contains anything, stays.
		WelriTec.DocumentObject lastChild = container.LastChild;
		if (lastChild is WelriTec.Documents.Paragraph && !((WelriTec.Documents.Paragraph)lastChild).HasChildElements)
		{
			lastChild.aph();
		}
	}

	void IDocumentContext.__ne7f6c011776e8db7cd330b54()
	{
		// Inside an open OLE shape that already has a shape recorded in this paragraph, the call
		// is ignored so the OLE content stays in the paragraph already open.
		if (oleShape != null && shapes.Count > 0 && current is WelriTec.Documents.Paragraph)
		{
			return;
		}
		// A footnote or comment cursor first descends into its text body, so the paragraph end
		// callback climbs twice for comments, and the footnote end callback climbs from the body.
		if (current is WelriTec.Fields.Footnote)
		{
			WelriTec.Documents.Paragraph paragraph = new WelriTec.Documents.Paragraph(document);
			EnterContainer((current as WelriTec.Fields.Footnote).TextBody);
			AppendAndEnter(paragraph);
		}
		else if (current is AttributeValue4)
		{
			WelriTec.Documents.Paragraph paragraph = new WelriTec.Documents.Paragraph(document);
			AttributeValue4 separator = current as AttributeValue4;
			// The separator's body is created lazily on the first paragraph and reused afterwards.
			if (separator.Body() == null)
			{
				separator.SetBody(new WelriTec.Body(document, current));
			}
			// The paragraph is handed to the separator's body through aok rather than current.aot,
			// because current is the separator itself and not its body.
			paragraph.aok(separator.Body());
			EnterContainer(paragraph);
		}
		else if (current is WelriTec.Fields.Comment)
		{
			WelriTec.Documents.Paragraph paragraph = new WelriTec.Documents.Paragraph(document);
			EnterContainer((current as WelriTec.Fields.Comment).Body);
			AppendAndEnter(paragraph);
		}
		else
		{
			// Any other container, such as a body, cell, header/footer or shape, receives the
			// paragraph directly.
			AppendAndEnter(new WelriTec.Documents.Paragraph(document));
		}
	}

	void IDocumentContext.__n5feceb66ffc86f38d952786c(WelriTec.Formatting.ParagraphFormat format, WelriTec.Formatting.CharacterFormat breakFormat)
	{
		// Ignored while an OLE shape is open, matching the ignored paragraph start.
		if (oleShape != null)
		{
			return;
		}
		// Smart tags and custom XML elements left open inside the paragraph are closed, smart tags
		// first; after that the cursor must be the paragraph itself.
		while (current.DocumentObjectType == WelriTec.Documents.DocumentObjectType.SmartTag)
		{
			EndSmartTag();
		}
		while (current.DocumentObjectType == WelriTec.Documents.DocumentObjectType.CustomXml)
		{
			EndCustomXml();
		}
		if (current.DocumentObjectType != WelriTec.Documents.DocumentObjectType.Paragraph)
		{
			throw new InvalidOperationException(WelriTec.BookmarkStart.b("", 4));
		}
		WelriTec.Documents.Paragraph paragraph = (WelriTec.Documents.Paragraph)current;
		paragraph.Format = format;
		// When the format carries key 10010, the revision attributes are applied to the paragraph
		// and a ListFormat revision is built with the revision's ntn and ntp values.
		if (format.HasKey(10010))
		{
			format.FormatRevision.Attributes().aok(paragraph);
			paragraph.ListFormat.FormatRevision = new FormatRevision2(new WelriTec.Formatting.ListFormat((WelriTec.Interface.IParagraph)paragraph), format.FormatRevision.ntn(), format.FormatRevision.ntp());
			paragraph.ListFormat.IsChangedFormat = true;
		}
		// Style and list resolution read the same format object that was just assigned to the
		// paragraph; the break mark then takes breakFormat.
		ApplyParagraphStyle(paragraph, format);
		ApplyListFormat(paragraph, format);
		paragraph.BreakCharacterFormat.ajno(breakFormat);
		StyleNormalizer.pta(paragraph.Format);
		// Back to the paragraph's container; when that container is owned by a comment, one more
		// step makes the comment current again, undoing the extra descent taken when the paragraph
		// opened inside a comment.
		ExitContainer();
		if (current.Owner is WelriTec.Fields.Comment)
		{
			ExitContainer();
		}
		// Shapes recorded for OLE conversion are kept for one paragraph only.
		if (shapes.Count > 0)
		{
			shapes.Clear();
		}
	}

	/// <summary>
	/// Resolves the style index under key 1000 to a name by a linear search of
	/// context.StyleIndexByName, then applies the paragraph style of that name through adly if the
	/// document knows it. The same lookup runs for the revision attributes, but there the found
	/// style's paragraph format becomes the base of the revision attributes instead.
	/// </summary>
	private void ApplyParagraphStyle(WelriTec.Documents.Paragraph paragraph, WelriTec.Formatting.ParagraphFormat format)
	{
		if (paragraph == null)
		{
			return;
		}
		if (format.dbf(1000) != null)
		{
			int styleIndex = (int)format.dbf(1000);
			string styleName = string.Empty;
			// The first entry whose value equals the index wins; an index with no entry leaves
			// string.Empty, which then goes through the same ContainsValue check.
			foreach (KeyValuePair<string, int> entry in context.StyleIndexByName())
			{
				if (entry.Value == styleIndex)
				{
					styleName = entry.Key;
					break;
				}
			}
			if (document.StyleNameIds.ContainsValue(styleName))
			{
				WelriTec.Interface.IParagraphStyle paragraphStyle = document.Styles.FindByName(styleName, WelriTec.Documents.StyleType.ParagraphStyle) as WelriTec.Interface.IParagraphStyle;
				if (paragraphStyle != null)
				{
					paragraph.adly(paragraphStyle);
				}
			}
		}
		// Without a revision, or without key 1000 in its attributes, only the live style is
		// applied.
		if (format.FormatRevision == null || format.FormatRevision.Attributes().dbf(1000) == null)
		{
			return;
		}
		int revisionStyleIndex = (int)format.FormatRevision.Attributes().dbf(1000);
		string revisionStyleName = string.Empty;
		foreach (KeyValuePair<string, int> entry in context.StyleIndexByName())
		{
			if (entry.Value == revisionStyleIndex)
			{
				revisionStyleName = entry.Key;
				break;
			}
		}
		if (!document.StyleNameIds.ContainsValue(revisionStyleName))
		{
			return;
		}
		WelriTec.Interface.IParagraphStyle revisionStyle = document.Styles.FindByName(revisionStyleName, WelriTec.Documents.StyleType.ParagraphStyle) as WelriTec.Interface.IParagraphStyle;
		if (revisionStyle != null)
		{
			format.FormatRevision.Attributes().ApplyBase(revisionStyle.ParagraphFormat);
		}
	}

	/// <summary>
	/// Reads the list id (key 1120) and level (key 1110) from the format and, when the format is
	/// changed, from its revision attributes. -1 and null mean absent, and ApplyList ignores
	/// negative ids, so a missing id changes nothing. The live ListFormat gets the live values and
	/// the ListFormat revision gets the revision values.
	/// </summary>
	private void ApplyListFormat(WelriTec.Documents.Paragraph paragraph, WelriTec.Formatting.ParagraphFormat format)
	{
		if (paragraph == null)
		{
			return;
		}
		int listId = -1;
		int revisionListId = -1;
		object level = null;
		object revisionLevel = null;
		if (format.jci(1120))
		{
			listId = (int)format.dbf(1120);
		}
		if (format.IsChangedFormat && format.FormatRevision.Attributes().jci(1120))
		{
			revisionListId = (int)format.FormatRevision.Attributes().dbf(1120);
		}
		if (format.jci(1110))
		{
			level = format.dbf(1110);
		}
		if (format.IsChangedFormat && format.FormatRevision.Attributes().jci(1110))
		{
			revisionLevel = format.FormatRevision.Attributes().dbf(1110);
		}
		ApplyList(paragraph.ListFormat, listId, level);
		if (format.IsChangedFormat)
		{
			// paragraph.ListFormat.FormatRevision is expected to exist here whenever the paragraph
			// format is marked changed.
			ApplyList(paragraph.ListFormat.FormatRevision.Attributes() as WelriTec.Formatting.ListFormat, revisionListId, revisionLevel);
		}
	}

	/// <summary>
	/// Id 0 marks an explicitly empty list; negative ids and ids unknown to ListStyleNames change
	/// nothing. Otherwise the level is set, the list style is looked up through the id's name, a
	/// base style that resolves is preferred, and the LFO style name is taken from context when the
	/// id is known there.
	/// </summary>
	private void ApplyList(WelriTec.Formatting.ListFormat listFormat, int listId, object level)
	{
		if (listId == 0)
		{
			listFormat.IsEmptyList = true;
			return;
		}
		if (listId <= 0 || !document.ListStyles.ListStyleNames.ContainsKey(listId.ToString()))
		{
			return;
		}
		if (level != null)
		{
			int levelNumber = (int)level;
			// Level is capped at 8: a level of 12 is stored as 8, while lower values pass through
			// unchanged.
			if (levelNumber > 8)
			{
				levelNumber = 8;
			}
			listFormat.ListLevelNumber = levelNumber;
		}
		string styleName = document.ListStyles.ListStyleNames[listId.ToString()];
		WelriTec.Documents.ListStyle listStyle = document.ListStyles.FindByName(styleName);
		if (listStyle == null)
		{
			return;
		}
		// Two lookups are needed, base name to key and then key to name; if either misses, the
		// style named by the id stays.
		if (!string.IsNullOrEmpty(listStyle.BaseListStyleName) && document.ListStyles.ListStyleNames.ContainsKey(listStyle.BaseListStyleName))
		{
			string baseKey = document.ListStyles.ListStyleNames[listStyle.BaseListStyleName];
			if (document.ListStyles.ListStyleNames.ContainsKey(baseKey))
			{
				styleName = document.ListStyles.ListStyleNames[baseKey];
			}
		}
		if (styleName != null)
		{
			listFormat.ApplyStyle(styleName);
		}
		// The reverse table from context maps the id itself to the LFO style name.
		if (context.NameByStyleIndex().ContainsKey(listId))
		{
			listFormat.LFOStyleName = context.NameByStyleIndex()[listId];
		}
	}

	/// <summary>
	/// Takes the style index under key 4005 of the first row's format, resolves it to a name the
	/// same way as paragraph styles, and applies the table style of that name through bxe. Tables
	/// without rows or without that key keep their style.
	/// </summary>
	private void ApplyTableStyle(WelriTec.Table table)
	{
		if (table.FirstRow == null || table.FirstRow.RowFormat.dbf(4005) == null)
		{
			return;
		}
		int styleIndex = (int)table.FirstRow.RowFormat.dbf(4005);
		string styleName = string.Empty;
		foreach (KeyValuePair<string, int> entry in context.StyleIndexByName())
		{
			if (entry.Value == styleIndex)
			{
				styleName = entry.Key;
				break;
			}
		}
		if (!document.StyleNameIds.ContainsValue(styleName))
		{
			return;
		}
		IStyleCore tableStyle = document.Styles.FindByName(styleName, WelriTec.Documents.StyleType.TableStyle) as IStyleCore;
		if (tableStyle != null)
		{
			table.bxe(tableStyle);
		}
	}

	void IDocumentContext.__n5feceb66ffc86f38d952786c(string text, WelriTec.Formatting.CharacterFormat format)
	{
		WelriTec.Break textBreak = null;
		// A single vertical tab or carriage return becomes a line break, with its clear type read
		// from key 45 of the format and IsCrBreak set for the carriage return; a form feed becomes
		// a page break and U+000E a column break. Longer text is never turned into a break.
		if (text.Length == 1)
		{
			switch (text[0])
			{
			case '\v':
			case '\r':
				textBreak = new WelriTec.Break(document, WelriTec.Documents.BreakType.LineBreak);
				textBreak.TextRange.Text = WelriTec.BookmarkStart.b("", 15);
				textBreak.ClearType = (BreakClearType)format.ajnl(45);
				if (text[0] == '\r')
				{
					textBreak.IsCrBreak = true;
				}
				break;
			case '\f':
				textBreak = new WelriTec.Break(document, WelriTec.Documents.BreakType.PageBreak);
				break;
			case '\u000e':
				textBreak = new WelriTec.Break(document, WelriTec.Documents.BreakType.ColumnBreak);
				break;
			}
		}
		if (textBreak != null)
		{
			textBreak.TextRange.CharacterFormat.ajno(format);
		}
		// Only the innermost open field matters. index stays -1 unless the field has no next
		// sibling, so isLastChild is true only when nothing has been added after the field.
		if (fieldStack.Count > 0 && fieldStack.Peek() is WelriTec.Fields.Field)
		{
			WelriTec.Fields.Field field = fieldStack.Peek() as WelriTec.Fields.Field;
			int index = -1;
			if (field.NextSibling == null)
			{
				index = current.ChildObjects.IndexOf(field);
			}
			bool isLastChild = index > -1 && index == current.ChildObjects.Count - 1;
			// For non-merge fields at the Begin stage, text joins the code when
			// field.CharacterFormat.ajne(format) holds, when the code is still empty, or when the
			// field is a form field; otherwise it falls through as an ordinary run after the
			// field.
			if (field.Type != WelriTec.FieldType.FieldMergeField && isLastChild && fieldCharType == WelriTec.Documents.FieldCharType.Begin)
			{
				if ((format != null && field.CharacterFormat.ajne(format)) || string.IsNullOrEmpty(field.Code) || field.Type == WelriTec.FieldType.FieldFormCheckBox || field.Type == WelriTec.FieldType.FieldFormTextInput || field.Type == WelriTec.FieldType.FieldFormDropDown)
				{
					field.Code += text;
					field.CharacterFormat.jcv(format);
					return;
				}
			}
			// Merge fields never get separate runs: at the Begin stage text extends the code, and
			// afterwards it becomes the field's displayed text. The format is applied only to the
			// first piece, so pieces "A" then "B" give "AB" in the format of "A".
			if (field.Type == WelriTec.FieldType.FieldMergeField)
			{
				if (isLastChild && fieldCharType == WelriTec.Documents.FieldCharType.Begin)
				{
					field.Code += text;
					field.CharacterFormat.jcv(format);
					return;
				}
				WelriTec.Fields.TextRange range = field;
				if (range.Text == string.Empty)
				{
					range.Text = text;
					range.ApplyCharacterFormat(format);
				}
				else
				{
					range.Text += text;
				}
				return;
			}
		}
		// A break object replaces the text; the one-character text is not kept as a separate run.
		if (textBreak != null)
		{
			current.aot(textBreak);
		}
		else
		{
			current.aot(new WelriTec.Fields.TextRange(document, text, format));
		}
	}

	void IDocumentContext.__n5feceb66ffc86f38d952786c(char ch, WelriTec.Formatting.CharacterFormat format)
	{
		// A NUL character is expanded into the objects returned by RangeObjectFactory.mea; every
		// other character becomes a one-character text run.
		if (!TryAddSpecialChar(ch, format))
		{
			current.aot(new WelriTec.Fields.TextRange(document, ch.ToString(), format));
		}
	}

	void IDocumentContext.__n5feceb66ffc86f38d952786c(FormatState state, WelriTec.Formatting.CharacterFormat format)
	{
		WelriTec.Fields.Symbol symbol = new WelriTec.Fields.Symbol(document);
		// BitConverter uses the machine byte order, so on a little-endian platform bytes[0] is the
		// low byte: a value of 0xF0A7 gives CharacterCode 0xA7 and CharCodeExt 0xF0.
		byte[] bytes = BitConverter.GetBytes(state.Symbol);
		symbol.CharacterCode = bytes[0];
		symbol.CharCodeExt = bytes[1];
		symbol.FontName = state.afbl;
		symbol.CharacterFormat.ajno(format);
		current.aot(symbol);
	}

	private bool TryAddSpecialChar(char ch, WelriTec.Formatting.CharacterFormat format)
	{
		if (ch != '\0')
		{
			return false;
		}
		WelriTec.DocumentObject[] objects = RangeObjectFactory.mea(document, format);
		for (int i = 0; i < objects.Length; i++)
		{
			current.aot(objects[i]);
		}
		return true;
	}

	/// <summary>
	/// Fills in the form field opened by the preceding field begin; the top of fieldStack must
	/// already be the form field class matching the category.
	/// </summary>
	void IDocumentContext.__n5feceb66ffc86f38d952786c(FormFieldAttributes attributes, WelriTec.Formatting.CharacterFormat format)
	{
		switch (attributes.GetCategory())
		{
		case WelriTec.Documents.FormFieldType.CheckBox:
		{
			WelriTec.Fields.CheckBoxFormField checkBox = fieldStack.Peek() as WelriTec.Fields.CheckBoxFormField;
			checkBox.Name = attributes.GetFormat();
			checkBox.ApplyCharacterFormat(format);
			checkBox.CalculateOnExit = attributes.GetEnabled();
			// Size is halved and truncated: 21 gives 10.5, stored as 10.
			checkBox.CheckBoxSize = (int)(attributes.GetSize() / 2f);
			checkBox.SizeType = attributes.GetAutoSize() ? WelriTec.Documents.CheckBoxSizeType.Auto : WelriTec.Documents.CheckBoxSizeType.Exactly;
			checkBox.Checked = attributes.GetChecked();
			checkBox.DefaultCheckBoxValue = attributes.GetDefaultChecked();
			break;
		}
		case WelriTec.Documents.FormFieldType.DropDown:
		{
			WelriTec.Fields.DropDownFormField dropDown = fieldStack.Peek() as WelriTec.Fields.DropDownFormField;
			dropDown.Name = attributes.GetFormat();
			dropDown.ApplyCharacterFormat(format);
			dropDown.DefaultDropDownValue = attributes.GetIndex();
			// The attribute item list is transferred to the drop-down through cgr before the
			// selected index is set.
			attributes.GetDropDownItems().cgr(dropDown.DropDownItems);
			dropDown.DropDownSelectedIndex = attributes.GetDefaultIndex();
			break;
		}
		case WelriTec.Documents.FormFieldType.TextInput:
		{
			WelriTec.Fields.TextFormField textField = fieldStack.Peek() as WelriTec.Fields.TextFormField;
			textField.Name = attributes.GetFormat();
			textField.ApplyCharacterFormat(format);
			textField.DefaultText = attributes.GetStatusText();
			textField.MaximumLength = attributes.GetMaxLength();
			textField.StringFormat = attributes.GetEntryMacro();
			textField.TextFieldType = attributes.GetFormFieldKind();
			break;
		}
		}
	}

	void IDocumentContext.__n5feceb66ffc86f38d952786c(WelriTec.Formatting.CharacterFormat format, WelriTec.FieldType fieldType)
	{
		// Form fields, IF fields and merge fields get their own classes; every other type uses the
		// plain Field.
		WelriTec.Fields.Field field;
		switch (fieldType)
		{
		case WelriTec.FieldType.FieldFormTextInput:
			field = new WelriTec.Fields.TextFormField(document);
			break;
		case WelriTec.FieldType.FieldFormCheckBox:
			field = new WelriTec.Fields.CheckBoxFormField(document);
			break;
		case WelriTec.FieldType.FieldFormDropDown:
			field = new WelriTec.Fields.DropDownFormField(document);
			break;
		case WelriTec.FieldType.FieldIf:
			field = new WelriTec.Fields.IfField(document);
			break;
		case WelriTec.FieldType.FieldMergeField:
			field = new WelriTec.Fields.MergeField(document);
			break;
		default:
			field = new WelriTec.Fields.Field(document);
			break;
		}
		fieldCharType = WelriTec.Documents.FieldCharType.Begin;
		field.Type = fieldType;
		// The field keeps a Clone of the format, not the caller's object, before it is placed in
		// current and pushed.
		field.CharacterFormat = (WelriTec.Formatting.CharacterFormat)format.Clone();
		current.aot(field);
		// A TOC field marks its paragraph; this cast expects current to be a paragraph.
		if (fieldType == WelriTec.FieldType.FieldTOC)
		{
			(current as WelriTec.Documents.Paragraph).IsTOCPara = true;
		}
		fieldStack.Push(field);
	}

	/// <summary>
	/// Handles the field separator. Embed and link fields keep the properties for the end callback,
	/// and the code collected so far goes through UpdateFieldCode. Every field except a merge field
	/// then gets a separator mark, and the stage becomes Seperate.
	/// </summary>
	void IDocumentContext.__n5feceb66ffc86f38d952786c(WelriTec.Formatting.CharacterFormat format, CustomProperties2 properties)
	{
		WelriTec.Fields.Field field = fieldStack.Peek() as WelriTec.Fields.Field;
		if (field.Type == WelriTec.FieldType.FieldEmbed || field.Type == WelriTec.FieldType.FieldLink)
		{
			linkProperties.Push(properties);
		}
		field.UpdateFieldCode(field.pm());
		if (field.Type != WelriTec.FieldType.FieldMergeField)
		{
			// A TOC field is replaced wholesale: the field and everything after it in current are
			// removed, and a TableOfContent takes their place; its TOCField replaces the field on
			// fieldStack and the object becomes the document's TOC.
			if (field.Type == WelriTec.FieldType.FieldTOC)
			{
				string formattingString = field.FormattingString;
				WelriTec.Fields.TableOfContent tableOfContent = new WelriTec.Fields.TableOfContent(current.Document, formattingString);
				int index = current.ChildObjects.IndexOf(field);
				int count = current.ChildObjects.Count;
				// Removing at the same index count minus index times clears from the field to the
				// end. Example: 5 children with the field at 2 gives three removals at index 2,
				// leaving 2 children.
				for (int i = index; i < count; i++)
				{
					current.ChildObjects.RemoveAt(index);
				}
				fieldStack.Pop();
				fieldStack.Push(tableOfContent.TOCField);
				tableOfContent.TOCField.CharacterFormat.ajno(field.CharacterFormat);
				field = tableOfContent.TOCField;
				current.Document.TOC = tableOfContent;
				current.aot(tableOfContent);
			}
			WelriTec.Fields.FieldMark separator = new WelriTec.Fields.FieldMark(document, format, WelriTec.Documents.FieldMarkType.FieldSeparator);
			current.aot(separator);
			field.Separator = separator;
		}
		fieldCharType = WelriTec.Documents.FieldCharType.Seperate;
	}

	/// <summary>
	/// Closes the innermost field. Otherwise the lock and dirty flags are set, the type may be
	/// corrected from the code, an end mark is added except for merge fields, and the field is
	/// popped with the stage set to End. Embed or link fields with a shape waiting become OLE
	/// objects, and SHAPE fields are unwrapped.
	/// </summary>
	void IDocumentContext.__n5feceb66ffc86f38d952786c(WelriTec.Formatting.CharacterFormat format, bool isLocked, bool isDirty)
	{
		WelriTec.Fields.Field field = fieldStack.Peek() as WelriTec.Fields.Field;
		// A ruby field does not stay a field: a RubyAnnotation is parsed from its code and placed
		// in current, and the field is popped without an end mark.
		if (field.IsRuby)
		{
			RubyAnnotation ruby = new RubyAnnotation(current.Document);
			ruby.ParseFieldCode(field.pm());
			// A ruby field that is still the last child is passed to current.api before the
			// annotation is placed.
			if (current.LastChild is WelriTec.Fields.Field && (current.LastChild as WelriTec.Fields.Field).IsRuby)
			{
				current.api(current.LastChild);
			}
			current.aot(ruby);
			ruby.ApplyCharacterFormat(format);
			fieldStack.Pop();
			return;
		}
		field.IsLocked = isLocked;
		field.IsDirty = isDirty;
		// FieldUnknown from the parser keeps the type set at begin.
		WelriTec.FieldType parsedType = FieldTypeParser.vjb(field.pm());
		if (parsedType != WelriTec.FieldType.FieldUnknown)
		{
			field.Type = parsedType;
		}
		// A page or page-count field with nothing after it has no separator or result yet: the
		// separator callback runs through context.Context2 with null properties, then an empty
		// text range in the field's format is added as its result.
		if ((field.Type == WelriTec.FieldType.FieldNumPages || field.Type == WelriTec.FieldType.FieldPage) && current.ChildObjects.Count > 0 && current.LastChild == field)
		{
			context.Context2().__n5feceb66ffc86f38d952786c(format, (CustomProperties2)null);
			WelriTec.Fields.TextRange range = new WelriTec.Fields.TextRange(current.Document);
			range.Text = string.Empty;
			range.ApplyCharacterFormat(field.CharacterFormat);
			current.aot(range);
		}
		if (field.Type != WelriTec.FieldType.FieldMergeField)
		{
			WelriTec.Fields.FieldMark endMark = new WelriTec.Fields.FieldMark(document, format, WelriTec.Documents.FieldMarkType.FieldEnd);
			current.aot(endMark);
			field.End = endMark;
		}
		field.UpdateFieldCode(field.pm());
		// Date and time fields get pf only after their end mark exists.
		if (field.Type == WelriTec.FieldType.FieldDate || field.Type == WelriTec.FieldType.FieldTime)
		{
			field.pf();
		}
		fieldStack.Pop();
		fieldCharType = WelriTec.Documents.FieldCharType.End;
		CustomProperties2 properties = null;
		// Link properties are popped only when a shape is waiting; otherwise they stay on
		// linkProperties.
		if ((field.Type == WelriTec.FieldType.FieldEmbed || field.Type == WelriTec.FieldType.FieldLink) && shapes.Count > 0)
		{
			if (linkProperties.Count > 0)
			{
				properties = linkProperties.Pop();
			}
			ConvertToOleObject(field, properties);
		}
		if (field.Type == WelriTec.FieldType.FieldShape)
		{
			ProcessShapeField(field);
		}
	}

	/// <summary>
	/// Moves the content between separator and end in front of the field, keeps a non-image shape
	/// inline, then deletes the field and everything up to its end mark. The deletion runs from the
	/// end index down to the start, so no removal shifts a position still to be removed.
	/// </summary>
	private void ProcessShapeField(WelriTec.Fields.Field field)
	{
		WelriTec.Fields.Shape.ShapeBase shape = ExtractFieldShape(field);
		if (shape != null && !shape.IsImage)
		{
			shape.TextWrappingStyle = WelriTec.Documents.TextWrappingStyle.Inline;
		}
		int endIndex = current.ChildObjects.IndexOf(field.End);
		int startIndex = current.ChildObjects.IndexOf(field);
		while (endIndex >= startIndex)
		{
			current.ChildObjects.Remove(current.ChildObjects[endIndex]);
			endIndex--;
		}
	}

	private static WelriTec.Fields.Shape.ShapeBase ExtractFieldShape(WelriTec.Fields.Field field)
	{
		// Walks from just after the separator up to the end mark, inserting each item into the
		// owning paragraph directly before the field; next is captured before the insert. The last
		// shape or shape group met is returned.
		WelriTec.DocumentObject item = field.Separator.NextSibling as WelriTec.DocumentObject;
		WelriTec.Fields.Shape.ShapeBase shape = null;
		while (item != field.End)
		{
			WelriTec.DocumentObject next = item.NextSibling as WelriTec.DocumentObject;
			if (item.DocumentObjectType == WelriTec.Documents.DocumentObjectType.Shape || item.DocumentObjectType == WelriTec.Documents.DocumentObjectType.ShapeGroup)
			{
				shape = (WelriTec.Fields.Shape.ShapeBase)item;
			}
			field.OwnerParagraph.ChildObjects.Insert(field.OwnerParagraph.ChildObjects.IndexOf(field), item);
			item = next;
		}
		return shape;
	}

	/// <summary>
	/// Replaces a finished embed or link field, with its content, by an OLE object. The open OLE
	/// shape is used, else the most recent entry on shapes. After the field span is deleted, the
	/// OLE format object is placed followed by a separator mark, the OLE picture if any, and an end
	/// mark, so the result keeps the begin-separator-result-end layout.
	/// </summary>
	private void ConvertToOleObject(WelriTec.Fields.Field field, CustomProperties2 properties)
	{
		WelriTec.Fields.ShapeObject shape = oleShape ?? shapes.Pop();
		shape.SetShapeType(WelriTec.Documents.ShapeType.OleObject);
		shape.OleFormat.Field = field;
		// Link type follows the field type; properties, when present, are passed to zc afterwards.
		shape.OleFormat.zc(field.Type == WelriTec.FieldType.FieldEmbed ? WelriTec.Documents.OleLinkType.Embed : WelriTec.Documents.OleLinkType.Link);
		shape.OleFormat.zn();
		if (properties != null)
		{
			shape.OleFormat.zc(properties.kbh());
		}
		int endIndex = current.ChildObjects.IndexOf(field.End);
		int startIndex = current.ChildObjects.IndexOf(field);
		while (endIndex >= startIndex)
		{
			current.ChildObjects.Remove(current.ChildObjects[endIndex]);
			endIndex--;
		}
		WelriTec.Fields.DocOleObject oleObject = shape.OleFormat;
		current.aot(oleObject);
		WelriTec.Fields.FieldMark separator = new WelriTec.Fields.FieldMark(document);
		separator.Type = WelriTec.Documents.FieldMarkType.FieldSeparator;
		current.aot(separator);
		WelriTec.Fields.DocPicture picture = oleObject.OlePicture;
		if (picture != null)
		{
			current.aot(picture);
			picture.ApplyCharacterFormat(shape.CharacterFormat);
		}
		WelriTec.Fields.FieldMark endMark = new WelriTec.Fields.FieldMark(document);
		endMark.Type = WelriTec.Documents.FieldMarkType.FieldEnd;
		current.aot(endMark);
	}

	/// <summary>
	/// Prefers the open OLE shape; otherwise returns the shape directly after the given separator,
	/// or null when there is none.
	/// </summary>
	private WelriTec.Fields.ShapeObject FindOleShape(WelriTec.Fields.FieldMark separator)
	{
		if (oleShape != null)
		{
			return oleShape;
		}
		if (separator == null)
		{
			return null;
		}
		return separator.NextSibling as WelriTec.Fields.ShapeObject;
	}

	/// <summary>
	/// Places a shape. In a header, an image or plain-text shape whose name starts with the fixed
	/// prefix from BookmarkStart.b becomes the header/footer watermark and is not placed. Every
	/// placed shape is pushed on shapes for a possible OLE conversion.
	/// </summary>
	void IDocumentContext.__n5feceb66ffc86f38d952786c(WelriTec.Fields.Shape.ShapeBase shape)
	{
		// Picture bullets are never placed: their image is cached and linked to list levels
		// instead.
		if (!shape.IsGroup && shape.IsPictureBullet)
		{
			WelriTec.Fields.DocPicture bulletPicture = ((WelriTec.Fields.ShapeObject)shape).ImageData;
			// The key is the count before insertion, so bullets are numbered "0", "1", "2" and so
			// on, and each level whose PicBulletId equals count minus 1, the id just added, gets
			// the new picture.
			pictureBullets.Add(pictureBullets.Keys.Count.ToString(), bulletPicture);
			foreach (WelriTec.Documents.ListStyle listStyle in document.ListStyles)
			{
				int levelCount = listStyle.Levels.Count;
				for (int i = 0; i < levelCount; i++)
				{
					WelriTec.Documents.ListLevel level = listStyle.Levels[i];
					if (level.PicBulletId == pictureBullets.Count - 1)
					{
						level.PicBullet = pictureBullets[(pictureBullets.Count - 1).ToString()];
					}
				}
			}
			return;
		}
		WelriTec.HeaderFooter headerFooter = current.aol();
		// Only header types count here; shapes in footers never become watermarks.
		bool isHeader = headerFooter != null && (headerFooter.Type == WelriTec.Documents.HeaderFooterType.HeaderEven || headerFooter.Type == WelriTec.Documents.HeaderFooterType.HeaderFirstPage || headerFooter.Type == WelriTec.Documents.HeaderFooterType.HeaderOdd);
		// Image, CustomShape and shape type 0 with image data are placed as their DocPicture, not
		// as the shape.
		if ((shape.ShapeType == WelriTec.Documents.ShapeType.Image || shape.ShapeType == 0 || shape.ShapeType == WelriTec.Documents.ShapeType.CustomShape) && (shape as WelriTec.Fields.ShapeObject).HasImage)
		{
			if (isHeader && shape.Name.StartsWith(WelriTec.BookmarkStart.b("", 15)))
			{
				// WriteWatermark is set only when the document itself has no watermark; the
				// header/footer watermark is taken either way.
				if (document.Watermark.Type == WelriTec.Documents.WatermarkType.NoWatermark)
				{
					headerFooter.WriteWatermark = true;
				}
				headerFooter.Watermark = (shape as WelriTec.Fields.ShapeObject).tu();
				return;
			}
			// shape.aok(current) is called before the picture is placed, and the picture copies
			// the shape's character format.
			shape.aok(current);
			WelriTec.Fields.DocPicture picture = (shape as WelriTec.Fields.ShapeObject).ImageData;
			picture.CharacterFormat.ajno(shape.CharacterFormat);
			picture.IsShape = true;
			current.aot(picture);
		}
		else
		{
			// A plain-text shape needs key 192 on its shape properties as well as the name prefix
			// to become a text watermark.
			if (isHeader && shape.ShapeType == WelriTec.Documents.ShapeType.TextPlainText && shape.ShapePr.jci(192) && shape.Name.StartsWith(WelriTec.BookmarkStart.b("", 15)))
			{
				if (document.Watermark.Type == WelriTec.Documents.WatermarkType.NoWatermark)
				{
					headerFooter.WriteWatermark = true;
				}
				headerFooter.Watermark = (shape as WelriTec.Fields.ShapeObject).tt();
				return;
			}
			current.aot(shape);
		}
		shapes.Push(shape as WelriTec.Fields.ShapeObject);
	}

	void IDocumentContext.__n5feceb66ffc86f38d952786c(WelriTec.Fields.ShapeObject shape)
	{
		// An OLE object shape already among current's children is passed to current.api and the
		// cursor stays put; any other shape becomes current, with the previous container saved.
		if (shape.ShapeType == WelriTec.Documents.ShapeType.OleObject && current.ChildObjects.IndexOf(shape) > -1)
		{
			current.api(shape);
		}
		else
		{
			savedContainer = current;
			current = shape;
		}
		// An IsOle shape is remembered, which turns paragraph callbacks into no-ops until the
		// shape ends.
		if (shape.IsOle)
		{
			oleShape = shape;
		}
	}

	void IDocumentContext.__n6b86b273ff34fce19d6b804e(WelriTec.Fields.ShapeObject shape)
	{
		// An OLE object shape without an owner, ended while oleShape is set and the cursor is not
		// a shape, only clears the OLE state; the cursor is left alone.
		if (shape.ShapeType == WelriTec.Documents.ShapeType.OleObject && shape.Owner == null && oleShape != null && current.DocumentObjectType != WelriTec.Documents.DocumentObjectType.Shape)
		{
			oleShape = null;
			return;
		}
		// A trailing empty paragraph is dropped, then the container saved at shape start is
		// restored.
		EndContainer(WelriTec.Documents.DocumentObjectType.Shape);
		current = savedContainer;
		savedContainer = null;
		// A text box shape with an internal text box is swapped, at the same index in its owner,
		// for that TextBox object.
		if (shape.ShapeType == WelriTec.Documents.ShapeType.TextBox && shape.HasInternalTextbox)
		{
			WelriTec.Fields.TextBox textBox = shape.InternerTextbox;
			WelriTec.DocumentObject owner = shape.Owner;
			if (owner != null)
			{
				int index = owner.ChildObjects.IndexOf(shape);
				shape.RemoveSelf();
				owner.ChildObjects.Insert(index, textBox);
			}
		}
		if (oleShape == null)
		{
			return;
		}
		// Each child of the OLE shape is passed to aph, and the shape becomes an Image when
		// StringHelper.nns returns false for its object type.
		for (int i = 0; i < oleShape.ChildObjects.Count; i++)
		{
			oleShape.ChildObjects[i].aph();
		}
		if (oleShape.IsOle && !StringHelper.nns(oleShape.OleFormat.ObjectType))
		{
			oleShape.SetShapeType(WelriTec.Documents.ShapeType.Image);
		}
		oleShape = null;
	}

	/// <summary>
	/// Opens a footnote or endnote that becomes current; endnotes are registered in Endnotes and
	/// every other type in Footnotes. The marker format is imported only when given.
	/// </summary>
	void IDocumentContext.__n5feceb66ffc86f38d952786c(WelriTec.FootnoteType footnoteType, bool isAutoNumbered, string customMarker, WelriTec.Formatting.CharacterFormat markerFormat)
	{
		WelriTec.Fields.Footnote footnote = new WelriTec.Fields.Footnote(document, customMarker);
		footnote.FootnoteType = footnoteType;
		footnote.IsAutoNumbered = isAutoNumbered;
		if (markerFormat != null)
		{
			footnote.MarkerCharacterFormat.ImportContainer(markerFormat);
		}
		AppendAndEnter(footnote);
		if (footnote.FootnoteType != WelriTec.FootnoteType.Endnote)
		{
			document.Footnotes.Add(footnote);
		}
		else
		{
			document.Endnotes.Add(footnote);
		}
	}

	void IDocumentContext.__n7902699be42c8a8e46fbbb45()
	{
		// The paragraph end callback leaves the cursor at the footnote's body, so one extra step
		// up is taken first; afterwards the footnote must be current.
		if (current.DocumentObjectType == WelriTec.Documents.DocumentObjectType.Body)
		{
			ExitContainer();
		}
		if (current.DocumentObjectType != WelriTec.Documents.DocumentObjectType.Footnote)
		{
			throw new InvalidOperationException(WelriTec.BookmarkStart.b("", 14));
		}
		ExitContainer();
	}

	/// <summary>
	/// Opens a comment that becomes current, then links it to the two most recent comment marks,
	/// taken as end then start. Each link is made only when the ids match, but both marks are
	/// popped regardless. Example: start(7) then end(7) pushed give comment 7 its CommentMarkEnd
	/// and CommentMarkStart.
	/// </summary>
	void IDocumentContext.__n5feceb66ffc86f38d952786c(int commentId, string initial, string author, DateTime dateTime, WelriTec.Formatting.CharacterFormat format)
	{
		WelriTec.Fields.Comment comment = new WelriTec.Fields.Comment(document);
		comment.CharacterFormat = format;
		comment.Format.CommentId = commentId;
		comment.Format.Initial = initial;
		comment.Format.Author = author;
		comment.Format.DateTime = dateTime;
		AppendAndEnter(comment);
		if (commentMarks.Count <= 0)
		{
			return;
		}
		WelriTec.Documents.CommentMark mark = commentMarks.Peek();
		if (mark.CommentId == comment.Format.CommentId)
		{
			comment.CommentMarkEnd = mark;
		}
		commentMarks.Pop();
		mark = commentMarks.Peek();
		if (mark.CommentId == comment.Format.CommentId)
		{
			comment.CommentMarkStart = mark;
		}
		commentMarks.Pop();
	}

	void IDocumentContext.__n2c624232cdd221771294dfbb()
	{
		// Climbs out of tables, rows and cells left open in the comment until the comment is
		// current, then steps to its parent.
		while (current.DocumentObjectType != WelriTec.Documents.DocumentObjectType.Comment)
		{
			WelriTec.Documents.DocumentObjectType type = current.DocumentObjectType;
			if (type == WelriTec.Documents.DocumentObjectType.TableRow || type == WelriTec.Documents.DocumentObjectType.TableCell || type == WelriTec.Documents.DocumentObjectType.Table)
			{
				ExitContainer();
			}
		}
		ExitContainer();
	}

	void IDocumentContext.__n5feceb66ffc86f38d952786c(int commentId)
	{
		// CommentMark is inline, so AddMark places it right away; it is also pushed for pairing
		// with the comment object.
		WelriTec.Documents.CommentMark mark = new WelriTec.Documents.CommentMark(document, commentId, WelriTec.Documents.CommentMarkType.CommentStart);
		AddMark(mark);
		commentMarks.Push(mark);
	}

	void IDocumentContext.__n6b86b273ff34fce19d6b804e(int commentId)
	{
		WelriTec.Documents.CommentMark mark = new WelriTec.Documents.CommentMark(document, commentId, WelriTec.Documents.CommentMarkType.CommentEnd);
		AddMark(mark);
		commentMarks.Push(mark);
	}

	void IDocumentContext.__n5feceb66ffc86f38d952786c(string name, int flags)
	{
		// A bookmark start whose name equals the fixed value from BookmarkStart.b is dropped;
		// others keep their flags and go through AddMark.
		if (name != WelriTec.BookmarkStart.b("", 18))
		{
			WelriTec.BookmarkStart bookmarkStart = new WelriTec.BookmarkStart(document, name);
			bookmarkStart.Flags = flags;
			AddMark(bookmarkStart);
		}
	}

	void IDocumentContext.__n5feceb66ffc86f38d952786c(string name)
	{
		// A bookmark end whose name equals the other fixed value is dropped.
		if (name != WelriTec.BookmarkStart.b("", 7))
		{
			AddMark(new WelriTec.BookmarkEnd(document, name));
		}
	}

	void IDocumentContext.__n19581e27de7ced00ff1ce50b()
	{
		AppendAndEnter(new WelriTec.Table(document));
	}

	void IDocumentContext.__n4a44dc15364204a80fe80e90()
	{
		// Finishes a table: epy runs on its format, the style is resolved, incompatible rows are
		// split off, missing paddings get defaults, and grid-before offsets become indents. Steps
		// after SplitIncompatibleRows act on this table object, which keeps only the rows before
		// the first split point.
		if (current.DocumentObjectType != WelriTec.Documents.DocumentObjectType.Table)
		{
			throw new InvalidOperationException(WelriTec.BookmarkStart.b("", 1));
		}
		WelriTec.Table table = (WelriTec.Table)current;
		table.TableFormat.epy();
		ApplyTableStyle(table);
		SplitIncompatibleRows(table);
		ApplyDefaultRowPaddings(table);
		if (HasGridBefore(table))
		{
			NormalizeGridBefore(table);
		}
		if (table != null && table.Rows.Count > 0)
		{
			table.bze();
		}
		ExitContainer();
		// The cursor is back at the parent, and a table that ended with no rows is passed to the
		// parent's api.
		if (table.Rows.Count == 0)
		{
			current.api(table);
		}
	}

	private static bool HasGridBefore(WelriTec.Table table)
	{
		// Only the first row decides whether grid-before handling runs.
		if (table.Rows.Count == 0)
		{
			return false;
		}
		return table.Rows[0].RowFormat.jci(5102);
	}

	/// <summary>
	/// Finds the smallest grid-before value (key 5102) over all rows, stores each row's excess over
	/// it in GridBeforeWidth, and turns the minimum plus the left padding, scaled by 20, into a
	/// left indent. Example: padding 5.4 gives 108, minimum 500 gives indent 608; a row with 700
	/// gets an excess of 200, and LeftIndent becomes 608 / 20 = 30.4.
	/// </summary>
	private static void NormalizeGridBefore(WelriTec.Table table)
	{
		WelriTec.TableRow minRow = table.Rows[0];
		int minGridBefore = (int)minRow.RowFormat.dbf(5102);
		foreach (WelriTec.TableRow row in table.Rows)
		{
			int gridBefore = (int)row.RowFormat.dbf(5102);
			if (gridBefore < minGridBefore)
			{
				minGridBefore = gridBefore;
				minRow = row;
			}
		}
		float leftPadding;
		// The first cell's own left padding is used when its format has key 3090; otherwise the
		// row's padding.
		if (minRow.Cells[0] != null && minRow.Cells[0].CellFormat.HasKey(3090))
		{
			leftPadding = minRow.Cells[0].CellFormat.Paddings.Left;
		}
		else
		{
			leftPadding = minRow.RowFormat.Paddings.Left;
		}
		int padding = (int)(leftPadding * 20f);
		int indent = padding + (int)minRow.RowFormat.dbf(5102);
		foreach (WelriTec.TableRow row in table.Rows)
		{
			WelriTec.Formatting.RowFormat rowFormat = row.RowFormat;
			int extraGrid = (int)rowFormat.dbf(5102) - minGridBefore;
			if (extraGrid != 0)
			{
				rowFormat.GridBeforeWidth.vog((float)extraGrid);
			}
			int leftIndent = (int)Math.Round((double)(rowFormat.LeftIndent * 20f));
			if (indent != 0 && minGridBefore != 0)
			{
				// A row without key 4340 always gets the indent; a row with both keys gets it when
				// its own indent, scaled by 20 and rounded, differs from indent beyond 0.001.
				if (!rowFormat.jci(4340) || (rowFormat.jci(5102) && FloatComparer.taldaren((float)leftIndent, (float)indent, 0.001f) != 0))
				{
					rowFormat.LeftIndent = indent / 20f;
				}
			}
			// Key 5102 is removed from every row once applied.
			rowFormat.Remove(5102);
		}
	}

	/// <summary>
	/// When the first row has a left (key 4020) or right (key 4320) padding, every row lacking that
	/// key gets 5.4 on that side, not the first row's value; the first row itself already has the
	/// key and stays unchanged.
	/// </summary>
	private static void ApplyDefaultRowPaddings(WelriTec.Table table)
	{
		if (table.FirstRow == null)
		{
			return;
		}
		WelriTec.Formatting.RowFormat firstFormat = table.Rows[0].RowFormat;
		object leftPadding = firstFormat.dbf(4020);
		object rightPadding = firstFormat.dbf(4320);
		foreach (WelriTec.TableRow row in table.Rows)
		{
			WelriTec.Formatting.RowFormat rowFormat = row.RowFormat;
			if (leftPadding != null && rowFormat.dbf(4020) == null)
			{
				rowFormat.Paddings.Left = 5.4f;
			}
			if (rightPadding != null && rowFormat.dbf(4320) == null)
			{
				rowFormat.Paddings.Right = 5.4f;
			}
		}
	}

	/// <summary>
	/// Walks rows pairwise; at the first row that is not compatible with its predecessor, that row
	/// and all rows after it move to a new table, and the walk restarts at the new table's first
	/// row. Example: rows with formats A, A, B, B, A give three tables: AA, BB and A.
	/// </summary>
	private static void SplitIncompatibleRows(WelriTec.Table table)
	{
		WelriTec.TableRow previous = null;
		WelriTec.TableRow row = table.FirstRow;
		int index = 0;
		while (row != null)
		{
			if (previous != null && !AreRowsCompatible(previous, row))
			{
				// previous is reset so the new first row is not compared with anything.
				table = SplitTableAt(row);
				previous = null;
				index = 0;
				row = table.FirstRow;
				continue;
			}
			previous = row;
			index++;
			row = index < table.Rows.Count ? table.Rows[index] : null;
		}
	}

	/// <summary>
	/// Rows must agree under RowFormat.enz; floating rows need nothing more. Otherwise the first
	/// paragraph found in each row, searched deeply, decides through adly, and a row without one
	/// counts as compatible.
	/// </summary>
	private static bool AreRowsCompatible(WelriTec.TableRow first, WelriTec.TableRow second)
	{
		if (!first.RowFormat.enz(second.RowFormat))
		{
			return false;
		}
		if (first.RowFormat.IsFloating)
		{
			return true;
		}
		WelriTec.Documents.Paragraph firstParagraph = (WelriTec.Documents.Paragraph)first.GetChildElements(WelriTec.Documents.DocumentObjectType.Paragraph, true)[0];
		WelriTec.Documents.Paragraph secondParagraph = (WelriTec.Documents.Paragraph)second.GetChildElements(WelriTec.Documents.DocumentObjectType.Paragraph, true)[0];
		if (firstParagraph == null || secondParagraph == null)
		{
			return true;
		}
		return firstParagraph.adly(secondParagraph);
	}

	/// <summary>
	/// Creates a new table and a paragraph with a hidden break mark, both positioned through apb
	/// relative to the original table, then moves the given row and every following row: each is
	/// passed to table.api and then to newTable.aot. next is read before the row leaves the table.
	/// </summary>
	private static WelriTec.Table SplitTableAt(WelriTec.TableRow row)
	{
		WelriTec.Table table = row.ParentTable;
		WelriTec.Table newTable = new WelriTec.Table(table.Document);
		table.ParentObject.apb(newTable, table);
		WelriTec.Documents.Paragraph spacer = new WelriTec.Documents.Paragraph(table.Document);
		spacer.BreakCharacterFormat.Hidden = true;
		table.ParentObject.apb(spacer, table);
		WelriTec.Interface.IDocumentObject item = row;
		while (item != null)
		{
			WelriTec.Interface.IDocumentObject next = item.NextSibling;
			table.api((WelriTec.DocumentObject)item);
			newTable.aot(item);
			item = next;
		}
		return newTable;
	}

	void IDocumentContext.__n4fc82b26aecb47d2868c4efb()
	{
		AppendAndEnter(new WelriTec.TableRow(document));
	}

	void IDocumentContext.__n5feceb66ffc86f38d952786c(WelriTec.Formatting.RowFormat rowFormat)
	{
		// Finishes a row with its row format; the row must be current.
		if (current.DocumentObjectType != WelriTec.Documents.DocumentObjectType.TableRow)
		{
			throw new InvalidOperationException(WelriTec.BookmarkStart.b("", 14));
		}
		WelriTec.TableRow row = (WelriTec.TableRow)current;
		CellCollection2 cellFormats;
		// Cell formats (key 5100) come from the revision attributes when the format is a changed
		// revision, else from the format itself.
		if (rowFormat.IsChangedFormat && rowFormat.HasFormatRevision)
		{
			cellFormats = (CellCollection2)rowFormat.FormatRevision.Attributes().dbf(5100);
		}
		else
		{
			cellFormats = (CellCollection2)rowFormat.dbf(5100);
		}
		// A row whose format carries no cell formats is abandoned: the cursor leaves it and aph is
		// called on it.
		if (cellFormats == null)
		{
			ExitContainer();
			row.aph();
			return;
		}
		row.HasTblPrEx = true;
		// jcv on the row format must run before ApplyCellFormats, which reads key 5100 from
		// row.RowFormat rather than from rowFormat.
		row.RowFormat.jcv(rowFormat);
		MergeExtraCells(row, cellFormats);
		ApplyCellFormats(row);
		ApplyCellFormatRevisions(row);
		ApplyRowPaddingsToCells(rowFormat, row);
		// Key 5100 is removed only after the cell formats and their revisions have been read; the
		// revision's copy is removed just after the row revisions are derived.
		row.RowFormat.Remove(5100);
		ApplyRowRevisions(row);
		FormatRevision2 revision = row.RowFormat.FormatRevision;
		if (revision != null)
		{
			revision.Attributes().Remove(5100);
		}
		StyleNormalizer.pta(row.RowFormat);
		ClearContinuedCells(row);
		row.awi();
		ExitContainer();
	}

	/// <summary>
	/// Marks the row inserted when the last paragraph of every cell has an insert revision on its
	/// break mark, and deleted likewise; a cell without paragraphs clears both. With no cells both
	/// flags stay true. Revision data come from the row's format revision through ntn and ntp.
	/// </summary>
	private void ApplyRowRevisions(WelriTec.TableRow row)
	{
		if (row.RowFormat.FormatRevision == null)
		{
			return;
		}
		FormatRevision2 revision = row.RowFormat.FormatRevision;
		bool allInserted = true;
		bool allDeleted = true;
		foreach (WelriTec.TableCell cell in row.Cells)
		{
			allInserted &= cell.LastParagraph != null && cell.LastParagraph.BreakCharacterFormat.HasInsertRevision;
			allDeleted &= cell.LastParagraph != null && cell.LastParagraph.BreakCharacterFormat.HasDeleteRevision;
		}
		if (allInserted)
		{
			row.RowFormat.IsInsertRevision = true;
			row.RowFormat.InsertRevision = new CloneableWrapper((RevisionKind)0, revision.ntn(), revision.ntp());
		}
		if (allDeleted)
		{
			row.RowFormat.IsDeleteRevision = true;
			row.RowFormat.DeleteRevision = new CloneableWrapper((RevisionKind)1, revision.ntn(), revision.ntp());
		}
	}

	/// <summary>
	/// When a row has more cells than formats, the content of each surplus cell goes into the cell
	/// at the last format index and the surplus cell is removed. Example: 5 cells and 3 formats
	/// leave 3 cells, with the content of cells 3 and 4 in cell 2. index is not advanced; the loop
	/// relies on each Remove bringing the next surplus cell to that position.
	/// </summary>
	private void MergeExtraCells(WelriTec.TableRow row, CellCollection2 cellFormats)
	{
		if (row == null || cellFormats == null || row.Cells.Count <= cellFormats.Count)
		{
			return;
		}
		int lastIndex = cellFormats.Count - 1;
		WelriTec.TableCell targetCell = row.Cells[cellFormats.Count - 1];
		int index = lastIndex + 1;
		while (index < row.Cells.Count)
		{
			WelriTec.TableCell extraCell = row.Cells[index];
			while (extraCell.ChildObjects.Count > 0)
			{
				targetCell.ChildObjects.Add(extraCell.ChildObjects[0]);
			}
			row.Cells.Remove(extraCell);
		}
	}

	/// <summary>
	/// For each side missing in a cell's paddings, the row's value is copied when the row has it;
	/// the keys used are 1 left, 4 right, 2 top and 3 bottom. Cells that share the table paddings
	/// are skipped, and every cell is skipped when the row paddings are default.
	/// </summary>
	private void ApplyRowPaddingsToCells(WelriTec.Formatting.RowFormat rowFormat, WelriTec.TableRow row)
	{
		foreach (WelriTec.TableCell cell in row.Cells)
		{
			if (cell.CellFormat.SamePaddingsAsTable || rowFormat.Paddings.IsDefault)
			{
				continue;
			}
			if (!cell.CellFormat.Paddings.HasKey(1) && rowFormat.Paddings.HasKey(1))
			{
				cell.CellFormat.Paddings.Left = rowFormat.Paddings.Left;
			}
			if (!cell.CellFormat.Paddings.HasKey(4) && rowFormat.Paddings.HasKey(4))
			{
				cell.CellFormat.Paddings.Right = rowFormat.Paddings.Right;
			}
			if (!cell.CellFormat.Paddings.HasKey(2) && rowFormat.Paddings.HasKey(2))
			{
				cell.CellFormat.Paddings.Top = rowFormat.Paddings.Top;
			}
			if (!cell.CellFormat.Paddings.HasKey(3) && rowFormat.Paddings.HasKey(3))
			{
				cell.CellFormat.Paddings.Bottom = rowFormat.Paddings.Bottom;
			}
		}
	}

	/// <summary>
	/// Cells merged into the previous cell (Continue) are emptied: a single paragraph loses its
	/// children, and any other non-empty content is replaced by one new empty paragraph.
	/// </summary>
	private void ClearContinuedCells(WelriTec.TableRow row)
	{
		for (int i = 0; i < row.Cells.Count; i++)
		{
			WelriTec.TableCell cell = row.Cells[i];
			if (cell.CellFormat.HorizontalMerge != WelriTec.Documents.CellMerge.Continue)
			{
				continue;
			}
			if (cell.ChildObjects.Count == 1 && cell.ChildObjects[0].DocumentObjectType == WelriTec.Documents.DocumentObjectType.Paragraph)
			{
				WelriTec.Documents.Paragraph paragraph = (WelriTec.Documents.Paragraph)cell.ChildObjects[0];
				if (paragraph.HasChildElements)
				{
					paragraph.ChildObjects.Clear();
				}
			}
			else if (cell.HasChildElements)
			{
				cell.ChildObjects.Clear();
				cell.aot(new WelriTec.Documents.Paragraph(document));
			}
		}
	}

	/// <summary>
	/// Assigns format i to cell i by position. cell becomes null once index reaches the format
	/// count, so the removal branch is reached only when the collection has no formats, and then
	/// the first cell and every later sibling are removed.
	/// </summary>
	private static void ApplyCellFormats(WelriTec.TableRow row)
	{
		CellCollection2 cellFormats = (CellCollection2)row.RowFormat.dbf(5100);
		WelriTec.TableCell cell = row.Cells[0];
		int index = 0;
		while (cell != null && index < cellFormats.Count)
		{
			cell.CellFormat = cellFormats.rwa(index);
			index++;
			cell = index < cellFormats.Count ? row.Cells[index] : null;
		}
		if (cell != null)
		{
			RemoveSiblingsUntil(cell, null);
		}
	}

	/// <summary>
	/// Calls aph on start and each following sibling, up to but excluding end; with a null end it
	/// runs to the last sibling. A given end must share start's parent.
	/// </summary>
	internal static void RemoveSiblingsUntil(WelriTec.DocumentObject start, WelriTec.DocumentObject end)
	{
		if (end != null && end.ParentObject != start.ParentObject)
		{
			throw new ArgumentException(WelriTec.BookmarkStart.b("", 15));
		}
		WelriTec.DocumentObject item = start;
		while (item != end)
		{
			WelriTec.DocumentObject next = (WelriTec.DocumentObject)item.NextSibling;
			item.aph();
			item = next;
		}
	}

	/// <summary>
	/// For a changed row format, cell i is paired with revision cell format i, which is wrapped in
	/// a FormatRevision with the row revision's ntn and ntp values and marks the cell format
	/// changed. Without revision cell formats, azx is called on the row format instead. formatIndex
	/// ends equal to the cell count, so any mismatch with the format count throws.
	/// </summary>
	private static void ApplyCellFormatRevisions(WelriTec.TableRow row)
	{
		if (!row.RowFormat.HasFormatRevision || !row.RowFormat.IsChangedFormat)
		{
			return;
		}
		FormatRevision2 revision = row.RowFormat.FormatRevision;
		WelriTec.Formatting.RowFormat revisedFormat = (WelriTec.Formatting.RowFormat)row.RowFormat.FormatRevision.Attributes();
		CellCollection2 cellFormats = (CellCollection2)revisedFormat.dbf(5100);
		if (cellFormats == null)
		{
			row.RowFormat.azx();
			return;
		}
		int formatIndex = 0;
		for (int i = 0; i < row.Cells.Count; i++)
		{
			WelriTec.TableCell cell = row.Cells[i];
			WelriTec.Formatting.CellFormat cellFormat = cellFormats.rwa(formatIndex);
			FormatRevision2 cellRevision = new FormatRevision2(cellFormat, revision.ntn(), revision.ntp());
			cell.CellFormat.IsChangedFormat = true;
			cell.CellFormat.FormatRevision = cellRevision;
			cellFormat.aok(cell);
			formatIndex++;
		}
		if (formatIndex != cellFormats.Count)
		{
			throw new InvalidOperationException(WelriTec.BookmarkStart.b("", 16));
		}
	}

	void IDocumentContext.__n6b51d431df5d7f141cbececc()
	{
		AppendAndEnter(new WelriTec.TableCell(document));
	}

	void IDocumentContext.__n3fdba35f04dc8c462986c992()
	{
		// The cell must be current, so any paragraph inside it has to be closed already.
		if (current.DocumentObjectType != WelriTec.Documents.DocumentObjectType.TableCell)
		{
			throw new InvalidOperationException(WelriTec.BookmarkStart.b("", 1));
		}
		ExitContainer();
	}

	public void EndSmartTag()
	{
		// Closes one smart tag level and is a no-op for any other cursor, so the paragraph end
		// loop repeats it until no smart tag is current.
		if (current.DocumentObjectType != WelriTec.Documents.DocumentObjectType.SmartTag)
		{
			return;
		}
		ExitContainer();
	}

	void IDocumentContext.__n5feceb66ffc86f38d952786c(CustomXmlNode node)
	{
		// The walker gets the first chance at a custom XML node; only when VisitNode returns false
		// is the node placed and entered as a container.
		if (!walker.VisitNode(node, current))
		{
			AppendAndEnter(node);
		}
	}

	public void EndCustomXml()
	{
		// The walker may consume the end as well; otherwise the cursor leaves a custom XML element
		// if one is current. The cast requires current to be a DocumentContainer.
		if (walker.TraverseContainer((WelriTec.DocumentContainer)current))
		{
			return;
		}
		if (current.DocumentObjectType == WelriTec.Documents.DocumentObjectType.CustomXml)
		{
			ExitContainer();
		}
	}

	public void AddElement(DocumentElement3 element)
	{
		// Places an element in current without entering it or flushing pending marks.
		current.aot(element);
	}

	WelriTec.FieldType IDocumentContext.__nb17ef6d19c7a5b1ee83b907c()
	{
		// Reports the type of the innermost open field, or FieldNone when none is open; each
		// object pushed on fieldStack is a Field.
		if (fieldStack.Count > 0)
		{
			WelriTec.Fields.Field field = (WelriTec.Fields.Field)fieldStack.Peek();
			return field.Type;
		}
		return WelriTec.FieldType.FieldNone;
	}

	/// <summary>
	/// Each descent through here flushes pending marks into the new cursor, which places them when
	/// it is a paragraph or ends with one.
	/// </summary>
	private void AppendAndEnter(WelriTec.DocumentObject child)
	{
		current.aot(child);
		current = child;
		FlushPending();
	}

	private void EnterContainer(WelriTec.DocumentObject container)
	{
		current = container;
		FlushPending();
	}

	private void ExitContainer()
	{
		// The flush comes before leaving, so pending marks land in the container being closed, or
		// its last paragraph, rather than after it.
		FlushPending();
		current = current.ParentObject;
	}

	private void AddMark(WelriTec.DocumentObject mark)
	{
		// Non-inline marks wait in pendingObjects until the cursor next moves.
		if (!IsInline(mark))
		{
			pendingObjects.Add(mark);
			return;
		}
		// A bookmark start that arrives right after a form field is inserted in front of that form
		// field.
		if (mark is WelriTec.BookmarkStart && current.LastChild is WelriTec.Fields.FormField)
		{
			current.ChildObjects.Insert(current.ChildObjects.Count - 1, mark);
			return;
		}
		// At row level a mark goes to the last paragraph of the last cell, and is dropped when
		// that cell has no paragraph.
		if (current is WelriTec.TableRow)
		{
			WelriTec.TableCell lastCell = (current as WelriTec.TableRow).LastCell;
			WelriTec.Documents.Paragraph paragraph = lastCell.LastParagraph as WelriTec.Documents.Paragraph;
			if (paragraph != null)
			{
				paragraph.aot(mark);
			}
			return;
		}
		current.aot(mark);
	}

	private bool IsInline(WelriTec.DocumentObject item)
	{
		switch (item.DocumentObjectType)
		{
		case WelriTec.Documents.DocumentObjectType.CommentMark:
		case WelriTec.Documents.DocumentObjectType.SmartTag:
		case WelriTec.Documents.DocumentObjectType.OfficeMath:
		case WelriTec.Documents.DocumentObjectType.SubDocument:
		case WelriTec.Documents.DocumentObjectType.TextRange:
		case WelriTec.Documents.DocumentObjectType.Field:
		case WelriTec.Documents.DocumentObjectType.FieldMark:
		case WelriTec.Documents.DocumentObjectType.TextFormField:
		case WelriTec.Documents.DocumentObjectType.DropDownFormField:
		case WelriTec.Documents.DocumentObjectType.BookmarkStart:
		case WelriTec.Documents.DocumentObjectType.BookmarkEnd:
		case WelriTec.Documents.DocumentObjectType.Shape:
		case WelriTec.Documents.DocumentObjectType.ShapeGroup:
		case WelriTec.Documents.DocumentObjectType.Comment:
		case WelriTec.Documents.DocumentObjectType.Footnote:
			return true;
		case WelriTec.Documents.DocumentObjectType.CustomXml:
			// Custom XML counts as inline only when its parent part equals container value 1;
			// every other custom XML node is queued.
			return ((CustomXmlNode)item).GetParentPart() == (CustomXmlContainer)1;
		default:
			return false;
		}
	}

	private void FlushPending()
	{
		if (pendingObjects.Count == 0)
		{
			return;
		}
		// The target is the cursor when it is a paragraph, else its last child; when neither is a
		// paragraph, the queue is kept for a later move. Otherwise every pending item goes, in
		// arrival order, to that paragraph and the queue is emptied.
		WelriTec.DocumentObject target = current.DocumentObjectType == WelriTec.Documents.DocumentObjectType.Paragraph ? current : current.LastChild;
		if (!(target is WelriTec.Documents.Paragraph))
		{
			return;
		}
		foreach (WelriTec.DocumentObject item in pendingObjects)
		{
			((WelriTec.Documents.Paragraph)target).aot(item);
		}
		pendingObjects.Clear();
	}
}
