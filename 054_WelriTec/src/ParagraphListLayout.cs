/*
 * Lays out one paragraph, or a slice of one, inside a cell or column area. It narrows the area's
 * rectangle by the first-line and left indents and creates the layout element. It then records
 * whether the result fitted, split, stayed unfitted or forced a page break, aligns the lines
 * horizontally using the free space the layouter reports, and moves the layout area's cursor below
 * the element. The overridden steps share state through inherited fields: resultElement, created
 * in ResolveSourceElement, is read by the positioning, alignment and outline steps, and
 * hasRemainingBody, set by LayoutRemainingBody, decides how an overflow is handled.
 */
using System.Collections.Generic;
using System.Drawing;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;

/// <summary>
/// Derives from ColumnBalancer and hands a fresh ColumnBalancer to child content through
/// ArrangeElement.
/// </summary>
internal class ParagraphListLayout : ColumnBalancer
{
    public ParagraphListLayout(CellLayout2 A_0, LayoutOptions A_1) : base(A_0, A_1)
    {
      this.handlesParagraphs = true;
    }

    /// <summary>
    /// Returns true when the paragraph's effective list level has a nonzero number position, or
    /// else when the paragraph has a nonzero first-line indent. A source that is not a Paragraph,
    /// or one whose effective list format has no list type or no current level, gives false.
    /// </summary>
    private bool HasListIndent(LayoutBase A_0)
    {
      ListFormat localListFormat1;
      int level;
      WelriTec.Documents.ListStyle localListStyle;
      Paragraph paragraph = A_0.GetSourceObject() as Paragraph;
      if (paragraph == null)
        return false;
      ParagraphStyle localParagraphStyle = paragraph.GetStyle();
      // The style's list format is used only when the paragraph has no list level of its own and
      // the style has both a current level and key 0 set; otherwise the paragraph's own format is
      // checked.
      if (paragraph.ListFormat.CurrentListLevel == null && localParagraphStyle != null && localParagraphStyle.ListFormat.CurrentListLevel != null && localParagraphStyle.ListFormat.HasKey(0))
        localListFormat1 = localParagraphStyle.ListFormat;
      else
        localListFormat1 = paragraph.ListFormat;
      if (localListFormat1 == null || localListFormat1.ListType == ListType.NoList || localListFormat1.CurrentListLevel == null)
        return false;
      ListStyleCollection localListStyleCollection = paragraph.Document.ListStyles;
      // This test omits the HasKey(0) check above, so a style with a current level but without key
      // 0 still supplies the level number and list style name, even though the paragraph's own
      // format was the one checked for a list type.
      if (paragraph.ListFormat.CurrentListLevel == null && localParagraphStyle != null && localParagraphStyle.ListFormat.CurrentListLevel != null)
      {
        level = localParagraphStyle.ListFormat.ListLevelNumber;
        localListStyle = localListStyleCollection.FindByName(localParagraphStyle.ListFormat.CustomStyleName);
      }
      else
      {
        level = paragraph.ListFormat.ListLevelNumber;
        localListStyle = localListStyleCollection.FindByName(paragraph.ListFormat.CustomStyleName);
      }
      ListLevel localListLevel = localListStyle.GetNearLevel(level);
      if (localListLevel.NumberPosition != 0f)
        return true;
      return paragraph.Format.FirstLineIndent != 0f;
    }

