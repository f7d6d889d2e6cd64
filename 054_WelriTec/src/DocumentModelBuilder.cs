/*
 * Builds a document tree from a stream of reader callbacks using one cursor, _builder, which
 * points at the container being filled. Open callbacks append or enter a child and move the cursor
 * down. Close callbacks check the cursor's type and move it back to the parent. Fields, OLE
 * storages, shapes and comment marks that start in one callback and finish in a later one are kept
 * on stacks, so callbacks must arrive properly nested, with each field going begin, then
 * separator, then end. Marks that cannot sit in the current container are buffered and flushed
 * into a paragraph on the next cursor move. Tables get style, row-splitting, padding and
 * grid-before fixes when they close.
 */
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Builds the document object model from the events raised while a binary document is read.
/// </summary>
internal class DocumentModelBuilder : IDocumentVisitor
{
	/// <summary>
	/// Root of the tree being built. The cursor returns here after a footnote separator closes.
	/// </summary>
	private readonly WelriTec.Document _document;
	/// <summary>
	/// Supplies the name/id pairs that ApplyParaStyle and ApplyTableStyle search, and the list-id
	/// map that ApplyList reads for LFO style names.
	/// </summary>
	private vs _demandCreator;
	/// <summary>
	/// Cursor: every appended object goes into this container. Open callbacks move it down and
	/// close callbacks move it back up.
	/// </summary>
	private WelriTec.DocumentObject _builder;
	/// <summary>
	/// Only one level is saved: entering a second shape before the first closes overwrites it.
	/// </summary>
	private WelriTec.DocumentObject _oldCursor;
	/// <summary>
	/// Set while an OLE shape is open. While it is set, the paragraph-close callback returns at
	/// once and the paragraph-open callback may skip creating a paragraph.
	/// </summary>
	private WelriTec.Fields.ShapeObject _shape;
	private readonly ConverterContext _converterContext;
	private readonly DocumentOptions _options;
	/// <summary>
	/// Static, so it is shared by every builder instance. Keys are the insertion count as a string
	/// ("0", "1", …), which lets list levels find a bullet by its PicBulletId. It is cleared when a
	/// document ends.
	/// </summary>
	private static Dictionary<string, WelriTec.Fields.DocPicture> _temp_pictures = new Dictionary<string, WelriTec.Fields.DocPicture>();//preserver picture for bullet.

	/// <summary>
	/// Non-generic stack of open fields, innermost on top. Callers cast the top element with as or
	/// a direct cast.
	/// </summary>
	private readonly Stack _fields = new Stack();
	/// <summary>
	/// Storages are pushed at the separator of embed/link fields and popped when such a field ends
	/// while a shape is pending.
	/// </summary>
	private Stack<sprἤ> _oleStorages = new Stack<sprἤ>();
	/// <summary>
	/// Shapes appended since the last paragraph end. The paragraph-close callback clears it, so
	/// WriteObject only pops shapes from the current paragraph.
	/// </summary>
	private Stack<WelriTec.Fields.ShapeObject> _shapes = new Stack<WelriTec.Fields.ShapeObject>();
	/// <summary>
	/// Comment start and end marks in document order. The comment callback consumes the top two
	/// entries.
	/// </summary>
	private Stack<WelriTec.Documents.CommentMark> _commentMarks = new Stack<WelriTec.Documents.CommentMark>();
	/// <summary>
	/// The last field character seen (Begin, Seperate or End). Text arriving right after Begin may
	/// be routed into the field code instead of the result.
	/// </summary>
	private WelriTec.Documents.FieldCharType _lastFieldType = WelriTec.Documents.FieldCharType.Unknown;
	/// <summary>
	/// Buffer for marks that AppendInline could not place. It is emptied into a paragraph on a
	/// later cursor move.
	/// </summary>
	private readonly ArrayList runOrSdt_SdtCell = new ArrayList();

	internal DocumentModelBuilder(WelriTec.Document document, DocumentOptions options, vs demander)
	{
		// The cursor starts at the document itself, so the first section is appended directly to
		// it.
		_demandCreator = demander;
		_document = document;
		_builder = document;
		_converterContext = new ConverterContext();
		_options = options;
	}

	#region Document

	/// <summary>
	/// Runs BidiFormatter over the document's styles, with false as the second argument, before any
	/// content arrives.
	/// </summary>
	void IDocumentVisitor.ᜀ()
	{
		BidiFormatter.ᜀ(_document.Styles, false);
	}

	/// <summary>
	/// Resets the converter context and clears the shared bullet-picture cache. The recycleResource
	/// argument is not read.
	/// </summary>
	void IDocumentVisitor.ᜀ(bool recycleResource)
	{
		_converterContext.ᜁ();
		_temp_pictures.Clear();
	}
	#endregion

	#region Section
	void IDocumentVisitor.ᜀ(SectionFormat dop)
	{
		// Builds the section from the read format. When the format carries a change revision, the
		// revision format is also applied to the section. The cursor then enters the new section.
		WelriTec.Section section = new WelriTec.Section(_document);
		section.ᜀ(dop);
		if (dop.IsChangedFormat)
		{
			(dop.FormatRevision.ᜀ() as SectionFormat).ᜀ(section);
		}
		this.MoveToNewChild(section);
	}

	void IDocumentVisitor.ᜁ()
	{
		// A section may only close when the cursor is exactly on it. Any unclosed child container
		// raises an exception instead of being unwound.
		if (_builder.DocumentObjectType != WelriTec.Documents.DocumentObjectType.Section)
		{
			throw new InvalidOperationException(Strings.sect_unclosed);
		}
		this.MoveToParent();
	}
	#endregion

	#region Body
	void IDocumentVisitor.ᜂ()
	{
		// The body is entered only when the cursor is a section. Otherwise the call is ignored and
		// the cursor does not move.
		if (this._builder is WelriTec.Section)
		{
			WelriTec.Section section = this._builder as WelriTec.Section;
			this.MoveToChildObject(section.Body);
		}
	}

	void IDocumentVisitor.ᜃ()
	{
		// CheckParentType may first unwind one open table before this moves up to the section.
		this.CheckParentType(WelriTec.Documents.DocumentObjectType.Body);
		this.MoveToParent();
	}
	#endregion

	#region HeaderFooter
	void IDocumentVisitor.ᜀ(WelriTec.Documents.HeaderFooterType type)
	{
		// Enters the header or footer of the current section that matches the type. A type outside
		// the six cases, or a cursor that is not a section, leaves the cursor where it is.
		if (this._builder is WelriTec.Section)
		{
			WelriTec.Section section = this._builder as WelriTec.Section;
			switch (type)
			{
				case WelriTec.Documents.HeaderFooterType.HeaderEven:
					this.MoveToChildObject(section.HeadersFooters.EvenHeader);
					break;
				case WelriTec.Documents.HeaderFooterType.HeaderOdd:
					this.MoveToChildObject(section.HeadersFooters.OddHeader);
					break;
				case WelriTec.Documents.HeaderFooterType.FooterEven:
					this.MoveToChildObject(section.HeadersFooters.EvenFooter);
					break;
				case WelriTec.Documents.HeaderFooterType.FooterOdd:
					this.MoveToChildObject(section.HeadersFooters.OddFooter);
					break;
				case WelriTec.Documents.HeaderFooterType.HeaderFirstPage:
					this.MoveToChildObject(section.HeadersFooters.FirstPageHeader);
					break;
				case WelriTec.Documents.HeaderFooterType.FooterFirstPage:
					this.MoveToChildObject(section.HeadersFooters.FirstPageFooter);
					break;
			}
		}
	}

	void IDocumentVisitor.ᜄ()
	{
		// Uses the same unwinding as body close. For headers and footers it also removes an empty
		// trailing paragraph.
		this.CheckParentType(WelriTec.Documents.DocumentObjectType.HeaderFooter);
		this.MoveToParent();
	}
	#endregion

	private void CheckParentType(WelriTec.Documents.DocumentObjectType type)
	{
		// Returns at once when the cursor already has the expected type or sits inside a TextBox.
		// For HeaderFooter and Shape, an empty last paragraph is removed first.
		if (_builder.DocumentObjectType == type || _builder.Owner is WelriTec.Fields.TextBox)
		{
			if (type == WelriTec.Documents.DocumentObjectType.HeaderFooter || type == WelriTec.Documents.DocumentObjectType.Shape)
			{
				RemoveEmptyLastParagraph(_builder);
			}
			return;
		}
		// Otherwise it unwinds exactly one open table. From a cell the cursor goes up to the row,
		// then to the table. It calls amd on the row, splits the table, and finally moves to the
		// table's parent. The cursor's type is not checked again after this, so deeper nesting
		// ends at the table's parent. Any other cursor type throws.
		switch (_builder.DocumentObjectType)
		{
			case WelriTec.Documents.DocumentObjectType.TableCell:
			{
				this.MoveToParent();
				WelriTec.TableRow row = (WelriTec.TableRow)_builder;
				this.MoveToParent();
				row.amd();
				WelriTec.Table table = (WelriTec.Table)_builder;
				SplitTable(table);
				this.MoveToParent();
				break;
			}
			case WelriTec.Documents.DocumentObjectType.TableRow:
			{
				WelriTec.TableRow row = (WelriTec.TableRow)_builder;
				this.MoveToParent();
				row.amd();
				this.MoveToParent();
				break;
			}
			case WelriTec.Documents.DocumentObjectType.Table:
				this.MoveToParent();
				break;
			default:
				throw new InvalidOperationException(Strings.sect_unclosed);
		}
	}

