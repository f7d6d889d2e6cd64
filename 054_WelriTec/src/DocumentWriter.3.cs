/*
 * Builds a Document tree from a sequence of builder calls by keeping a cursor, `current`, which
 * start calls move into a newly added element and end calls move back to its parent. Open fields,
 * OLE data from field separators, inserted shapes and comment marks are kept on stacks, so that a
 * later separator, field end, shape end or comment call can pair with what was opened before it.
 * Elements that InsertInline finds not inline wait in a pending list and are moved into a
 * paragraph whenever the cursor moves. When a row or table ends, cell formats, paddings, revisions
 * and grid indents are settled, and a table whose rows differ is split into several tables.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Fields.Shape;
using WelriTec.Formatting;
using WelriTec.Interface;

/// <summary>
/// Builder class for easily constructing a document by using cursor-like writing.
/// </summary>
internal class DocumentWriter : IDocumentBuilder
{
  /// <summary>
  /// The document being built.
  /// </summary>
  private readonly Document document;

  /// <summary>
  /// Supplies the style name-to-id pairs (ᜊ) used to turn style ids back into names, the
  /// list-id-to-name map (ᜅ) read by ApplyList, and the object from ᜆ() whose ᜀ is called when a
  /// page field ends.
  /// </summary>
  private ListNumbering listNumbering;

  /// <summary>
  /// The object at the cursor.
  /// </summary>
  private DocumentObject current;

  /// <summary>
  /// The object to return to when the current shape ends.
  /// </summary>
  private DocumentObject savedCurrent;

  /// <summary>
  /// The OLE shape waiting for its field.
  /// </summary>
  private ShapeObject pendingShape;

  /// <summary>
  /// Decides whether a custom XML block is skipped when it starts or ends (ᜀ returning true means
  /// skip); ᜁ is called on it when the document ends.
  /// </summary>
  private readonly NodeFilter nodeFilter;

  private readonly ImportOptions importOptions;

  /// <summary>
  /// Static, so one map is shared by every writer; keys are the decimal insertion position ("0",
  /// "1", ...), which lets key N be matched with a list level whose PicBulletId is N. It is cleared
  /// at each document end.
  /// </summary>
  private static Dictionary<string, DocPicture> pictureBullets;

  /// <summary>
  /// Open fields with the innermost on top: a field start pushes, a TOC separator swaps the top for
  /// the TOC field, and a field end pops.
  /// </summary>
  private readonly Stack fieldStack = new Stack();

  /// <summary>
  /// OLE info passed to the separators of EMBED and LINK fields, popped again at the field end when
  /// a shape is waiting for it.
  /// </summary>
  private Stack<sprἢ> oleInfoStack = new Stack<sprἢ>();

  /// <summary>
  /// Shapes pushed as they are inserted; BuildOleField pops one when no OLE shape is pending, and
  /// every paragraph end clears the stack.
  /// </summary>
  private Stack<ShapeObject> shapeStack = new Stack<ShapeObject>();

  /// <summary>
  /// Start and end comment marks in the order they were written, so when a comment arrives its end
  /// mark is on top and its start mark just below.
  /// </summary>
  private Stack<CommentMark> commentMarks = new Stack<CommentMark>();

  /// <summary>
  /// Begin after a field start, Seperate after its separator and End after its end; incoming text
  /// counts as field code only while the state is Begin.
  /// </summary>
  private FieldCharType fieldCharType = FieldCharType.Unknown;

  /// <summary>
  /// Elements that could not go into a paragraph when they arrived; FlushPendingInlines empties it
  /// into the next paragraph the cursor reaches.
  /// </summary>
  private readonly ArrayList pendingInlines = new ArrayList();

  /// <summary>
  /// The cursor starts at the document root, the only place where a footnote separator may be
  /// started.
  /// </summary>
  internal DocumentWriter(Document document, ImportOptions options, ListNumbering numbering)
  {
    this.listNumbering = numbering;
    this.document = document;
    this.current = (DocumentObject) document;
    this.nodeFilter = new NodeFilter();
    this.importOptions = options;
  }

  /// <summary>
  /// Starts the document
  /// </summary>
  void IDocumentBuilder.ᜀ()
  {
    // Runs on the document's style collection before any content is written.
    StyleUtility.ᜀ(this.document.Styles, false);
  }

  /// <summary>
  /// Ends the document
  /// </summary>
  void IDocumentBuilder.ᜀ(bool accepted)
  {
    this.nodeFilter.ᜁ();
    // Emptying the static map means bullet keys in the next document start again at "0".
    DocumentWriter.pictureBullets.Clear();
  }

  /// <summary>
  /// Inserts a new section at the point of the cursor in the document.
  /// </summary>
  /// <param name="source">The properties of the section.</param>
  void IDocumentBuilder.ᜀ(SectionSource source)
  {
    Section section = new Section(this.document);
    section.ᜀ(source);
    // When the section source carries a format revision, the revised source is applied to the same
    // section as well.
    if (source.IsChangedFormat)
      (source.FormatRevision.ᜀ() as SectionSource).ᜀ(section);
    // The section becomes the cursor, so the body and header/footer calls that follow start from
    // it.
    this.InsertAndEnter((DocumentObject) section);
  }

  /// <summary>
  /// Ends the current section.
  /// </summary>
  void IDocumentBuilder.ᜁ()
  {
    // Only a section can be ended here; any other cursor raises an InvalidOperationException.
    if (this.current.DocumentObjectType != DocumentObjectType.Section)
      throw new InvalidOperationException(BookmarkStart.b("", 5));
    this.MoveToParent();
  }

  /// <summary>
  /// Moves the current pos to the body of the current section.
  /// </summary>
  void IDocumentBuilder.ᜂ()
  {
    // If the cursor is not on a section the call does nothing and the cursor stays.
    if (!(this.current is Section))
      return;
    this.MoveTo((DocumentObject) (this.current as Section).Body);
  }

  /// <summary>
  /// Ends the body element.
  /// </summary>
  void IDocumentBuilder.ᜃ()
  {
    // CloseElement first climbs out of any table left open inside the body; the step up then
    // returns from the body to its section.
    this.CloseElement(DocumentObjectType.Body);
    this.MoveToParent();
  }

  /// <summary>
  /// Moves the current pos to the header or footer of the current section.
  /// </summary>
  /// <param name="headerFooterType">The type of the header footer.</param>
  void IDocumentBuilder.ᜀ(HeaderFooterType headerFooterType)
  {
    if (!(this.current is Section))
      return;
    Section section = this.current as Section;
    // A header/footer type not listed below leaves the cursor where it is.
    switch (headerFooterType)
    {
      case HeaderFooterType.HeaderEven:
        this.MoveTo((DocumentObject) section.HeadersFooters.EvenHeader);
        break;
      case HeaderFooterType.HeaderOdd:
        this.MoveTo((DocumentObject) section.HeadersFooters.OddHeader);
        break;
      case HeaderFooterType.FooterEven:
        this.MoveTo((DocumentObject) section.HeadersFooters.EvenFooter);
        break;
      case HeaderFooterType.FooterOdd:
        this.MoveTo((DocumentObject) section.HeadersFooters.OddFooter);
        break;
      case HeaderFooterType.HeaderFirstPage:
        this.MoveTo((DocumentObject) section.HeadersFooters.FirstPageHeader);
        break;
      case HeaderFooterType.FooterFirstPage:
        this.MoveTo((DocumentObject) section.HeadersFooters.FirstPageFooter);
        break;
    }
  }

  /// <summary>
  /// Ends the header footer element.
  /// </summary>
  void IDocumentBuilder.ᜄ()
  {
    // As with the body, open tables are closed and a trailing empty paragraph is dropped before
    // returning to the section.
    this.CloseElement(DocumentObjectType.HeaderFooter);
    this.MoveToParent();
  }

  /// <summary>
  /// Closes unfinished tables before the element of the given type ends.
  /// </summary>
  private void CloseElement(DocumentObjectType type)
  {
    // Already at the element being ended, or inside a text box: only the trailing empty paragraph
    // of a header/footer or shape is removed and the cursor is left for the caller to move.
    if (this.current.DocumentObjectType == type || this.current.Owner is WelriTec.Fields.TextBox)
    {
      if (type == DocumentObjectType.HeaderFooter || type == DocumentObjectType.Shape)
        DocumentWriter.RemoveTrailingEmptyParagraph(this.current);
      return;
    }
    // Cursor in a cell: it climbs cell to row, row to table, calls alx on the row, runs
    // SplitDifferentRows on the table, and ends at the table's parent, so the caller's own
    // MoveToParent then leaves the body or header/footer.
    if (this.current.DocumentObjectType == DocumentObjectType.TableCell)
    {
      this.MoveToParent();
      TableRow row = (TableRow) this.current;
      this.MoveToParent();
      row.alx();
      Table table = (Table) this.current;
      DocumentWriter.SplitDifferentRows(table);
      this.MoveToParent();
      return;
    }
    // Cursor on a row: climbs to the table and then to its parent, without splitting the table.
    if (this.current.DocumentObjectType == DocumentObjectType.TableRow)
    {
      TableRow row = (TableRow) this.current;
      this.MoveToParent();
      row.alx();
      this.MoveToParent();
      return;
    }
    // The remaining case must be a table; it is left without the style, padding and indent work
    // done by the table end call.
    if (this.current.DocumentObjectType != DocumentObjectType.Table)
      throw new InvalidOperationException(BookmarkStart.b("", 19));
    this.MoveToParent();
  }

  /// <summary>
  /// Insert the footnote/endnote separator type.
  /// </summary>
  void IDocumentBuilder.ᜀ(FootnoteSeparatorType separatorType)
  {
    // Separators can only be started while the cursor is on the document root; otherwise an
    // InvalidOperationException is raised.
    if ((object) this.current != (object) this.document)
      throw new InvalidOperationException(BookmarkStart.b("", 5));
    // The separator body is registered in the document's FootnoteSeparators and becomes the cursor
    // directly, rather than through InsertAndEnter, so no pending inlines are flushed here.
    FootnoteSeparatorBody separator = new FootnoteSeparatorBody(this.document, separatorType);
    this.document.FootnoteSeparators.ᜀ(separatorType, separator);
    this.current = (DocumentObject) separator;
  }

  /// <summary>
  /// Ends the separator and restores the current position to the document.
  /// </summary>
  void IDocumentBuilder.ᜅ()
  {
    // The separator's trailing empty paragraph is dropped and the cursor goes straight back to the
    // document root.
    DocumentWriter.RemoveTrailingEmptyParagraph(this.current);
    this.current = (DocumentObject) this.document;
  }

  /// <summary>
  /// Removes the last child if it is an empty paragraph.
  /// </summary>
  /// <param name="parentObject"></param>
  private static void RemoveTrailingEmptyParagraph(DocumentObject parentObject)
  {
    // Only the very last child is checked; an empty paragraph earlier in the list is kept.
    DocumentObject lastChild = parentObject.LastChild;
    if (lastChild is Paragraph && !((Paragraph) lastChild).HasChildElements)
      lastChild.alx();
  }

  /// <summary>
  /// Inserts a paragraph at the point of the cursor
  /// </summary>
  void IDocumentBuilder.ᜆ()
  {
    // While an OLE shape is pending and shapes are waiting on the stack, a paragraph start inside
    // an existing paragraph adds nothing, so the shape content stays in the current paragraph.
    if (this.pendingShape != null && this.shapeStack.Count > 0 && this.current is Paragraph)
      return;
    // In a footnote the cursor first moves into the footnote's text body, and the new paragraph is
    // added there.
    if (this.current is Footnote)
    {
      Paragraph paragraph = new Paragraph(this.document);
      this.MoveTo((DocumentObject) (this.current as Footnote).TextBody);
      this.InsertAndEnter((DocumentObject) paragraph);
    }
    else if (this.current is FootnoteSeparatorBody)
    {
      Paragraph paragraph = new Paragraph(this.document);
      // The separator's body is created on the first paragraph; the paragraph is tied to that body
      // through OwnerHolder.ᜀ instead of AddChild, then the cursor moves onto it.
      if ((this.current as FootnoteSeparatorBody).ᜀ() == null)
        (this.current as FootnoteSeparatorBody).ᜀ(new Body(this.document, this.current));
      ((OwnerHolder) paragraph).ᜀ((this.current as FootnoteSeparatorBody).ᜀ());
      this.MoveTo((DocumentObject) paragraph);
    }
    else if (this.current is Comment)
    {
      // In a comment the paragraph goes into the comment's body, the same way as for footnotes.
      Paragraph paragraph = new Paragraph(this.document);
      this.MoveTo((DocumentObject) (this.current as Comment).Body);
      this.InsertAndEnter((DocumentObject) paragraph);
    }
    else
      this.InsertAndEnter((DocumentObject) new Paragraph(this.document));
  }

  /// <summary>
  /// Applies the format and ends the current paragraph.
  /// </summary>
  void IDocumentBuilder.ᜀ(ParagraphFormat paraFormat, CharacterFormat characterFormat)
  {
    // While an OLE shape is pending the paragraph end does nothing, so the cursor stays where the
    // shape content is being written.
    if (this.pendingShape != null)
      return;
    // Smart tags and custom XML containers still open inside the paragraph are closed first, so
    // the cursor is back on the paragraph before the check below.
    while (this.current.DocumentObjectType == DocumentObjectType.SmartTag)
      this.EndSmartTag();
    while (this.current.DocumentObjectType == DocumentObjectType.CustomXml)
      this.EndInlineContainer();
    // Any cursor other than a paragraph raises an InvalidOperationException.
    if (this.current.DocumentObjectType != DocumentObjectType.Paragraph)
      throw new InvalidOperationException(BookmarkStart.b("", 0));
    Paragraph paragraph = (Paragraph) this.current;
    paragraph.Format = paraFormat;
    // When the format holds key 10010, the revised format is tied to this paragraph and the list
    // format gets its own revision record, built from the same ᜊ() and ᜋ() values of the format
    // revision and marked as changed.
    if (paraFormat.HasKey(10010))
    {
      ((OwnerHolder) paraFormat.FormatRevision.ᜀ()).ᜀ(paragraph);
      paragraph.ListFormat.FormatRevision = new RevisionInfo(new WelriTec.Formatting.ListFormat((IParagraph) paragraph), paraFormat.FormatRevision.ᜊ(), paraFormat.FormatRevision.ᜋ());
      paragraph.ListFormat.IsChangedFormat = true;
    }
    // The paragraph style is applied before the list so ApplyList works on a paragraph that
    // already has its style; the break character format follows.
    this.ApplyParagraphStyle(paragraph, paraFormat);
    this.ApplyListFormat(paragraph, paraFormat);
    paragraph.BreakCharacterFormat.ᜆ(characterFormat);
    StyleUtility.ᜀ(paragraph.Format);
    // After leaving the paragraph the cursor is on its container; if that container belongs to a
    // comment, one more step returns the cursor to the comment itself.
    this.MoveToParent();
    if (this.current.Owner is Comment)
      this.MoveToParent();
    // Clearing the stack at every paragraph end means BuildOleField never pops a shape inserted in
    // an earlier paragraph.
    if (this.shapeStack.Count > 0)
      this.shapeStack.Clear();
  }

  /// <summary>
  /// Applies the paragraph style of the format and of its revision.
  /// </summary>
  private void ApplyParagraphStyle(Paragraph paragraph, ParagraphFormat paraFormat)
  {
    if (paragraph == null)
      return;
    // Key 1000 holds a numeric style id; the first name whose id matches is used, and the name
    // stays empty when none does. For example, with the pair ("Heading1", 7) an id of 7 gives
    // "Heading1".
    if (paraFormat.ᜐ(1000) != null)
    {
      int styleId = (int) paraFormat.ᜐ(1000);
      string styleName = string.Empty;
      foreach (KeyValuePair<string, int> keyValuePair in this.listNumbering.ᜊ())
      {
        if (keyValuePair.Value == styleId)
        {
          styleName = keyValuePair.Key;
          break;
        }
      }
      // The name must also appear among the document's StyleNameIds values, and the style must be
      // a paragraph style, before it is applied.
      if (this.document.StyleNameIds.ContainsValue(styleName))
      {
        IParagraphStyle paragraphStyle = this.document.Styles.FindByName(styleName, StyleType.ParagraphStyle) as IParagraphStyle;
        if (paragraphStyle != null)
          paragraph.ᜀ(paragraphStyle);
      }
    }
    // The revised format's style id is resolved the same way, but that style is applied as the
    // base of the revised format instead of being assigned to the paragraph.
    if (paraFormat.FormatRevision == null || paraFormat.FormatRevision.ᜀ().ᜐ(1000) == null)
      return;
    int revisionStyleId = (int) paraFormat.FormatRevision.ᜀ().ᜐ(1000);
    string revisionStyleName = string.Empty;
    foreach (KeyValuePair<string, int> keyValuePair in this.listNumbering.ᜊ())
    {
      if (keyValuePair.Value == revisionStyleId)
      {
        revisionStyleName = keyValuePair.Key;
        break;
      }
    }
    if (!this.document.StyleNameIds.ContainsValue(revisionStyleName))
      return;
    IParagraphStyle revisionStyle = this.document.Styles.FindByName(revisionStyleName, StyleType.ParagraphStyle) as IParagraphStyle;
    if (revisionStyle == null)
      return;
    paraFormat.FormatRevision.ᜀ().ApplyBase(revisionStyle.ParagraphFormat);
  }

  /// <summary>
  /// Applies the list of the format and of its revision.
  /// </summary>
  private void ApplyListFormat(Paragraph paragraph, ParagraphFormat paraFormat)
  {
    if (paragraph == null)
      return;
    // -1 stands for "no list id in the format"; ApplyList leaves the list format unchanged for it,
    // since it is neither 0 nor positive.
    int listId = -1;
    int revisionListId = -1;
    object level = null;
    object revisionLevel = null;
    // Key 1120 holds the list id and key 1110 the level; each is read from the format and, when
    // the format is changed, from its revision too.
    if (paraFormat.dwz(1120))
      listId = (int) paraFormat.ᜐ(1120);
    if (paraFormat.IsChangedFormat && paraFormat.FormatRevision.ᜀ().dwz(1120))
      revisionListId = (int) paraFormat.FormatRevision.ᜀ().ᜐ(1120);
    if (paraFormat.dwz(1110))
      level = paraFormat.ᜐ(1110);
    if (paraFormat.IsChangedFormat && paraFormat.FormatRevision.ᜀ().dwz(1110))
      revisionLevel = paraFormat.FormatRevision.ᜀ().ᜐ(1110);
    this.ApplyList(paragraph.ListFormat, listId, level);
    // The revision list is applied only for a changed format, to the revised list format held by
    // the list format's revision.
    if (!paraFormat.IsChangedFormat)
      return;
    this.ApplyList(paragraph.ListFormat.FormatRevision.ᜀ() as WelriTec.Formatting.ListFormat, revisionListId, revisionLevel);
  }

  /// <summary>
  /// Applies the list format via number or list style name.
  /// </summary>
  /// <param name="listFormat">The list format.</param>
  /// <param name="listId">The id of the list.</param>
  /// <param name="levelNumber">The list level, or null.</param>
  private void ApplyList(WelriTec.Formatting.ListFormat listFormat, int listId, object levelNumber)
  {
    // An id of 0 marks the list format as an empty list and applies no style, level or LFO name.
    if (listId == 0)
    {
      listFormat.IsEmptyList = true;
      return;
    }
    // Negative ids, and positive ids not found among the list style names, leave the list format
    // untouched, level included.
    if (listId <= 0 || !this.document.ListStyles.ListStyleNames.ContainsKey(listId.ToString()))
      return;
    if (levelNumber != null)
    {
      // Levels above 8 are clamped, so a level of 11 becomes 8; lower levels, negative ones
      // included, pass through unchanged.
      int level = (int) levelNumber;
      if (level > 8)
        level = 8;
      listFormat.ListLevelNumber = level;
    }
    string styleName = this.document.ListStyles.ListStyleNames[listId.ToString()];
    ListStyle listStyle = this.document.ListStyles.FindByName(styleName);
    if (listStyle == null)
      return;
    // The base style name is looked up as a key, and the name it yields is looked up again as a
    // key; only if both lookups hit does styleName switch, otherwise the id's own name is kept.
    if (!string.IsNullOrEmpty(listStyle.BaseListStyleName) && this.document.ListStyles.ListStyleNames.ContainsKey(listStyle.BaseListStyleName))
    {
      string baseName = this.document.ListStyles.ListStyleNames[listStyle.BaseListStyleName];
      if (this.document.ListStyles.ListStyleNames.ContainsKey(baseName))
        styleName = this.document.ListStyles.ListStyleNames[baseName];
    }
    if (styleName != null)
      listFormat.ApplyStyle(styleName);
    // The LFO style name is set only when the numbering map has an entry for this list id.
    if (!this.listNumbering.ᜅ().ContainsKey(listId))
      return;
    listFormat.LFOStyleName = this.listNumbering.ᜅ()[listId];
  }

  /// <summary>
  /// Applies the table style referenced by the first row.
  /// </summary>
  private void ApplyTableStyle(Table table)
  {
    // The table style id comes from the first row's key 4005; tables with no rows or no such value
    // keep their style.
    if (table.FirstRow == null || table.FirstRow.RowFormat.ᜐ(4005) == null)
      return;
    int styleId = (int) table.FirstRow.RowFormat.ᜐ(4005);
    string styleName = string.Empty;
    // The same reverse lookup as for paragraph styles: the first name whose id matches, or an
    // empty name.
    foreach (KeyValuePair<string, int> keyValuePair in this.listNumbering.ᜊ())
    {
      if (keyValuePair.Value == styleId)
      {
        styleName = keyValuePair.Key;
        break;
      }
    }
    if (!this.document.StyleNameIds.ContainsValue(styleName))
      return;
    TableStyleRef tableStyle = this.document.Styles.FindByName(styleName, StyleType.TableStyle) as TableStyleRef;
    if (tableStyle == null)
      return;
    table.ᜀ(tableStyle);
  }

  /// <summary>
  /// Inserts string at the point of the cursor in the document.
  /// </summary>
  /// <param name="text">The text to insert at the cursor.</param>
  /// <param name="format">The format.</param>
  void IDocumentBuilder.ᜀ(string text, CharacterFormat format)
  {
    Break lineBreak = null;
    if (text.Length == 1)
    {
      switch (text[0])
      {
        case '\v':
        case '\r':
          lineBreak = new Break((IDocument) this.document, BreakType.LineBreak);
          lineBreak.TextRange.Text = BookmarkStart.b("", 10);
          // The line break's clear type is read from key 45 of the character format, and a '\r'
          // break is also flagged as a CR break.
          lineBreak.ClearType = (LineBreakClear) format.ᜃ(45);
          if (text[0] == '\r')
            lineBreak.IsCrBreak = true;
          break;
        case '\f':
          lineBreak = new Break((IDocument) this.document, BreakType.PageBreak);
          break;
        case '\u000E':
          lineBreak = new Break((IDocument) this.document, BreakType.ColumnBreak);
          break;
      }
      if (lineBreak != null)
        lineBreak.TextRange.CharacterFormat.ᜆ(format);
    }
    // While a field is open, text may belong to its code rather than to the paragraph.
    if (this.fieldStack.Count > 0 && this.fieldStack.Peek() is Field)
    {
      Field field = this.fieldStack.Peek() as Field;
      int index = -1;
      // The index is looked up only when the field has no next sibling, so inFieldCode is true
      // only if nothing has been added after the field start and the state is still Begin.
      if (field.NextSibling == null)
        index = this.current.ChildObjects.IndexOf(field);
      bool inFieldCode = index > -1 && index == this.current.ChildObjects.Count - 1 && this.fieldCharType == FieldCharType.Begin;
      // For fields other than merge fields, text goes into the code when in field code and either
      // ᜄ accepts the format, the code is still empty, or the field is a check box, text input or
      // drop-down form field; otherwise it falls through and is added as a text range.
      if (field.Type != FieldType.FieldMergeField && inFieldCode && (format != null && field.CharacterFormat.ᜄ(format) || string.IsNullOrEmpty(field.Code) || field.Type == FieldType.FieldFormCheckBox || field.Type == FieldType.FieldFormTextInput || field.Type == FieldType.FieldFormDropDown))
      {
        field.Code += text;
        ((FormatBase) field.CharacterFormat).ᜄ(format);
        return;
      }
      // Merge fields never add separate text ranges: while in field code the text extends the
      // code, and afterwards it is written into the field's own text, with the first piece also
      // setting its character format.
      if (field.Type == FieldType.FieldMergeField)
      {
        if (inFieldCode)
        {
          field.Code += text;
          ((FormatBase) field.CharacterFormat).ᜄ(format);
          return;
        }
        TextRange textRange = field;
        if (textRange.Text == string.Empty)
        {
          textRange.Text = text;
          textRange.ApplyCharacterFormat(format);
        }
        else
          textRange.Text += text;
        return;
      }
    }
    // Breaks replace the text entirely; anything else becomes a new text range with the given
    // format, added through ᜀ on the cursor.
    this.current.ᜀ(lineBreak != null ? (IDocumentObject) lineBreak : (IDocumentObject) new TextRange((IDocument) this.document, text, format));
  }

  /// <summary>
  /// Inserts char in the document.
  /// </summary>
  /// <param name="character">The char to insert.</param>
  /// <param name="format">The format.</param>
  void IDocumentBuilder.ᜀ(char character, CharacterFormat format)
  {
    // The null character is expanded by TryInsertSpecialChar; every other character becomes a
    // one-character text range.
    if (this.TryInsertSpecialChar(character, format))
      return;
    this.current.ᜀ((IDocumentObject) new TextRange((IDocument) this.document, character.ToString(), format));
  }

  /// <summary>
  /// Inserts a symbol at the current position in the document.
  /// </summary>
  /// <param name="symbolInfo">The symbol to insert.</param>
  void IDocumentBuilder.ᜀ(SymbolInfo symbolInfo, CharacterFormat characterFormat)
  {
    Symbol symbol = new Symbol(this.document);
    // BitConverter uses the machine's byte order; on a little-endian machine a code of 0xF041
    // gives 0x41 as the character code and 0xF0 as the extension.
    byte[] bytes = BitConverter.GetBytes(symbolInfo.ᜆ);
    symbol.CharacterCode = bytes[0];
    symbol.CharCodeExt = bytes[1];
    symbol.FontName = symbolInfo.ᜇ;
    symbol.CharacterFormat.ᜆ(characterFormat);
    this.current.AddChild((IDocumentObject) symbol);
  }

  private bool TryInsertSpecialChar(char character, CharacterFormat characterFormat)
  {
    // Only '\0' is special; for it every object produced by ObjectFactory.ᜀ is added in order and
    // the caller adds nothing more.
    if (character != '\0')
      return false;
    DocumentObject[] objects = ObjectFactory.ᜀ((WelriTec.DocumentObject) this.document, characterFormat);
    for (int index = 0; index < objects.Length; ++index)
      this.current.AddChild((IDocumentObject) objects[index]);
    return true;
  }

  /// <summary>
  /// Applies the form field properties to the current form field.
  /// </summary>
  void IDocumentBuilder.ᜀ(FormFieldAttributes attributes, CharacterFormat characterFormat)
  {
    // The form field is taken from the top of the field stack, so this call must come while the
    // matching form field is the innermost open field.
    switch (attributes.Kind)
    {
      case FormFieldType.TextInput:
        TextFormField textFormField = this.fieldStack.Peek() as TextFormField;
        textFormField.Name = attributes.HelpText;
        textFormField.ApplyCharacterFormat(characterFormat);
        textFormField.DefaultText = attributes.DefaultText;
        textFormField.MaximumLength = attributes.MaxLength;
        textFormField.StringFormat = attributes.Format;
        textFormField.TextFieldType = attributes.TextType;
        break;
      case FormFieldType.CheckBox:
        CheckBoxFormField checkBoxFormField = this.fieldStack.Peek() as CheckBoxFormField;
        checkBoxFormField.Name = attributes.HelpText;
        checkBoxFormField.ApplyCharacterFormat(characterFormat);
        checkBoxFormField.CalculateOnExit = attributes.Locked;
        // The check box size is half the width, truncated: a width of 21 gives 10.
        checkBoxFormField.CheckBoxSize = (int) (attributes.Width / 2f);
        checkBoxFormField.SizeType = attributes.AutoSize ? CheckBoxSizeType.Auto : CheckBoxSizeType.Exactly;
        checkBoxFormField.Checked = attributes.Visible;
        checkBoxFormField.DefaultCheckBoxValue = attributes.Required;
        break;
      case FormFieldType.DropDown:
        DropDownFormField dropDownFormField = this.fieldStack.Peek() as DropDownFormField;
        dropDownFormField.Name = attributes.HelpText;
        dropDownFormField.ApplyCharacterFormat(characterFormat);
        dropDownFormField.DefaultDropDownValue = attributes.ResultIndex;
        attributes.DropDownItems.ᜀ(dropDownFormField.DropDownItems);
        dropDownFormField.DropDownSelectedIndex = attributes.Spacing;
        break;
    }
  }

  /// <summary>
  /// Starts a field of the given type.
  /// </summary>
  /// <param name="charFormat">CharacterFormat</param>
  void IDocumentBuilder.ᜀ(CharacterFormat charFormat, FieldType fieldType)
  {
    Field field;
    // Merge, drop-down, text input, check box and IF fields get their own subclasses; every other
    // type uses the plain Field.
    switch (fieldType)
    {
      case FieldType.FieldMergeField:
        field = (Field) new MergeField(this.document);
        break;
      case FieldType.FieldFormDropDown:
        field = (Field) new DropDownFormField(this.document);
        break;
      case FieldType.FieldFormTextInput:
        field = (Field) new TextFormField(this.document);
        break;
      case FieldType.FieldFormCheckBox:
        field = (Field) new CheckBoxFormField(this.document);
        break;
      case FieldType.FieldIf:
        field = (Field) new IfField(this.document);
        break;
      default:
        field = new Field((IDocument) this.document);
        break;
    }
    this.fieldCharType = FieldCharType.Begin;
    field.Type = fieldType;
    // The field keeps a clone of the format passed in, so changes the caller makes to that object
    // later do not reach the field.
    field.CharacterFormat = (CharacterFormat) charFormat.Clone();
    this.current.AddChild((IDocumentObject) field);
    // A TOC field marks its paragraph as a TOC paragraph; this cast assumes the cursor is a
    // paragraph.
    if (fieldType == FieldType.FieldTOC)
      (this.current as Paragraph).IsTOCPara = true;
    // Pushing last makes this field the target of the separator, text and end calls that follow.
    this.fieldStack.Push((object) field);
  }

  /// <summary>
  /// Inserts the separator of the current field.
  /// </summary>
  /// <param name="charFormat">CharacterFormat</param>
  void IDocumentBuilder.ᜀ(CharacterFormat charFormat, sprἢ oleInfo)
  {
    Field field = this.fieldStack.Peek() as Field;
    // OLE info is kept only for EMBED and LINK fields; the field end pops it when it builds the
    // OLE object.
    if (field.Type == FieldType.FieldEmbed || field.Type == FieldType.FieldLink)
      this.oleInfoStack.Push(oleInfo);
    // The field code is refreshed from dux() before the separator is added.
    field.UpdateFieldCode(field.dux());
    if (field.Type != FieldType.FieldMergeField)
    {
      // A TOC field and everything after it in the paragraph are replaced by a TableOfContent
      // object. RemoveAt always uses the field's index, so with the field at 2 and 5 children,
      // three removals at position 2 empty the tail.
      if (field.Type == FieldType.FieldTOC)
      {
        string formattingString = field.FormattingString;
        TableOfContent tableOfContent = new TableOfContent((IDocument) this.current.Document, formattingString);
        int index = this.current.ChildObjects.IndexOf(field);
        int count = this.current.ChildObjects.Count;
        for (int i = index; i < count; ++i)
          this.current.ChildObjects.RemoveAt(index);
        // The TOC field of the new object takes the original field's place on the stack and
        // receives its character format.
        this.fieldStack.Pop();
        this.fieldStack.Push((object) tableOfContent.TOCField);
        tableOfContent.TOCField.CharacterFormat.ᜆ(field.CharacterFormat);
        field = tableOfContent.TOCField;
        this.current.Document.TOC = tableOfContent;
        this.current.AddChild((IDocumentObject) tableOfContent);
      }
      // Every field except a merge field gets a separator mark, which is also stored on the field.
      FieldMark fieldMark = new FieldMark((IDocument) this.document, charFormat, FieldMarkType.FieldSeparator);
      this.current.AddChild((IDocumentObject) fieldMark);
      field.Separator = fieldMark;
    }
    this.fieldCharType = FieldCharType.Seperate;
  }

  /// <summary>
  /// Ends field.
  /// </summary>
  /// <param name="charFormat">CharacterFormat</param>
  /// <param name="isLocked">If true, locks the field result from changing when the document is updated.</param>
  /// <param name="isDirty">Marks the field for updating.</param>
  void IDocumentBuilder.ᜀ(CharacterFormat charFormat, bool isLocked, bool isDirty)
  {
    // An end with no open field is ignored.
    if (this.fieldStack.Count == 0)
      return;
    Field field = this.fieldStack.Peek() as Field;
    // A ruby field is finished by a FieldCodeBuilder fed with dux() and then popped; no end mark
    // is written and fieldCharType keeps its value. A ruby field that is the cursor's last child
    // is first passed to ᜉ.
    if (field.IsRuby)
    {
      FieldCodeBuilder codeBuilder = new FieldCodeBuilder((IDocument) this.current.Document);
      codeBuilder.ᜂ(field.dux());
      if (this.current.LastChild is Field && (this.current.LastChild as Field).IsRuby)
        this.current.ᜉ(this.current.LastChild);
      this.current.AddChild((IDocumentObject) codeBuilder);
      codeBuilder.ApplyCharacterFormat(charFormat);
      this.fieldStack.Pop();
      return;
    }
    field.IsLocked = isLocked;
    field.IsDirty = isDirty;
    // The type is worked out again from the code; when it comes back FieldUnknown, the type set at
    // the start is kept.
    FieldType fieldType = sprᷰ.ᜀ(field.dux());
    if (fieldType != FieldType.FieldUnknown)
      field.Type = fieldType;
    // A PAGE or NUMPAGES field that is still the last child has no result yet, so ᜀ is called on
    // the object from ᜆ() and an empty text range with the field's format is added as its result.
    if ((field.Type == FieldType.FieldNumPages || field.Type == FieldType.FieldPage) && this.current.ChildObjects.Count > 0 && (object) this.current.LastChild == (object) field)
    {
      this.listNumbering.ᜆ().ᜀ(charFormat, (sprἢ) null);
      TextRange textRange = new TextRange((IDocument) this.current.Document);
      textRange.Text = string.Empty;
      textRange.ApplyCharacterFormat(field.CharacterFormat);
      this.current.AddChild((IDocumentObject) textRange);
    }
    // As with separators, merge fields get no end mark.
    if (field.Type != FieldType.FieldMergeField)
    {
      FieldMark fieldMark = new FieldMark((IDocument) this.document, charFormat, FieldMarkType.FieldEnd);
      this.current.AddChild((IDocumentObject) fieldMark);
      field.End = fieldMark;
    }
    // The code is refreshed once more now that the field is complete, and date and time fields
    // also call ᜰ.
    field.UpdateFieldCode(field.dux());
    if (field.Type == FieldType.FieldDate || field.Type == FieldType.FieldTime)
      field.ᜰ();
    this.fieldStack.Pop();
    this.fieldCharType = FieldCharType.End;
    // An EMBED or LINK field with shapes waiting becomes an OLE object; the OLE info may be null
    // when none is on its stack.
    if ((field.Type == FieldType.FieldEmbed || field.Type == FieldType.FieldLink) && this.shapeStack.Count > 0)
    {
      sprἢ oleInfo = null;
      if (this.oleInfoStack.Count > 0)
        oleInfo = this.oleInfoStack.Pop();
      this.BuildOleField(field, oleInfo);
    }
    // SHAPE fields are removed after their shapes are moved out.
    if (field.Type != FieldType.FieldShape)
      return;
    this.ProcessShapeField(field);
  }

  /// <summary>
  /// Moves the shape out of a SHAPE field and removes the field.
  /// </summary>
  private void ProcessShapeField(Field field)
  {
    // Only a shape that is not an image is made inline; images keep their wrapping.
    ShapeBase shape = DocumentWriter.FindFieldShape(field);
    if (shape != null && !shape.IsImage)
      shape.TextWrappingStyle = TextWrappingStyle.Inline;
    // Everything from the field start up to its end mark is removed, walking backwards so indices
    // still to be visited stay valid: with the start at 1 and the end at 4, positions 4, 3, 2 and
    // 1 are removed.
    int endIndex = this.current.ChildObjects.IndexOf(field.End);
    int startIndex = this.current.ChildObjects.IndexOf(field);
    while (endIndex >= startIndex)
    {
      this.current.ChildObjects.Remove(this.current.ChildObjects[endIndex]);
      --endIndex;
    }
  }

  /// <summary>
  /// Moves the field result before the field and returns its last shape.
  /// </summary>
  private static ShapeBase FindFieldShape(Field field)
  {
    // The walk runs from the item after the separator up to the end mark, so the field must have a
    // separator. The next sibling is read before each item is inserted in front of the field, and
    // the last shape or shape group seen is returned, or null if there is none.
    DocumentObject item = field.Separator.NextSibling as DocumentObject;
    ShapeBase shape = null;
    while ((object) item != (object) field.End)
    {
      DocumentObject next = item.NextSibling as DocumentObject;
      if (item.DocumentObjectType == DocumentObjectType.Shape || item.DocumentObjectType == DocumentObjectType.ShapeGroup)
        shape = (ShapeBase) item;
      field.OwnerParagraph.ChildObjects.Insert(field.OwnerParagraph.ChildObjects.IndexOf(field), item);
      item = next;
    }
    return shape;
  }

  /// <summary>
  /// Builds the field with the ole object.
  /// </summary>
  /// <param name="field">field start markup</param>
  /// <param name="oleInfo">ole object info</param>
  private void BuildOleField(Field field, sprἢ oleInfo)
  {
    // The pending OLE shape is used if there is one; otherwise the most recently inserted shape is
    // popped.
    ShapeObject shapeObject = this.pendingShape != null ? this.pendingShape : this.shapeStack.Pop();
    shapeObject.SetShapeType(ShapeType.OleObject);
    shapeObject.OleFormat.Field = field;
    // The link type follows the field type: EMBED gives Embed, LINK gives Link.
    shapeObject.OleFormat.ᜀ(field.Type == FieldType.FieldEmbed ? OleLinkType.Embed : OleLinkType.Link);
    shapeObject.OleFormat.ᜑ();
    // Without OLE info from the separator, this step is skipped.
    if (oleInfo != null)
      shapeObject.OleFormat.ᜀ(oleInfo.ᜂ());
    // The field's own start, code, result and end are removed backwards, as for SHAPE fields.
    int endIndex = this.current.ChildObjects.IndexOf(field.End);
    int startIndex = this.current.ChildObjects.IndexOf(field);
    while (endIndex >= startIndex)
    {
      this.current.ChildObjects.Remove(this.current.ChildObjects[endIndex]);
      --endIndex;
    }
    // The result is rebuilt as the OLE object, a separator mark, the OLE picture if there is one
    // (with the shape's character format) and an end mark, appended in that order.
    DocOleObject oleObject = shapeObject.OleFormat;
    this.current.AddChild((IDocumentObject) oleObject);
    FieldMark fieldMark = new FieldMark((IDocument) this.document);
    fieldMark.Type = FieldMarkType.FieldSeparator;
    this.current.AddChild((IDocumentObject) fieldMark);
    DocPicture olePicture = oleObject.OlePicture;
    if (olePicture != null)
    {
      this.current.AddChild((IDocumentObject) olePicture);
      olePicture.ApplyCharacterFormat(shapeObject.CharacterFormat);
    }
    FieldMark fieldMark1 = new FieldMark((IDocument) this.document);
    fieldMark1.Type = FieldMarkType.FieldEnd;
    this.current.AddChild((IDocumentObject) fieldMark1);
  }

  private ShapeObject GetOleShape(FieldMark fieldEnd)
  {
    // The pending OLE shape is returned if there is one; otherwise the shape directly after the
    // given end mark, or null when no end mark is given or the next sibling is not a ShapeObject.
    if (this.pendingShape != null)
      return this.pendingShape;
    return fieldEnd == null ? (ShapeObject) null : fieldEnd.NextSibling as ShapeObject;
  }

  /// <summary>
  /// Inserts shape in the document.
  /// </summary>
  /// <param name="shape">The specified shape to be inserted.</param>
  void IDocumentBuilder.ᜀ(ShapeBase shape)
  {
    // A picture bullet is not added to the document. Its image is stored under the next key, and
    // every list level whose PicBulletId equals that index gets the picture; for example, with two
    // bullets stored, the third gets key "2" and goes to levels with PicBulletId 2.
    if (!shape.IsGroup && shape.IsPictureBullet)
    {
      DocPicture picture = ((ShapeObject) shape).ImageData;
      DocumentWriter.pictureBullets.Add(DocumentWriter.pictureBullets.Keys.Count.ToString(), picture);
      foreach (ListStyle listStyle in this.document.ListStyles)
      {
        int count = listStyle.Levels.Count;
        for (int index = 0; index < count; ++index)
        {
          ListLevel listLevel = listStyle.Levels[index];
          if (listLevel.PicBulletId == DocumentWriter.pictureBullets.Count - 1)
            listLevel.PicBullet = DocumentWriter.pictureBullets[(DocumentWriter.pictureBullets.Count - 1).ToString()];
        }
      }
      return;
    }
    HeaderFooter headerFooter = this.current.alh();
    // Only the even, odd and first-page header types count as a header; footers never produce
    // watermarks here.
    bool isHeader = headerFooter != null && (headerFooter.Type == HeaderFooterType.HeaderEven || headerFooter.Type == HeaderFooterType.HeaderFirstPage || headerFooter.Type == HeaderFooterType.HeaderOdd);
    // Image, default and custom shapes that hold an image are added as their image data, not as
    // the shape.
    if ((shape.ShapeType == ShapeType.Image || shape.ShapeType == default (ShapeType) || shape.ShapeType == ShapeType.CustomShape) && (shape as ShapeObject).HasImage)
    {
      // In a header, an image shape whose name starts with the string from BookmarkStart.b becomes
      // the header's watermark and nothing is added; WriteWatermark is set only when the document
      // has no watermark yet.
      if (isHeader && shape.Name.StartsWith(BookmarkStart.b("", 16)))
      {
        if (this.document.Watermark.Type == WatermarkType.NoWatermark)
          headerFooter.WriteWatermark = true;
        headerFooter.Watermark = ((ShapeObject) shape).nbq();
        return;
      }
      ((OwnerHolder) shape).ᜀ(this.current);
      DocPicture imageData = (shape as ShapeObject).ImageData;
      imageData.CharacterFormat.ᜆ(shape.CharacterFormat);
      imageData.IsShape = true;
      this.current.AddChild((IDocumentObject) imageData);
    }
    else
    {
      // A plain-text shape in a header that has key 192 and the same name prefix becomes a text
      // watermark in the same way.
      if (isHeader && shape.ShapeType == ShapeType.TextPlainText && shape.ShapePr.dwz(192) && shape.Name.StartsWith(BookmarkStart.b("", 16)))
      {
        if (this.document.Watermark.Type == WatermarkType.NoWatermark)
          headerFooter.WriteWatermark = true;
        headerFooter.Watermark = ((ShapeObject) shape).ᝪ();
        return;
      }
      this.current.AddChild((IDocumentObject) shape);
    }
    // Every shape that reaches this point is pushed, so a later EMBED or LINK field end can turn
    // it into an OLE object.
    this.shapeStack.Push(shape as ShapeObject);
  }

  /// <summary>
  /// Starts building into the given shape.
  /// </summary>
  /// <param name="shape">The specified shape.</param>
  void IDocumentBuilder.ᜀ(ShapeObject shape)
  {
    // An OLE shape already among the cursor's children is passed to ᜉ and the cursor stays; any
    // other shape becomes the cursor, and the previous cursor is saved for the shape end.
    if (shape.ShapeType == ShapeType.OleObject && this.current.ChildObjects.IndexOf(shape) > -1)
    {
      this.current.ᜉ(shape);
    }
    else
    {
      this.savedCurrent = this.current;
      this.current = (DocumentObject) shape;
    }
    // Marking an OLE shape as pending makes paragraph starts and ends skip their work until the
    // shape ends.
    if (!shape.IsOle)
      return;
    this.pendingShape = shape;
  }

  /// <summary>
  /// Ends the shape.
  /// </summary>
  /// <param name="shape">The shape being ended.</param>
  void IDocumentBuilder.ᜁ(ShapeObject shape)
  {
    // An OLE shape with no owner that is pending while the cursor is not a shape only has its
    // pending state cleared; the cursor is not restored.
    if (shape.ShapeType == ShapeType.OleObject && shape.Owner == null && this.pendingShape != null && this.current.DocumentObjectType != DocumentObjectType.Shape)
    {
      this.pendingShape = null;
      return;
    }
    // The shape's trailing empty paragraph is removed and the cursor returns to where it was when
    // the shape started; only one saved position is kept.
    this.CloseElement(DocumentObjectType.Shape);
    this.current = this.savedCurrent;
    this.savedCurrent = null;
    // A text box shape with an internal text box is replaced in its owner by that text box, at the
    // same index.
    if (shape.ShapeType == ShapeType.TextBox && shape.HasInternalTextbox)
    {
      WelriTec.Fields.TextBox textBox = shape.InternerTextbox;
      DocumentObject owner = shape.Owner;
      if (owner != null)
      {
        int index = owner.ChildObjects.IndexOf(shape);
        shape.RemoveSelf();
        owner.ChildObjects.Insert(index, textBox);
      }
    }
    if (this.pendingShape == null)
      return;
    // Each child of the pending shape is passed to alx before the pending state ends.
    for (int index = 0; index < this.pendingShape.ChildObjects.Count; ++index)
      this.pendingShape.ChildObjects[index].alx();
    // An OLE shape for which StringHelper.ᜋ is false on its object type is turned into an image
    // shape.
    if (this.pendingShape.IsOle && !StringHelper.ᜋ(this.pendingShape.OleFormat.ObjectType))
      this.pendingShape.SetShapeType(ShapeType.Image);
    this.pendingShape = null;
  }

  /// <summary>
  /// Inserts footnote to the document.
  /// </summary>
  void IDocumentBuilder.ᜀ(FootnoteType footnoteType, bool useAutoNumberLayout, string customMarkerSymbol, CharacterFormat charFormat)
  {
    // The marker character format is imported only when one is given; otherwise the footnote keeps
    // its own.
    Footnote footnote = new Footnote((IDocument) this.document, customMarkerSymbol);
    footnote.FootnoteType = footnoteType;
    footnote.IsAutoNumbered = useAutoNumberLayout;
    if (charFormat != null)
      footnote.MarkerCharacterFormat.ImportContainer(charFormat);
    // The footnote becomes the cursor; the next paragraph start moves into its text body.
    this.InsertAndEnter((DocumentObject) footnote);
    // The footnote is also recorded in the document's endnote or footnote list, according to its
    // type.
    if (footnote.FootnoteType == FootnoteType.Endnote)
      this.document.Endnotes.Add(footnote);
    else
      this.document.Footnotes.Add(footnote);
  }

  /// <summary>
  /// Ends the current footnote.
  /// </summary>
  void IDocumentBuilder.ᜇ()
  {
    // After a paragraph end the cursor is on the footnote's body, so it steps up once before
    // checking for the footnote.
    if (this.current.DocumentObjectType == DocumentObjectType.Body)
      this.MoveToParent();
    if (this.current.DocumentObjectType != DocumentObjectType.Footnote)
      throw new InvalidOperationException(BookmarkStart.b("", 0));
    this.MoveToParent();
  }

  /// <summary>
  /// Inserts a comment to the document.
  /// </summary>
  void IDocumentBuilder.ᜀ(int commentId, string initial, string author, DateTime dateTime, CharacterFormat charFormat)
  {
    Comment comment = new Comment(this.document);
    comment.CharacterFormat = charFormat;
    comment.Format.CommentId = commentId;
    comment.Format.Initial = initial;
    comment.Format.Author = author;
    comment.Format.DateTime = dateTime;
    this.InsertAndEnter((DocumentObject) comment);
    // With no marks waiting, the comment stays unlinked.
    if (this.commentMarks.Count <= 0)
      return;
    // The top mark should be this comment's end mark and the one below its start mark; each is
    // linked only when its id matches, but both are popped anyway. Marks start(3), end(3) followed
    // by comment 3 link both and leave the stack empty.
    CommentMark commentMark = this.commentMarks.Peek();
    if (commentMark.CommentId == comment.Format.CommentId)
      comment.CommentMarkEnd = commentMark;
    this.commentMarks.Pop();
    commentMark = this.commentMarks.Peek();
    if (commentMark.CommentId == comment.Format.CommentId)
      comment.CommentMarkStart = commentMark;
    this.commentMarks.Pop();
  }

  /// <summary>
  /// Ends the current comment.
  /// </summary>
  void IDocumentBuilder.ᜈ()
  {
    // Tables, rows and cells still open inside the comment are climbed out of until the cursor is
    // on the comment; the final step then leaves it.
    while (this.current.DocumentObjectType != DocumentObjectType.Comment)
    {
      if (this.current.DocumentObjectType == DocumentObjectType.TableRow || this.current.DocumentObjectType == DocumentObjectType.TableCell || this.current.DocumentObjectType == DocumentObjectType.Table)
        this.MoveToParent();
    }
    this.MoveToParent();
  }

  /// <summary>
  /// Inserts the start mark of a comment.
  /// </summary>
  void IDocumentBuilder.ᜀ(int commentId)
  {
    CommentMark commentMark = new CommentMark(this.document, commentId, CommentMarkType.CommentStart);
    this.InsertInline((DocumentObject) commentMark);
    // Pushed so the comment that follows can pair with it.
    this.commentMarks.Push(commentMark);
  }

  /// <summary>
  /// Inserts the end mark of a comment.
  /// </summary>
  void IDocumentBuilder.ᜁ(int commentId)
  {
    CommentMark commentMark = new CommentMark(this.document, commentId, CommentMarkType.CommentEnd);
    this.InsertInline((DocumentObject) commentMark);
    this.commentMarks.Push(commentMark);
  }

  /// <summary>
  /// Inserts bookmark to the document.
  /// </summary>
  /// <param name="name">name of the bookmark.</param>
  /// <param name="flags">value representing the attributes of BookmarkStart</param>
  void IDocumentBuilder.ᜀ(string name, int flags)
  {
    // A bookmark whose name equals the string from BookmarkStart.b is skipped.
    if (!(name != BookmarkStart.b("", 12)))
      return;
    BookmarkStart bookmarkStart = new BookmarkStart((IDocument) this.document, name);
    bookmarkStart.Flags = flags;
    // The flags are set before insertion; InsertInline places a start in front of a trailing form
    // field.
    this.InsertInline((DocumentObject) bookmarkStart);
  }

  /// <summary>
  /// Inserts bookmark to the document.
  /// </summary>
  /// <param name="name">name of the bookmark.</param>
  void IDocumentBuilder.ᜀ(string name)
  {
    // Bookmark ends with a name equal to the string from BookmarkStart.b are skipped in the same
    // way.
    if (!(name != BookmarkStart.b("", 15)))
      return;
    this.InsertInline((DocumentObject) new BookmarkEnd((IDocument) this.document, name));
  }

  /// <summary>
  /// Starts a table at the point of the cursor.
  /// </summary>
  void IDocumentBuilder.ᜉ()
  {
    this.InsertAndEnter((DocumentObject) new Table((IDocument) this.document));
  }

  /// <summary>
  /// End Current Table.
  /// </summary>
  void IDocumentBuilder.ᜊ()
  {
    // Any cursor other than a table raises an InvalidOperationException.
    if (this.current.DocumentObjectType != DocumentObjectType.Table)
      throw new InvalidOperationException(BookmarkStart.b("", 0));
    Table table = (Table) this.current;
    table.TableFormat.ceh();
    this.ApplyTableStyle(table);
    // SplitDifferentRows works on its own copy of the reference, so the padding, indent and bft
    // steps that follow apply only to the first piece of a split table.
    DocumentWriter.SplitDifferentRows(table);
    DocumentWriter.FixCellPaddings(table);
    // Indents are recalculated only when the first row defines key 5102.
    if (DocumentWriter.HasGridBefore(table))
      DocumentWriter.RecalculateIndents(table);
    if (table.Rows.Count > 0)
      table.bft();
    // After returning to the parent, a table with no rows is passed to ᜉ on that parent.
    this.MoveToParent();
    if (table.Rows.Count != 0)
      return;
    this.current.ᜉ(table);
  }

  /// <summary>
  /// Determines whether the first row defines attribute 5102.
  /// </summary>
  private static bool HasGridBefore(Table table)
  {
    if (table.Rows.Count == 0)
      return false;
    // Only the first row is checked; later rows are not.
    return table.Rows[0].RowFormat.dwz(5102);
  }

  /// <summary>
  /// Recalculates the row indents from the grid before values.
  /// </summary>
  private static void RecalculateIndents(Table table)
  {
    // The row with the smallest key 5102 value is found first; ties keep the earlier row.
    TableRow minRow = table.Rows[0];
    int minGridBefore = (int) minRow.RowFormat.ᜐ(5102);
    foreach (TableRow row in table.Rows)
    {
      int gridBefore = (int) row.RowFormat.ᜐ(5102);
      if (gridBefore < minGridBefore)
      {
        minGridBefore = gridBefore;
        minRow = row;
      }
    }
    // The padding comes from the first cell of that row when the cell holds key 3090, otherwise
    // from the row. Multiplying by 20 turns points into twentieths: a padding of 5.4 and a minimum
    // of 150 give 108 + 150 = 258, a left indent of 12.9.
    float padding = minRow.Cells[0] != null && minRow.Cells[0].CellFormat.HasKey(3090) ? minRow.Cells[0].CellFormat.Paddings.Left : minRow.RowFormat.Paddings.Left;
    int indent = (int) (padding * 20f) + (int) minRow.RowFormat.ᜐ(5102);
    foreach (TableRow row in table.Rows)
    {
      WelriTec.Formatting.RowFormat rowFormat = row.RowFormat;
      // Each row's difference from the minimum is passed to its GridBeforeWidth; rows at the
      // minimum are skipped.
      int delta = (int) rowFormat.ᜐ(5102) - minGridBefore;
      if (delta != 0)
        rowFormat.GridBeforeWidth.ᜀ((float) delta);
      int leftIndent = (int) Math.Round((double) (rowFormat.LeftIndent * 20f));
      // The left indent is replaced only when the indent and the minimum are both nonzero and
      // either the row lacks key 4340, or it still has key 5102 and FloatMath.ᜀ with tolerance
      // 0.001 reports its current indent as differing.
      if (indent != 0 && minGridBefore != 0 && (!rowFormat.dwz(4340) || rowFormat.dwz(5102) && FloatMath.ᜀ((float) leftIndent, (float) indent, 0.001f) != 0))
        rowFormat.LeftIndent = (float) indent / 20f;
      // Key 5102 is removed from every row, so the values are used once.
      rowFormat.Remove(5102);
    }
  }

  /// <summary>
  /// Gives rows without their own left or right padding the default padding when the first row defines one.
  /// </summary>
  private static void FixCellPaddings(Table table)
  {
    if (table.FirstRow == null)
      return;
    WelriTec.Formatting.RowFormat firstFormat = table.Rows[0].RowFormat;
    // Keys 4020 and 4320 of the first row are checked separately for the left and right sides.
    object left = firstFormat.ᜐ(4020);
    object right = firstFormat.ᜐ(4320);
    foreach (TableRow row in table.Rows)
    {
      WelriTec.Formatting.RowFormat rowFormat = row.RowFormat;
      // A row lacking its own value for a side that the first row defines gets 5.4 points (108
      // twentieths) on that side.
      if (left != null && rowFormat.ᜐ(4020) == null)
        rowFormat.Paddings.Left = 5.4f;
      if (right != null && rowFormat.ᜐ(4320) == null)
        rowFormat.Paddings.Right = 5.4f;
    }
  }

  /// <summary>
  /// Splits the table where a row no longer matches the row before it.
  /// </summary>
  private static void SplitDifferentRows(Table table)
  {
    // At the first row that does not match the row before it, that row and all after it move into
    // a new table and the scan restarts at the new table's first row, so rows A A B B C become
    // tables [A A], [B B] and [C].
    TableRow previous = null;
    TableRow row = table.FirstRow;
    int index = 0;
    while (row != null)
    {
      if (previous != null && !DocumentWriter.RowsMatch(previous, row))
      {
        table = DocumentWriter.SplitTableAt(row);
        previous = null;
        index = 0;
        row = table.FirstRow;
        continue;
      }
      previous = row;
      ++index;
      row = index < table.Rows.Count ? table.Rows[index] : null;
    }
  }

  /// <summary>
  /// Determines whether two rows can stay in the same table.
  /// </summary>
  private static bool RowsMatch(TableRow first, TableRow second)
  {
    // The row formats are compared with ᜀ first; floating rows that pass need no other check.
    if (!first.RowFormat.ᜀ(second.RowFormat))
      return false;
    if (first.RowFormat.IsFloating)
      return true;
    // For other rows the first paragraph of each is compared with ᜀ; a missing paragraph counts as
    // a match.
    Paragraph paragraph1 = (Paragraph) first.GetChildElements(DocumentObjectType.Paragraph, true)[0];
    Paragraph paragraph2 = (Paragraph) second.GetChildElements(DocumentObjectType.Paragraph, true)[0];
    if (paragraph1 == null || paragraph2 == null)
      return true;
    return paragraph1.ᜀ(paragraph2);
  }

  /// <summary>
  /// Moves the row and the rows after it into a new table separated by a hidden paragraph.
  /// </summary>
  private static Table SplitTableAt(TableRow firstRow)
  {
    Table table = firstRow.ParentTable;
    Table newTable = new Table((IDocument) table.Document);
    // The new table and a paragraph with a hidden break character are both inserted through ᜂ,
    // with the old table as reference.
    table.ParentObject.ᜂ((DocumentObject) newTable, (DocumentObject) table);
    Paragraph paragraph = new Paragraph(table.Document);
    paragraph.BreakCharacterFormat.Hidden = true;
    table.ParentObject.ᜂ((DocumentObject) paragraph, (DocumentObject) table);
    IDocumentObject row = firstRow;
    while (row != null)
    {
      // NextSibling is read before the row is taken out of the old table, since moving it changes
      // its siblings.
      IDocumentObject next = row.NextSibling;
      table.ᜉ((DocumentObject) row);
      ((DocumentObject) newTable).AddChild(row);
      row = next;
    }
    return newTable;
  }

  /// <summary>
  /// Inserts a table row to the document.
  /// </summary>
  void IDocumentBuilder.ᜋ()
  {
    this.InsertAndEnter((DocumentObject) new TableRow((IDocument) this.document));
  }

  /// <summary>
  /// Applies the format and ends the current table row.
  /// </summary>
  /// <param name="rowFormat">The format.</param>
  void IDocumentBuilder.ᜀ(WelriTec.Formatting.RowFormat rowFormat)
  {
    if (this.current.DocumentObjectType != DocumentObjectType.TableRow)
      throw new InvalidOperationException(BookmarkStart.b("", 11));
    TableRow tableRow = (TableRow) this.current;
    RowCellFormats cellFormats;
    // The cell formats under key 5100 are taken from the revision when the row format is changed
    // and has a revision, otherwise from the row format itself.
    if (rowFormat.IsChangedFormat && rowFormat.HasFormatRevision)
      cellFormats = (RowCellFormats) rowFormat.FormatRevision.ᜀ().ᜐ(5100);
    else
      cellFormats = (RowCellFormats) rowFormat.ᜐ(5100);
    // With no cell formats, the cursor climbs and alx is called on the row, skipping all the
    // format steps.
    if (cellFormats == null)
    {
      this.MoveToParent();
      tableRow.alx();
      return;
    }
    tableRow.HasTblPrEx = true;
    tableRow.RowFormat.ᜄ(rowFormat);
    // Extra cells are merged before ApplyCellDefinitions reads key 5100 from the row format, and
    // that key is removed only after it and the cell revisions have been handled.
    this.MergeExtraCells(tableRow, cellFormats);
    DocumentWriter.ApplyCellDefinitions(tableRow);
    DocumentWriter.ApplyCellFormatRevisions(tableRow);
    this.ApplyRowPaddingsToCells(rowFormat, tableRow);
    tableRow.RowFormat.Remove(5100);
    // The revised format also loses key 5100 once ApplyCellFormatRevisions has used it.
    this.ApplyRowRevisions(tableRow);
    RevisionInfo revision = tableRow.RowFormat.FormatRevision;
    if (revision != null)
      revision.ᜀ().Remove(5100);
    StyleUtility.ᜀ(tableRow.RowFormat);
    // Merged continuation cells are emptied only after their formats are set, because the merge
    // state is read from the cell format.
    this.ClearEmptyMergedCells(tableRow);
    tableRow.ᜅ();
    this.MoveToParent();
  }

  /// <summary>
  /// Marks the row as inserted or deleted when all of its cells are.
  /// </summary>
  private void ApplyRowRevisions(TableRow row)
  {
    if (row.RowFormat.FormatRevision == null)
      return;
    RevisionInfo revision = row.RowFormat.FormatRevision;
    // Both flags start true, so a row with no cells is marked as both inserted and deleted; a cell
    // with no last paragraph clears both.
    bool allInserted = true;
    bool allDeleted = true;
    foreach (TableCell cell in row.Cells)
    {
      allInserted &= cell.LastParagraph != null && cell.LastParagraph.BreakCharacterFormat.HasInsertRevision;
      allDeleted &= cell.LastParagraph != null && cell.LastParagraph.BreakCharacterFormat.HasDeleteRevision;
    }
    if (allInserted)
    {
      // The records reuse the ᜊ() and ᜋ() values of the row's format revision.
      row.RowFormat.IsInsertRevision = true;
      ((WordAttrCollection) row.RowFormat).InsertRevision = new RevisionRecord(WelriTec.Formatting.Revisions.EditRevisionType.Insertion, revision.ᜊ(), revision.ᜋ());
    }
    if (!allDeleted)
      return;
    row.RowFormat.IsDeleteRevision = true;
    row.RowFormat.DeleteRevision = new RevisionRecord(WelriTec.Formatting.Revisions.EditRevisionType.Deletion, revision.ᜊ(), revision.ᜋ());
  }

  /// <summary>
  /// Moves the content of cells beyond the defined ones into the last defined cell and removes those cells.
  /// </summary>
  private void MergeExtraCells(TableRow row, RowCellFormats cellFormats)
  {
    // Nothing happens unless the row has more cells than there are formats.
    if (row == null || cellFormats == null || row.Cells.Count <= cellFormats.Count)
      return;
    int lastIndex = cellFormats.Count - 1;
    TableCell lastCell = row.Cells[cellFormats.Count - 1];
    // The index is never advanced: each removal slides the next extra cell into the same position.
    // With 3 formats and 5 cells, the content of cells 3 and 4 goes into cell 2.
    int index = lastIndex + 1;
    while (index < row.Cells.Count)
    {
      TableCell cell = row.Cells[index];
      // The loop ends when the extra cell has no children left, so each Add has to take the child
      // out of that cell.
      while (cell.ChildObjects.Count > 0)
        lastCell.ChildObjects.Add(cell.ChildObjects[0]);
      row.Cells.Remove(cell);
    }
  }

  /// <summary>
  /// Copies the row's explicit paddings to cells that do not set their own.
  /// </summary>
  private void ApplyRowPaddingsToCells(WelriTec.Formatting.RowFormat rowFormat, TableRow row)
  {
    foreach (TableCell cell in row.Cells)
    {
      // Cells that use the table's paddings are skipped, and so are all cells when the row's
      // paddings are default.
      if (cell.CellFormat.SamePaddingsAsTable || rowFormat.Paddings.IsDefault)
        continue;
      // Keys 1, 4, 2 and 3 are checked for left, right, top and bottom; each side is copied only
      // when the cell lacks it and the row sets it.
      if (!cell.CellFormat.Paddings.HasKey(1) && rowFormat.Paddings.HasKey(1))
        cell.CellFormat.Paddings.Left = rowFormat.Paddings.Left;
      if (!cell.CellFormat.Paddings.HasKey(4) && rowFormat.Paddings.HasKey(4))
        cell.CellFormat.Paddings.Right = rowFormat.Paddings.Right;
      if (!cell.CellFormat.Paddings.HasKey(2) && rowFormat.Paddings.HasKey(2))
        cell.CellFormat.Paddings.Top = rowFormat.Paddings.Top;
      if (!cell.CellFormat.Paddings.HasKey(3) && rowFormat.Paddings.HasKey(3))
        cell.CellFormat.Paddings.Bottom = rowFormat.Paddings.Bottom;
    }
  }

  /// <summary>
  /// Clears the content of horizontally merged continuation cells.
  /// </summary>
  private void ClearEmptyMergedCells(TableRow row)
  {
    for (int index = 0; index < row.Cells.Count; ++index)
    {
      TableCell cell = row.Cells[index];
      // Only cells that continue a horizontal merge are changed; other cells keep their content.
      if (cell.CellFormat.HorizontalMerge != CellMerge.Continue)
        continue;
      // A single paragraph is emptied but kept, while any other content is cleared and replaced by
      // one new empty paragraph, so the cell still ends with a paragraph.
      if (cell.ChildObjects.Count == 1 && cell.ChildObjects[0].DocumentObjectType == DocumentObjectType.Paragraph)
      {
        Paragraph paragraph = (Paragraph) cell.ChildObjects[0];
        if (paragraph.HasChildElements)
          paragraph.ChildObjects.Clear();
      }
      else if (cell.HasChildElements)
      {
        cell.ChildObjects.Clear();
        ((DocumentObject) cell).AddChild((IDocumentObject) new Paragraph(this.document));
      }
    }
  }

  /// <summary>
  /// Applies the cell formats defined for the row to its cells.
  /// </summary>
  private static void ApplyCellDefinitions(TableRow row)
  {
    RowCellFormats cellFormats = (RowCellFormats) row.RowFormat.ᜐ(5100);
    TableCell cell = row.Cells[0];
    int index = 0;
    // Cell i gets format i. Because the cell is set to null as soon as the index reaches the
    // format count, the removal below runs only for an empty format list, starting from the first
    // cell.
    while (cell != null && index < cellFormats.Count)
    {
      cell.CellFormat = cellFormats.ᜀ(index);
      ++index;
      cell = index < cellFormats.Count ? row.Cells[index] : null;
    }
    if (cell == null)
      return;
    DocumentWriter.RemoveSiblingsUntil((DocumentObject) cell, (DocumentObject) null);
  }

  internal static void RemoveSiblingsUntil(DocumentObject from, DocumentObject to)
  {
    // A null end means "to the last sibling"; a non-null end must share the start's parent,
    // otherwise an ArgumentException is raised.
    if (to != null && (object) to.ParentObject != (object) from.ParentObject)
      throw new ArgumentException("from 参数必须是 to 参数的兄弟结点！");
    DocumentObject item = from;
    while ((object) item != (object) to)
    {
      // The next sibling is read before alx is called, so the walk does not depend on what alx
      // does to the current item.
      DocumentObject next = (DocumentObject) item.NextSibling;
      item.alx();
      item = next;
    }
  }

  /// <summary>
  /// Gives every cell the revised cell format of the row revision.
  /// </summary>
  private static void ApplyCellFormatRevisions(TableRow row)
  {
    // Only rows whose format is changed and has a revision are handled.
    if (!row.RowFormat.HasFormatRevision || !row.RowFormat.IsChangedFormat)
      return;
    RevisionInfo revision = row.RowFormat.FormatRevision;
    WelriTec.Formatting.RowFormat revisedFormat = (WelriTec.Formatting.RowFormat) row.RowFormat.FormatRevision.ᜀ();
    RowCellFormats cellFormats = (RowCellFormats) revisedFormat.ᜐ(5100);
    // When the revision holds no cell formats, ᝊ is called on the row format instead.
    if (cellFormats == null)
    {
      row.RowFormat.ᝊ();
      return;
    }
    int index = 0;
    for (; index < row.Cells.Count; ++index)
    {
      TableCell cell = row.Cells[index];
      WelriTec.Formatting.CellFormat cellFormat = cellFormats.ᜀ(index);
      // Each cell is marked as changed, gets a revision holding its revised format with the ᜊ()
      // and ᜋ() values of the row revision, and the revised format is tied to the cell.
      RevisionInfo formatRevision = new RevisionInfo(cellFormat, revision.ᜊ(), revision.ᜋ());
      cell.CellFormat.IsChangedFormat = true;
      cell.CellFormat.FormatRevision = formatRevision;
      ((OwnerHolder) cellFormat).ᜀ(cell);
    }
    // After the loop the index equals the cell count, so an exception is raised whenever the cell
    // count differs from the format count.
    if (index != cellFormats.Count)
      throw new InvalidOperationException(BookmarkStart.b("", 11));
  }

  /// <summary>
  /// Inserts a table cell to the document.
  /// </summary>
  void IDocumentBuilder.ᜌ()
  {
    this.InsertAndEnter((DocumentObject) new TableCell(this.document));
  }

  /// <summary>
  /// Ends the cell.
  /// </summary>
  void IDocumentBuilder.ᜍ()
  {
    // Any cursor other than a cell raises an InvalidOperationException.
    if (this.current.DocumentObjectType != DocumentObjectType.TableCell)
      throw new InvalidOperationException(BookmarkStart.b("", 0));
    this.MoveToParent();
  }

  /// <summary>
  /// ends the smart tag
  /// </summary>
  public void EndSmartTag()
  {
    // Does nothing unless the cursor is on a smart tag, so it is safe to call in a loop that
    // checks the cursor type.
    if (this.current.DocumentObjectType != DocumentObjectType.SmartTag)
      return;
    this.MoveToParent();
  }

  /// <summary>
  /// Ends the smart tag.
  /// </summary>
  void IDocumentBuilder.ᜎ()
  {
    this.EndSmartTag();
  }

  /// <summary>
  /// Inserts custom xml block to the document.
  /// </summary>
  /// <param name="xmlBlock">The xml block.</param>
  void IDocumentBuilder.ᜀ(CellItem xmlBlock)
  {
    // A block the filter rejects is not added, and the cursor stays where it is.
    if (this.nodeFilter.ᜀ((FilterItem) xmlBlock, this.current))
      return;
    this.InsertAndEnter((DocumentObject) xmlBlock);
  }

  /// <summary>
  /// Ends the custom xml block
  /// </summary>
  public void EndInlineContainer()
  {
    // The filter is checked on the cursor first; after that only a custom XML cursor climbs to its
    // parent.
    if (this.nodeFilter.ᜀ((DocumentContainer) this.current))
      return;
    if (this.current.DocumentObjectType != DocumentObjectType.CustomXml)
      return;
    this.MoveToParent();
  }

  /// <summary>
  /// Ends the custom XML.
  /// </summary>
  void IDocumentBuilder.ᜏ()
  {
    this.EndInlineContainer();
  }

  /// <summary>
  /// Appends document object to the end of the current object.
  /// </summary>
  /// <param name="item"></param>
  public void AddObject(sprᶎ item)
  {
    // The item is appended through ᜀ on the cursor, and the cursor does not move.
    this.current.ᜀ((IDocumentObject) item);
  }

  /// <summary>
  /// Gets the type of the field.
  /// </summary>
  /// <value>The type of the field.</value>
  FieldType IDocumentBuilder.ᜐ()
  {
    // Returns the type of the innermost open field, or FieldNone when no field is open.
    if (this.fieldStack.Count > 0)
      return ((Field) this.fieldStack.Peek()).Type;
    return FieldType.FieldNone;
  }

  /// <summary>
  /// Inserts the element at the point of the cursor
  /// </summary>
  /// <param name="docElement">Document element.</param>
  private void InsertAndEnter(DocumentObject docElement)
  {
    this.current.AddChild((IDocumentObject) docElement);
    this.current = docElement;
    // Flushing after entering lets waiting elements land in the new element when it is a
    // paragraph, or in its last child when that is one.
    this.FlushPendingInlines();
  }

  /// <summary>
  /// Sets the current pointer to the specified position.
  /// </summary>
  /// <param name="docElement">The doc element.</param>
  private void MoveTo(DocumentObject docElement)
  {
    this.current = docElement;
    this.FlushPendingInlines();
  }

  /// <summary>
  /// Fetches the parent element.
  /// </summary>
  private void MoveToParent()
  {
    // Flushing before climbing lets waiting elements go into the paragraph being left, or its last
    // child, before the cursor moves.
    this.FlushPendingInlines();
    this.current = this.current.ParentObject;
  }

  /// <summary>
  /// Inserts the element at the point of the cursor, or keeps it until a paragraph is available.
  /// </summary>
  /// <param name="element">Element that needs to be inserted</param>
  private void InsertInline(DocumentObject element)
  {
    // Elements of a type not treated as inline are queued until the cursor reaches a paragraph.
    if (!this.IsInlineElement(element))
    {
      this.pendingInlines.Add((object) element);
      return;
    }
    // A bookmark start arriving right after a form field goes in front of it, so the bookmark
    // encloses the form field.
    if (element is BookmarkStart && this.current.LastChild is FormField)
    {
      this.current.ChildObjects.Insert(this.current.ChildObjects.Count - 1, element);
      return;
    }
    // On a row cursor the element goes into the last paragraph of the row's last cell and is
    // dropped when there is none; any other cursor gets it as a child.
    if (!(this.current is TableRow))
    {
      this.current.AddChild((IDocumentObject) element);
      return;
    }
    TableCell lastCell = (this.current as TableRow).LastCell;
    Paragraph paragraph = lastCell.LastParagraph as Paragraph;
    if (paragraph == null)
      return;
    ((DocumentObject) paragraph).AddChild((IDocumentObject) element);
  }

  /// <summary>
  /// Determines whether the element can be placed inline.
  /// </summary>
  /// <param name="element">The element.</param>
  /// <returns>
  /// 	<c>true</c> if item can be inline; otherwise, <c>false</c>.
  /// </returns>
  private bool IsInlineElement(DocumentObject element)
  {
    switch (element.DocumentObjectType)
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
        // A custom XML element counts as inline only at the inline markup level.
        return ((CellItem) element).ᜁ() == WelriTec.Documents.Markup.MarkupLevel.Inline;
      default:
        return false;
    }
  }

  /// <summary>
  /// Moves the waiting elements into the current paragraph.
  /// </summary>
  private void FlushPendingInlines()
  {
    if (this.pendingInlines.Count == 0)
      return;
    // The target is the cursor when it is a paragraph, otherwise the cursor's last child; with no
    // paragraph there, the elements keep waiting for a later move.
    DocumentObject target = this.current.DocumentObjectType == DocumentObjectType.Paragraph ? this.current : this.current.LastChild;
    if (!(target is Paragraph))
      return;
    foreach (DocumentObject item in this.pendingInlines)
      ((DocumentObject) (Paragraph) target).AddChild((IDocumentObject) item);
    this.pendingInlines.Clear();
  }

  static DocumentWriter()
  {
    // The map is created once for the whole process and only cleared, never recreated, at each
    // document end.
    DocumentWriter.pictureBullets = new Dictionary<string, DocPicture>();
  }
}