    /// <summary>
    /// Starts from the layout area's bounds and narrows them by indents before creating the
    /// element, then resets the shared tab-stop state.
    /// </summary>
    protected override void ResolveSourceElement(LayoutBase A_0)
    {
      RectangleF bounds = this.layoutArea.GetBounds();
      CellContentMetrics metrics = this.GetContentMetrics() as CellContentMetrics;
      bool hasFirstLineIndent = false;
      if (metrics != null)
        hasFirstLineIndent = metrics.GetFirstLineIndent() != 0f;
      // Indents are applied only while the current element has no children yet.
      if (this.currentElement.GetChildren().Count == 0)
      {
        if (hasFirstLineIndent && !(A_0.GetSourceObject() is LayoutSlice) && metrics.GetListLevel() < 0)
        {
          bounds.X += metrics.GetFirstLineIndent();
          bounds.Width -= metrics.GetFirstLineIndent();
        }
        if (metrics.GetListLevel() < 0)
        {
          bounds.X += metrics.GetLeftIndent();
          bounds.Width -= metrics.GetLeftIndent();
        }
        // For a list paragraph, only the left indent is used when there is no first-line indent.
        // With a first-line indent, both are added at once, but only for a non-slice source, so
        // such a slice gets no indent here.
        if (metrics.GetListLevel() != -1)
        {
          if (!hasFirstLineIndent)
          {
            bounds.X += metrics.GetLeftIndent();
            bounds.Width -= metrics.GetLeftIndent();
          }
          else if (!(A_0.GetSourceObject() is LayoutSlice))
          {
            bounds.X += metrics.GetFirstLineIndent() + metrics.GetLeftIndent();
            bounds.Width -= metrics.GetFirstLineIndent() + metrics.GetLeftIndent();
          }
        }
        // For a slice of a paragraph, the widget at index count-1-Count2 is inspected. Example: 5
        // widgets and Count2 2 selects index 2. The test count != Count2 excludes index -1. A page
        // or column break there restores both indents.
        LayoutSlice slice = A_0.GetSourceObject() as LayoutSlice;
        if (slice != null && slice.Parent is Paragraph)
        {
          Paragraph paragraph = slice.Parent as Paragraph;
          int count = paragraph.WidgetCollection.Count;
          if (count > 1 && count != slice.Count2)
          {
            DocumentObject widget = paragraph.WidgetCollection[count - 1 - slice.Count2];
            Break breakItem = widget as Break;
            if (breakItem != null && (breakItem.BreakType == BreakType.PageBreak || breakItem.BreakType == BreakType.ColumnBreak))
            {
              bounds.X += metrics.GetFirstLineIndent() + metrics.GetLeftIndent();
              bounds.Width -= metrics.GetFirstLineIndent() + metrics.GetLeftIndent();
            }
          }
        }
      }
      // The tab stop and the tab position are reset so that tab tracking starts fresh for each
      // created element.
      this.resultElement = A_0.CreateElement(bounds);
      (this.layoutOptions as ColumnStateHandle).SetTabStop(new TabLayout.TabStop());
      (this.layoutOptions as ColumnStateHandle).SetTabStop(0f);
    }

    /// <summary>
    /// Returns null when there is no cell layout; otherwise returns a new ColumnBalancer over the
    /// same cell layout and options.
    /// </summary>
    protected override LayoutBase ArrangeElement()
    {
      if (this.GetCellLayout() == null)
        return null;
      return new ColumnBalancer(this.GetCellLayout(), this.layoutOptions);
    }

    /// <summary>
    /// A remainder is split off only when LayoutRemainingBody has run before and the metrics do not
    /// ask to keep lines together. In either other case the status is NotFitted and splitElement is
    /// left unchanged.
    /// </summary>
    protected override void HandleOverflow(LayoutBase A_0)
    {
      this.previousResult = A_0.GetResult();
      if (!this.hasRemainingBody)
      {
        this.status = global::LayoutState.NotFitted;
        return;
      }
      CellContentMetrics metrics = this.GetContentMetrics() as CellContentMetrics;
      bool keepTogether = metrics != null && metrics.KeepsLinesTogether();
      if (keepTogether)
      {
        this.status = global::LayoutState.NotFitted;
        return;
      }
      this.splitElement = A_0.GetRemainder();
      this.status = global::LayoutState.Splitted;
    }

    /// <summary>
    /// Breaked replaces Fitted when the child's metrics ask for a page break after it, and the
    /// layout area's page is broken first.
    /// </summary>
    protected override void FitElement(LayoutBase A_0)
    {
      this.RelayoutParagraphFrames(A_0);
      this.status = global::LayoutState.Fitted;
      CellContentMetrics metrics = A_0.GetContentMetrics() as CellContentMetrics;
      bool breakAfter = metrics != null && metrics.HasPageBreakAfter();
      if (breakAfter)
      {
        this.layoutArea.BreakPage();
        this.status = global::LayoutState.Breaked;
      }
    }

    /// <summary>
    /// Stores the remainder and sets the flag that HandleOverflow checks; nothing in this code
    /// clears that flag.
    /// </summary>
    protected override void LayoutRemainingBody(LayoutBase A_0)
    {
      this.RelayoutParagraphFrames(A_0);
      this.remainingElement = A_0.GetRemainder();
      this.hasRemainingBody = true;
    }