	#region FootnoteSeparator
	void IDocumentVisitor.ᜀ(WelriTec.FootnoteSeparatorType type)
	{
		// Separators may only open at document level. The separator is registered on the document
		// and becomes the cursor without being added through ᜀ.
		if (this._builder != _document)
		{
			throw new InvalidOperationException(Strings.footnote_unclosed);
		}
		FootnoteSeparator separator = new FootnoteSeparator(_document, type);
		_document.FootnoteSeparators.ᜀ(type, separator);
		this._builder = separator;
	}

	void IDocumentVisitor.ᜅ()
	{
		// Closes without a type check and always returns the cursor to the document root.
		RemoveEmptyLastParagraph(_builder);
		this._builder = _document;
	}

	private static void RemoveEmptyLastParagraph(WelriTec.DocumentObject container)
	{
		// Only the final child is examined. It is passed to amd only when it is a paragraph with
		// no child elements.
		WelriTec.DocumentObject lastChild = container.LastChild;
		if (lastChild is WelriTec.Documents.Paragraph && !((WelriTec.Documents.Paragraph)lastChild).HasChildElements)
		{
			lastChild.amd();
		}
	}
	#endregion

	#region Paragraph
	void IDocumentVisitor.ᜆ()
	{
		// Skips creating a paragraph when an OLE shape is open, shapes are pending and the cursor
		// is already a paragraph, so the following content stays in that paragraph.
		if (_shape != null && _shapes.Count > 0 && this._builder is WelriTec.Documents.Paragraph)
		{
			return;
		}
		if (this._builder is WelriTec.Fields.Footnote)
		{
			WelriTec.Documents.Paragraph par = new WelriTec.Documents.Paragraph(_document);
			// Footnote content goes into the footnote's TextBody, so the cursor enters that body
			// before the new paragraph is appended. The footnote-close callback later steps out of
			// the body.
			MoveToChildObject((this._builder as WelriTec.Fields.Footnote).TextBody);
			MoveToNewChild(par);
		}
		else if (this._builder is FootnoteSeparator)
		{
			FootnoteSeparator separator = this._builder as FootnoteSeparator;
			WelriTec.Documents.Paragraph par = new WelriTec.Documents.Paragraph(_document);
			// The separator's body is created lazily on the first paragraph. The paragraph is then
			// linked to that body through the OwnerHolder call and made the cursor, without being
			// appended through ᜀ.
			if (separator.ᜀ() == null)
			{
				separator.ᜀ(new WelriTec.Body(_document, _builder));
			}
			((WelriTec.OwnerHolder)par).ᜀ(separator.ᜀ());
			MoveToChildObject(par);
		}
		else if (this._builder is WelriTec.Fields.Comment)
		{
			WelriTec.Documents.Paragraph par = new WelriTec.Documents.Paragraph(_document);
			// Comment paragraphs live in the comment's Body. The cursor enters the body first, and
			// the paragraph-close callback climbs back out of it.
			MoveToChildObject((this._builder as WelriTec.Fields.Comment).Body);
			MoveToNewChild(par);
		}
		else
		{
			MoveToNewChild(new WelriTec.Documents.Paragraph(_document));
		}
	}

	void IDocumentVisitor.ᜀ(WelriTec.Formatting.ParagraphFormat parFormat, WelriTec.Formatting.CharacterFormat breakCharFormat)
	{
		// While an OLE shape is open, paragraph ends are ignored, so the cursor stays where the
		// shape left it.
		if (_shape != null)
		{
			return;
		}
		// Smart tags and then custom XML wrappers that are still open are closed before the
		// paragraph check, so a paragraph end implicitly ends them.
		while (_builder.DocumentObjectType == WelriTec.Documents.DocumentObjectType.SmartTag)
		{
			CloseSmartTag();
		}
		while (_builder.DocumentObjectType == WelriTec.Documents.DocumentObjectType.CustomXml)
		{
			CloseCustomXml();
		}
		if (_builder.DocumentObjectType != WelriTec.Documents.DocumentObjectType.Paragraph)
		{
			throw new InvalidOperationException(Strings.sect_unclosed);
		}
		WelriTec.Documents.Paragraph par = (WelriTec.Documents.Paragraph)_builder;
		par.Format = parFormat;
		// When key 10010 is set, the paragraph gets its format revision's owner and also a
		// list-format revision. That revision copies the ᜊ and ᜋ values of the paragraph-format
		// revision and is flagged as changed.
		if (parFormat.HasKey(10010))
		{
			((WelriTec.OwnerHolder)parFormat.FormatRevision.ᜀ()).ᜀ(par);
			par.ListFormat.FormatRevision = new FormatRevisionInfo(new WelriTec.Formatting.ListFormat((WelriTec.Interface.IParagraph)par), parFormat.FormatRevision.ᜊ(), parFormat.FormatRevision.ᜋ());
			par.ListFormat.IsChangedFormat = true;
		}
		// The style is applied before the list format, and the break-character format is copied in
		// before BidiFormatter runs on the final format.
		ApplyParaStyle(par, parFormat);
		ApplyListFormat(par, parFormat);
		par.BreakCharacterFormat.ᜆ(breakCharFormat);
		BidiFormatter.ᜀ(par.Format);

		this.MoveToParent();
		// For a comment paragraph, the first move lands on the comment body, and the second move
		// returns the cursor to the comment itself.
		if (_builder.Owner is WelriTec.Fields.Comment)
		{
			this.MoveToParent();
		}
		if (_shapes.Count > 0)
		{
			// Pending shapes belong only to the paragraph just closed.
			_shapes.Clear();
		}
	}

	private void ApplyParaStyle(WelriTec.Documents.Paragraph par, WelriTec.Formatting.ParagraphFormat parFormat)
	{
		if (par == null)
		{
			return;
		}
		// The integer under key 1000 is matched by a linear scan against the values of the name/id
		// pairs, and the first match gives the name. Example: pairs {"A":3, "B":5} and a value of
		// 5 give "B". When nothing matches, the name stays empty and the StyleNameIds check
		// decides whether a lookup happens.
		if (parFormat.ᜐ(1000) != null)
		{
			int styleId = (int)parFormat.ᜐ(1000);
			string styleName = string.Empty;
			foreach (KeyValuePair<string, int> pair in _demandCreator.ᜊ())
			{
				if (pair.Value == styleId)
				{
					styleName = pair.Key;
					break;
				}
			}
			if (_document.StyleNameIds.ContainsValue(styleName))
			{
				WelriTec.Interface.IParagraphStyle style = _document.Styles.FindByName(styleName, WelriTec.Documents.StyleType.ParagraphStyle) as WelriTec.Interface.IParagraphStyle;
				if (style != null)
				{
					par.ᜀ(style);
				}
			}
		}
		// The same reverse lookup is done for the revision format. The found style's paragraph
		// format becomes the revision format's base instead of being applied to the paragraph.
		if (parFormat.FormatRevision != null && parFormat.FormatRevision.ᜀ().ᜐ(1000) != null)
		{
			int styleId = (int)parFormat.FormatRevision.ᜀ().ᜐ(1000);
			string styleName = string.Empty;
			foreach (KeyValuePair<string, int> pair in _demandCreator.ᜊ())
			{
				if (pair.Value == styleId)
				{
					styleName = pair.Key;
					break;
				}
			}
			if (_document.StyleNameIds.ContainsValue(styleName))
			{
				WelriTec.Interface.IParagraphStyle style = _document.Styles.FindByName(styleName, WelriTec.Documents.StyleType.ParagraphStyle) as WelriTec.Interface.IParagraphStyle;
				if (style != null)
				{
					parFormat.FormatRevision.ᜀ().ApplyBase(style.ParagraphFormat);
				}
			}
		}
	}

	private void ApplyListFormat(WelriTec.Documents.Paragraph par, WelriTec.Formatting.ParagraphFormat parFormat)
	{
		if (par == null)
		{
			return;
		}
		// -1 stands for absent in both ids. ApplyList ignores any value below 0, while 0 itself
		// has a separate meaning there.
		int listId = -1;
		int revisionListId = -1;
		object level = null;
		object revisionLevel = null;
		if (parFormat.dwo(1120))
		{
			listId = (int)parFormat.ᜐ(1120);
		}
		// Revision values are read only when the format is flagged as changed, and ApplyList is
		// called for the revision list format under the same condition.
		if (parFormat.IsChangedFormat && parFormat.FormatRevision.ᜀ().dwo(1120))
		{
			revisionListId = (int)parFormat.FormatRevision.ᜀ().ᜐ(1120);
		}
		if (parFormat.dwo(1110))
		{
			level = parFormat.ᜐ(1110);
		}
		if (parFormat.IsChangedFormat && parFormat.FormatRevision.ᜀ().dwo(1110))
		{
			revisionLevel = parFormat.FormatRevision.ᜀ().ᜐ(1110);
		}
		this.ApplyList(par.ListFormat, listId, level);
		if (parFormat.IsChangedFormat)
		{
			this.ApplyList(par.ListFormat.FormatRevision.ᜀ() as WelriTec.Formatting.ListFormat, revisionListId, revisionLevel);
		}
	}

