/*
 * Lays out a table into the given bounds and returns its layout item, including tables that hold a
 * text box's content and tables in frames. It first checks whether the first row fits. If it does
 * not, it marks the table to split its first row, points ResumeMarker at the current row, sets
 * state Child and returns null so the caller lays the content out again. Otherwise it places the
 * table: against the margins when it is absolutely positioned, and otherwise below a preceding
 * table or past floating objects at the top. It then wraps around floats, lays out rows while the
 * state stays Fitted, and finishes cells and rows. Text boxes, wrapped tables and frames are then
 * handed to the current page layout as floating objects or z-ordered entries.
 */
using System;
using System.Drawing;

using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Interface;

internal partial class TableRowLayout : LayoutBase2
{
  public override LayoutItem LayoutTableFrame(RectangleF bounds)
  {
    // Passed to PositionTable and cleared only when the table is moved directly below a preceding
    // table.
    bool alignToPrevious = true;
    // The flag is reset by each split retry below, so the retried pass calls ApplyStyle again and
    // recomputes cell widths.
    if (this.Element is Table && !((Table) this.Element).IsHasCaculatedCellWidth)
      ((Table) this.Element).ApplyStyle();
    this.table = this.Element as Table;
    Section section = (Section) null;
    // GetSectionMargins fills section by ref; section is dereferenced right after, so the call
    // must set it.
    MarginsF margins = this.GetSectionMargins(ref section);
    // The bounds keep their location but swap width and height, so a 400 by 600 area becomes 600
    // by 400.
    if (section.TextDirection == TextDirection.RightToLeft)
      bounds = new RectangleF(bounds.Location, new SizeF(bounds.Height, bounds.Width));
    // The bounds before placement are kept for the wrap-bound reuse test and the text box move
    // test further down.
    this.availableBounds = bounds;
    // None of the retry checks that can return null run inside a header or footer.
    if (!this.Context().IsInHeaderFooter())
    {
      bool textBoxFits = false;
      RectangleF frameBounds = bounds;
      // For text boxes anchored to a paragraph or line, the vertical offset is added to the copy
      // used for the fitting tests, not to bounds.
      if (this.table.IsTextBox && (this.table.TextBoxFormat.VerticalOrigin == VerticalOrigin.Paragraph || this.table.TextBoxFormat.VerticalOrigin == VerticalOrigin.Line))
        frameBounds.Y += this.TableInfo().TablePosition.VertPositionEx;
      // Applies only on the first reflow pass, to text boxes in front of or behind text that are
      // not inside a shape.
      if (this.ParentLayout().ReflowCount() == 0 && this.table.IsTextBox && !this.table.TextBoxFormat.IsInShape && (this.table.TextBoxFormat.TextWrappingStyle == TextWrappingStyle.InFrontOfText || this.table.TextBoxFormat.TextWrappingStyle == TextWrappingStyle.Behind))
      {
        TextRange breakRange = this.table.TextBox.OwnerParagraph.GetBreakTextRange();
        SizeF textSize = this.Context().MeasureString(breakRange, BookmarkStart.b("", 10));
        // A retry happens when one line measured from the owner paragraph's break text range is
        // taller than the available height. IsSplitFirstRow must not already be set.
        if (FloatComparer.Compare((double) textSize.Height, (double) bounds.Height, false) > 0 && !((PositionedObject) this.table).GetLayoutInfo().IsSplitFirstRow)
        {
          this.table.IsHasCaculatedCellWidth = false;
          ((PositionedObject) this.table).GetLayoutInfo().IsSplitFirstRow = true;
          this.ResumeMarker = new ContentMarker(this.CurrentRowMarker(), 0);
          this.State = LayoutState.Child;
          // A reflow of the parent is requested only when the available height is above zero and
          // the text exceeds it, compared with tolerances of 0.75 and 1.5.
          if (FloatComparer.Compare(bounds.Height, 0f, 0.75f) > 0 && FloatComparer.Compare(textSize.Height, bounds.Height, 1.5f) > 0)
            this.ParentLayout().RequiresReflow = true;
          // Each of the three retry branches requires IsSplitFirstRow to be false and then sets
          // it, so a given table takes at most one such retry.
          return (LayoutItem) null;
        }
      }
      if (this.table.IsTextBox && this.table.TextBoxFormat.VerticalOrigin != VerticalOrigin.Paragraph && this.table.TextBoxFormat.VerticalOrigin != VerticalOrigin.Line)
        textBoxFits = this.FitsTextBox(margins, frameBounds);
      // For ordinary tables, a positive first-row height larger than the available height forces a
      // retry. For an Exactly row the absolute value is used: a row height of -30 with 20
      // available gives 30 > 20. Nested tables and frames are excluded.
      if (!this.table.IsTextBox && ((this.table.Rows[0].Height > 0f && bounds.Height < this.table.Rows[0].Height) || (this.table.Rows[0].HeightType == TableRowHeightType.Exactly && bounds.Height < Math.Abs(this.table.Rows[0].Height))) && !this.table.IsInCell && !this.table.IsFrame && !((PositionedObject) this.table).GetLayoutInfo().IsSplitFirstRow)
      {
        this.table.IsHasCaculatedCellWidth = false;
        ((PositionedObject) this.table).GetLayoutInfo().IsSplitFirstRow = true;
        this.ResumeMarker = new ContentMarker(this.CurrentRowMarker(), 0);
        this.State = LayoutState.Child;
        return (LayoutItem) null;
      }
      // Text boxes that wrap with text retry when FitsTextBox succeeded and the first row fits on
      // the page below the vertical offset. The shape must not fit to text, and either the first
      // cell runs top to bottom with a paragraph or line origin, or the text box layout index is
      // 0.
      if (this.table.IsTextBox && !this.table.TextBoxFormat.IsInShape && this.table.TextBoxFormat.TextWrappingStyle != TextWrappingStyle.InFrontOfText && this.table.TextBoxFormat.TextWrappingStyle != TextWrappingStyle.Behind && (!frameBounds.IsEmpty || frameBounds.Height <= 0f) && this.table.Rows[0].Height > 0f && this.table.Rows[0].Height + this.TableInfo().TablePosition.VertPositionEx <= section.PageSetup.PageSize.Height && textBoxFits && !this.table.TextBoxFormat.IsFitShapeToText && ((this.table.Rows[0].Cells.Count > 0 && this.table.Rows[0].Cells[0].CellFormat.TextDirection == TextDirection.TopToBottom && (this.table.TextBoxFormat.VerticalOrigin == VerticalOrigin.Paragraph || this.table.TextBoxFormat.VerticalOrigin == VerticalOrigin.Line)) || ((ParagraphBase) this.table.TextBox).GetLayoutIndex() == 0))
      {
        this.table.IsHasCaculatedCellWidth = false;
        ((PositionedObject) this.table).GetLayoutInfo().IsSplitFirstRow = true;
        this.ResumeMarker = new ContentMarker(this.CurrentRowMarker(), 0);
        this.State = LayoutState.Child;
        return (LayoutItem) null;
      }
    }
    // A text box whose width is zero within a 0.75 tolerance gets special handling.
    if (this.table.IsTextBox && FloatComparer.Compare(bounds.Width, 0f, 0.75f) == 0)
    {
      TextBox textBox = this.table.TextBox as TextBox;
      // An inline zero-width text box becomes an empty box at the bounds' location. ResumeMarker
      // points at its index in the owner paragraph and state JumpBack returns control there.
      if (textBox.Format.TextWrappingStyle == TextWrappingStyle.Inline)
      {
        Paragraph ownerParagraph = textBox.GetOwnerParagraph();
        int index = ((DocumentObjectCollection) ownerParagraph.WidgetCollection).IndexOf(textBox);
        this.ResumeMarker = new ElementWrapper((ContentNode) ownerParagraph, (DocumentElement2) textBox, index);
        this.CurrentItem = new LayoutItem((DocumentElement2) textBox);
        this.CurrentItem.Box(new RectangleF(bounds.Location, new SizeF(0f, 0f)));
        this.State = LayoutState.JumpBack;
        return this.CurrentItem;
      }
      // A fit-to-text text box is widened to the section's client width.
      if (textBox.Format.IsFitShapeToText)
        bounds = new RectangleF(bounds.Location, new SizeF(section.PageSetup.ClientWidth, bounds.Height));
    }
    // Absolute positioning only applies margins when the table is not split, or when its cell
    // widths are already calculated.
    if (this.TableInfo().UseAbsolutePosition && (!this.TableInfo().IsSplitted || this.table.IsHasCaculatedCellWidth))
    {
      this.AdjustToMargins(margins, ref bounds);
    }
    else
    {
      IDocumentObject previous = this.table.PreviousSibling;
      if (previous == null)
      {
        // For a table with no previous sibling, outside header and footer, when the current layout
        // has exactly two first frames, a one-line strip at the top is probed for floating
        // objects.
        if (!this.PageLayout().Self().IsHeaderFooter2())
        {
          DocumentLayout parentLayout = this.ParentLayout().Context().CurrentLayout();
          if (parentLayout != null && parentLayout.FirstFrames().Count == 2 && this.PageLayout() != null)
          {
            SizeF lineSize = new SizeF();
            // Both branches pick the first cell's last paragraph break format when there is one,
            // else the cell's own character format, and measure the same string with it.
            if (this.Context().UseFontHandles())
            {
              FontHandle fontHandle;
              if (this.table.Rows[0].Cells[0].LastParagraph != null)
                fontHandle = this.Context().GetFontHandle(this.table.Rows[0].Cells[0].LastParagraph.BreakCharacterFormat);
              else
                fontHandle = this.Context().GetFontHandle(this.table.Rows[0].Cells[0].CharacterFormat);
              lineSize = this.Context().MeasureString(BookmarkStart.b("", 10), fontHandle, (StringFormat) null);
            }
            else
            {
              Font font;
              if (this.table.Rows[0].Cells[0].LastParagraph != null)
                font = this.table.Rows[0].Cells[0].LastParagraph.BreakCharacterFormat.Font;
              else
                font = this.table.Rows[0].Cells[0].CharacterFormat.Font;
              lineSize = this.Context().MeasureStringWithFont(BookmarkStart.b("", 10), font, (StringFormat) null);
            }
            RectangleF freeBounds = RectangleF.Empty;
            RectangleF probe = new RectangleF(bounds.Location, new SizeF(bounds.Width, lineSize.Height));
            FloatingItem floating = this.Context().CurrentLayout().FindFloatingObjectAt(probe, (DocumentElement2) null);
            // Each floating object hit is resolved to free space. The probe moves to the resolved
            // location and searches again, and freeBounds keeps the last resolved area.
            while (!floating.Bounds().IsEmpty)
            {
              RectangleF resolved = this.ParentLayout().ResolveFloatingBounds(floating, bounds, bounds, (Paragraph) null, false, 0f);
              if (resolved.IsEmpty)
              {
                floating = new FloatingItem();
              }
              else
              {
                freeBounds = resolved;
                probe = new RectangleF(resolved.Location, probe.Size);
                floating = this.Context().CurrentLayout().FindFloatingObjectAt(probe, (DocumentElement2) null);
              }
            }
            if (!freeBounds.IsEmpty)
            {
              // The table only ever moves down: bounds take freeBounds.Y and lose the same amount
              // of height, so Y 100 and height 500 with free Y 130 give Y 130 and height 470.
              float offset = freeBounds.Y - bounds.Y;
              offset = offset < 0f ? 0f : offset;
              if (offset > 0f)
                bounds = new RectangleF(bounds.X, freeBounds.Y, bounds.Width, bounds.Height - offset);
            }
          }
        }
      }
      else
      {
        // Walks back over empty paragraphs to the nearest table; any other kind of sibling stops
        // the walk without a change.
        while (previous != null)
        {
          if (previous is Table)
          {
            Table previousTable = previous as Table;
            // The previous table must be flowed rather than absolute, last laid out on this page
            // layout and left aligned. The section must have one column, and this table must start
            // above that table's bottom.
            if (!((PositionedObject) previousTable).GetLayoutInfo().UseAbsolutePosition && (object) previousTable.LastLayoutPage == (object) this.Context().CurrentLayout() && previousTable.TableFormat.HorizontalAlignment == RowAlignment.Left && section.Columns.Count == 1 && bounds.Y < previousTable.LayoutBounds.Bottom)
            {
              // The table is placed 0.75 below the previous table and aligned to its left edge, so
              // PositionTable is told not to align again.
              bounds.Y = previousTable.LayoutBounds.Bottom + 0.75f;
              bounds.X = previousTable.LayoutBounds.X;
              alignToPrevious = false;
            }
            break;
          }
          if (!(previous is Paragraph) || !(((Paragraph) previous).Text == string.Empty))
            break;
          previous = previous.PreviousSibling;
        }
      }
    }
    this.PositionTable(ref bounds, alignToPrevious);
    // When the cursor is at the last position, a text box's first row becomes AtLeast so it can
    // grow.
    if (this.table != null && this.table.IsTextBox && this.Context().Cursor().IsAtLast)
      this.table.Rows[0].HeightType = TableRowHeightType.AtLeast;
    // One line height in the first cell's font, paired with the table's layout width, is the size
    // used to wrap around floating objects.
    SizeF tableSize = new SizeF();
    if (this.Context().UseFontHandles())
    {
      FontHandle fontHandle;
      if (this.table.Rows[0].Cells[0].LastParagraph != null)
        fontHandle = this.Context().GetFontHandle(this.table.Rows[0].Cells[0].LastParagraph.BreakCharacterFormat);
      else
        fontHandle = this.Context().GetFontHandle(this.table.Rows[0].Cells[0].CharacterFormat);
      tableSize = this.Context().MeasureString(BookmarkStart.b("", 10), fontHandle, (StringFormat) null);
    }
    else
    {
      Font font;
      if (this.table.Rows[0].Cells[0].LastParagraph != null)
        font = this.table.Rows[0].Cells[0].LastParagraph.BreakCharacterFormat.Font;
      else
        font = this.table.Rows[0].Cells[0].CharacterFormat.Font;
      tableSize = this.Context().MeasureStringWithFont(BookmarkStart.b("", 10), font, (StringFormat) null);
    }
    tableSize.Width = this.table.LayoutWidth;
    Section ownerSection = this.table.GetOwnerSection();
    RectangleF existingBounds = this.table.TableBounds;
    // Earlier TableBounds are reused for wrapped tables that are not text boxes or SDT tables.
    // That needs either available width narrower than bounds in a valid multi-column section, or a
    // relayout with a negative vertical offset relative to a paragraph.
    if (!existingBounds.IsEmpty && this.table.TableFormat.WrapTextAround && !this.table.IsTextBox && !this.table.IsSDTTable && ((this.availableBounds.Width < bounds.Width && ownerSection != null && ownerSection.Columns.Count > 1 && ((DocumentElement2) ownerSection).Bounds().IsValid()) || (this.IsRelayout() && this.TableInfo().TablePosition.VertPositionEx < 0f && this.TableInfo().TablePosition.VertRelationTo == VerticalRelation.Paragraph)))
    {
      bounds = this.table.TableBounds;
      this.ApplyCellSpacing(ref bounds);
      this.SetClientBounds(bounds);
    }
    else
      this.WrapAroundFloatingObjects(tableSize, ref bounds);
    // Text boxes that wrap with text and are not anchored to a margin area take their client area
    // from GetWrapBounds, when that is not empty.
    if (this.table.IsTextBox && !this.Context().IsInHeaderFooter() && this.table.TextBoxFormat.TextWrappingStyle != TextWrappingStyle.Inline && this.table.TextBoxFormat.TextWrappingStyle != TextWrappingStyle.Behind && this.table.TextBoxFormat.TextWrappingStyle != TextWrappingStyle.InFrontOfText && this.table.TextBox.Format.HorizontalOrigin != HorizontalOrigin.RightMarginArea && this.table.TextBox.Format.HorizontalOrigin != HorizontalOrigin.LeftMarginArea)
    {
      RectangleF wrapBounds = this.GetWrapBounds(this.table.TextBox.Format, bounds);
      if (!wrapBounds.IsEmpty)
      {
        this.ApplyCellSpacing(ref bounds);
        this.SetClientBounds(wrapBounds);
      }
    }
    // Row state is set up in order: column deltas, start position, and per-cell arrays sized by
    // the current row's cell count. TableBounds is then recorded before BeginRowLayout.
    this.ComputeColumnDeltas();
    this.MoveTo(bounds.Location);
    this.cellOffsets = new double[this.table.Rows[this.CurrentRowMarker().Index()].Cells.Count];
    this.cellSpans = new int[this.table.Rows[this.CurrentRowMarker().Index()].Cells.Count];
    this.layoutBounds = bounds;
    this.table.TableBounds = bounds;
    this.BeginRowLayout();
    // The loop keeps laying out rows only while the state remains Fitted. When no next row is
    // available, Finished is set only if layoutCompleted is true.
    while (true)
    {
      if (!this.TryMoveToNextRow())
      {
        if (this.layoutCompleted)
          this.State = LayoutState.Finished;
        break;
      }
      // rowIndex advances while the row at CurrentRowIndex is hidden; running past the last row
      // finishes the layout.
      while (this.CurrentRowIndex() < this.table.Rows.Count && this.table.Rows[this.CurrentRowIndex()].Hidden)
        this.rowIndex++;
      if (this.CurrentRowIndex() >= this.table.Rows.Count)
      {
        this.State = LayoutState.Finished;
      }
      else
      {
        this.LayoutRows();
        this.LayoutTableRows();
      }
      if (this.State != LayoutState.Fitted)
        break;
    }
    // Cells and rows are finished however the loop ended.
    this.FormatTableCells();
    this.FinishRows();
    if (this.table.IsTextBox)
    {
      // A text box that wraps with text and whose box starts more than one point above the
      // available top is marked positioned once. The moved flag stops this from repeating.
      if (!((this.table.TextBox as TextBox).BreakInfo as BreakStyleInfo).IsMoved() && this.table.TextBoxFormat.TextWrappingStyle != TextWrappingStyle.Behind && this.table.TextBoxFormat.TextWrappingStyle != TextWrappingStyle.InFrontOfText && this.availableBounds.Y - this.CurrentItem.Box().Y > 1f)
      {
        this.CurrentItem.IsPositioned(true);
        ((this.table.TextBox as TextBox).BreakInfo as BreakStyleInfo).SetMoved(true);
      }
    }
    else if (!(this.table.BreakInfo as BreakStyleInfo).IsMoved() && this.table.IsFrame && this.ownerLayout.ClientArea().Bounds().Y - this.CurrentItem.Box().Y > 1f)
    {
      // A frame is compared with the top of the owner layout's client area instead, using the
      // table's own moved flag.
      this.CurrentItem.IsPositioned(true);
      (this.table.BreakInfo as BreakStyleInfo).SetMoved(true);
    }
    // The next table's placement check compares against this page layout.
    this.table.LastLayoutPage = this.Context().CurrentLayout();
    this.EndTableLayout();
    if (this.table.IsTextBox)
    {
      FloatingItem relativeRectangleHolder = new FloatingItem();
      RectangleF rectangleF1 = this.CurrentItem.Box();
      // The box is inflated by the wrap distances on each side: box (50,100,200,80) with all
      // distances 9 becomes (41,91,218,98).
      rectangleF1 = new RectangleF(rectangleF1.X - this.table.TextBoxFormat.WrapDistanceLeft, rectangleF1.Y - this.table.TextBoxFormat.WrapDistanceTop, rectangleF1.Width + this.table.TextBoxFormat.WrapDistanceRight + this.table.TextBoxFormat.WrapDistanceLeft, rectangleF1.Height + this.table.TextBoxFormat.WrapDistanceBottom + this.table.TextBoxFormat.WrapDistanceTop);
      relativeRectangleHolder.SetAllowInCell(this.table.TextBoxFormat.IsAllowInCell);
      relativeRectangleHolder.SetAllowOverlap(this.table.TextBoxFormat.AllowOverlap);
      relativeRectangleHolder.SetBounds(rectangleF1);
      relativeRectangleHolder.Wrapping().SetStyle(this.table.TextBoxFormat.TextWrappingStyle);
      relativeRectangleHolder.Wrapping().SetType(this.table.TextBoxFormat.TextWrappingType);
      relativeRectangleHolder.SetElement(this.table.TextBox as DocumentElement2);
      relativeRectangleHolder.SetPageIndex(this.Context().CurrentPageIndex());
      relativeRectangleHolder.SetColumnIndex(this.Context().CurrentColumnIndex());
      Paragraph ownerParagraph = (this.table.TextBox as TextBox).GetOwnerParagraph();
      relativeRectangleHolder.SetCell(ownerParagraph != null && ownerParagraph.IsInCell ? ownerParagraph.Owner as TableCell : (TableCell) null);
      // Only text boxes that wrap with text and are not inside a shape become floating obstacles
      // for later content.
      if (this.table.TextBoxFormat.TextWrappingStyle != TextWrappingStyle.InFrontOfText && this.table.TextBoxFormat.TextWrappingStyle != TextWrappingStyle.Behind && this.table.TextBoxFormat.TextWrappingStyle != TextWrappingStyle.Inline && !this.table.TextBox.Format.IsInShape)
        this.Context().CurrentLayout().RegisterFloatingObject(relativeRectangleHolder);
      // A positioned item returns here without a z-order entry.
      if (this.CurrentItem.IsPositioned())
        return this.CurrentItem;
      long zOrder = (this.table.TextBox as TextBox).ZOrderEx;
      HeaderFooterPart entry = new HeaderFooterPart();
      entry.SetPicture((DocPicture) null);
      entry.SetIsPicture(false);
      entry.SetItem(this.CurrentItem);
      entry.SetInHeaderFooter(this.Context().IsInHeaderFooter());
      entry.SetZOrder(zOrder);
      // In front of text registers an entry, behind adds to the layout list, and other non-inline
      // styles choose by z-order sign. A zero z-order or inline style adds no entry.
      if (this.table.TextBoxFormat.TextWrappingStyle == TextWrappingStyle.InFrontOfText)
      {
        this.Context().CurrentLayout().RegisterEntry(entry);
        entry.Item().IsFloating(true);
      }
      else if (this.table.TextBoxFormat.TextWrappingStyle == TextWrappingStyle.Behind)
      {
        this.Context().CurrentLayout().AddToLayoutList(entry);
        entry.Item().IsFloating(true);
      }
      else if (zOrder > 0L)
      {
        if (this.table.TextBoxFormat.TextWrappingStyle != TextWrappingStyle.Inline)
        {
          this.Context().CurrentLayout().RegisterEntry(entry);
          entry.Item().IsFloating(true);
        }
      }
      else if (zOrder < 0L && this.table.TextBoxFormat.TextWrappingStyle != TextWrappingStyle.Inline)
      {
        this.Context().CurrentLayout().AddToLayoutList(entry);
        entry.Item().IsFloating(true);
      }
      return this.CurrentItem;
    }
    // Tables that neither wrap text nor are frames need no floating rectangle.
    if (!this.table.TableFormat.WrapTextAround && !this.table.IsFrame)
      return this.CurrentItem;
    FloatingItem relativeRectangleHolder1 = new FloatingItem();
    RectangleF itemBounds = this.CurrentItem.Box();
    if (this.table.IsFrame)
    {
      float horizontalPosition = this.table.FrameFormat.FrameHorizontalDistanceFromTextEx;
      float verticalPosition = this.table.FrameFormat.FrameVerticalDistanceFromTextEx;
      // The high bit of the height, read as 16 bits, is taken as the isAtLeast flag.
      int num = (int) (ushort) this.table.FrameFormat.FrameHeight;
      bool isAtLeast = (num & 32768) != 0;
      float usedHeight = itemBounds.Bottom - (this.Area as LayoutPage).Origin2().Y;
      // The box grows to FrameHeightEx measured from the page origin: used height 60 with
      // FrameHeightEx 100 adds 40. This happens only when the frame is not shared with a following
      // non-table sibling.
      if (((!isAtLeast && this.table.FrameFormat.FrameHeightRule == FrameHeightRule2.Exactly) || (isAtLeast && usedHeight < this.table.FrameFormat.FrameHeightEx)) && (!this.table.IsInSameFrameWithNextSibling || this.table.NextSibling is Table))
        itemBounds.Height += this.table.FrameFormat.FrameHeightEx - usedHeight;
      // Horizontal distance is added on both left and right, vertical distance on both top and
      // bottom.
      itemBounds = new RectangleF(itemBounds.X - horizontalPosition, itemBounds.Y - verticalPosition, itemBounds.Width + horizontalPosition * 2f, itemBounds.Height + verticalPosition * 2f);
    }
    else
    {
      itemBounds = new RectangleF(itemBounds.X - this.TableInfo().TablePosition.DistanceFromLeft, itemBounds.Y - this.TableInfo().TablePosition.DistanceFromTop, itemBounds.Width + this.TableInfo().TablePosition.DistanceFromRight + this.TableInfo().TablePosition.DistanceFromLeft, itemBounds.Height + this.TableInfo().TablePosition.DistanceFromBottom + this.TableInfo().TablePosition.DistanceFromTop);
    }
    // AllowInCell is set from IsInCell only when the table is not inside a text box.
    if (!this.table.IsInsideTextBox((DocumentObject) this.table))
      relativeRectangleHolder1.SetAllowInCell(this.table.IsInCell);
    relativeRectangleHolder1.SetAllowOverlap(this.TableInfo().TablePosition.TableOverlap);
    relativeRectangleHolder1.SetElement((DocumentElement2) this.table);
    relativeRectangleHolder1.SetBounds(itemBounds);
    relativeRectangleHolder1.Wrapping().SetStyle(TextWrappingStyle.Square);
    relativeRectangleHolder1.Wrapping().SetType(TextWrappingType.Both);
    relativeRectangleHolder1.SetPageIndex(this.Context().CurrentPageIndex());
    relativeRectangleHolder1.SetColumnIndex(this.Context().CurrentColumnIndex());
    relativeRectangleHolder1.SetCell(relativeRectangleHolder1.AllowInCell() ? this.table.Owner as TableCell : (TableCell) null);
    // Registration is skipped only for a table inside a cell of a table that holds a text box.
    if (!(this.table.Owner is TableCell) || !(this.table.Owner.Owner.Owner as Table).IsTextBox)
      this.Context().CurrentLayout().RegisterFloatingObject(relativeRectangleHolder1);
    return this.CurrentItem;
  }
}