    /// <summary>
    /// Takes one of two paths. With a pending shift from floating shapes, the area shifts down and
    /// the pending state is cleared so it applies only once, then the cursor advances to the lowest
    /// inline picture. Otherwise the cursor advances to the element's bottom minus its spacing
    /// after.
    /// </summary>
    protected override void PositionFloatingObjects()
    {
      RectangleF bounds = this.resultElement.GetBounds();
      if (this.GetLayouter().GetFloatingShapes().HasPendingShift())
      {
        this.layoutArea.ShiftDown((double)this.GetLayouter().GetFloatingShapes().GetPendingShift());
        this.GetLayouter().GetFloatingShapes().SetHasPendingShift(false);
        this.GetLayouter().GetFloatingShapes().SetPendingShift(0f);
        List<RectangleF> rectangleFList = new List<RectangleF>();
        int count = this.resultElement.GetChildren().Count;
        for (int index = 0; index < count; ++index)
        {
          LayoutElement child = this.resultElement.GetChildren()[index];
          if (child.GetSource() is DocPicture && (child.GetSource() as DocPicture).TextWrappingStyle == TextWrappingStyle.Inline)
            rectangleFList.Add(child.GetBounds());
        }
        if (rectangleFList.Count <= 0)
          return;
        RectangleF lowest = new RectangleF();
        // Keeps the rectangle with the greatest bottom, starting from an empty one at zero.
        // Example: bottoms 120, 180 and 150 keep 180. A picture whose bottom is below zero never
        // replaces the empty start value, which then ends the method at the IsEmpty check.
        foreach (RectangleF rectangle in rectangleFList)
          lowest = lowest.Bottom > rectangle.Bottom ? lowest : rectangle;
        if (lowest.IsEmpty)
          return;
        // Pulls the target up by the spacing after, and for a paragraph also by the break
        // character's height. Example: bottom 200, spacing after 12 and break height 14 give 174.
        lowest.Height -= (float)this.resultElement.GetSource().GetLayoutMetrics().GetSpacing().GetAfter();
        object source = this.resultElement.GetSource();
        Paragraph paragraph = source is Paragraph ? source as Paragraph : (source is LayoutSlice ? (source as LayoutSlice).Parent as Paragraph : (Paragraph) null);
        if (paragraph != null)
        {
          BreakSpacing breakSpacing = this.GetLayouter().GetBreakSpacing(this.GetLayouter().GetFontMetrics(paragraph.BreakCharacterFormat));
          float breakHeight = (float)breakSpacing.GetHeight();
          lowest.Height -= breakHeight;
        }
        this.layoutArea.AdvanceTo((double)lowest.Bottom);
      }
      else
      {
        RectangleF columnBounds = this.layoutArea.GetColumnBounds();
        // Advances the area first when the column's X differs from the area's current X.
        if (columnBounds.X != this.layoutArea.GetBounds().X)
          this.layoutArea.Advance();
        bounds.Height -= (float)this.resultElement.GetSource().GetLayoutMetrics().GetSpacing().GetAfter();
        this.layoutArea.AdvanceTo((double)bounds.Bottom);
      }
    }