	private void ApplyList(WelriTec.Formatting.ListFormat listFormat, int listId, object level)
	{
		// List id 0 marks the paragraph as explicitly having no list. Negative ids, including the
		// -1 absent value, change nothing.
		if (listId == 0)
		{
			listFormat.IsEmptyList = true;
			return;
		}
		if (listId <= 0)
		{
			return;
		}
		Dictionary<string, string> listStyleNames = _document.ListStyles.ListStyleNames;
		// Ids are looked up by their decimal string form, so an id missing from ListStyleNames
		// leaves the list format untouched.
		if (!listStyleNames.ContainsKey(listId.ToString()))
		{
			return;
		}
		// The level is capped at 8, so 11 becomes 8. It is stored before the style lookup, so it
		// is kept even when that lookup fails later.
		if (level != null)
		{
			int levelNumber = (int)level;
			if (levelNumber > 8)
			{
				levelNumber = 8;
			}
			listFormat.ListLevelNumber = levelNumber;
		}
		string styleName = listStyleNames[listId.ToString()];
		WelriTec.Documents.ListStyle listStyle = _document.ListStyles.FindByName(styleName);
		if (listStyle == null)
		{
			return;
		}
		// When the style has a base name that is itself a key in the map, the map is applied
		// twice: base name → name → final name. The final name replaces the style name only if it
		// is also a key.
		if (!string.IsNullOrEmpty(listStyle.BaseListStyleName) && listStyleNames.ContainsKey(listStyle.BaseListStyleName))
		{
			string baseName = listStyleNames[listStyle.BaseListStyleName];
			if (listStyleNames.ContainsKey(baseName))
			{
				styleName = listStyleNames[baseName];
			}
		}
		if (styleName != null)
		{
			listFormat.ApplyStyle(styleName);
		}
		// The LFO style name comes from _demandCreator's id map and is set independently of the
		// style outcome.
		if (_demandCreator.ᜅ().ContainsKey(listId))
		{
			listFormat.LFOStyleName = _demandCreator.ᜅ()[listId];
		}
	}
	#endregion

	#region Character Format
	void IDocumentVisitor.ᜀ(string formattingString, WelriTec.Formatting.CharacterFormat charFormat)
	{
		WelriTec.Break breakObj = null;
		if (formattingString.Length == 1)
		{
			switch (formattingString[0])
			{
				case '\v':
				case '\r':
					breakObj = new WelriTec.Break((WelriTec.Interface.IDocument)_document, WelriTec.Documents.BreakType.LineBreak);
					breakObj.TextRange.Text = Strings.brea_2;
					breakObj.ClearType = (WelriTec.Documents.LineBreakClear)charFormat.ᜃ(45);
					if (formattingString[0] == '\r')
					{
						breakObj.IsCrBreak = true;
					}
					break;
				case '\f':
					breakObj = new WelriTec.Break((WelriTec.Interface.IDocument)_document, WelriTec.Documents.BreakType.PageBreak);
					break;
				case '\u000E':
					breakObj = new WelriTec.Break((WelriTec.Interface.IDocument)_document, WelriTec.Documents.BreakType.ColumnBreak);
					break;
			}
			if (breakObj != null)
			{
				breakObj.TextRange.CharacterFormat.ᜆ(charFormat);
			}
		}
		// Field routing applies only when the innermost open item is a Field. The field counts as
		// last only when it has no next sibling and its index is Count - 1.
		if (this._fields.Count > 0 && this._fields.Peek() is WelriTec.Fields.Field)
		{
			WelriTec.Fields.Field field = this._fields.Peek() as WelriTec.Fields.Field;
			int index = -1;
			if (field.NextSibling == null)
			{
				index = _builder.ChildObjects.IndexOf(field);
			}
			bool isLastChild = index > -1 && index == _builder.ChildObjects.Count - 1;
			// Right after a non-merge field begins, text is added to its code when the ᜄ test on
			// its format passes, when the code is still empty, or when it is a form field. A break
			// object built above is then discarded.
			if (field.Type != WelriTec.FieldType.FieldMergeField && isLastChild && _lastFieldType == WelriTec.Documents.FieldCharType.Begin)
			{
				if ((charFormat != null && field.CharacterFormat.ᜄ(charFormat))
					|| string.IsNullOrEmpty(field.Code)
					|| field.Type == WelriTec.FieldType.FieldFormCheckBox
					|| field.Type == WelriTec.FieldType.FieldFormTextInput
					|| field.Type == WelriTec.FieldType.FieldFormDropDown)
				{
					field.Code += formattingString;
					((WelriTec.Formatting.FormatBase)field.CharacterFormat).ᜄ(charFormat);
					return;
				}
			}
			// Merge fields have no separator mark. Text before the separator goes to the code.
			// After it, the field's own text takes the result: the first piece replaces the text
			// and sets the format, and later pieces are concatenated under that first format.
			if (field.Type == WelriTec.FieldType.FieldMergeField)
			{
				if (isLastChild && _lastFieldType == WelriTec.Documents.FieldCharType.Begin)
				{
					field.Code += formattingString;
					((WelriTec.Formatting.FormatBase)field.CharacterFormat).ᜄ(charFormat);
					return;
				}
				WelriTec.Fields.TextRange textRange = field;
				if (textRange.Text == string.Empty)
				{
					textRange.Text = formattingString;
					textRange.ApplyCharacterFormat(charFormat);
				}
				else
				{
					textRange.Text += formattingString;
				}
				return;
			}
		}
		// Outside a field, either the break or a new text range with the given format is appended
		// to the cursor.
		if (breakObj != null)
		{
			this._builder.ᜀ((WelriTec.Interface.IDocumentObject)breakObj);
		}
		else
		{
			this._builder.ᜀ((WelriTec.Interface.IDocumentObject)new WelriTec.Fields.TextRange((WelriTec.Interface.IDocument)_document, formattingString, charFormat));
		}
	}

	void IDocumentVisitor.ᜀ(char ch, WelriTec.Formatting.CharacterFormat charFmt)
	{
		// Only the zero character is expanded. Any other character becomes a one-character text
		// range.
		if (!this.TryAppendSpecialChars(ch, charFmt))
		{
			this._builder.ᜀ((WelriTec.Interface.IDocumentObject)new WelriTec.Fields.TextRange((WelriTec.Interface.IDocument)this._document, ch.ToString(), charFmt));
		}
	}

	void IDocumentVisitor.ᜀ(CharacterFormatRef symbol, WelriTec.Formatting.CharacterFormat charFormat)
	{
		WelriTec.Fields.Symbol symbolObj = new WelriTec.Fields.Symbol(this._document);
		// BitConverter follows machine byte order. On a little-endian machine a value of 0xF0A7
		// gives CharacterCode 0xA7 and CharCodeExt 0xF0.
		byte[] bytes = BitConverter.GetBytes(symbol.ᜆ);
		symbolObj.CharacterCode = bytes[0];
		symbolObj.CharCodeExt = bytes[1];
		symbolObj.FontName = symbol.ᜇ;
		symbolObj.CharacterFormat.ᜆ(charFormat);
		this._builder.ᜀ((WelriTec.Interface.IDocumentObject)symbolObj);
	}

	/// <summary>
	/// Appends the special objects for a zero character; other characters are not handled.
	/// </summary>
	private bool TryAppendSpecialChars(char ch, WelriTec.Formatting.CharacterFormat charFmt)
	{
		// Returns true for the zero character even when kq.ᜀ yields no objects, so nothing is
		// appended in that case.
		if (ch != '\0')
		{
			return false;
		}
		WelriTec.DocumentObject[] objs = kq.ᜀ((WelriTec.DocumentBase)_document, charFmt);
		for (int i = 0; i < objs.Length; i++)
		{
			_builder.ᜀ((WelriTec.Interface.IDocumentObject)objs[i]);
		}
		return true;
	}
	#endregion

	#region Form Fields
	void IDocumentVisitor.ᜀ(sprᣄ checkBox, WelriTec.Formatting.CharacterFormat charFormat)
	{
		// The data describes the innermost open field, which must already be on the stack. A stack
		// top of another type makes the as cast yield null.
		switch (checkBox.ᜄ())
		{
			case WelriTec.Documents.FormFieldType.TextInput:
				WelriTec.Fields.TextFormField textfield = _fields.Peek() as WelriTec.Fields.TextFormField;
				textfield.Name = checkBox.ᜂ();
				textfield.ApplyCharacterFormat(charFormat);
				textfield.DefaultText = checkBox.ᜉ();
				textfield.MaximumLength = checkBox.efw();
				textfield.StringFormat = checkBox.ᜈ();
				textfield.TextFieldType = checkBox.ᜐ();
				break;
			case WelriTec.Documents.FormFieldType.CheckBox:
				WelriTec.Fields.CheckBoxFormField chcekbox = _fields.Peek() as WelriTec.Fields.CheckBoxFormField;
				chcekbox.Name = checkBox.ᜂ();
				chcekbox.ApplyCharacterFormat(charFormat);
				chcekbox.CalculateOnExit = checkBox.ᜁ();
				// Halves the stored size and truncates it: 20 gives 10, and 21 also gives 10.
				chcekbox.CheckBoxSize = (int)(checkBox.ᜅ() / 2f);
				chcekbox.SizeType = checkBox.ᜇ() ? WelriTec.Documents.CheckBoxSizeType.Auto : WelriTec.Documents.CheckBoxSizeType.Exactly;
				chcekbox.Checked = checkBox.efx();
				chcekbox.DefaultCheckBoxValue = checkBox.ᜀ();
				break;
			case WelriTec.Documents.FormFieldType.DropDown:
				WelriTec.Fields.DropDownFormField dropdown = _fields.Peek() as WelriTec.Fields.DropDownFormField;
				dropdown.Name = checkBox.ᜂ();
				dropdown.ApplyCharacterFormat(charFormat);
				dropdown.DefaultDropDownValue = checkBox.efz();
				// Copies the items into the drop-down's list before the selected index is set.
				checkBox.ᜆ().ᜀ(dropdown.DropDownItems);
				dropdown.DropDownSelectedIndex = checkBox.ega();
				break;
		}
	}
	#endregion

