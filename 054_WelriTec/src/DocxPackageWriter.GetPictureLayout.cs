internal partial class DocxPackageWriter : System.IDisposable
{
  /// <summary>
  /// Builds one layout string for a picture from its position, scaled size, origins, alignments and
  /// order index, joined by literals decoded through BookmarkStart.b. Only non-inline pictures get
  /// the leading literal. Each position is written with the current culture's float ToString, and
  /// one decoded substring in it is then replaced by another. Width and height are scaled by their
  /// percentage and rounded with Math.Round's default midpoint-to-even rule. For example, Width 200
  /// with WidthScale 50 gives 200 * 50 / 100 = 100, while Width 5 with WidthScale 50 gives 2.5,
  /// which rounds to 2.
  /// </summary>
  private string GetPictureLayout(WelriTec.Fields.DocPicture picture)
  {
    System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
    if (picture.TextWrappingStyle != WelriTec.Documents.TextWrappingStyle.Inline)
      stringBuilder.Append(WelriTec.BookmarkStart.b("geo$灝", 4));
    stringBuilder.Append(WelriTec.BookmarkStart.b("geo$灤", 4));
    float horizontalPosition = picture.HorizontalPosition;
    stringBuilder.Append(horizontalPosition.ToString().Replace(WelriTec.BookmarkStart.b("geo$火", 4), WelriTec.BookmarkStart.b("geo$煤", 4)));
    stringBuilder.Append(WelriTec.BookmarkStart.b("geo$灧", 4));
    float verticalPosition = picture.VerticalPosition;
    stringBuilder.Append(verticalPosition.ToString().Replace(WelriTec.BookmarkStart.b("geo$火", 4), WelriTec.BookmarkStart.b("geo$煤", 4)));
    stringBuilder.Append(WelriTec.BookmarkStart.b("geo$灧", 4));
    stringBuilder.Append((int) System.Math.Round((double) (picture.Width * picture.WidthScale / 100f)));
    stringBuilder.Append(WelriTec.BookmarkStart.b("geo$灧", 4));
    stringBuilder.Append((int) System.Math.Round((double) (picture.Height * picture.HeightScale / 100f)));
    stringBuilder.Append(WelriTec.BookmarkStart.b("geo$灧", 4));
    // A Column horizontal origin and a Paragraph vertical origin are treated as defaults and are
    // left out, so only other origins add a decoded key and the name from the origin helper.
    if (picture.HorizontalOrigin != WelriTec.Documents.HorizontalOrigin.Column)
    {
      stringBuilder.Append(WelriTec.BookmarkStart.b("geo$灡", 4));
      stringBuilder.Append(this.HorizontalOriginName(picture.HorizontalOrigin));
    }
    if (picture.VerticalOrigin != WelriTec.Documents.VerticalOrigin.Paragraph)
    {
      stringBuilder.Append(WelriTec.BookmarkStart.b("geo$灯", 4));
      stringBuilder.Append(this.VerticalOriginName(picture.VerticalOrigin));
    }
    // An alignment of None adds nothing. Any other alignment is written as its enum member name in
    // lower case.
    if (picture.HorizontalAlignment != WelriTec.ShapeHorizontalAlignment.None)
    {
      stringBuilder.Append(WelriTec.BookmarkStart.b("geo$灣", 4));
      stringBuilder.Append(picture.HorizontalAlignment.ToString().ToLower());
    }
    if (picture.VerticalAlignment != WelriTec.ShapeVerticalAlignment.None)
    {
      stringBuilder.Append(WelriTec.BookmarkStart.b("geo$灢", 4));
      stringBuilder.Append(picture.VerticalAlignment.ToString().ToLower());
    }
    // int.MaxValue is the sentinel for "no order index", so nothing is appended in that case.
    if (picture.OrderIndex != int.MaxValue)
    {
      // The sign comes from TextWrappingStyleEx, not from TextWrappingStyle. With Behind, an
      // OrderIndex of 7 or -7 becomes -7; any other style gives 7. Math.Abs on int.MinValue throws
      // OverflowException.
      long id = picture.TextWrappingStyleEx == WelriTec.Documents.TextWrappingStyle.Behind
        ? -System.Math.Abs(picture.OrderIndex)
        : System.Math.Abs(picture.OrderIndex);
      stringBuilder.Append(WelriTec.BookmarkStart.b("geo$灟", 4) + id.ToString());
    }
    stringBuilder.Append(WelriTec.BookmarkStart.b("geo$灧", 4));
    return stringBuilder.ToString();
  }

  /// <summary>
  /// A null group is skipped silently; any other group goes through ExportShape.
  /// </summary>
  private void WriteShapeGroup(GroupShape group)
  {
    if (group == null)
      return;
    this.ExportShape(group);
  }

  private string GetDocumentObjectText(WelriTec.Interface.IDocumentObject documentObject) => new System.Text.StringBuilder().ToString();

  /// <summary>
  /// Uses the same optional-part scheme as GetPictureLayout, but with these differences for
  /// ShapeObject. Both alignment names are written first, each with one decoded substring replaced.
  /// Width and height are doubles written unrounded and unscaled through the culture-dependent
  /// ToString. ZOrder is written as it is, with no sign change. int.MaxValue again marks an absent
  /// ZOrder.
  /// </summary>
  private string GetShapeAttributes(global::ShapeObject shape)
  {
    System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
    if (shape.TextWrappingStyle != WelriTec.Documents.TextWrappingStyle.Inline)
      stringBuilder.Append(WelriTec.BookmarkStart.b("geo$灦", 13));
    stringBuilder.Append(WelriTec.BookmarkStart.b("geo$火", 13));
    stringBuilder.Append(((object) shape.HorizontalAlignment).ToString().Replace(WelriTec.BookmarkStart.b("geo$灣", 13), WelriTec.BookmarkStart.b("geo$灬", 13)));
    stringBuilder.Append(WelriTec.BookmarkStart.b("geo$火", 13));
    stringBuilder.Append(((object) shape.VerticalAlignment).ToString().Replace(WelriTec.BookmarkStart.b("geo$灣", 13), WelriTec.BookmarkStart.b("geo$灬", 13)));
    stringBuilder.Append(WelriTec.BookmarkStart.b("geo$火", 13));
    double width = shape.Width;
    stringBuilder.Append(width.ToString());
    stringBuilder.Append(WelriTec.BookmarkStart.b("geo$火", 13));
    double height = shape.Height;
    stringBuilder.Append(height.ToString());
    stringBuilder.Append(WelriTec.BookmarkStart.b("geo$火", 13));
    if (shape.HorizontalOrigin != WelriTec.Documents.HorizontalOrigin.Column)
    {
      stringBuilder.Append(WelriTec.BookmarkStart.b("geo$火", 13));
      stringBuilder.Append(this.HorizontalOriginName(shape.HorizontalOrigin));
    }
    if (shape.VerticalOrigin != WelriTec.Documents.VerticalOrigin.Paragraph)
    {
      stringBuilder.Append(WelriTec.BookmarkStart.b("geo$火", 13));
      stringBuilder.Append(this.VerticalOriginName(shape.VerticalOrigin));
    }
    if (shape.HorizontalAlignment != WelriTec.ShapeHorizontalAlignment.None)
    {
      stringBuilder.Append(WelriTec.BookmarkStart.b("geo$火", 13));
      stringBuilder.Append(shape.HorizontalAlignment.ToString().ToLower());
    }
    if (shape.VerticalAlignment != WelriTec.ShapeVerticalAlignment.None)
    {
      stringBuilder.Append(WelriTec.BookmarkStart.b("geo$火", 13));
      stringBuilder.Append(shape.VerticalAlignment.ToString().ToLower());
    }
    if (shape.ZOrder != int.MaxValue)
    {
      long zorder = shape.ZOrder;
      stringBuilder.Append(WelriTec.BookmarkStart.b("geo$火", 13) + zorder.ToString());
    }
    stringBuilder.Append(WelriTec.BookmarkStart.b("geo$灦", 13));
    return stringBuilder.ToString();
  }

  /// <summary>
  /// The image source is resolved first, with false and no OLE object, so it is ready before any
  /// markup is written. Each aexu call here is paired with a later parameterless aexs: the nested
  /// aexu inside the border branch is closed right after its style, and the two final aexs calls
  /// close the element opened at the end and then the outer one.
  /// </summary>
  private void WriteShapeBorders(WelriTec.Fields.DocPicture shape)
  {
    string imageSource = this.ResolveImageSource((WelriTec.Fields.DocPicture) shape, false, (WelriTec.Fields.DocOleObject) null);
    this.writer.aexu(WelriTec.BookmarkStart.b("geo$灂", 2), this.namespaceMap[WelriTec.BookmarkStart.b("geo$灂", 2)]);
    this.writer.aext(WelriTec.BookmarkStart.b("geo$灊", 2), WelriTec.BookmarkStart.b("geo$灉", 2));
    // The position-and-size string from GetShapeMargins is written as an attribute of the outer
    // element.
    string margins = this.GetShapeMargins(shape);
    this.writer.aext(WelriTec.BookmarkStart.b("geo$灧", 2), margins);
    // Only the Left border is read. Its colour, weight and style stand for the whole border.
    if (!shape.Borders.NoBorder)
    {
      this.writer.aext(WelriTec.BookmarkStart.b("geo$灬", 2), WelriTec.BookmarkStart.b("geo$灬", 2));
      if (shape.Borders.Left.BorderType != WelriTec.Documents.BorderStyle.None)
      {
        System.Drawing.Color color = shape.Borders.Left.Color;
        // An empty colour and Black are both left out, so only other colours are written as an
        // HTML colour string.
        if (!color.IsEmpty && shape.Borders.Left.Color != System.Drawing.Color.Black)
        {
          string htmlColor = System.Drawing.ColorTranslator.ToHtml(shape.Borders.Left.Color);
          this.writer.aext(WelriTec.BookmarkStart.b("geo$灧", 2), htmlColor);
        }
        // A zero or negative line width writes no weight. A positive one is written in
        // culture-dependent form followed by a decoded suffix.
        if (shape.Borders.Left.LineWidth > 0.0)
        {
          MarkupWriter markupWriter = this.writer;
          string name = WelriTec.BookmarkStart.b("geo$灞", 2);
          float lineWidth = shape.Borders.Left.LineWidth;
          string weight = lineWidth.ToString() + WelriTec.BookmarkStart.b("geo$灣", 2);
          markupWriter.aext(name, weight);
        }
        // Single is the style that needs no extra element. Any other style writes a child element
        // whose value comes from FormatBorderStyle with true.
        if (shape.Borders.Left.BorderType != WelriTec.Documents.BorderStyle.Single)
        {
          this.writer.aexu(WelriTec.BookmarkStart.b("geo$火", 2), this.namespaceMap[WelriTec.BookmarkStart.b("geo$火", 2)]);
          this.writer.aext(WelriTec.BookmarkStart.b("geo$灂", 2), this.FormatBorderStyle(shape.Borders.Left.BorderType, true));
          this.writer.aexs();
        }
      }
    }
    this.writer.aexu(WelriTec.BookmarkStart.b("geo$灂", 2), this.namespaceMap[WelriTec.BookmarkStart.b("geo$灂", 2)]);
    // The source and title attributes are each written only when they are non-null, so a picture
    // with neither still gets the empty inner element.
    if (imageSource != null)
      this.writer.aexr(WelriTec.BookmarkStart.b("geo$灂", 2), this.namespaceMap[WelriTec.BookmarkStart.b("geo$灂", 2)], imageSource);
    if (shape.Title != null)
      this.writer.aexr(WelriTec.BookmarkStart.b("geo$灕", 2), this.namespaceMap[WelriTec.BookmarkStart.b("geo$灕", 2)], shape.Title);
    this.writer.aexs();
    this.writer.aexs();
  }

  /// <summary>
  /// Zero horizontal or vertical positions are left out entirely. Non-zero positions are rounded to
  /// whole numbers with a decoded suffix. Width and height are always written, rounded but not
  /// scaled by WidthScale or HeightScale. For example, Width 99.5 gives 100 and Height 100.5 also
  /// gives 100, because midpoints round to even.
  /// </summary>
  private string GetShapeMargins(WelriTec.Fields.DocPicture shape)
  {
    System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
    stringBuilder.Append(WelriTec.BookmarkStart.b("geo$灄", 13));
    if (shape.HorizontalPosition != 0.0)
    {
      stringBuilder.Append(WelriTec.BookmarkStart.b("geo$灆", 13));
      int num = (int) System.Math.Round((double) shape.HorizontalPosition);
      string str = num.ToString() + WelriTec.BookmarkStart.b("geo$灥", 13);
      stringBuilder.Append(str);
    }
    if (shape.VerticalPosition != 0.0)
    {
      stringBuilder.Append(WelriTec.BookmarkStart.b("geo$灤", 13));
      int num = (int) System.Math.Round((double) shape.VerticalPosition);
      string str = num.ToString() + WelriTec.BookmarkStart.b("geo$灥", 13);
      stringBuilder.Append(str);
    }
    stringBuilder.Append(WelriTec.BookmarkStart.b("geo$灞", 13));
    int first = (int) System.Math.Round((double) shape.Width);
    stringBuilder.Append(first);
    stringBuilder.Append(WelriTec.BookmarkStart.b("geo$灥", 13));
    int second = (int) System.Math.Round((double) shape.Height);
    stringBuilder.Append(second);
    stringBuilder.Append(WelriTec.BookmarkStart.b("geo$灥", 13));
    return stringBuilder.ToString();
  }

  /// <summary>
  /// An end whose name was never recorded by WriteBookmarkStart is dropped, so a start must be
  /// written before its end. The id used is the most recent one recorded for that name.
  /// </summary>
  internal void WriteBookmarkEnd(WelriTec.BookmarkEnd bookmarkEnd)
  {
    if (!this.bookmarkIds.ContainsKey(bookmarkEnd.Name))
      return;
    int id = this.bookmarkIds[bookmarkEnd.Name];
    // An end is deferred into pendingBookmarkIds only when it is marked as a cell-group end and
    // its id was also registered as a cell group at start. Otherwise it is written at once.
    if (!bookmarkEnd.IsCellGroupBkmk || !this.cellGroupBookmarkIds.Contains(id))
      this.WriteIdElement(id);
    else
      this.pendingBookmarkIds.Add(id);
  }

  /// <summary>
  /// Opens one element, writes the id as its single value through the four-argument aexs, and
  /// closes the element with the parameterless aexs.
  /// </summary>
  private void WriteIdElement(int id)
  {
    this.writer.aext(WelriTec.BookmarkStart.b("geo改", 3), WelriTec.BookmarkStart.b("geo改", 3), this.namespaceMap[WelriTec.BookmarkStart.b("geo改", 3)]);
    this.writer.aexs(WelriTec.BookmarkStart.b("geo改", 3), WelriTec.BookmarkStart.b("geo改", 3), this.namespaceMap[WelriTec.BookmarkStart.b("geo改", 3)], id.ToString());
    this.writer.aexs();
  }

  /// <summary>
  /// Every start takes a fresh id from NextBookmarkId. A repeated name overwrites its earlier
  /// mapping, so a later end pairs with the latest start of that name.
  /// </summary>
  internal void WriteBookmarkStart(WelriTec.BookmarkStart bookmarkStart)
  {
    string name = bookmarkStart.Name;
    int num = this.NextBookmarkId();
    if (this.bookmarkIds.ContainsKey(name))
      this.bookmarkIds[name] = num;
    else
      this.bookmarkIds.Add(name, num);
    // A bookmark counts as a cell group only when both column bounds are non-negative. For
    // example, ColumnFirst 1 and ColumnLast 3 register the id and write both bounds. ColumnFirst 1
    // with ColumnLast -1 writes only the first bound and is not a cell group.
    if (bookmarkStart.ColumnFirst >= 0 && bookmarkStart.ColumnLast >= 0)
      this.cellGroupBookmarkIds.Add(num);
    this.writer.aext(WelriTec.BookmarkStart.b("geo局", 7), WelriTec.BookmarkStart.b("geo局", 7), this.namespaceMap[WelriTec.BookmarkStart.b("geo局", 7)]);
    if (bookmarkStart.ColumnFirst >= 0)
      this.writer.aexs(WelriTec.BookmarkStart.b("geo局", 7), WelriTec.BookmarkStart.b("geo局", 7), this.namespaceMap[WelriTec.BookmarkStart.b("geo局", 7)], bookmarkStart.ColumnFirst.ToString());
    if (bookmarkStart.ColumnLast >= 0)
      this.writer.aexs(WelriTec.BookmarkStart.b("geo局", 7), WelriTec.BookmarkStart.b("geo局", 7), this.namespaceMap[WelriTec.BookmarkStart.b("geo局", 7)], bookmarkStart.ColumnLast.ToString());
    // The id and the name are always written after any column bounds.
    this.writer.aexs(WelriTec.BookmarkStart.b("geo局", 7), WelriTec.BookmarkStart.b("geo局", 7), this.namespaceMap[WelriTec.BookmarkStart.b("geo局", 7)], num.ToString());
    this.writer.aexs(WelriTec.BookmarkStart.b("geo局", 7), WelriTec.BookmarkStart.b("geo局", 7), this.namespaceMap[WelriTec.BookmarkStart.b("geo局", 7)], name);
    this.writer.aexs();
  }

  /// <summary>
  /// Writes a bare break with no character formatting and no clear setting.
  /// </summary>
  private void WriteBreakType(WelriTec.Documents.BreakType breakType) => this.WriteBreakRange(null, breakType, WelriTec.Documents.LineBreakClear.None);

  /// <summary>
  /// Writes the outer element first. Character properties are added only for a line break that
  /// comes with a text range; page and column breaks never carry them.
  /// </summary>
  private void WriteBreakRange(
    WelriTec.Fields.TextRange textRange,
    WelriTec.Documents.BreakType breakType,
    WelriTec.Documents.LineBreakClear clearType)
  {
    this.writer.aexu(WelriTec.BookmarkStart.b("geo$煤", 19), this.namespaceMap[WelriTec.BookmarkStart.b("geo$煤", 19)]);
    if (textRange != null && breakType == WelriTec.Documents.BreakType.LineBreak)
      this.WriteCharacterProperties(textRange.CharacterFormat);
    this.writer.aexu(WelriTec.BookmarkStart.b("geo$煤", 19), this.namespaceMap[WelriTec.BookmarkStart.b("geo$煤", 19)]);
    // Column and page breaks write a type attribute. A line break writes a clear attribute only
    // when its clear type is not None, so a plain line break becomes an inner element with no
    // attributes.
    if (breakType == WelriTec.Documents.BreakType.ColumnBreak)
      this.writer.aexr(WelriTec.BookmarkStart.b("geo$煤", 19), this.namespaceMap[WelriTec.BookmarkStart.b("geo$煤", 19)], WelriTec.BookmarkStart.b("geo$煤", 19));
    else if (breakType == WelriTec.Documents.BreakType.PageBreak)
      this.writer.aexr(WelriTec.BookmarkStart.b("geo$煤", 19), this.namespaceMap[WelriTec.BookmarkStart.b("geo$煤", 19)], WelriTec.BookmarkStart.b("geo$煤", 19));
    else if (clearType != WelriTec.Documents.LineBreakClear.None)
      this.writer.aexr(WelriTec.BookmarkStart.b("geo$煤", 19), this.namespaceMap[WelriTec.BookmarkStart.b("geo$煤", 19)], this.WrapStyleName(clearType));
    // Closes the inner element and then the outer one.
    this.writer.aexs();
    this.writer.aexs();
  }

  private void WriteBreakElement(WelriTec.Break breakItem)
  {
    // A CR break skips WriteBreakRange and writes two nested empty elements with no formatting.
    if (!breakItem.IsCrBreak)
    {
      this.WriteBreakRange(breakItem.TextRange, breakItem.BreakType, breakItem.ClearType);
    }
    else
    {
      this.writer.aexu(WelriTec.BookmarkStart.b("geo改", 3), this.namespaceMap[WelriTec.BookmarkStart.b("geo改", 3)]);
      this.writer.aexu(WelriTec.BookmarkStart.b("geo改", 3), this.namespaceMap[WelriTec.BookmarkStart.b("geo改", 3)]);
      this.writer.aexs();
      this.writer.aexs();
    }
  }

  /// <summary>
  /// Turns a paragraph's PageBreakAfter flag into an explicit page break. A paragraph with no owner
  /// is left unchanged and keeps its flag.
  /// </summary>
  private void InsertPageBreak(WelriTec.Documents.Paragraph paragraph)
  {
    if (paragraph.Owner == null)
      return;
    // The flag is cleared before the break is inserted, so the page break is not expressed twice.
    paragraph.Format.PageBreakAfter = false;
    // When the next sibling is a paragraph, the break becomes its first item instead of a new
    // paragraph being added.
    if (paragraph.NextSibling is WelriTec.Documents.Paragraph)
    {
      WelriTec.Documents.Paragraph nextParagraph = paragraph.NextSibling as WelriTec.Documents.Paragraph;
      nextParagraph.Items.Insert(0, (WelriTec.Interface.IDocumentObject) new WelriTec.Break((WelriTec.Document) paragraph.Document, WelriTec.Documents.BreakType.PageBreak));
    }
    else
    {
      // Otherwise a new paragraph holding a page break and decoded text is placed right after this
      // one. If the owner has 3 children and this paragraph's index is 2, then Count equals index
      // + 1 and the new paragraph is appended. Any earlier index inserts it at index + 1.
      int index = paragraph.Index;
      WelriTec.Documents.Paragraph breakParagraph = new WelriTec.Documents.Paragraph(paragraph.Document);
      breakParagraph.AppendBreak(WelriTec.Documents.BreakType.PageBreak);
      breakParagraph.AppendText(WelriTec.BookmarkStart.b("geo$灢", 15));
      WelriTec.Interface.ICompositeObject owner = paragraph.Owner as WelriTec.Interface.ICompositeObject;
      if (owner.ChildObjects.Count == index + 1)
        owner.ChildObjects.Add(breakParagraph);
      else
        owner.ChildObjects.Insert(index + 1, breakParagraph);
    }
  }
}