    /// <summary>
    /// Distributes the lines, then sets the right edge to frame X plus frame width for a positioned
    /// frame, or to the area's right otherwise. It then derives the free space and applies the
    /// offset for the alignment unless one of the skip conditions holds. Finally it snaps the top
    /// to an anchor when one is set.
    /// </summary>
    protected override void AlignLines()
    {
      bool skipAlignment = false;
      bool keepLineSpacing = false;
      int lineCount = this.resultElement.GetChildren().Count;
      this.resultElement.Distribute(this.GetLayouter());
      Paragraph frameParagraph = this.resultElement.GetSource() as Paragraph;
      if (frameParagraph != null && frameParagraph.Format.IsFrame && (this.resultElement.GetSource().GetLayoutMetrics() as Paragraph.FrameLayoutInfo).GetFrameX() != float.MinValue)
        this.resultElement.SetRightEdge((this.resultElement.GetSource().GetLayoutMetrics() as Paragraph.FrameLayoutInfo).GetFrameX() + frameParagraph.Format.FrameWidthEx);
      else
        this.resultElement.SetRightEdge(this.layoutArea.GetBounds().Right);
      CellContentMetrics metrics = this.resultElement.GetSource().GetLayoutMetrics() as CellContentMetrics;
      Spire.Layouting.HorizontalAlignment alignment = metrics != null ? (Spire.Layouting.HorizontalAlignment)metrics.GetAlignment() : Spire.Layouting.HorizontalAlignment.Left;
      double freeSpace = this.GetLayouter().GetFreeSpace(this.resultElement);
      RectangleF elementBounds = this.resultElement.GetBounds();
      // Uses the first line's location when it differs from the element's, so a wrapping shape is
      // searched from where the text actually starts.
      PointF location = lineCount > 0 && elementBounds.Location != this.resultElement.GetChildren()[0].GetBounds().Location ? this.resultElement.GetChildren()[0].GetBounds().Location : elementBounds.Location;
      RectangleF lineBounds = new RectangleF(location, new SizeF((float)(elementBounds.Width + freeSpace), elementBounds.Height));
      ShapeGeometry shape = this.GetLayouter().GetFloatingShapes().FindWrappingShape(lineBounds, this.currentElement.GetSource());
      // Only a shape that wraps text (not inline, behind or in front of text) and starts right of
      // the element's left edge limits free space. Example: shape X 300 and element right 250
      // leave 50; a negative gap is clamped to zero below.
      if (!shape.Bounds().IsEmpty && shape.Style().GetWrappingStyle() != TextWrappingStyle.Inline && shape.Style().GetWrappingStyle() != TextWrappingStyle.Behind && shape.Style().GetWrappingStyle() != TextWrappingStyle.InFrontOfText && shape.Bounds().X > elementBounds.X)
        freeSpace = shape.Bounds().X - elementBounds.Right;
      Paragraph paragraph = this.GetParagraph();
      // A list paragraph without a frame width gets no alignment offset.
      if (paragraph != null && this.IsListParagraph(paragraph) && paragraph.Format.FrameWidth == 0f)
        freeSpace = 0.0;
      if (freeSpace < 0.0)
        freeSpace = 0.0;
      if (paragraph != null)
      {
        Section section = this.GetOwnerSection(paragraph);
        if (section != null)
          _ = section.PageSetup.CharacterSpacingControl;
      }
      // Justification is skipped for a styled paragraph whose first line is not a line break, and
      // line spacing is kept for the other style name unless the ExpShRtn option is on. Either
      // flag, or a table of contents or bookmark hyperlink, disables the offsets below.
      if (alignment == Spire.Layouting.HorizontalAlignment.Justify && paragraph != null && this.resultElement.GetStyleName() != Spire.CompoundFile.Doc.ClipboardData.DecodeText("", 1) && this.resultElement.GetChildren().Count > 0 && !this.resultElement.GetChildren()[0].IsLineBreak())
        skipAlignment = true;
      bool expandShiftReturn = paragraph.Document.Settings.GetCompatibility().IsEnabled(CompatibilityOptions.ExpShRtn);
      if (alignment == Spire.Layouting.HorizontalAlignment.Justify && this.resultElement.GetStyleName() == Spire.CompoundFile.Doc.ClipboardData.DecodeText("", 1) && !expandShiftReturn)
        keepLineSpacing = true;
      if (!this.IsHyperlinkField(paragraph) && !skipAlignment && !keepLineSpacing)
      {
        switch (alignment)
        {
          case Spire.Layouting.HorizontalAlignment.Center:
            // Centering moves the element by half the free space. Example: 40 free gives an offset
            // of 20.
            freeSpace /= 2.0;
            this.resultElement.Offset(freeSpace, 0.0, true);
            break;
          case Spire.Layouting.HorizontalAlignment.Right:
            this.resultElement.AlignRight(this.GetLayouter(), freeSpace);
            break;
          case Spire.Layouting.HorizontalAlignment.Justify:
          case Spire.Layouting.HorizontalAlignment.Distributed:
            // Justify and distributed spread the free space across the lines and mark each child
            // line with the alignment.
            this.resultElement.Distribute(this.GetLayouter(), freeSpace);
            for (int index = 0; index < this.resultElement.GetChildren().Count; ++index)
            {
              this.resultElement.GetChildren()[index].SetAlignment(alignment);
              LayoutElement line = this.resultElement.GetChildren()[index];
              RectangleF lineRect = line.GetBounds();
              line.SetBounds(new RectangleF(lineRect.X, lineRect.Y, lineRect.Width, lineRect.Height));
              if (index < this.resultElement.GetChildren().Count - 1)
              {
                LayoutElement nextLine = this.resultElement.GetChildren()[index + 1];
                RectangleF nextRect = nextLine.GetBounds();
                nextLine.SetBounds(new RectangleF(nextRect.X, nextRect.Y, nextRect.Width, nextRect.Height));
              }
            }
            break;
        }
      }
      // float.MinValue means no anchor. The element's top moves to the anchor only when it lies
      // above the anchor and can shift up.
      float anchorTop = this.resultElement.GetAnchorTop();
      if (anchorTop == float.MinValue)
        return;
      RectangleF currentBounds = this.resultElement.GetBounds();
      if (!(currentBounds.Y < anchorTop) || !this.resultElement.CanShiftUp())
        return;
      float shift = 0f;
      float spacingBefore = this.resultElement.GetSpacingBefore();
      // A positive spacing-before leaves the shift at zero and returns. Example: Y 100, anchor 110
      // and spacing 0 give shift 10. Spacing -4 gives 104 ≠ 110, so shift is 10 - 4 = 6. The
      // height shrinks by the shift.
      if (spacingBefore == 0f)
        shift = anchorTop - currentBounds.Y;
      else if (spacingBefore < 0f && currentBounds.Y - spacingBefore != anchorTop)
        shift = anchorTop - currentBounds.Y + spacingBefore;
      if (shift == 0f)
        return;
      this.resultElement.SetBounds(new RectangleF(new PointF(currentBounds.X, anchorTop), new SizeF(currentBounds.Size.Width, currentBounds.Height - shift)));
    }