	#region Fields
	void IDocumentVisitor.ᜀ(WelriTec.Formatting.CharacterFormat charFormat, WelriTec.FieldType fieldType)
	{
		WelriTec.Fields.Field newField;
		// Five field types get dedicated subclasses, and all others use the base Field.
		switch (fieldType)
		{
			case WelriTec.FieldType.FieldIf:
				newField = new WelriTec.Fields.IfField(_document);
				break;
			case WelriTec.FieldType.FieldMergeField:
				newField = new WelriTec.Fields.MergeField(_document);
				break;
			case WelriTec.FieldType.FieldFormTextInput:
				newField = new WelriTec.Fields.TextFormField(_document);
				break;
			case WelriTec.FieldType.FieldFormCheckBox:
				newField = new WelriTec.Fields.CheckBoxFormField(_document);
				break;
			case WelriTec.FieldType.FieldFormDropDown:
				newField = new WelriTec.Fields.DropDownFormField(_document);
				break;
			default:
				newField = new WelriTec.Fields.Field((WelriTec.Interface.IDocument)_document);
				break;
		}
		this._lastFieldType = WelriTec.Documents.FieldCharType.Begin;
		newField.Type = fieldType;
		// The format is cloned, so later changes to the caller's format object do not reach the
		// field.
		newField.CharacterFormat = (WelriTec.Formatting.CharacterFormat)charFormat.Clone();
		this._builder.ᜀ((WelriTec.Interface.IDocumentObject)newField);
		// A TOC field flags its paragraph. This cast assumes the cursor is a paragraph at this
		// point.
		if (fieldType == WelriTec.FieldType.FieldTOC)
		{
			(_builder as WelriTec.Documents.Paragraph).IsTOCPara = true;
		}
		this._fields.Push(newField);
	}

	void IDocumentVisitor.ᜀ(WelriTec.Formatting.CharacterFormat charFormat, sprἤ storage)
	{
		WelriTec.Fields.Field field = this._fields.Peek() as WelriTec.Fields.Field;
		// Storages are kept only for embed and link fields. They are consumed at field end if a
		// shape is waiting.
		if (field.Type == WelriTec.FieldType.FieldEmbed || field.Type == WelriTec.FieldType.FieldLink)
		{
			_oleStorages.Push(storage);
		}
		// The code is updated before any type-specific handling, so a TOC field is built from the
		// code collected so far.
		field.UpdateFieldCode(field.dui());
		// Merge fields get no separator mark, but the state still moves to Seperate so later text
		// goes to their result.
		if (field.Type != WelriTec.FieldType.FieldMergeField)
		{
			if (field.Type == WelriTec.FieldType.FieldTOC)
			{
				field = this.WriteTOC(field);
			}
			WelriTec.Fields.FieldMark mark = new WelriTec.Fields.FieldMark((WelriTec.Interface.IDocument)_document, charFormat, WelriTec.Documents.FieldMarkType.FieldSeparator);
			_builder.ᜀ((WelriTec.Interface.IDocumentObject)mark);
			field.Separator = mark;
		}
		_lastFieldType = WelriTec.Documents.FieldCharType.Seperate;
	}

	void IDocumentVisitor.ᜀ(WelriTec.Formatting.CharacterFormat charFormat, bool fLockedResult, bool fPrivateResult)
	{
		// An end with no open field is ignored.
		if (this._fields.Count == 0)
		{
			return;
		}
		WelriTec.Fields.Field field = this._fields.Peek() as WelriTec.Fields.Field;
		// A ruby field is replaced by a BorderSettings object built from its code. A ruby field
		// that is the cursor's last child is first passed to ᜉ. The field is popped without an end
		// mark.
		if (field.IsRuby)
		{
			BorderSettings ruby = new BorderSettings((WelriTec.Interface.IDocument)_builder.Document);
			ruby.ᜂ(field.dui());
			if (_builder.LastChild is WelriTec.Fields.Field && (_builder.LastChild as WelriTec.Fields.Field).IsRuby)
			{
				_builder.ᜉ(_builder.LastChild);
			}
			_builder.ᜀ((WelriTec.Interface.IDocumentObject)ruby);
			ruby.ApplyCharacterFormat(charFormat);
			this._fields.Pop();
			return;
		}

		//fLockedResult indicates whether the field is flagged as locked for recalculation.
		field.IsLocked = fLockedResult;
		field.IsDirty = fPrivateResult;
		// The type is re-derived from the collected code and replaced unless the result is
		// FieldUnknown.
		WelriTec.FieldType fieldType = sprᷳ.ᜀ(field.dui());
		if (fieldType != WelriTec.FieldType.FieldUnknown)
		{
			field.Type = fieldType;
		}
		// A page or page-count field that is still the last child has no result. A separate call
		// is made through the visitor returned by _demandCreator.ᜆ(), and an empty text range with
		// the field's format is appended as its result.
		if ((field.Type == WelriTec.FieldType.FieldNumPages || field.Type == WelriTec.FieldType.FieldPage)
			&& _builder.ChildObjects.Count > 0 && (object)_builder.LastChild == (object)field)
		{
			_demandCreator.ᜆ().ᜀ(charFormat, (sprἤ)null);
			WelriTec.Fields.TextRange emptyRange = new WelriTec.Fields.TextRange((WelriTec.Interface.IDocument)_builder.Document);
			emptyRange.Text = string.Empty;
			emptyRange.ApplyCharacterFormat(field.CharacterFormat);
			_builder.ᜀ((WelriTec.Interface.IDocumentObject)emptyRange);
		}
		if (field.Type != WelriTec.FieldType.FieldMergeField)
		{
			WelriTec.Fields.FieldMark fieldEnd = new WelriTec.Fields.FieldMark((WelriTec.Interface.IDocument)_document, charFormat, WelriTec.Documents.FieldMarkType.FieldEnd);
			this._builder.ᜀ((WelriTec.Interface.IDocumentObject)fieldEnd);
			field.End = fieldEnd;
		}
		// The code is refreshed again after the end mark. Date and time fields then get ᜰ.
		field.UpdateFieldCode(field.dui());
		if (field.Type == WelriTec.FieldType.FieldDate || field.Type == WelriTec.FieldType.FieldTime)
		{
			field.ᜰ();
		}

		// The field is popped before the embed and shape handling, so that handling sees the
		// enclosing field as the stack top.
		this._fields.Pop();
		this._lastFieldType = WelriTec.Documents.FieldCharType.End;
		// Embed and link fields become OLE objects only when a shape is pending. A missing storage
		// is passed as null.
		if ((field.Type == WelriTec.FieldType.FieldEmbed || field.Type == WelriTec.FieldType.FieldLink) && _shapes.Count > 0)
		{
			sprἤ storage = null;
			if (_oleStorages.Count > 0)
			{
				storage = _oleStorages.Pop();
			}
			this.WriteObject(field, storage);
		}
		if (field.Type == WelriTec.FieldType.FieldShape)
		{
			this.CloseShape(field);
		}
	}

	/// <summary>
	/// Moves the result of a field in front of the field and returns the last shape found in it.
	/// </summary>
	private static WelriTec.Fields.Shape.ShapeBase MoveResultBeforeField(WelriTec.Fields.Field field)
	{
		// Reads the next sibling before each move because the insert changes the sibling chain.
		// Shapes and shape groups are moved like any other object, and the last one seen is
		// returned. The field needs both Separator and End set.
		WelriTec.Fields.Shape.ShapeBase shapeBase = null;
		WelriTec.DocumentObject obj = field.Separator.NextSibling as WelriTec.DocumentObject;
		while (obj != field.End)
		{
			WelriTec.DocumentObject next = obj.NextSibling as WelriTec.DocumentObject;
			if (obj.DocumentObjectType == WelriTec.Documents.DocumentObjectType.Shape
				|| obj.DocumentObjectType == WelriTec.Documents.DocumentObjectType.ShapeGroup)
			{
				shapeBase = (WelriTec.Fields.Shape.ShapeBase)obj;
			}
			field.OwnerParagraph.ChildObjects.Insert(field.OwnerParagraph.ChildObjects.IndexOf(field), obj);
			obj = next;
		}
		return shapeBase;
	}

	private void WriteObject(WelriTec.Fields.Field field, sprἤ storage)
	{
		// Prefers the open OLE shape and otherwise pops the most recent pending shape.
		WelriTec.Fields.ShapeObject shape = _shape != null ? _shape : _shapes.Pop();
		shape.SetShapeType(WelriTec.Documents.ShapeType.OleObject);
		shape.OleFormat.Field = field;
		shape.OleFormat.ᜀ(field.Type == WelriTec.FieldType.FieldEmbed ? WelriTec.Documents.OleLinkType.Embed : WelriTec.Documents.OleLinkType.Link);
		shape.OleFormat.ᜑ();
		if (storage != null)
		{
			shape.OleFormat.ᜀ(storage.Storage());
		}

		// Removes the field and everything up to its end mark from the end backwards, so the lower
		// indices stay valid. Example: field at 2 and end at 6 remove indices 6, 5, 4, 3, 2.
		int fieldEndLoc = _builder.ChildObjects.IndexOf(field.End);
		int fieldBeginLoc = _builder.ChildObjects.IndexOf(field);
		while (fieldEndLoc >= fieldBeginLoc)
		{
			_builder.ChildObjects.Remove(_builder.ChildObjects[fieldEndLoc]);
			fieldEndLoc--;
		}

		// Rebuilds the object as OLE object, separator mark, optional picture and end mark,
		// appended in that order.
		WelriTec.Fields.DocOleObject oleObject = shape.OleFormat;
		_builder.ᜀ((WelriTec.Interface.IDocumentObject)oleObject);
		WelriTec.Fields.FieldMark separator = new WelriTec.Fields.FieldMark((WelriTec.Interface.IDocument)_document);
		separator.Type = WelriTec.Documents.FieldMarkType.FieldSeparator;
		_builder.ᜀ((WelriTec.Interface.IDocumentObject)separator);
		WelriTec.Fields.DocPicture picture = oleObject.OlePicture;
		if (picture != null)
		{
			_builder.ᜀ((WelriTec.Interface.IDocumentObject)picture);
			picture.ApplyCharacterFormat(shape.CharacterFormat);
		}
		WelriTec.Fields.FieldMark mark = new WelriTec.Fields.FieldMark((WelriTec.Interface.IDocument)_document);
		mark.Type = WelriTec.Documents.FieldMarkType.FieldEnd;
		_builder.ᜀ((WelriTec.Interface.IDocumentObject)mark);
	}

