/*
 * Builds an in-memory document tree from an ordered stream of writer callbacks: begin and end
 * calls for sections, bodies, headers and footers, paragraphs, tables, rows, cells, fields,
 * shapes, footnotes and comments, plus text, symbol and marker writes. A single cursor, current,
 * marks the container that receives new children. PushChild appends a child and moves into it,
 * EnterContainer moves into an existing container, and ExitContainer climbs to the parent, so
 * begin and end calls must nest; several end methods throw when the cursor has the wrong type.
 * Open fields sit on a stack: text that arrives after a field's begin is added to its code, and
 * after its separator it becomes the result. OLE parts, recently written shapes and comment marks
 * each have their own stack, and markers whose type is not inline wait in a queue until the cursor
 * next reaches a paragraph.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Documents.Converters;
using WelriTec.Documents.Markup;
using WelriTec.Fields;
using WelriTec.Formatting;
using WelriTec.Interface;

internal class DocumentConverter : BodyWriter2
{
	/// <summary>
	/// Root of the tree being built. The cursor starts here and returns here after a footnote
	/// separator.
	/// </summary>
	private readonly Document document;

	/// <summary>
	/// Supplies the style id map, the list override style names and the writer used to emit an
	/// extra field separator in EndField.
	/// </summary>
	private ContextNode context;

	/// <summary>
	/// The cursor. Every append goes to this object, and the begin and end methods move it down and
	/// up the tree.
	/// </summary>
	private DocumentObject current;

	/// <summary>
	/// Container to restore when EndShape runs. It holds a single level, so a shape begun inside
	/// another shape replaces the saved value.
	/// </summary>
	private DocumentObject savedContainer;

	/// <summary>
	/// Set by BeginShape for OLE shapes and cleared in EndShape. While it is set, BeginParagraph
	/// and EndParagraph leave the tree as it is.
	/// </summary>
	private ShapeObject currentOleShape;

	/// <summary>
	/// Open fields with the innermost on top. The collection is non-generic, so entries are cast
	/// back to Field when read.
	/// </summary>
	private readonly Stack fieldStack;

	/// <summary>
	/// OLE storage parts pushed at the separator of an embed or link field and popped by the
	/// matching EndField.
	/// </summary>
	private Stack<OleStoragePart> oleParts;

	/// <summary>
	/// Shapes written since the last paragraph end. EndParagraph clears it, so an embed or link
	/// field can only pair with a shape from its own paragraph.
	/// </summary>
	private Stack<ShapeObject> shapeStack;

	/// <summary>
	/// Comment start and end marks in arrival order. BeginComment takes the end mark from the top
	/// and the start mark beneath it.
	/// </summary>
	private Stack<CommentMark> commentMarks;

	private readonly ContainerFilter containerFilter;

	private readonly ContentSink contentSink;

	/// <summary>
	/// Kind of the last field character seen. Begin means text written now belongs to the top
	/// field's code.
	/// </summary>
	private FieldCharType fieldCharType;

	/// <summary>
	/// Picture bullets keyed by their arrival index as a decimal string ("0", "1", ...). The field
	/// is static, so all instances share it until EndDocument clears it.
	/// </summary>
	private static Dictionary<string, DocPicture> pictureBullets;

	/// <summary>
	/// Markers that could not be placed inline yet. FlushPendingMarkers appends them to the next
	/// paragraph the cursor reaches.
	/// </summary>
	private readonly ArrayList pendingMarkers;

	internal DocumentConverter(Document doc, ContentSink sink, ContextNode contextNode)
	{
		context = contextNode;
		document = doc;
		current = doc;
		fieldStack = new Stack();
		containerFilter = new ContainerFilter();
		contentSink = sink;
		oleParts = new Stack<OleStoragePart>();
		shapeStack = new Stack<ShapeObject>();
		commentMarks = new Stack<CommentMark>();
		fieldCharType = FieldCharType.Unknown;
		pendingMarkers = new ArrayList();
	}

	/// <summary>
	/// Normalizes the paragraph formats of the document's styles before any content arrives.
	/// </summary>
	void BodyWriter2.BeginDocument()
	{
		ParagraphFormatHelper.Normalize(document.Styles, false);
	}

	/// <summary>
	/// Clears the shared picture-bullet table so the next conversion starts again at index "0".
	/// </summary>
	void BodyWriter2.EndDocument(bool finished)
	{
		containerFilter.Reset();
		pictureBullets.Clear();
	}

	/// <summary>
	/// Creates the section, applies its format and any revised format, then makes the section the
	/// cursor. EndSection later requires the cursor to be that section.
	/// </summary>
	void BodyWriter2.BeginSection(SectionFormat format)
	{
		Section section = new Section(document);
		section.ApplyFormat(format);
		if (format.IsChangedFormat)
		{
			(format.FormatRevision.GetFormat() as SectionFormat).AttachTo(section);
		}
		PushChild(section);
	}

	void BodyWriter2.EndSection()
	{
		if (current.DocumentObjectType != DocumentObjectType.Section)
		{
			throw new InvalidOperationException(BookmarkStart.DecodeText("뫂저ḇ", 6));
		}
		ExitContainer();
	}

	/// <summary>
	/// The cursor moves into the section's body only when it is a section. Otherwise it stays where
	/// it is.
	/// </summary>
	void BodyWriter2.BeginBody()
	{
		if (current is Section)
		{
			EnterContainer((current as Section).Body);
		}
	}

	void BodyWriter2.EndBody()
	{
		// Closes a table that is still open at the end of the body, then climbs from the body back
		// to its section.
		CloseUpTo(DocumentObjectType.Body);
		ExitContainer();
	}

	/// <summary>
	/// Maps the header/footer type to the section's matching slot and moves into it. A type that
	/// matches no case leaves the cursor unchanged.
	/// </summary>
	void BodyWriter2.BeginHeaderFooter(HeaderFooterType type)
	{
		if (!(current is Section))
		{
			return;
		}
		Section obj = current as Section;
		switch (type)
		{
		case HeaderFooterType.HeaderEven:
			EnterContainer(obj.HeadersFooters.EvenHeader);
			break;
		case HeaderFooterType.HeaderOdd:
			EnterContainer(obj.HeadersFooters.OddHeader);
			break;
		case HeaderFooterType.FooterEven:
			EnterContainer(obj.HeadersFooters.EvenFooter);
			break;
		case HeaderFooterType.FooterOdd:
			EnterContainer(obj.HeadersFooters.OddFooter);
			break;
		case HeaderFooterType.HeaderFirstPage:
			EnterContainer(obj.HeadersFooters.FirstPageHeader);
			break;
		case HeaderFooterType.FooterFirstPage:
			EnterContainer(obj.HeadersFooters.FirstPageFooter);
			break;
		}
	}

	void BodyWriter2.EndHeaderFooter()
	{
		// Closes any open table first, which also removes a trailing empty paragraph, then climbs
		// back to the section.
		CloseUpTo(DocumentObjectType.HeaderFooter);
		ExitContainer();
	}

	/// <summary>
	/// Unwinds at most one table so the cursor ends on the given container type. When the cursor is
	/// already that type, or its owner is a text box, nothing is unwound. For header/footer and
	/// shape targets, the last paragraph is dropped if it is empty. From a cell the cursor climbs
	/// to the row, then to the table, which detaches that row, since its EndRow never came. The
	/// rest of the table is split into compatible parts, and the cursor then climbs to the table's
	/// parent. This method does not loop, so nested tables are closed one level per call.
	/// </summary>
	private void CloseUpTo(DocumentObjectType type)
	{
		if (current.DocumentObjectType == type || current.Owner is WelriTec.Fields.TextBox)
		{
			if (type == DocumentObjectType.HeaderFooter || type == DocumentObjectType.Shape)
			{
				RemoveTrailingEmptyParagraph(current);
			}
			return;
		}
		if (current.DocumentObjectType == DocumentObjectType.TableCell)
		{
			ExitContainer();
			TableRow tableRow = (TableRow)current;
			ExitContainer();
			tableRow.Detach();
			Table table = (Table)current;
			SplitFloatingTable(table);
			ExitContainer();
		}
		else if (current.DocumentObjectType == DocumentObjectType.TableRow)
		{
			TableRow tableRow2 = (TableRow)current;
			ExitContainer();
			tableRow2.Detach();
			ExitContainer();
		}
		else if (current.DocumentObjectType == DocumentObjectType.Table)
		{
			ExitContainer();
		}
		else
		{
			throw new InvalidOperationException(BookmarkStart.DecodeText("", 14));
		}
	}

	/// <summary>
	/// A footnote separator can only start at document level. It is stored in the document's
	/// separator collection rather than appended as a child, and the cursor is set to it directly.
	/// </summary>
	void BodyWriter2.BeginFootnoteSeparator(FootnoteSeparatorType type)
	{
		if (current != document)
		{
			throw new InvalidOperationException(BookmarkStart.DecodeText("뫂저ḇ", 8));
		}
		FootnoteSeparatorParagraph separator = new FootnoteSeparatorParagraph(document, type);
		document.FootnoteSeparators.SetSeparator(type, separator);
		current = separator;
	}

	void BodyWriter2.EndFootnoteSeparator()
	{
		// Drops an empty last paragraph and sets the cursor straight back to the document,
		// matching the direct assignment in BeginFootnoteSeparator.
		RemoveTrailingEmptyParagraph(current);
		current = document;
	}

	/// <summary>
	/// Only the last child is checked, and it is detached only when it is a paragraph with no
	/// children.
	/// </summary>
	private static void RemoveTrailingEmptyParagraph(DocumentObject container)
	{
		DocumentObject value = container.LastChild;
		if (value is Paragraph && !((Paragraph)value).HasChildElements)
		{
			value.Detach();
		}
	}

	void BodyWriter2.BeginParagraph()
	{
		// Inside an OLE shape, a paragraph that is already open after a shape was written is
		// reused rather than nested.
		if (currentOleShape != null && shapeStack.Count > 0 && current is Paragraph)
		{
			return;
		}
		// Footnotes and comments hold text in an inner body. The cursor enters that body and then
		// pushes the paragraph, so closing the paragraph returns the cursor to the body.
		if (current is Footnote)
		{
			Paragraph footnoteParagraph = new Paragraph(document);
			EnterContainer((current as Footnote).TextBody);
			PushChild(footnoteParagraph);
		}
		else if (current is FootnoteSeparatorParagraph)
		{
			// The separator paragraph's body is created on first use. The new paragraph is given
			// that body as owner and becomes the cursor without being appended as a child.
			Paragraph paragraph = new Paragraph(document);
			FootnoteSeparatorParagraph separator = current as FootnoteSeparatorParagraph;
			if (separator.GetBody() == null)
			{
				separator.SetBody(new Body(document, current));
			}
			((OwnerHolder)paragraph).SetOwner(separator.GetBody());
			EnterContainer(paragraph);
		}
		else if (current is WelriTec.Fields.Comment)
		{
			Paragraph commentParagraph = new Paragraph(document);
			EnterContainer((current as WelriTec.Fields.Comment).Body);
			PushChild(commentParagraph);
		}
		else
		{
			PushChild(new Paragraph(document));
		}
	}

	void BodyWriter2.EndParagraph(ParagraphFormat format, CharacterFormat breakFormat)
	{
		// Paragraph ends are ignored while an OLE shape is open, matching the skip in
		// BeginParagraph.
		if (currentOleShape != null)
		{
			return;
		}
		// Smart tags and custom XML elements still open at the paragraph mark are closed first, so
		// that the cursor is back on the paragraph.
		while (current.DocumentObjectType == DocumentObjectType.SmartTag)
		{
			CloseSmartTag();
		}
		while (current.DocumentObjectType == DocumentObjectType.CustomXml)
		{
			CloseCustomXml();
		}
		if (current.DocumentObjectType != DocumentObjectType.Paragraph)
		{
			throw new InvalidOperationException(BookmarkStart.DecodeText("/sąBʁA", 19));
		}
		Paragraph paragraph = (Paragraph)current;
		paragraph.Format = format;
		// When key 10010 is present, the revised paragraph format is given the paragraph as owner,
		// and a list-format revision carrying the same author and time is created. ApplyListFormat
		// later fills that revision when the format is marked changed.
		if (format.HasKey(10010))
		{
			((OwnerHolder)format.FormatRevision.GetFormat()).SetOwner(paragraph);
			paragraph.ListFormat.FormatRevision = new RevisionInfo(new ListFormat((IParagraph)paragraph), format.FormatRevision.GetAuthor(), format.FormatRevision.GetDateTime());
			paragraph.ListFormat.IsChangedFormat = true;
		}
		// Style and list come from ids in the incoming format and are resolved before the
		// paragraph-mark format is copied and the whole format normalized.
		ApplyParagraphStyle(paragraph, format);
		ApplyListFormat(paragraph, format);
		paragraph.BreakCharacterFormat.CopyFrom(breakFormat);
		ParagraphFormatHelper.Normalize(paragraph.Format);
		ExitContainer();
		// After leaving the paragraph, the cursor is on the comment's body. A second exit returns
		// it to the comment so that EndComment can find it.
		if (current.Owner is WelriTec.Fields.Comment)
		{
			ExitContainer();
		}
		if (shapeStack.Count > 0)
		{
			shapeStack.Clear();
		}
	}

	/// <summary>
	/// Resolves the style id under key 1000 by searching the context's name-to-id map for the first
	/// name with that id. The style is applied only when that name is among the document's style
	/// names and the lookup returns a paragraph style.
	/// </summary>
	private void ApplyParagraphStyle(Paragraph paragraph, ParagraphFormat format)
	{
		if (paragraph == null)
		{
			return;
		}
		if (format.GetPropertyValue(1000) != null)
		{
			int styleId = (int)format.GetPropertyValue(1000);
			string styleName = string.Empty;
			foreach (KeyValuePair<string, int> item in context.GetStyleIds())
			{
				if (item.Value == styleId)
				{
					styleName = item.Key;
					break;
				}
			}
			if (document.StyleNameIds.ContainsValue(styleName))
			{
				IParagraphStyle paragraphStyle = document.Styles.FindByName(styleName, StyleType.ParagraphStyle) as IParagraphStyle;
				if (paragraphStyle != null)
				{
					paragraph.SetStyle(paragraphStyle);
				}
			}
		}
		// For a revised format, the revised style is not set on the paragraph. Its paragraph
		// format becomes the base of the revision format instead.
		if (format.FormatRevision == null || format.FormatRevision.GetFormat().GetPropertyValue(1000) == null)
		{
			return;
		}
		int revisedStyleId = (int)format.FormatRevision.GetFormat().GetPropertyValue(1000);
		string revisedStyleName = string.Empty;
		foreach (KeyValuePair<string, int> item2 in context.GetStyleIds())
		{
			if (item2.Value == revisedStyleId)
			{
				revisedStyleName = item2.Key;
				break;
			}
		}
		if (!document.StyleNameIds.ContainsValue(revisedStyleName))
		{
			return;
		}
		IParagraphStyle paragraphStyle2 = document.Styles.FindByName(revisedStyleName, StyleType.ParagraphStyle) as IParagraphStyle;
		if (paragraphStyle2 != null)
		{
			format.FormatRevision.GetFormat().ApplyBase(paragraphStyle2.ParagraphFormat);
		}
	}

	/// <summary>
	/// Reads the list id (key 1120) and level (key 1110) from the format and, when the format is
	/// changed, from its revision. -1 and null mark a value that is absent.
	/// </summary>
	private void ApplyListFormat(Paragraph paragraph, ParagraphFormat format)
	{
		if (paragraph == null)
		{
			return;
		}
		int listId = -1;
		int revisedListId = -1;
		object level = null;
		object revisedLevel = null;
		if (format.HasValue(1120))
		{
			listId = (int)format.GetPropertyValue(1120);
		}
		if (format.IsChangedFormat && format.FormatRevision.GetFormat().HasValue(1120))
		{
			revisedListId = (int)format.FormatRevision.GetFormat().GetPropertyValue(1120);
		}
		if (format.HasValue(1110))
		{
			level = format.GetPropertyValue(1110);
		}
		if (format.IsChangedFormat && format.FormatRevision.GetFormat().HasValue(1110))
		{
			revisedLevel = format.FormatRevision.GetFormat().GetPropertyValue(1110);
		}
		ApplyList(paragraph.ListFormat, listId, level);
		if (format.IsChangedFormat)
		{
			ApplyList(paragraph.ListFormat.FormatRevision.GetFormat() as ListFormat, revisedListId, revisedLevel);
		}
	}

	/// <summary>
	/// Id 0 marks the paragraph as explicitly having no list. Negative ids and ids with no entry in
	/// the document's list style names change nothing.
	/// </summary>
	private void ApplyList(ListFormat listFormat, int listId, object level)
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
			// Levels above 8 are clamped, so a stored level of 11 becomes 8.
			int num = (int)level;
			if (num > 8)
			{
				num = 8;
			}
			listFormat.ListLevelNumber = num;
		}
		string text = document.ListStyles.ListStyleNames[listId.ToString()];
		ListStyle listStyle = document.ListStyles.FindByName(text);
		if (listStyle == null)
		{
			return;
		}
		// When the style has a base, the name map is looked up with the base name, and the result
		// is used as a key once more. Only when both lookups hit does the final name replace the
		// style's own name.
		if (!string.IsNullOrEmpty(listStyle.BaseListStyleName) && document.ListStyles.ListStyleNames.ContainsKey(listStyle.BaseListStyleName))
		{
			string value = document.ListStyles.ListStyleNames[listStyle.BaseListStyleName];
			if (document.ListStyles.ListStyleNames.ContainsKey(value))
			{
				text = document.ListStyles.ListStyleNames[value];
			}
		}
		if (text != null)
		{
			listFormat.ApplyStyle(text);
		}
		// A list override style name registered in the context for this id is also set on the list
		// format.
		if (context.GetListOverrideStyles().ContainsKey(listId))
		{
			listFormat.LFOStyleName = context.GetListOverrideStyles()[listId];
		}
	}

	/// <summary>
	/// Uses the style id stored under key 4005 of the first row's format and resolves it through
	/// the same reverse name lookup as paragraph styles. Tables without rows or without that id are
	/// left unstyled.
	/// </summary>
	private void ApplyTableStyle(Table table)
	{
		if (table.FirstRow == null || table.FirstRow.RowFormat.GetPropertyValue(4005) == null)
		{
			return;
		}
		int num = (int)table.FirstRow.RowFormat.GetPropertyValue(4005);
		string text = string.Empty;
		foreach (KeyValuePair<string, int> item in context.GetStyleIds())
		{
			if (item.Value == num)
			{
				text = item.Key;
				break;
			}
		}
		if (document.StyleNameIds.ContainsValue(text))
		{
			TableStyleRef tableStyle = document.Styles.FindByName(text, StyleType.TableStyle) as TableStyleRef;
			if (tableStyle != null)
			{
				table.SetTableStyle(tableStyle);
			}
		}
	}

	void BodyWriter2.WriteText(string text, CharacterFormat format)
	{
		Break breakItem = null;
		// A single control character becomes a break: vertical tab or carriage return becomes a
		// line break (the carriage return is flagged as such), form feed becomes a page break and
		// 0x0E becomes a column break. Any longer text stays plain text.
		if (text.Length == 1)
		{
			switch (text[0])
			{
			case '\v':
			case '\r':
				breakItem = new Break(document, BreakType.LineBreak);
				breakItem.TextRange.Text = BookmarkStart.DecodeText("/sąBʁA", 18);
				breakItem.ClearType = (LineBreakClear)format.GetInheritedValue(45);
				if (text[0] == '\r')
				{
					breakItem.IsCrBreak = true;
				}
				break;
			case '\f':
				breakItem = new Break(document, BreakType.PageBreak);
				break;
			case '\x000e':
				breakItem = new Break(document, BreakType.ColumnBreak);
				break;
			}
		}
		if (breakItem != null)
		{
			breakItem.TextRange.CharacterFormat.CopyFrom(format);
		}
		// While a field is open, text is routed by field state. Text counts as field code only
		// when the field is the last child of the cursor and the last field character was a begin.
		if (fieldStack.Count > 0 && fieldStack.Peek() is Field)
		{
			Field field = fieldStack.Peek() as Field;
			int index = -1;
			if (field.NextSibling == null)
			{
				index = current.ChildObjects.IndexOf(field);
			}
			bool inFieldCode = index > -1 && index == current.ChildObjects.Count - 1 && fieldCharType == FieldCharType.Begin;
			if (field.Type != FieldType.FieldMergeField)
			{
				// For fields other than merge fields, text joins the code when its format equals
				// the field's, when the code is still empty, or when the field is a form field.
				// Otherwise the text falls through and is appended as an ordinary run.
				if (inFieldCode && ((format != null && field.CharacterFormat.EqualsFormat(format)) || string.IsNullOrEmpty(field.Code) || field.Type == FieldType.FieldFormCheckBox || field.Type == FieldType.FieldFormTextInput || field.Type == FieldType.FieldFormDropDown))
				{
					field.Code += text;
					((FormatBase)field.CharacterFormat).UpdateFrom(format);
					return;
				}
			}
			else if (inFieldCode)
			{
				field.Code += text;
				((FormatBase)field.CharacterFormat).UpdateFrom(format);
				return;
			}
			else
			{
				// Text reaching a merge field outside its code goes into the merge field's own
				// text. The first piece also sets its character format.
				TextRange fieldResult = field;
				if (fieldResult.Text == string.Empty)
				{
					fieldResult.Text = text;
					fieldResult.ApplyCharacterFormat(format);
				}
				else
				{
					fieldResult.Text += text;
				}
				return;
			}
		}
		if (breakItem != null)
		{
			current.AppendChild(breakItem);
		}
		else
		{
			current.AppendChild(new TextRange(document, text, format));
		}
	}

	void BodyWriter2.WriteSpecialChar(char ch, CharacterFormat format)
	{
		// A NUL character is written as a page field. Any other character becomes a one-character
		// text run.
		if (!TryWriteSpecialField(ch, format))
		{
			current.AppendChild(new TextRange(document, ch.ToString(), format));
		}
	}

	void BodyWriter2.WriteSymbol(CharacterFormatOwner symbolInfo, CharacterFormat format)
	{
		Symbol symbol = new Symbol(document);
		// The symbol's code is split into the first two bytes BitConverter returns, which on
		// little-endian platforms are the low byte and then the next byte.
		byte[] bytes = BitConverter.GetBytes(symbolInfo.CharCode);
		symbol.CharacterCode = bytes[0];
		symbol.CharCodeExt = bytes[1];
		symbol.FontName = symbolInfo.FontName;
		symbol.CharacterFormat.CopyFrom(format);
		current.AppendChild(symbol);
	}

	/// <summary>
	/// Only '\0' is handled. It appends the objects FieldBuilder creates for a page field and
	/// returns true.
	/// </summary>
	private bool TryWriteSpecialField(char ch, CharacterFormat format)
	{
		if (ch != '\0')
		{
			return false;
		}
		DocumentObject[] value = FieldBuilder.CreatePageField(document, format);
		for (int i = 0; i < value.Length; i++)
		{
			current.AppendChild(value[i]);
		}
		return true;
	}

	/// <summary>
	/// Fills the form field on top of the field stack, which BeginField must have pushed for the
	/// same form field kind. The properties are copied across in the pairs shown below.
	/// </summary>
	void BodyWriter2.WriteFormField(FormFieldProperties properties, CharacterFormat format)
	{
		switch (properties.FieldKind)
		{
		case FormFieldType.TextInput:
		{
			TextFormField textFormField = fieldStack.Peek() as TextFormField;
			textFormField.Name = properties.Label;
			textFormField.ApplyCharacterFormat(format);
			textFormField.DefaultText = properties.ExitMacro;
			textFormField.MaximumLength = properties.Width;
			textFormField.StringFormat = properties.FormatText;
			textFormField.TextFieldType = properties.TextType;
			break;
		}
		case FormFieldType.CheckBox:
		{
			CheckBoxFormField checkBoxFormField = fieldStack.Peek() as CheckBoxFormField;
			checkBoxFormField.Name = properties.Label;
			checkBoxFormField.ApplyCharacterFormat(format);
			checkBoxFormField.CalculateOnExit = properties.Enabled;
			// The check box size is half of MaxLength, truncated, so a MaxLength of 21 gives 10.
			// Checked being true selects automatic sizing.
			checkBoxFormField.CheckBoxSize = (int)(properties.MaxLength / 2f);
			checkBoxFormField.SizeType = properties.Checked ? CheckBoxSizeType.Auto : CheckBoxSizeType.Exactly;
			checkBoxFormField.Checked = properties.Locked;
			checkBoxFormField.DefaultCheckBoxValue = properties.Required;
			break;
		}
		case FormFieldType.DropDown:
		{
			DropDownFormField dropDownFormField = fieldStack.Peek() as DropDownFormField;
			dropDownFormField.Name = properties.Label;
			dropDownFormField.ApplyCharacterFormat(format);
			dropDownFormField.DefaultDropDownValue = properties.SelectedIndex;
			properties.DropDownItems.CopyTo(dropDownFormField.DropDownItems);
			dropDownFormField.DropDownSelectedIndex = properties.ResultIndex;
			break;
		}
		}
	}

	void BodyWriter2.BeginField(CharacterFormat format, FieldType fieldType)
	{
		// Form fields, IF fields and merge fields get their own subclasses. Every other type is a
		// plain Field.
		Field field;
		switch (fieldType)
		{
		case FieldType.FieldFormTextInput:
			field = new TextFormField(document);
			break;
		case FieldType.FieldFormCheckBox:
			field = new CheckBoxFormField(document);
			break;
		case FieldType.FieldFormDropDown:
			field = new DropDownFormField(document);
			break;
		case FieldType.FieldIf:
			field = new IfField(document);
			break;
		case FieldType.FieldMergeField:
			field = new MergeField(document);
			break;
		default:
			field = new Field(document);
			break;
		}
		// From this point until the separator, WriteText treats matching text as field code.
		fieldCharType = FieldCharType.Begin;
		field.Type = fieldType;
		field.CharacterFormat = (CharacterFormat)format.Clone();
		current.AppendChild(field);
		// A TOC field marks its paragraph. This step assumes the cursor is a paragraph.
		if (fieldType == FieldType.FieldTOC)
		{
			(current as Paragraph).IsTOCPara = true;
		}
		fieldStack.Push(field);
	}

	void BodyWriter2.WriteFieldSeparator(CharacterFormat format, OleStoragePart olePart)
	{
		Field field = fieldStack.Peek() as Field;
		// The storage part of an embed or link field is kept until EndField converts the field
		// into an OLE object.
		if (field.Type == FieldType.FieldEmbed || field.Type == FieldType.FieldLink)
		{
			oleParts.Push(olePart);
		}
		field.UpdateFieldCode(field.GetCodeText());
		// Merge fields get no separator mark. Their result text is stored on the field itself.
		if (field.Type != FieldType.FieldMergeField)
		{
			// At a TOC separator, the plain field and everything after it in the cursor are
			// removed. A TableOfContent takes their place, and its TOC field replaces the top of
			// the field stack, so the separator and later text attach to that field.
			if (field.Type == FieldType.FieldTOC)
			{
				string switches = field.FormattingString;
				TableOfContent tableOfContent = new TableOfContent(current.Document, switches);
				int index = current.ChildObjects.IndexOf(field);
				int count = current.ChildObjects.Count;
				for (int i = index; i < count; i++)
				{
					current.ChildObjects.RemoveAt(index);
				}
				fieldStack.Pop();
				fieldStack.Push(tableOfContent.TOCField);
				tableOfContent.TOCField.CharacterFormat.CopyFrom(field.CharacterFormat);
				field = tableOfContent.TOCField;
				current.Document.TOC = tableOfContent;
				current.AppendChild(tableOfContent);
			}
			WelriTec.Fields.FieldMark separator = new WelriTec.Fields.FieldMark(document, format, FieldMarkType.FieldSeparator);
			current.AppendChild(separator);
			field.Separator = separator;
		}
		fieldCharType = FieldCharType.Seperate;
	}

	void BodyWriter2.EndField(CharacterFormat format, bool isLocked, bool isDirty)
	{
		// An end that has no open field is ignored.
		if (fieldStack.Count == 0)
		{
			return;
		}
		Field field = fieldStack.Peek() as Field;
		// A ruby field is replaced by a content span built from its code, and a ruby field left as
		// the last child is removed. No end mark is written, and fieldCharType keeps its previous
		// value.
		if (field.IsRuby)
		{
			ContentSpan span = new ContentSpan(current.Document);
			span.SetCode(field.GetCodeText());
			if (current.LastChild is Field && (current.LastChild as Field).IsRuby)
			{
				current.RemoveChild(current.LastChild);
			}
			current.AppendChild(span);
			span.ApplyCharacterFormat(format);
			fieldStack.Pop();
			return;
		}
		field.IsLocked = isLocked;
		field.IsDirty = isDirty;
		// The type is re-derived from the code text. An unknown result keeps the type given at
		// BeginField.
		FieldType type = FieldTypeParser.Parse(field.GetCodeText());
		if (type != FieldType.FieldUnknown)
		{
			field.Type = type;
		}
		// A PAGE or NUMPAGES field with nothing after it gets a separator and an empty run in the
		// field's format, so that it has a result part before the end mark.
		if ((field.Type == FieldType.FieldNumPages || field.Type == FieldType.FieldPage) && current.ChildObjects.Count > 0 && current.LastChild == field)
		{
			context.GetWriter().WriteFieldSeparator(format, null);
			TextRange textRange = new TextRange(current.Document);
			textRange.Text = string.Empty;
			textRange.ApplyCharacterFormat(field.CharacterFormat);
			current.AppendChild(textRange);
		}
		if (field.Type != FieldType.FieldMergeField)
		{
			WelriTec.Fields.FieldMark fieldEnd = new WelriTec.Fields.FieldMark(document, format, FieldMarkType.FieldEnd);
			current.AppendChild(fieldEnd);
			field.End = fieldEnd;
		}
		field.UpdateFieldCode(field.GetCodeText());
		if (field.Type == FieldType.FieldDate || field.Type == FieldType.FieldTime)
		{
			field.ResetResult();
		}
		fieldStack.Pop();
		fieldCharType = FieldCharType.End;
		OleStoragePart olePart = null;
		// An embed or link field becomes an OLE object only when a shape was written in the same
		// paragraph. Its storage part is used when one was queued.
		if ((field.Type == FieldType.FieldEmbed || field.Type == FieldType.FieldLink) && shapeStack.Count > 0)
		{
			if (oleParts.Count > 0)
			{
				olePart = oleParts.Pop();
			}
			ConvertToOleObject(field, olePart);
		}
		if (field.Type == FieldType.FieldShape)
		{
			MoveShapesOutOfField(field);
		}
	}

	/// <summary>
	/// Moves the field's result objects in front of the field and then deletes the field through
	/// its end mark, removing from the back so that the start index stays valid. A moved shape that
	/// is not an image is made inline.
	/// </summary>
	private void MoveShapesOutOfField(Field field)
	{
		WelriTec.Fields.Shape.ShapeBase shapeBase = ExtractShapeFromFieldResult(field);
		if (shapeBase != null && !shapeBase.IsImage)
		{
			shapeBase.TextWrappingStyle = TextWrappingStyle.Inline;
		}
		int i = current.ChildObjects.IndexOf(field.End);
		int start = current.ChildObjects.IndexOf(field);
		while (i >= start)
		{
			current.ChildObjects.Remove(current.ChildObjects[i]);
			i--;
		}
	}

	/// <summary>
	/// Walks the siblings from just after the separator up to the end mark and inserts each in
	/// front of the field. If several shapes or groups occur, the last one is returned. This method
	/// requires the field to have a separator.
	/// </summary>
	private static WelriTec.Fields.Shape.ShapeBase ExtractShapeFromFieldResult(Field field)
	{
		DocumentObject documentObject = field.Separator.NextSibling as DocumentObject;
		WelriTec.Fields.Shape.ShapeBase shapeBase = null;
		while (documentObject != field.End)
		{
			DocumentObject next = documentObject.NextSibling as DocumentObject;
			if (documentObject.DocumentObjectType == DocumentObjectType.Shape || documentObject.DocumentObjectType == DocumentObjectType.ShapeGroup)
			{
				shapeBase = (WelriTec.Fields.Shape.ShapeBase)documentObject;
			}
			field.OwnerParagraph.ChildObjects.Insert(field.OwnerParagraph.ChildObjects.IndexOf(field), documentObject);
			documentObject = next;
		}
		return shapeBase;
	}

	/// <summary>
	/// Uses the open OLE shape if there is one, otherwise the most recently written shape. The
	/// shape's OLE format takes over the field and its link type, and its data is loaded from the
	/// storage part when one exists.
	/// </summary>
	private void ConvertToOleObject(Field field, OleStoragePart olePart)
	{
		ShapeObject shapeObject;
		if (currentOleShape != null)
		{
			shapeObject = currentOleShape;
		}
		else
		{
			shapeObject = shapeStack.Pop();
		}
		shapeObject.SetShapeType(ShapeType.OleObject);
		shapeObject.OleFormat.Field = field;
		shapeObject.OleFormat.SetLinkType((field.Type == FieldType.FieldEmbed) ? OleLinkType.Embed : OleLinkType.Link);
		shapeObject.OleFormat.Prepare();
		if (olePart != null)
		{
			shapeObject.OleFormat.LoadFrom(olePart.Container);
		}
		// The field is replaced by the OLE object, a separator mark, the OLE picture in the
		// shape's character format when present, and an end mark.
		int i = current.ChildObjects.IndexOf(field.End);
		int start = current.ChildObjects.IndexOf(field);
		while (i >= start)
		{
			current.ChildObjects.Remove(current.ChildObjects[i]);
			i--;
		}
		DocOleObject docOleObject = shapeObject.OleFormat;
		current.AppendChild(docOleObject);
		WelriTec.Fields.FieldMark fieldMark = new WelriTec.Fields.FieldMark(document);
		fieldMark.Type = FieldMarkType.FieldSeparator;
		current.AppendChild(fieldMark);
		DocPicture olePicture = docOleObject.OlePicture;
		if (olePicture != null)
		{
			current.AppendChild(olePicture);
			olePicture.ApplyCharacterFormat(shapeObject.CharacterFormat);
		}
		WelriTec.Fields.FieldMark fieldMark2 = new WelriTec.Fields.FieldMark(document);
		fieldMark2.Type = FieldMarkType.FieldEnd;
		current.AppendChild(fieldMark2);
	}

	void BodyWriter2.WriteShape(WelriTec.Fields.Shape.ShapeBase shape)
	{
		// A picture bullet is not placed in the text. It gets the next index (the count before
		// adding), and every list level whose PicBulletId equals that index receives the picture.
		if (!shape.IsGroup && shape.IsPictureBullet)
		{
			DocPicture docPicture = ((ShapeObject)shape).ImageData;
			pictureBullets.Add(pictureBullets.Keys.Count.ToString(), docPicture);
			foreach (ListStyle listStyle in document.ListStyles)
			{
				int count = listStyle.Levels.Count;
				for (int i = 0; i < count; i++)
				{
					ListLevel listLevel = listStyle.Levels[i];
					if (listLevel.PicBulletId == pictureBullets.Count - 1)
					{
						listLevel.PicBullet = pictureBullets[(pictureBullets.Count - 1).ToString()];
					}
				}
			}
			return;
		}
		HeaderFooter headerFooter = current.GetOwnerHeaderFooter();
		// Watermarks are recognized only in header parts, never in footers, and only for shapes
		// whose name starts with the prefix compared below.
		bool isWatermarkHeader = headerFooter != null && (headerFooter.Type == HeaderFooterType.HeaderEven || headerFooter.Type == HeaderFooterType.HeaderFirstPage || headerFooter.Type == HeaderFooterType.HeaderOdd);
		// Image-like shapes with image data are appended as their picture, flagged as a shape, in
		// the shape's character format. Other shapes are appended as they are.
		if ((shape.ShapeType == ShapeType.Image || shape.ShapeType == ShapeType.NonPrimitive || shape.ShapeType == ShapeType.CustomShape) && (shape as ShapeObject).HasImage)
		{
			if (isWatermarkHeader && shape.Name.StartsWith(BookmarkStart.DecodeText("ČỒ\u1ff2₰℔ⅆ∬⍼〘㡌䱆囌", 8)))
			{
				if (document.Watermark.Type == WatermarkType.NoWatermark)
				{
					headerFooter.WriteWatermark = true;
				}
				headerFooter.Watermark = (shape as ShapeObject).CreatePictureWatermark();
				return;
			}
			((OwnerHolder)shape).SetOwner(current);
			DocPicture picture = (shape as ShapeObject).ImageData;
			picture.CharacterFormat.CopyFrom(shape.CharacterFormat);
			picture.IsShape = true;
			current.AppendChild(picture);
		}
		else
		{
			if (isWatermarkHeader && shape.ShapeType == ShapeType.TextPlainText && shape.ShapePr.HasValue(192) && shape.Name.StartsWith(BookmarkStart.DecodeText("ČỒ\u1ff2₰℔ⅆ∬⍼〘㡌䱆囌", 8)))
			{
				if (document.Watermark.Type == WatermarkType.NoWatermark)
				{
					headerFooter.WriteWatermark = true;
				}
				headerFooter.Watermark = (shape as ShapeObject).CreateTextWatermark();
				return;
			}
			current.AppendChild(shape);
		}
		// The shape is remembered so that an embed or link field ending in this paragraph can
		// become an OLE object built on it.
		shapeStack.Push(shape as ShapeObject);
	}

	/// <summary>
	/// An OLE shape that was already appended to the cursor is taken out again and the cursor stays
	/// where it is. Any other shape becomes the cursor, with the previous container saved for
	/// EndShape.
	/// </summary>
	void BodyWriter2.BeginShape(ShapeObject shape)
	{
		if (shape.ShapeType == ShapeType.OleObject && current.ChildObjects.IndexOf(shape) > -1)
		{
			current.RemoveChild(shape);
		}
		else
		{
			savedContainer = current;
			current = shape;
		}
		if (shape.IsOle)
		{
			currentOleShape = shape;
		}
	}

	void BodyWriter2.EndShape(ShapeObject shape)
	{
		// This pairs with the removal in BeginShape: the OLE shape has no owner and the cursor
		// never moved into a shape, so only the OLE state is cleared.
		if (shape.ShapeType == ShapeType.OleObject && shape.Owner == null && currentOleShape != null && current.DocumentObjectType != DocumentObjectType.Shape)
		{
			currentOleShape = null;
			return;
		}
		CloseUpTo(DocumentObjectType.Shape);
		current = savedContainer;
		savedContainer = null;
		// A text box shape that has an internal text box is replaced, at the same index in its
		// owner, by that internal text box.
		if (shape.ShapeType == ShapeType.TextBox && shape.HasInternalTextbox)
		{
			WelriTec.Fields.TextBox internerTextbox = shape.InternerTextbox;
			DocumentObject owner = shape.Owner;
			if (owner != null)
			{
				int index = owner.ChildObjects.IndexOf(shape);
				shape.RemoveSelf();
				owner.ChildObjects.Insert(index, internerTextbox);
			}
		}
		if (currentOleShape != null)
		{
			for (int i = 0; i < currentOleShape.ChildObjects.Count; i++)
			{
				currentOleShape.ChildObjects[i].Detach();
			}
			// An OLE shape with no object type is turned into an image shape.
			if (currentOleShape.IsOle && !CommonHelper.IsNotNullOrEmpty(currentOleShape.OleFormat.ObjectType))
			{
				currentOleShape.SetShapeType(ShapeType.Image);
			}
			currentOleShape = null;
		}
	}

	/// <summary>
	/// The footnote is pushed as the cursor and also registered in the document's endnote or
	/// footnote list, according to its type.
	/// </summary>
	void BodyWriter2.BeginFootnote(FootnoteType type, bool isAutoNumbered, string customMarker, CharacterFormat markerFormat)
	{
		Footnote footnote = new Footnote(document, customMarker);
		footnote.FootnoteType = type;
		footnote.IsAutoNumbered = isAutoNumbered;
		if (markerFormat != null)
		{
			footnote.MarkerCharacterFormat.ImportContainer(markerFormat);
		}
		PushChild(footnote);
		if (footnote.FootnoteType == FootnoteType.Endnote)
		{
			document.Endnotes.Add(footnote);
		}
		else
		{
			document.Footnotes.Add(footnote);
		}
	}

	void BodyWriter2.EndFootnote()
	{
		// After a footnote paragraph the cursor is on the footnote's text body. That body is left
		// first so that the footnote-type check below can pass.
		if (current.DocumentObjectType == DocumentObjectType.Body)
		{
			ExitContainer();
		}
		if (current.DocumentObjectType != DocumentObjectType.Footnote)
		{
			throw new InvalidOperationException(BookmarkStart.DecodeText("뫂저ḇ", 3));
		}
		ExitContainer();
	}

	void BodyWriter2.BeginComment(int commentId, string initial, string author, DateTime dateTime, CharacterFormat format)
	{
		WelriTec.Fields.Comment comment = new WelriTec.Fields.Comment(document);
		comment.CharacterFormat = format;
		comment.Format.CommentId = commentId;
		comment.Format.Initial = initial;
		comment.Format.Author = author;
		comment.Format.DateTime = dateTime;
		PushChild(comment);
		// Pairs the comment with the two most recent marks, expecting an end on top and a start
		// beneath it. Each mark is attached only when its id matches, but both are popped either
		// way, so marks must arrive in start/end pairs.
		if (commentMarks.Count > 0)
		{
			CommentMark commentMark = commentMarks.Peek();
			if (commentMark.CommentId == comment.Format.CommentId)
			{
				comment.CommentMarkEnd = commentMark;
			}
			commentMarks.Pop();
			commentMark = commentMarks.Peek();
			if (commentMark.CommentId == comment.Format.CommentId)
			{
				comment.CommentMarkStart = commentMark;
			}
			commentMarks.Pop();
		}
	}

	void BodyWriter2.EndComment()
	{
		// Climbs out of table, row and cell levels still open inside the comment until the cursor
		// is the comment, then leaves the comment.
		while (current.DocumentObjectType != DocumentObjectType.Comment)
		{
			if (current.DocumentObjectType == DocumentObjectType.TableRow || current.DocumentObjectType == DocumentObjectType.TableCell || current.DocumentObjectType == DocumentObjectType.Table)
			{
				ExitContainer();
			}
		}
		ExitContainer();
	}

	/// <summary>
	/// The mark is placed in the text now and also kept for the next BeginComment to pair with.
	/// </summary>
	void BodyWriter2.WriteCommentStart(int commentId)
	{
		CommentMark commentMark = new CommentMark(document, commentId, CommentMarkType.CommentStart);
		AppendMarker(commentMark);
		commentMarks.Push(commentMark);
	}

	void BodyWriter2.WriteCommentEnd(int commentId)
	{
		CommentMark commentMark = new CommentMark(document, commentId, CommentMarkType.CommentEnd);
		AppendMarker(commentMark);
		commentMarks.Push(commentMark);
	}

	void BodyWriter2.WriteBookmarkStart(string name, int flags)
	{
		// A bookmark start whose name equals the string compared here is skipped. Any other name
		// is placed with its flags.
		if (name != BookmarkStart.DecodeText("/sąBʁA", 15))
		{
			BookmarkStart bookmarkStart = new BookmarkStart(document, name);
			bookmarkStart.Flags = flags;
			AppendMarker(bookmarkStart);
		}
	}

	void BodyWriter2.WriteBookmarkEnd(string name)
	{
		if (name != BookmarkStart.DecodeText("݂ඦษ໐", 13))
		{
			AppendMarker(new BookmarkEnd(document, name));
		}
	}

	void BodyWriter2.BeginTable()
	{
		PushChild(new Table(document));
	}

	void BodyWriter2.EndTable()
	{
		// Finishing happens in a fixed order: format defaults, style, split into compatible parts,
		// default paddings, grid-before normalization, then layout. The local table stays the
		// first part after a split, so the later steps act on that part only.
		if (current.DocumentObjectType != DocumentObjectType.Table)
		{
			throw new InvalidOperationException(BookmarkStart.DecodeText("/sąBʁA", 16));
		}
		Table table = (Table)current;
		table.TableFormat.ResolveDefaults();
		ApplyTableStyle(table);
		SplitFloatingTable(table);
		ApplyDefaultRowPaddings(table);
		if (HasGridBefore(table))
		{
			NormalizeGridBefore(table);
		}
		if (table.Rows.Count > 0)
		{
			table.UpdateLayout();
		}
		// A table that ends with no rows is removed from its parent after the cursor has moved
		// back there.
		ExitContainer();
		if (table.Rows.Count == 0)
		{
			current.RemoveChild(table);
		}
	}

	/// <summary>
	/// Only the first row is checked for a grid-before value (key 5102).
	/// </summary>
	private static bool HasGridBefore(Table table)
	{
		if (table.Rows.Count == 0)
		{
			return false;
		}
		return table.Rows[0].RowFormat.HasValue(5102);
	}

	/// <summary>
	/// Finds the smallest grid-before across all rows and re-expresses each row's excess over it as
	/// a grid-before width. Example: rows with 400 and 600 give a minimum of 400 and a width of 200
	/// on the second row. The left padding, taken from the first cell when key 3090 is set and
	/// otherwise from the row, is multiplied by 20: 5.4 gives 108, so the target indent is 108 +
	/// 400 = 508, or 25.4 after dividing by 20.
	/// </summary>
	private static void NormalizeGridBefore(Table table)
	{
		TableRow tableRow = table.Rows[0];
		int num = (int)tableRow.RowFormat.GetPropertyValue(5102);
		foreach (TableRow row in table.Rows)
		{
			int rowGridBefore = (int)row.RowFormat.GetPropertyValue(5102);
			if (rowGridBefore < num)
			{
				num = rowGridBefore;
				tableRow = row;
			}
		}
		float left;
		if (tableRow.Cells[0] != null && tableRow.Cells[0].CellFormat.HasKey(3090))
		{
			left = tableRow.Cells[0].CellFormat.Paddings.Left;
		}
		else
		{
			left = tableRow.RowFormat.Paddings.Left;
		}
		int num3 = (int)(left * 20f);
		int num4 = num3 + (int)tableRow.RowFormat.GetPropertyValue(5102);
		foreach (TableRow row2 in table.Rows)
		{
			RowFormat rowFormat = row2.RowFormat;
			int num2 = (int)rowFormat.GetPropertyValue(5102) - num;
			if (num2 != 0)
			{
				rowFormat.GridBeforeWidth.SetValue((float)num2);
			}
			int num5 = (int)System.Math.Round((double)(rowFormat.LeftIndent * 20f));
			if (num4 != 0 && num != 0 && (!rowFormat.HasValue(4340) || (rowFormat.HasValue(5102) && FloatComparer.Compare((float)num5, (float)num4, 0.001f) != 0)))
			{
				rowFormat.LeftIndent = (float)num4 / 20f;
			}
			rowFormat.Remove(5102);
		}
	}

	/// <summary>
	/// When the first row sets a left (key 4020) or right (key 4320) padding, every row lacking
	/// that padding gets 5.4 on that side.
	/// </summary>
	private static void ApplyDefaultRowPaddings(Table table)
	{
		if (table.FirstRow == null)
		{
			return;
		}
		RowFormat rowFormat = table.Rows[0].RowFormat;
		object left = rowFormat.GetPropertyValue(4020);
		object right = rowFormat.GetPropertyValue(4320);
		foreach (TableRow row in table.Rows)
		{
			RowFormat format = row.RowFormat;
			if (left != null && format.GetPropertyValue(4020) == null)
			{
				format.Paddings.Left = 5.4f;
			}
			if (right != null && format.GetPropertyValue(4320) == null)
			{
				format.Paddings.Right = 5.4f;
			}
		}
	}

	/// <summary>
	/// Scans adjacent row pairs. At the first incompatible pair, the later row and everything after
	/// it move into a new table, and scanning restarts on that new table. Example: for rows A, B, C
	/// with B incompatible with A, the result is a table holding A and a table holding B and C,
	/// which is then checked again.
	/// </summary>
	private static void SplitFloatingTable(Table table)
	{
		TableRow previousRow = null;
		TableRow tableRow = table.FirstRow;
		int i = 0;
		while (tableRow != null)
		{
			if (previousRow != null && !AreRowsCompatible(previousRow, tableRow))
			{
				table = SplitTableAt(tableRow);
				previousRow = null;
				i = 0;
				tableRow = table.FirstRow;
				continue;
			}
			previousRow = tableRow;
			i++;
			tableRow = (i < table.Rows.Count) ? table.Rows[i] : null;
		}
	}

	/// <summary>
	/// Rows must share a layout. Floating rows with the same layout always match. Other rows also
	/// need their first paragraphs to share a format, unless either row has no paragraph.
	/// </summary>
	private static bool AreRowsCompatible(TableRow first, TableRow second)
	{
		if (!first.RowFormat.IsSameLayout(second.RowFormat))
		{
			return false;
		}
		if (first.RowFormat.IsFloating)
		{
			return true;
		}
		Paragraph paragraph = (Paragraph)first.GetChildElements(DocumentObjectType.Paragraph, true)[0];
		Paragraph paragraph2 = (Paragraph)second.GetChildElements(DocumentObjectType.Paragraph, true)[0];
		if (paragraph == null || paragraph2 == null)
		{
			return true;
		}
		return paragraph.HasSameFormat(paragraph2);
	}

	/// <summary>
	/// Inserts the new table after the original and then a paragraph with a hidden mark directly
	/// after the original, so the order is original, paragraph, new table. The given row and all
	/// following rows are then moved into the new table.
	/// </summary>
	private static Table SplitTableAt(TableRow row)
	{
		Table table = row.ParentTable;
		Table table2 = new Table(table.Document);
		table.ParentObject.InsertAfter(table2, table);
		Paragraph paragraph = new Paragraph(table.Document);
		paragraph.BreakCharacterFormat.Hidden = true;
		table.ParentObject.InsertAfter(paragraph, table);
		IDocumentObject documentObject = row;
		while (documentObject != null)
		{
			IDocumentObject nextSibling = documentObject.NextSibling;
			table.RemoveChild((DocumentObject)documentObject);
			((DocumentObject)table2).AppendChild(documentObject);
			documentObject = nextSibling;
		}
		return table2;
	}

	void BodyWriter2.BeginRow()
	{
		PushChild(new TableRow(document));
	}

	void BodyWriter2.EndRow(RowFormat rowFormat)
	{
		if (current.DocumentObjectType != DocumentObjectType.TableRow)
		{
			throw new InvalidOperationException(BookmarkStart.DecodeText("/sąBʁA", 10));
		}
		TableRow tableRow = (TableRow)current;
		CellList cellList;
		// The cell list under key 5100 comes from the revised format when the row format is a
		// changed format with a revision. A row with no cell list is discarded.
		if (rowFormat.IsChangedFormat && rowFormat.HasFormatRevision)
		{
			cellList = (CellList)rowFormat.FormatRevision.GetFormat().GetPropertyValue(5100);
		}
		else
		{
			cellList = (CellList)rowFormat.GetPropertyValue(5100);
		}
		if (cellList == null)
		{
			ExitContainer();
			tableRow.Detach();
			return;
		}
		tableRow.HasTblPrEx = true;
		tableRow.RowFormat.UpdateFrom(rowFormat);
		// Surplus cells are merged before formats are assigned, because ApplyCellFormats matches
		// cells and list entries by index.
		MergeExtraCells(tableRow, cellList);
		ApplyCellFormats(tableRow);
		ApplyCellFormatRevisions(tableRow);
		ApplyCellPaddings(rowFormat, tableRow);
		// The cell list is only needed while the row is built, so it is removed from the row
		// format and from its revision.
		tableRow.RowFormat.Remove(5100);
		ApplyRowRevisions(tableRow);
		RevisionInfo formatRevision = tableRow.RowFormat.FormatRevision;
		if (formatRevision != null)
		{
			formatRevision.GetFormat().Remove(5100);
		}
		ParagraphFormatHelper.Normalize(tableRow.RowFormat);
		EnsureCellParagraphs(tableRow);
		tableRow.CompleteRow();
		ExitContainer();
	}

	/// <summary>
	/// The row is marked inserted only when every cell's last paragraph mark carries an insert
	/// revision, and deleted only under the same rule for deletions. Both marks use the row
	/// revision's author and time.
	/// </summary>
	private void ApplyRowRevisions(TableRow row)
	{
		if (row.RowFormat.FormatRevision == null)
		{
			return;
		}
		RevisionInfo revision = row.RowFormat.FormatRevision;
		bool flag = true;
		bool flag2 = true;
		foreach (TableCell cell in row.Cells)
		{
			flag &= (cell.LastParagraph != null && cell.LastParagraph.BreakCharacterFormat.HasInsertRevision);
			flag2 &= (cell.LastParagraph != null && cell.LastParagraph.BreakCharacterFormat.HasDeleteRevision);
		}
		if (flag)
		{
			row.RowFormat.IsInsertRevision = true;
			((WordAttrCollection)row.RowFormat).InsertRevision = new RevisionMark(EditRevisionType.Insertion, revision.GetAuthor(), revision.GetDateTime());
		}
		if (flag2)
		{
			row.RowFormat.IsDeleteRevision = true;
			row.RowFormat.DeleteRevision = new RevisionMark(EditRevisionType.Deletion, revision.GetAuthor(), revision.GetDateTime());
		}
	}

	/// <summary>
	/// Cells beyond the cell list's count have their children moved into the last listed cell and
	/// are then removed. Example: with 5 cells and 3 entries, cells 3 and 4 move into cell 2. The
	/// index stays at 3 while the cell count shrinks.
	/// </summary>
	private void MergeExtraCells(TableRow row, CellList cellList)
	{
		if (row == null || cellList == null || row.Cells.Count <= cellList.Count)
		{
			return;
		}
		int num = cellList.Count - 1;
		TableCell tableCell = row.Cells[cellList.Count - 1];
		int i = num + 1;
		while (i < row.Cells.Count)
		{
			TableCell tableCell2 = row.Cells[i];
			while (tableCell2.ChildObjects.Count > 0)
			{
				tableCell.ChildObjects.Add(tableCell2.ChildObjects[0]);
			}
			row.Cells.Remove(tableCell2);
		}
	}

	/// <summary>
	/// Cells that share the table's paddings are skipped, as are rows whose paddings are default.
	/// Each side missing on the cell is copied from the row, using keys 1 for left, 4 for right, 2
	/// for top and 3 for bottom.
	/// </summary>
	private void ApplyCellPaddings(RowFormat rowFormat, TableRow row)
	{
		foreach (TableCell cell in row.Cells)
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
	/// Cells that continue a horizontal merge are emptied. A single paragraph loses its children,
	/// and any other non-empty content is replaced by one empty paragraph.
	/// </summary>
	private void EnsureCellParagraphs(TableRow row)
	{
		for (int i = 0; i < row.Cells.Count; i++)
		{
			if (row.Cells[i].CellFormat.HorizontalMerge != CellMerge.Continue)
			{
				continue;
			}
			if (row.Cells[i].ChildObjects.Count == 1 && row.Cells[i].ChildObjects[0].DocumentObjectType == DocumentObjectType.Paragraph)
			{
				Paragraph paragraph = (Paragraph)row.Cells[i].ChildObjects[0];
				if (paragraph.HasChildElements)
				{
					paragraph.ChildObjects.Clear();
				}
			}
			else if (row.Cells[i].HasChildElements)
			{
				row.Cells[i].ChildObjects.Clear();
				((DocumentObject)row.Cells[i]).AppendChild(new Paragraph(document));
			}
		}
	}

	/// <summary>
	/// Assigns cell formats by position. If cells remain after the last list entry, that cell and
	/// every later sibling are detached.
	/// </summary>
	private static void ApplyCellFormats(TableRow row)
	{
		CellList cellList = (CellList)row.RowFormat.GetPropertyValue(5100);
		TableCell tableCell = row.Cells[0];
		int i = 0;
		while (tableCell != null && i < cellList.Count)
		{
			tableCell.CellFormat = cellList.GetCellFormat(i);
			i++;
			tableCell = (i < cellList.Count) ? row.Cells[i] : null;
		}
		if (tableCell != null)
		{
			RemoveRange(tableCell, null);
		}
	}

	/// <summary>
	/// Detaches start and each following sibling up to, but not including, end. A null end removes
	/// everything through the last sibling. An end with a different parent throws before anything
	/// is removed.
	/// </summary>
	internal static void RemoveRange(DocumentObject start, DocumentObject end)
	{
		if (end != null && end.ParentObject != start.ParentObject)
		{
			throw new ArgumentException(BookmarkStart.DecodeText("鬷魡黻暱璡瘶ڿӿЫÇƃ", 8));
		}
		DocumentObject value = start;
		while (value != end)
		{
			DocumentObject nextSibling = (DocumentObject)value.NextSibling;
			value.Detach();
			value = nextSibling;
		}
	}

	/// <summary>
	/// Gives each cell a format revision built from the revised cell list entry at the same
	/// position, with the row revision's author and time. A revised format without a cell list
	/// clears the row's revision instead. The method throws when the number of cells differs from
	/// the number of list entries.
	/// </summary>
	private static void ApplyCellFormatRevisions(TableRow row)
	{
		if (!row.RowFormat.HasFormatRevision || !row.RowFormat.IsChangedFormat)
		{
			return;
		}
		RevisionInfo revision = row.RowFormat.FormatRevision;
		RowFormat revisedFormat = (RowFormat)row.RowFormat.FormatRevision.GetFormat();
		CellList cellList = (CellList)revisedFormat.GetPropertyValue(5100);
		if (cellList == null)
		{
			row.RowFormat.ClearFormatRevision();
			return;
		}
		int num = 0;
		for (int i = 0; i < row.Cells.Count; i++)
		{
			TableCell tableCell = row.Cells[i];
			CellFormat cellFormat = cellList.GetCellFormat(num);
			RevisionInfo cellRevision = new RevisionInfo(cellFormat, revision.GetAuthor(), revision.GetDateTime());
			tableCell.CellFormat.IsChangedFormat = true;
			tableCell.CellFormat.FormatRevision = cellRevision;
			((OwnerHolder)cellFormat).SetOwner(tableCell);
			num++;
		}
		if (num != cellList.Count)
		{
			throw new InvalidOperationException(BookmarkStart.DecodeText("堷嬹庻專坽姾婿娀惂億儆儈儑倮儖傑兾儚冄儭刾", 2));
		}
	}

	void BodyWriter2.BeginCell()
	{
		PushChild(new TableCell(document));
	}

	void BodyWriter2.EndCell()
	{
		if (current.DocumentObjectType != DocumentObjectType.TableCell)
		{
			throw new InvalidOperationException(BookmarkStart.DecodeText("堷嬹庻專坽姾婿娀惂億儆儈儑倮儖傑兾儚冄儭刾", 12));
		}
		ExitContainer();
	}

	/// <summary>
	/// Closes one smart tag level, and only when the cursor is a smart tag.
	/// </summary>
	public void CloseSmartTag()
	{
		if (current.DocumentObjectType == DocumentObjectType.SmartTag)
		{
			ExitContainer();
		}
	}

	void BodyWriter2.EndSmartTag()
	{
		CloseSmartTag();
	}

	/// <summary>
	/// The container filter may consume the markup element. Otherwise it becomes a child and the
	/// new cursor.
	/// </summary>
	void BodyWriter2.BeginMarkup(BookmarkSource markup)
	{
		if (!containerFilter.TryHandle((ContainerMarker)markup, current))
		{
			PushChild(markup);
		}
	}

	/// <summary>
	/// Custom XML containers that the filter retains stay open. Otherwise one custom XML level is
	/// closed.
	/// </summary>
	public void CloseCustomXml()
	{
		if (containerFilter.IsRetained((DocumentContainer)current))
		{
			return;
		}
		if (current.DocumentObjectType == DocumentObjectType.CustomXml)
		{
			ExitContainer();
		}
	}

	void BodyWriter2.EndCustomXml()
	{
		CloseCustomXml();
	}

	public void AppendInline(InlineMarkup item)
	{
		current.AppendChild(item);
	}

	/// <summary>
	/// Reports the type of the innermost open field, or FieldNone when no field is open.
	/// </summary>
	FieldType BodyWriter2.GetCurrentFieldType()
	{
		if (fieldStack.Count > 0)
		{
			Field field = (Field)fieldStack.Peek();
			return field.Type;
		}
		return FieldType.FieldNone;
	}

	/// <summary>
	/// The flush happens after the cursor moves, so queued markers land in the new child when it is
	/// a paragraph, or in the new child's last child when that is a paragraph.
	/// </summary>
	private void PushChild(DocumentObject child)
	{
		current.AppendChild(child);
		current = child;
		FlushPendingMarkers();
	}

	private void EnterContainer(DocumentObject container)
	{
		current = container;
		FlushPendingMarkers();
	}

	/// <summary>
	/// The flush happens before the cursor leaves, so queued markers stay inside the container
	/// being closed.
	/// </summary>
	private void ExitContainer()
	{
		FlushPendingMarkers();
		current = current.ParentObject;
	}

	/// <summary>
	/// Markers whose type is not inline are queued. A bookmark start goes in front of a trailing
	/// form field. In a row, markers go into the last paragraph of the last cell and are dropped
	/// when that cell has none.
	/// </summary>
	private void AppendMarker(DocumentObject marker)
	{
		if (!IsInlineObject(marker))
		{
			pendingMarkers.Add(marker);
			return;
		}
		if (marker is BookmarkStart && current.LastChild is FormField)
		{
			current.ChildObjects.Insert(current.ChildObjects.Count - 1, marker);
			return;
		}
		if (current is TableRow)
		{
			TableCell lastCell = (current as TableRow).LastCell;
			Paragraph paragraph = lastCell.LastParagraph as Paragraph;
			if (paragraph != null)
			{
				((DocumentObject)paragraph).AppendChild(marker);
			}
			return;
		}
		current.AppendChild(marker);
	}

	/// <summary>
	/// Custom XML counts as inline only at inline markup level. Every type not listed here is block
	/// level.
	/// </summary>
	private bool IsInlineObject(DocumentObject item)
	{
		switch (item.DocumentObjectType)
		{
		case DocumentObjectType.TextRange:
		case DocumentObjectType.Field:
		case DocumentObjectType.FieldMark:
		case DocumentObjectType.TextFormField:
		case DocumentObjectType.DropDownFormField:
		case DocumentObjectType.BookmarkStart:
		case DocumentObjectType.BookmarkEnd:
		case DocumentObjectType.Shape:
		case DocumentObjectType.ShapeGroup:
		case DocumentObjectType.Comment:
		case DocumentObjectType.Footnote:
		case DocumentObjectType.CommentMark:
		case DocumentObjectType.SmartTag:
		case DocumentObjectType.OfficeMath:
		case DocumentObjectType.SubDocument:
			return true;
		case DocumentObjectType.CustomXml:
			return ((BookmarkSource)item).GetLevel() == MarkupLevel.Inline;
		default:
			return false;
		}
	}

	/// <summary>
	/// Only a paragraph can take queued markers: either the cursor itself or its last child.
	/// Otherwise the queue is kept for a later flush.
	/// </summary>
	private void FlushPendingMarkers()
	{
		if (pendingMarkers.Count == 0)
		{
			return;
		}
		DocumentObject target = (current.DocumentObjectType == DocumentObjectType.Paragraph) ? current : current.LastChild;
		if (!(target is Paragraph))
		{
			return;
		}
		foreach (DocumentObject item in pendingMarkers)
		{
			target.AppendChild(item);
		}
		pendingMarkers.Clear();
	}

	static DocumentConverter()
	{
		pictureBullets = new Dictionary<string, DocPicture>();
	}
}