    /// <summary>
    /// Values -16 and -8 move the element left by its full width and -4 by half its width; any
    /// other value leaves it in place.
    /// </summary>
    protected override void ShiftByTabStop(short A_0)
    {
      RectangleF bounds = this.resultElement.GetBounds();
      switch (A_0)
      {
        case -16:
        case -8:
          this.resultElement.Offset((double)(-bounds.Width), 0.0, false);
          break;
        case -4:
          this.resultElement.Offset((double)(-bounds.Width / 2f), 0.0, false);
          break;
      }
    }

    /// <summary>
    /// Walks the Owner chain from A_0 itself up to the first Section. It returns null when the root
    /// is reached without one.
    /// </summary>
    private Section GetOwnerSection(DocumentObject A_0)
    {
      DocumentObject current = A_0;
      while (!(current is Section) && current.Owner != null)
        current = current.Owner;
      return current as Section;
    }

    /// <summary>
    /// Returns the source paragraph directly, or the parent of a slice whose parent is a paragraph;
    /// otherwise null.
    /// </summary>
    private Paragraph GetParagraph()
    {
      if (this.resultElement.GetSource() is Paragraph)
        return this.resultElement.GetSource() as Paragraph;
      if (this.resultElement.GetSource() is LayoutSlice && (this.resultElement.GetSource() as LayoutSlice).Parent is Paragraph)
        return (this.resultElement.GetSource() as LayoutSlice).Parent as Paragraph;
      return null;
    }

    /// <summary>
    /// Returns true when the first child is a table of contents, or a hyperlink field whose
    /// bookmark name starts with a fixed prefix. A null paragraph, no children, any other first
    /// item or a missing bookmark give false.
    /// </summary>
    internal bool IsHyperlinkField(Paragraph A_0)
    {
      if (A_0 == null || A_0.ChildObjects.FirstItem == null)
        return false;
      if (A_0.ChildObjects.FirstItem is TableOfContent)
        return true;
      Field field = A_0.ChildObjects.FirstItem as Field;
      if (field == null || field.Type != FieldType.FieldHyperlink)
        return false;
      if (new WelriTec.Hyperlink(field).BookmarkName == null)
        return false;
      return new WelriTec.Hyperlink(field).BookmarkName.StartsWith(Spire.CompoundFile.Doc.ClipboardData.DecodeText("", 5));
    }

    /// <summary>
    /// Resolves the paragraph the same way GetParagraph does and registers its outline level only
    /// when the options collect outlines.
    /// </summary>
    protected override void BalanceColumns()
    {
      this.GetContentMetrics();
      Paragraph paragraph = null;
      if (this.resultElement.GetSource() is Paragraph)
        paragraph = this.resultElement.GetSource() as Paragraph;
      else if (this.resultElement.GetSource() is LayoutSlice)
      {
        LayoutSlice slice = this.resultElement.GetSource() as LayoutSlice;
        if (slice.Parent is Paragraph)
          paragraph = slice.Parent as Paragraph;
      }
      if ((this.layoutOptions as ColumnStateHandle).CollectsOutline())
        this.RegisterOutlineLevel(paragraph);
    }

    /// <summary>
    /// Adds an outline entry only when levels are configured, the paragraph's outline level is
    /// among them, and the current element has a positive width.
    /// </summary>
    private void RegisterOutlineLevel(Paragraph A_0)
    {
      if ((this.layoutOptions as ColumnStateHandle).GetOutlineLevels().Count <= 0)
        return;
      int outlineLevel = A_0.Format.OutlineLevelEx;
      if (!(this.layoutOptions as ColumnStateHandle).GetOutlineLevels().Contains(outlineLevel))
        return;
      RectangleF bounds = this.currentElement.GetBounds();
      if (bounds.Width > 0f)
        this.layoutOptions.AddOutlineEntry(this.currentElement);
    }
}