	private WelriTec.Fields.Field WriteTOC(WelriTec.Fields.Field field)
	{
		// The loop runs Count - begin times and always removes at begin, so the field and every
		// object after it in the cursor are dropped. Example: begin 2 and count 5 give three
		// removals.
		string code = field.FormattingString;
		WelriTec.Fields.TableOfContent toc = new WelriTec.Fields.TableOfContent((WelriTec.Interface.IDocument)_builder.Document, code);
		int begin = _builder.ChildObjects.IndexOf(field);
		int end = begin;
		int count = _builder.ChildObjects.Count;
		while (end < count)
		{
			_builder.ChildObjects.RemoveAt(begin);
			end++;
		}
		// The TOC's own field replaces the original on the stack, so the following separator and
		// end callbacks act on it.
		_fields.Pop();
		_fields.Push(toc.TOCField);
		toc.TOCField.CharacterFormat.ᜆ(field.CharacterFormat);
		_builder.Document.TOC = toc;
		_builder.ᜀ((WelriTec.Interface.IDocumentObject)toc);
		return toc.TOCField;
	}

	private void CloseShape(WelriTec.Fields.Field field)
	{
		// Objects between separator and end are moved before the field, and a moved shape that is
		// not an image is made inline. The field begin through its end mark is then removed from
		// the end backwards.
		WelriTec.Fields.Shape.ShapeBase shapeBase = MoveResultBeforeField(field);
		if (shapeBase != null && !shapeBase.IsImage)
		{
			shapeBase.TextWrappingStyle = WelriTec.Documents.TextWrappingStyle.Inline;
		}
		int fieldEndLoc = _builder.ChildObjects.IndexOf(field.End);
		int fieldBeginLoc = _builder.ChildObjects.IndexOf(field);
		while (fieldEndLoc >= fieldBeginLoc)
		{
			_builder.ChildObjects.Remove(_builder.ChildObjects[fieldEndLoc]);
			fieldEndLoc--;
		}
	}

	WelriTec.FieldType IDocumentVisitor.ᜐ()
	{
		// Reports FieldNone when no field is open. Otherwise it casts the stack top to Field
		// directly.
		if (this._fields.Count > 0)
		{
			WelriTec.Fields.Field field = (WelriTec.Fields.Field)this._fields.Peek();
			return field.Type;
		}
		return WelriTec.FieldType.FieldNone;
	}
	#endregion

	#region Shapes
	void IDocumentVisitor.ᜀ(WelriTec.Fields.Shape.ShapeBase shapeBase)
	{
		// Picture bullets are cached and never added to the tree. The new picture's index is Count
		// - 1 after the add, and every list level in every list style whose PicBulletId equals
		// that index gets it. Example: the third bullet gets key "2" and goes to levels with
		// PicBulletId 2.
		if (!shapeBase.IsGroup && shapeBase.IsPictureBullet)
		{
			WelriTec.Fields.DocPicture bulletPicture = ((WelriTec.Fields.ShapeObject)shapeBase).ImageData;
			_temp_pictures.Add(_temp_pictures.Keys.Count.ToString(), bulletPicture);
			foreach (WelriTec.Documents.ListStyle listStyle in _document.ListStyles)
			{
				int lvlCount = listStyle.Levels.Count;
				for (int i = 0; i < lvlCount; i++)
				{
					WelriTec.Documents.ListLevel level = listStyle.Levels[i];
					if (level.PicBulletId == _temp_pictures.Count - 1)
					{
						level.PicBullet = _temp_pictures[(_temp_pictures.Count - 1).ToString()];
					}
				}
			}
			return;
		}

		// alq on the cursor is used only to test whether the shape lies in one of the three header
		// types.
		WelriTec.HeaderFooter headerFooter = _builder.alq();
		WelriTec.Fields.ShapeObject shapeObject = shapeBase as WelriTec.Fields.ShapeObject;
		bool inHeader = headerFooter != null
			&& (headerFooter.Type == WelriTec.Documents.HeaderFooterType.HeaderEven
				|| headerFooter.Type == WelriTec.Documents.HeaderFooterType.HeaderFirstPage
				|| headerFooter.Type == WelriTec.Documents.HeaderFooterType.HeaderOdd);

		// For image-bearing shapes, the shape gets the cursor through the OwnerHolder call, but
		// its DocPicture is what is appended, flagged IsShape and carrying the shape's character
		// format.
		if ((shapeBase.ShapeType == WelriTec.Documents.ShapeType.Image
				|| shapeBase.ShapeType == WelriTec.Documents.ShapeType.NonPrimitive
				|| shapeBase.ShapeType == WelriTec.Documents.ShapeType.CustomShape)
			&& shapeObject.HasImage)
		{
			//picture watermark
			if (inHeader && shapeBase.Name.StartsWith(WelriTec.BookmarkStart.b("", 16)))
			{
				// A header shape whose name has this prefix becomes the header's watermark instead
				// of content. WriteWatermark is set only while the document itself has no
				// watermark.
				if (_document.Watermark.Type == WelriTec.WatermarkType.NoWatermark)
				{
					headerFooter.WriteWatermark = true;
				}
				headerFooter.Watermark = shapeObject.nan();
				return;
			}
			((WelriTec.OwnerHolder)shapeBase).ᜀ(_builder);
			WelriTec.Fields.DocPicture picture = shapeObject.ImageData;
			picture.CharacterFormat.ᜆ(shapeBase.CharacterFormat);
			picture.IsShape = true;
			_builder.ᜀ((WelriTec.Interface.IDocumentObject)picture);
		}
		else
		{
			//text watermark
			if (inHeader && shapeBase.ShapeType == WelriTec.Documents.ShapeType.TextPlainText
				&& shapeBase.ShapePr.dwo(192)
				&& shapeBase.Name.StartsWith(WelriTec.BookmarkStart.b("", 16)))
			{
				if (_document.Watermark.Type == WelriTec.WatermarkType.NoWatermark)
				{
					headerFooter.WriteWatermark = true;
				}
				headerFooter.Watermark = shapeObject.ᝪ();
				return;
			}
			_builder.ᜀ((WelriTec.Interface.IDocumentObject)shapeBase);
		}
		// Shapes that were appended are pushed as ShapeObject. For a group the as cast yields
		// null, which is what gets pushed.
		_shapes.Push(shapeObject);
	}

	void IDocumentVisitor.ᜀ(WelriTec.Fields.ShapeObject shape)
	{
		// An OLE shape that is already a child of the cursor is passed to ᜉ, and the cursor stays
		// put, so _oldCursor is not saved. Any other shape becomes the cursor.
		if (shape.ShapeType == WelriTec.Documents.ShapeType.OleObject && _builder.ChildObjects.IndexOf(shape) > -1)
		{
			_builder.ᜉ(shape);
		}
		else
		{
			_oldCursor = this._builder;
			this._builder = shape;
		}
		// Recording the OLE shape here makes paragraph callbacks return early until the shape
		// closes.
		if (shape.IsOle)
		{
			this._shape = shape;
		}
	}

	void IDocumentVisitor.ᜁ(WelriTec.Fields.ShapeObject shape)
	{
		// Matches the entry branch that did not move the cursor: it only forgets the OLE shape and
		// skips the cursor restore.
		if (shape.ShapeType == WelriTec.Documents.ShapeType.OleObject && shape.Owner == null
			&& _shape != null && _builder.DocumentObjectType != WelriTec.Documents.DocumentObjectType.Shape)
		{
			_shape = null;
			return;
		}
		// Removes an empty trailing paragraph of the shape before the cursor returns to the saved
		// container.
		CheckParentType(WelriTec.Documents.DocumentObjectType.Shape);
		this._builder = this._oldCursor;
		_oldCursor = null;
		// A text box shape with an internal text box is replaced in its owner by that text box at
		// the same index.
		if (shape.ShapeType == WelriTec.Documents.ShapeType.TextBox && shape.HasInternalTextbox)
		{
			WelriTec.Fields.TextBox textBox = shape.InternerTextbox;
			WelriTec.DocumentObject docObj = shape.Owner;
			if (docObj != null)
			{
				int index = docObj.ChildObjects.IndexOf(shape);
				shape.RemoveSelf();
				docObj.ChildObjects.Insert(index, textBox);
			}
		}
		if (_shape != null)
		{
			// Each child of the OLE shape is passed to amd. A shape still marked IsOle whose
			// OleFormat.ObjectType has no text becomes an image.
			for (int i = 0; i < _shape.ChildObjects.Count; i++)
			{
				_shape.ChildObjects[i].amd();
			}
			if (_shape.IsOle && !Utilities2.HasText(_shape.OleFormat.ObjectType))
			{
				_shape.SetShapeType(WelriTec.Documents.ShapeType.Image);
			}
			_shape = null;
		}
	}

	public void ᜀ(sprᶑ pic)
	{
		// Public entry point that appends the picture object to the cursor without a type check.
		this._builder.ᜀ((WelriTec.Interface.IDocumentObject)pic);
	}
	#endregion

	#region Footnotes and Comments
	void IDocumentVisitor.ᜀ(WelriTec.FootnoteType type, bool isAutoNumbered, string customMarker, WelriTec.Formatting.CharacterFormat markerFormat)
	{
		// The footnote is entered as the cursor and also registered in the document's endnote or
		// footnote list.
		WelriTec.Fields.Footnote footnote = new WelriTec.Fields.Footnote((WelriTec.Interface.IDocument)_document, customMarker);
		footnote.FootnoteType = type;
		footnote.IsAutoNumbered = isAutoNumbered;
		if (markerFormat != null)
		{
			footnote.MarkerCharacterFormat.ImportContainer(markerFormat);
		}
		this.MoveToNewChild(footnote);
		if (footnote.FootnoteType == WelriTec.FootnoteType.Endnote)
		{
			_document.Endnotes.Add(footnote);
		}
		else
		{
			_document.Footnotes.Add(footnote);
		}
	}

	void IDocumentVisitor.ᜇ()
	{
		// Steps out of the footnote's TextBody if a paragraph left the cursor there. The cursor
		// must then be the footnote itself.
		if (_builder.DocumentObjectType == WelriTec.Documents.DocumentObjectType.Body)
		{
			this.MoveToParent();
		}
		if (_builder.DocumentObjectType != WelriTec.Documents.DocumentObjectType.Footnote)
		{
			throw new InvalidOperationException(WelriTec.BookmarkStart.b("", 8));
		}
		this.MoveToParent();
	}

	void IDocumentVisitor.ᜀ(int commentId, string initial, string author, DateTime dateTime, WelriTec.Formatting.CharacterFormat charFormat)
	{
		WelriTec.Fields.Comment comment = new WelriTec.Fields.Comment(_document);
		comment.CharacterFormat = charFormat;
		comment.Format.CommentId = commentId;
		comment.Format.Initial = initial;
		comment.Format.Author = author;
		comment.Format.DateTime = dateTime;
		this.MoveToNewChild(comment);
		// Expects the end mark on top and the start mark below it, for example start(7), end(7)
		// pushed in that order. Both are popped whether or not their ids match.
		if (_commentMarks.Count > 0)
		{
			WelriTec.Documents.CommentMark mark = _commentMarks.Peek();
			if (mark.CommentId == comment.Format.CommentId)
			{
				comment.CommentMarkEnd = mark;
			}
			_commentMarks.Pop();
			mark = _commentMarks.Peek();
			if (mark.CommentId == comment.Format.CommentId)
			{
				comment.CommentMarkStart = mark;
			}
			_commentMarks.Pop();
		}
	}

	void IDocumentVisitor.ᜈ()
	{
		// Climbs only out of table rows, cells and tables until the comment is reached, then
		// leaves the comment. Other container types do not move the cursor inside the loop.
		while (_builder.DocumentObjectType != WelriTec.Documents.DocumentObjectType.Comment)
		{
			switch (_builder.DocumentObjectType)
			{
				case WelriTec.Documents.DocumentObjectType.TableRow:
				case WelriTec.Documents.DocumentObjectType.TableCell:
				case WelriTec.Documents.DocumentObjectType.Table:
					this.MoveToParent();
					break;
			}
		}
		this.MoveToParent();
	}

	void IDocumentVisitor.ᜀ(int commentId)
	{
		WelriTec.Documents.CommentMark mark = new WelriTec.Documents.CommentMark(_document, commentId, WelriTec.Documents.CommentMarkType.CommentStart);
		// Each mark is placed inline and also pushed, so that the next comment can link its start
		// and end marks.
		this.AppendInline(mark);
		_commentMarks.Push(mark);
	}

	void IDocumentVisitor.ᜁ(int commentId)
	{
		WelriTec.Documents.CommentMark mark = new WelriTec.Documents.CommentMark(_document, commentId, WelriTec.Documents.CommentMarkType.CommentEnd);
		this.AppendInline(mark);
		_commentMarks.Push(mark);
	}
	#endregion

	#region Bookmarks
	void IDocumentVisitor.ᜀ(string name, int flags)
	{
		// A start whose name equals the string BookmarkStart.b returns for argument 14 is not
		// added. Other starts keep their flags.
		if (name != WelriTec.BookmarkStart.b("", 14))
		{
			WelriTec.BookmarkStart bookmarkStart = new WelriTec.BookmarkStart((WelriTec.Interface.IDocument)_document, name);
			bookmarkStart.Flags = flags;
			this.AppendInline(bookmarkStart);
		}
	}

	void IDocumentVisitor.ᜀ(string name)
	{
		// Ends with the name BookmarkStart.b returns for argument 8 are skipped, and the rest are
		// placed inline.
		if (name != WelriTec.BookmarkStart.b("", 8))
		{
			this.AppendInline(new WelriTec.BookmarkEnd((WelriTec.Interface.IDocument)_document, name));
		}
	}
	#endregion

	#region Tables
	void IDocumentVisitor.ᜉ()
	{
		this.MoveToNewChild(new WelriTec.Table((WelriTec.Interface.IDocument)_document));
	}

	void IDocumentVisitor.ᜊ()
	{
		// Close order matters: ApplyTableStyle reads the first row, SplitTable may move rows into
		// new tables, and later steps act only on this first part.
		if (_builder.DocumentObjectType != WelriTec.Documents.DocumentObjectType.Table)
		{
			throw new InvalidOperationException(WelriTec.BookmarkStart.b("", 12));
		}
		WelriTec.Table table = (WelriTec.Table)_builder;
		table.TableFormat.cdr();
		this.ApplyTableStyle(table);
		SplitTable(table);
		PaddingsAsTable(table);
		if (HasGridBefore(table))
		{
			NormalizeGridBefore(table);
		}
		if (table.Rows.Count > 0)
		{
			table.bfy();
		}
		this.MoveToParent();
		// The table is passed to ᜉ on its parent when it has no rows, for example after every row
		// was dropped at row close.
		if (table.Rows.Count == 0)
		{
			_builder.ᜉ(table);
		}
	}

	private void ApplyTableStyle(WelriTec.Table table)
	{
		// Needs a first row whose format holds key 4005. The id is turned back into a name by the
		// same scan as paragraph styles, and the first match wins.
		if (table.FirstRow == null || table.FirstRow.RowFormat.ᜐ(4005) == null)
		{
			return;
		}
		int styleId = (int)table.FirstRow.RowFormat.ᜐ(4005);
		string tableStyleName = string.Empty;
		foreach (KeyValuePair<string, int> pair in _demandCreator.ᜊ())
		{
			if (pair.Value == styleId)
			{
				tableStyleName = pair.Key;
				break;
			}
		}
		if (!_document.StyleNameIds.ContainsValue(tableStyleName))
		{
			return;
		}
		ag tableStyle = _document.Styles.FindByName(tableStyleName, WelriTec.Documents.StyleType.TableStyle) as ag;
		if (tableStyle != null)
		{
			table.ᜀ(tableStyle);
		}
	}

	private static bool HasGridBefore(WelriTec.Table table)
	{
		if (table.Rows.Count == 0)
		{
			return false;
		}
		// Only the first row decides whether grid-before handling runs.
		return table.Rows[0].RowFormat.dwo(5102);
	}

	private static void NormalizeGridBefore(WelriTec.Table table)
	{
		WelriTec.TableRow minRow = table.Rows[0];
		// Finds the row with the smallest grid-before value. Its first cell's padding, or the row
		// padding when the cell lacks key 3090, sets the left indent.
		int minGridBefore = (int)minRow.RowFormat.ᜐ(5102);
		foreach (WelriTec.TableRow row in table.Rows)
		{
			int gridBefore = (int)row.RowFormat.ᜐ(5102);
			if (gridBefore < minGridBefore)
			{
				minGridBefore = gridBefore;
				minRow = row;
			}
		}
		float leftPadding;
		if (minRow.Cells[0] != null && minRow.Cells[0].CellFormat.HasKey(3090))
		{
			leftPadding = minRow.Cells[0].CellFormat.Paddings.Left;
		}
		else
		{
			leftPadding = minRow.RowFormat.Paddings.Left;
		}
		// Example: a padding of 5.4 gives 108, and adding a minimum grid-before of 100 gives an
		// indent of 208.
		int leftIndent = (int)(leftPadding * 20f) + (int)minRow.RowFormat.ᜐ(5102);
		foreach (WelriTec.TableRow row in table.Rows)
		{
			WelriTec.Formatting.RowFormat rowFormat = row.RowFormat;
			// Each row keeps only its excess over the minimum. Rows of 150 and 100 give widths 50
			// and 0, and 0 is not stored.
			int width = (int)rowFormat.ᜐ(5102) - minGridBefore;
			if (width != 0)
			{
				rowFormat.GridBeforeWidth.ᜀ((float)width);
			}
			int currentIndent = (int)Math.Round((double)(rowFormat.LeftIndent * 20f));
			// Rows lacking key 4340, or whose rounded indent times 20 differs from 208, get
			// LeftIndent 208 / 20 = 10.4. Nothing changes when the indent or the minimum is 0.
			if (leftIndent != 0 && minGridBefore != 0)
			{
				if (!rowFormat.dwo(4340)
					|| (rowFormat.dwo(5102) && FloatComparer.ᜀ((float)currentIndent, (float)leftIndent, 0.001f) != 0))
				{
					rowFormat.LeftIndent = leftIndent / 20f;
				}
			}
			// Key 5102 is removed from every row afterwards, so this pass runs at most once per
			// table.
			rowFormat.Remove(5102);
		}
	}

	/// <summary>
	/// Gives rows without own paddings the default paddings when the first row has them.
	/// </summary>
	private static void PaddingsAsTable(WelriTec.Table table)
	{
		// Only the presence of the first row's left and right values matters. Each side is set to
		// 5.4 on rows that lack it.
		if (table.FirstRow == null)
		{
			return;
		}
		WelriTec.Formatting.RowFormat firstFormat = table.Rows[0].RowFormat;
		object leftPadding = firstFormat.ᜐ(4020);
		object rightPadding = firstFormat.ᜐ(4320);
		foreach (WelriTec.TableRow row in table.Rows)
		{
			WelriTec.Formatting.RowFormat rowFormat = row.RowFormat;
			if (leftPadding != null && rowFormat.ᜐ(4020) == null)
			{
				rowFormat.Paddings.Left = 5.4f;
			}
			if (rightPadding != null && rowFormat.ᜐ(4320) == null)
			{
				rowFormat.Paddings.Right = 5.4f;
			}
		}
	}

	/// <summary>
	/// Splits a table wherever a row does not fit the row before it.
	/// </summary>
	private static void SplitTable(WelriTec.Table table)
	{
		// After a split, the scan restarts at the first row of the new table, so each further
		// split works on the remainder.
		WelriTec.TableRow previous = null;
		WelriTec.TableRow row = table.FirstRow;
		int index = 0;
		while (row != null)
		{
			if (previous != null && !AreRowsCompatible(previous, row))
			{
				table = SplitAtRow(row);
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

	private static bool AreRowsCompatible(WelriTec.TableRow previous, WelriTec.TableRow row)
	{
		// Rows differ when the ᜀ check on their formats fails. A floating previous row then counts
		// as compatible without comparing content.
		if (!previous.RowFormat.ᜀ(row.RowFormat))
		{
			return false;
		}
		if (previous.RowFormat.IsFloating)
		{
			return true;
		}
		// Compares the first paragraph found in each row. When either is null, the rows count as
		// compatible.
		WelriTec.Documents.Paragraph first = (WelriTec.Documents.Paragraph)previous.GetChildElements(WelriTec.Documents.DocumentObjectType.Paragraph, true)[0];
		WelriTec.Documents.Paragraph second = (WelriTec.Documents.Paragraph)row.GetChildElements(WelriTec.Documents.DocumentObjectType.Paragraph, true)[0];
		if (first == null || second == null)
		{
			return true;
		}
		return first.ᜀ(second);
	}

	private static WelriTec.Table SplitAtRow(WelriTec.TableRow row)
	{
		// A new table and a paragraph with a hidden break mark are placed next to the original
		// through ᜂ. The given row and every row after it are then moved into the new table.
		WelriTec.Table table = row.ParentTable;
		WelriTec.Table newTable = new WelriTec.Table((WelriTec.Interface.IDocument)table.Document);
		table.ParentObject.ᜂ((WelriTec.DocumentObject)newTable, (WelriTec.DocumentObject)table);
		WelriTec.Documents.Paragraph separator = new WelriTec.Documents.Paragraph(table.Document);
		separator.BreakCharacterFormat.Hidden = true;
		table.ParentObject.ᜂ((WelriTec.DocumentObject)separator, (WelriTec.DocumentObject)table);
		WelriTec.Interface.IDocumentObject current = row;
		while (current != null)
		{
			WelriTec.Interface.IDocumentObject next = current.NextSibling;
			table.ᜉ((WelriTec.DocumentObject)current);
			((WelriTec.DocumentObject)newTable).ᜀ(current);
			current = next;
		}
		return newTable;
	}

	void IDocumentVisitor.ᜋ()
	{
		// Creates a new row under the cursor and enters it. The row-close callback below applies
		// its format and returns to the table.
		this.MoveToNewChild(new WelriTec.TableRow((WelriTec.Interface.IDocument)_document));
	}

	void IDocumentVisitor.ᜀ(WelriTec.Formatting.RowFormat rowFormat)
	{
		// A row may only close when the cursor is exactly on it.
		if (_builder.DocumentObjectType != WelriTec.Documents.DocumentObjectType.TableRow)
		{
			throw new InvalidOperationException(WelriTec.BookmarkStart.b("", 18));
		}
		WelriTec.TableRow row = (WelriTec.TableRow)_builder;
		CellFormatCollection cellFormats;
		// When the row has a change revision, the cell formats are taken from the revision instead
		// of from the row.
		if (rowFormat.IsChangedFormat && rowFormat.HasFormatRevision)
		{
			cellFormats = (CellFormatCollection)rowFormat.FormatRevision.ᜀ().ᜐ(5100);
		}
		else
		{
			cellFormats = (CellFormatCollection)rowFormat.ᜐ(5100);
		}
		// A row without cell formats moves the cursor up and passes the row to amd.
		if (cellFormats == null)
		{
			this.MoveToParent();
			row.amd();
			return;
		}
		row.HasTblPrEx = true;
		// The incoming format is copied into the row before ApplyCellFormats, which reads key 5100
		// from the row's own format. Key 5100 is removed only after cells, revisions and paddings
		// are done.
		row.RowFormat.ᜄ(rowFormat);
		this.MergeExtraCells(row, cellFormats);
		ApplyCellFormats(row);
		ApplyCellRevisions(row);
		this.ApplyRowPaddings(rowFormat, row);
		row.RowFormat.Remove(5100);
		this.ApplyRowRevision(row);
		FormatRevisionInfo revision = row.RowFormat.FormatRevision;
		if (revision != null)
		{
			revision.ᜀ().Remove(5100);
		}
		BidiFormatter.ᜀ(row.RowFormat);
		this.ClearMergedCells(row);
		row.ᜅ();
		this.MoveToParent();
	}

	private void ApplyRowRevision(WelriTec.TableRow row)
	{
		// Takes the ᜊ and ᜋ values from the row's revision for the new edit revisions.
		if (row.RowFormat.FormatRevision == null)
		{
			return;
		}
		FormatRevisionInfo revision = row.RowFormat.FormatRevision;
		bool inserted = true;
		bool deleted = true;
		// A row is marked inserted or deleted only if every cell's last paragraph break carries
		// that revision. A row with no cells gets both marks.
		foreach (WelriTec.TableCell cell in row.Cells)
		{
			inserted &= cell.LastParagraph != null && cell.LastParagraph.BreakCharacterFormat.HasInsertRevision;
			deleted &= cell.LastParagraph != null && cell.LastParagraph.BreakCharacterFormat.HasDeleteRevision;
		}
		if (inserted)
		{
			row.RowFormat.IsInsertRevision = true;
			((WelriTec.Formatting.WordAttrCollection)row.RowFormat).InsertRevision = new EditRevision(WelriTec.Documents.Converters.EditRevisionType.Insertion, revision.ᜊ(), revision.ᜋ());
		}
		if (deleted)
		{
			row.RowFormat.IsDeleteRevision = true;
			row.RowFormat.DeleteRevision = new EditRevision(WelriTec.Documents.Converters.EditRevisionType.Deletion, revision.ᜊ(), revision.ᜋ());
		}
	}

	/// <summary>
	/// Moves the content of cells beyond the described cells into the last described cell.
	/// </summary>
	private void MergeExtraCells(WelriTec.TableRow row, CellFormatCollection cellFormats)
	{
		// Example: five cells and three formats move the content of cells 3 and 4 into cell 2. The
		// index stays fixed because removing a cell shifts the next one into its place.
		if (row == null || cellFormats == null)
		{
			return;
		}
		if (row.Cells.Count <= cellFormats.Count)
		{
			return;
		}
		WelriTec.TableCell lastCell = row.Cells[cellFormats.Count - 1];
		int index = cellFormats.Count;
		while (index < row.Cells.Count)
		{
			WelriTec.TableCell extraCell = row.Cells[index];
			// The inner loop ends only because each Add takes the child out of the extra cell.
			while (extraCell.ChildObjects.Count > 0)
			{
				lastCell.ChildObjects.Add(extraCell.ChildObjects[0]);
			}
			row.Cells.Remove(extraCell);
		}
	}

	private void ApplyRowPaddings(WelriTec.Formatting.RowFormat rowFormat, WelriTec.TableRow row)
	{
		// Cells marked SamePaddingsAsTable are skipped, as is every cell when the row padding is
		// default. Each side is copied only where the cell lacks it and the row has it: keys 1 to
		// 4 pair with Left, Right, Top and Bottom as coded.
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

	private void ClearMergedCells(WelriTec.TableRow row)
	{
		// Only cells that continue a horizontal merge are cleared. A lone paragraph is kept but
		// emptied, and other content is replaced by one new empty paragraph.
		for (int i = 0; i < row.Cells.Count; i++)
		{
			WelriTec.TableCell cell = row.Cells[i];
			if (cell.CellFormat.HorizontalMerge != WelriTec.Documents.CellMerge.Continue)
			{
				continue;
			}
			if (cell.ChildObjects.Count == 1 && cell.ChildObjects[0].DocumentObjectType == WelriTec.Documents.DocumentObjectType.Paragraph)
			{
				WelriTec.Documents.Paragraph par = (WelriTec.Documents.Paragraph)cell.ChildObjects[0];
				if (par.HasChildElements)
				{
					par.ChildObjects.Clear();
				}
			}
			else if (cell.HasChildElements)
			{
				cell.ChildObjects.Clear();
				((WelriTec.DocumentObject)cell).ᜀ((WelriTec.Interface.IDocumentObject)new WelriTec.Documents.Paragraph(_document));
			}
		}
	}

	private static void ApplyCellFormats(WelriTec.TableRow row)
	{
		// Assigns formats to cells by position, and stops when either the formats or the cells run
		// out.
		CellFormatCollection cellFormats = (CellFormatCollection)row.RowFormat.ᜐ(5100);
		WelriTec.TableCell cell = row.Cells[0];
		int index = 0;
		while (cell != null && index < cellFormats.Count)
		{
			cell.CellFormat = cellFormats.ᜀ(index);
			index++;
			cell = index < cellFormats.Count ? row.Cells[index] : null;
		}
		if (cell != null)
		{
			RemoveSiblings(cell, null);
		}
	}

	/// <summary>
	/// Removes the given object and its following siblings up to, but not including, the end object.
	/// </summary>
	internal static void RemoveSiblings(WelriTec.DocumentObject start, WelriTec.DocumentObject end)
	{
		// A null end removes through the last sibling. A non-null end must share the start's
		// parent, otherwise an ArgumentException is thrown before anything is removed.
		if (end != null && end.ParentObject != start.ParentObject)
		{
			throw new ArgumentException(WelriTec.BookmarkStart.b("", 10));
		}
		WelriTec.DocumentObject current = start;
		while (current != end)
		{
			WelriTec.DocumentObject next = current.NextSibling as WelriTec.DocumentObject;
			current.amd();
			current = next;
		}
	}

	private static void ApplyCellRevisions(WelriTec.TableRow row)
	{
		// Runs only for rows with a change revision. A revision without cell formats calls ᝊ on
		// the row format.
		if (!row.RowFormat.HasFormatRevision || !row.RowFormat.IsChangedFormat)
		{
			return;
		}
		FormatRevisionInfo revision = row.RowFormat.FormatRevision;
		WelriTec.Formatting.RowFormat revisionFormat = (WelriTec.Formatting.RowFormat)row.RowFormat.FormatRevision.ᜀ();
		CellFormatCollection cellFormats = (CellFormatCollection)revisionFormat.ᜐ(5100);
		if (cellFormats == null)
		{
			row.RowFormat.ᝊ();
			return;
		}
		int index = 0;
		// Each cell gets a revision built from the revision format at the same index, with the row
		// revision's ᜊ and ᜋ values. A count mismatch throws after the loop has run.
		for (; index < row.Cells.Count; index++)
		{
			WelriTec.TableCell cell = row.Cells[index];
			WelriTec.Formatting.CellFormat cellFormat = cellFormats.ᜀ(index);
			FormatRevisionInfo cellRevision = new FormatRevisionInfo(cellFormat, revision.ᜊ(), revision.ᜋ());
			cell.CellFormat.IsChangedFormat = true;
			cell.CellFormat.FormatRevision = cellRevision;
			((WelriTec.OwnerHolder)cellFormat).ᜀ(cell);
		}
		if (index != cellFormats.Count)
		{
			throw new InvalidOperationException(WelriTec.BookmarkStart.b("", 4));
		}
	}

	void IDocumentVisitor.ᜌ()
	{
		// Creates a new cell under the cursor and enters it. The cell-close callback below checks
		// that the cursor is that cell.
		this.MoveToNewChild(new WelriTec.TableCell(_document));
	}

	void IDocumentVisitor.ᜍ()
	{
		// A cell may only close when the cursor is exactly on it.
		if (_builder.DocumentObjectType != WelriTec.Documents.DocumentObjectType.TableCell)
		{
			throw new InvalidOperationException(WelriTec.BookmarkStart.b("", 9));
		}
		this.MoveToParent();
	}
	#endregion

	#region Markup
	public void CloseSmartTag()
	{
		// Leaves only one smart tag level per call. The paragraph-close callback loops to close
		// nested ones.
		if (this._builder.DocumentObjectType == WelriTec.Documents.DocumentObjectType.SmartTag)
		{
			this.MoveToParent();
		}
	}

	void IDocumentVisitor.ᜎ()
	{
		this.CloseSmartTag();
	}

	void IDocumentVisitor.ᜀ(MarkupLevelProvider markup)
	{
		// The converter context may take the markup node itself. Otherwise the markup is entered
		// as a new child.
		if (!_converterContext.ᜀ((MarkupNode)markup, _builder))
		{
			this.MoveToNewChild((WelriTec.DocumentObject)markup);
		}
	}

	public void CloseCustomXml()
	{
		// Nothing moves when the converter context handles the current container.
		if (_converterContext.ᜀ((WelriTec.DocumentContainer)_builder))
		{
			return;
		}
		if (this._builder.DocumentObjectType == WelriTec.Documents.DocumentObjectType.CustomXml)
		{
			this.MoveToParent();
		}
	}

	void IDocumentVisitor.ᜏ()
	{
		this.CloseCustomXml();
	}
	#endregion

	#region Navigation
	private void MoveToNewChild(WelriTec.DocumentObject obj)
	{
		// Buffered marks are flushed after entering, so they land in the new paragraph or in the
		// new container's last paragraph.
		this._builder.ᜀ((WelriTec.Interface.IDocumentObject)obj);
		this._builder = obj;
		this.FlushPendingInlines();
	}

	private void MoveToChildObject(WelriTec.DocumentObject obj)
	{
		// Enters an existing object, such as a section's body or header, without appending it.
		this._builder = obj;
		this.FlushPendingInlines();
	}

	private void MoveToParent()
	{
		// Flushes before leaving, so buffered marks go into the container being left.
		this.FlushPendingInlines();
		this._builder = this._builder.ParentObject;
	}

	/// <summary>
	/// Places a mark in the current container, or keeps it until a paragraph can take it.
	/// </summary>
	private void AppendInline(WelriTec.DocumentObject obj)
	{
		// Objects that IsInlineNode rejects are buffered. Bookmark starts go before a trailing
		// form field. In a row they go to the last cell's last paragraph, and they are dropped
		// when that cell has none.
		if (!this.IsInlineNode(obj))
		{
			runOrSdt_SdtCell.Add(obj);
			return;
		}
		if (obj is WelriTec.BookmarkStart && _builder.LastChild is WelriTec.Fields.FormField)
		{
			_builder.ChildObjects.Insert(_builder.ChildObjects.Count - 1, obj);
			return;
		}
		if (_builder is WelriTec.TableRow)
		{
			WelriTec.TableCell cell = (_builder as WelriTec.TableRow).LastCell;
			WelriTec.Documents.Paragraph par = cell.LastParagraph as WelriTec.Documents.Paragraph;
			if (par != null)
			{
				((WelriTec.DocumentObject)par).ᜀ((WelriTec.Interface.IDocumentObject)obj);
			}
			return;
		}
		_builder.ᜀ((WelriTec.Interface.IDocumentObject)obj);
	}

	private bool IsInlineNode(WelriTec.DocumentObject obj)
	{
		// Custom XML counts as inline only at the Inline markup level. Every type not listed here
		// is treated as not inline.
		switch (obj.DocumentObjectType)
		{
			case WelriTec.Documents.DocumentObjectType.CommentMark:
			case WelriTec.Documents.DocumentObjectType.SmartTag:
			case WelriTec.Documents.DocumentObjectType.OfficeMath:
			case WelriTec.Documents.DocumentObjectType.SubDocument:
			case WelriTec.Documents.DocumentObjectType.Comment:
			case WelriTec.Documents.DocumentObjectType.Footnote:
			case WelriTec.Documents.DocumentObjectType.TextRange:
			case WelriTec.Documents.DocumentObjectType.Field:
			case WelriTec.Documents.DocumentObjectType.FieldMark:
			case WelriTec.Documents.DocumentObjectType.TextFormField:
			case WelriTec.Documents.DocumentObjectType.DropDownFormField:
			case WelriTec.Documents.DocumentObjectType.BookmarkStart:
			case WelriTec.Documents.DocumentObjectType.BookmarkEnd:
			case WelriTec.Documents.DocumentObjectType.Shape:
			case WelriTec.Documents.DocumentObjectType.ShapeGroup:
				return true;
			case WelriTec.Documents.DocumentObjectType.CustomXml:
				return ((MarkupLevelProvider)obj).ᜁ() == WelriTec.Documents.Markup.MarkupLevel.Inline;
			default:
				return false;
		}
	}

	/// <summary>
	/// Appends the kept marks to the current paragraph, or to the last paragraph of the current container.
	/// </summary>
	private void FlushPendingInlines()
	{
		if (runOrSdt_SdtCell.Count == 0)
		{
			return;
		}
		// When neither the cursor nor its last child is a paragraph, the buffer is kept for a
		// later move. Buffered objects are appended in their original order.
		WelriTec.DocumentObject target = _builder.DocumentObjectType == WelriTec.Documents.DocumentObjectType.Paragraph
			? _builder
			: _builder.LastChild;
		if (!(target is WelriTec.Documents.Paragraph))
		{
			return;
		}
		foreach (WelriTec.DocumentObject obj in runOrSdt_SdtCell)
		{
			target.ᜀ((WelriTec.Interface.IDocumentObject)obj);
		}
		runOrSdt_SdtCell.Clear();
	}
	#endregion
}
