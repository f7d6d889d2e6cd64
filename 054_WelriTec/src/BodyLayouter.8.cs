/*
 * Works out the final size of a frame node in body layout once a child layouter has finished, and
 * then stores it on LayoutGeometry. LayoutFrame reads the child's item and the frame's item. It
 * may first lay out a paragraph frame, then derives a right and bottom edge from the content
 * bounds, spacing and run height. After that it adjusts the size for borders, floating pictures
 * and text-box tables, applies any narrowing from the wrap manager and ends in LayoutFrameContent.
 * Floating objects append entries to WrapBounds and WrapStyles together, so the two lists stay
 * index-aligned, and FrameBottom keeps the bottom edge that was computed.
 */
using System;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using Spire.Layouting;

internal partial class BodyLayouter : LayoutBase
{
  private void LayoutFrame(LayoutBase layouter)
  {
    float runHeight = 0f;
    RectangleF bounds = LayoutGeometry.GetBounds();
    bool hasRunHeight = false;
    FrameLayoutState frameState = FrameLayoutState.None;
    // When IgnoreSpacing is set, both spacings are zero, so the edges come from the content and
    // frame bounds alone.
    double rightSpacing = IgnoreSpacing ? 0d : layouter.GetRightSpacing();
    double bottomSpacing = IgnoreSpacing ? 0d : layouter.GetBottomSpacing();
    OnLayoutCompleted();

    object item = layouter.GetItem();
    object frameItem = LayoutGeometry.GetItem();

    if (item is Paragraph)
    {
      Paragraph paragraph = item as Paragraph;
      // An empty paragraph in a cell would otherwise get no height; the content node is raised to
      // at least the height of the measured mark string in the paragraph-break font.
      if (paragraph.IsInCell && string.IsNullOrEmpty(paragraph.Text) && IsFieldResultEmpty())
      {
        float markHeight = eje().MeasureString(BookmarkStart.b(string.Empty, 10), paragraph.BreakCharacterFormat.Font, (StringFormat) null).Height;
        if (markHeight > ContentNode.GetBounds().Height)
          ContentNode.SetBounds(new RectangleF(ContentNode.GetBounds().Location, new SizeF(ContentNode.GetBounds().Width, markHeight)));
        TableCell cell = paragraph.Owner as TableCell;
        // For the cell's last paragraph, the cell's own font is measured too when that format
        // property is set, and the larger height wins.
        if (cell != null && cell.LastParagraph.Equals(paragraph) && cell.CharacterFormat.HasValue(3))
        {
          markHeight = eje().MeasureString(BookmarkStart.b(string.Empty, 10), cell.CharacterFormat.Font, (StringFormat) null).Height;
          if (markHeight > ContentNode.GetBounds().Height)
            ContentNode.SetBounds(new RectangleF(ContentNode.GetBounds().Location, new SizeF(ContentNode.GetBounds().Width, markHeight)));
        }
      }
    }

    // The paragraph frame is only laid out when the child's item is not inline content and
    // CanCloseFrame allows it.
    if (frameItem is Paragraph && !(item is ParagraphBase) && CanCloseFrame(frameItem as Paragraph))
    {
      LayoutNode lastLine = LayoutGeometry.GetChildren()[LayoutGeometry.GetChildren().Count - 1];
      Paragraph frameParagraph = frameItem as Paragraph;
      object lastItem = lastLine.GetItem();
      if (lastLine.GetChildren().Count > 0)
        lastItem = lastLine.GetChildren()[lastLine.GetChildren().Count - 1].GetItem();
      if (lastItem is ContainerItem)
        lastItem = (lastItem as ContainerItem).GetInnerItem();
      if (lastItem is ParagraphBase)
      {
        // Trailing children marked as skipped are not counted, so the last visible child still
        // counts as the paragraph's end. Example: with 5 children, the last item at index 2, and
        // children 3 and 4 skipped, lastIndex becomes 3, so 2 == 3 - 1 passes.
        int lastIndex = frameParagraph.ChildObjects.Count;
        int index = frameParagraph.ChildObjects.IndexOf(lastItem as DocumentObject);
        for (int i = index + 1; i < frameParagraph.ChildObjects.Count && ((object) frameParagraph.ChildObjects[i] as DocumentItem).Identity().IsSkipped(); i++)
          lastIndex--;
        if (index == lastIndex - 1)
          frameState = LayoutParagraphFrame(frameParagraph);
      }
    }

    RectangleF contentBounds = ContentNode.GetBounds();
    // The right edge never moves left of the frame's current right edge.
    double right = Math.Max(contentBounds.Right + rightSpacing, (double) bounds.Right);
    double bottom = 0d;
    if (frameItem is Paragraph || frameItem is ParagraphHolder && (frameItem as ParagraphHolder).GetContent() is Paragraph)
      runHeight = MeasureRunHeight(LayoutGeometry, ref hasRunHeight);
    // extraHeight is only the part of the run height that exceeds a nonzero frame height. Example:
    // runHeight 30 and height 20 give 10; when the height is zero, the whole 30 is kept.
    float extraHeight = runHeight;
    if (runHeight > bounds.Height && bounds.Height != 0f)
      extraHeight -= bounds.Height;

    // If the frame already encloses the content from the left and below, the bottom is the larger
    // of the content bottom plus spacing and the frame bottom grown by any run overflow. Example:
    // bottom 100, height 20, runHeight 30, content bottom 90, spacing 5 give max(95, 110) = 110.
    if (bounds.Bottom >= contentBounds.Bottom && bounds.X <= contentBounds.X)
    {
      if (runHeight > bounds.Height && bounds.Height != 0f)
        bottom = Math.Max(contentBounds.Bottom + bottomSpacing, (double) (bounds.Bottom + (runHeight - bounds.Height)));
      else
        bottom = Math.Max(contentBounds.Bottom + bottomSpacing, (double) bounds.Bottom);
    }
    else if (hasRunHeight && bounds.Height == 0f && runHeight > 0f)
      bottom = Math.Max(bounds.Bottom + runHeight, contentBounds.Bottom + (runHeight - contentBounds.Height));
    else if (hasRunHeight)
      bottom = contentBounds.Y + runHeight;
    else if (runHeight > bounds.Height)
      bottom = Math.Max(contentBounds.Bottom + bottomSpacing, (double) (bounds.Bottom + extraHeight));
    else
      bottom = Math.Max(contentBounds.Bottom + bottomSpacing, (double) bounds.Bottom);

    // Fixed content bounds override every case above.
    if (ContentNode.HasFixedBounds())
      bottom = contentBounds.Bottom;

    SizeF size = new SizeF((float) (right - bounds.Left), (float) (bottom - bounds.Top));

    if (item is Paragraph || item is ParagraphHolder && (item as ParagraphHolder).GetContent() is Paragraph)
    {
      Paragraph bordered = item is Paragraph ? item as Paragraph : (item as ParagraphHolder).GetContent() as Paragraph;
      ParagraphStyle style = bordered.GetStyle();
      // A border set on the paragraph, on its style or on the style's base style stretches the
      // frame to the full page width.
      bool hasBorder = !bordered.Format.Borders.NoBorder
        || style != null && style.ParagraphFormat != null && !style.ParagraphFormat.Borders.NoBorder
        || style != null && style.BaseStyle != null && style.BaseStyle.ParagraphFormat != null && !style.BaseStyle.ParagraphFormat.Borders.NoBorder;
      if (hasBorder)
        size.Width = PageMetrics.GetPageBounds().Width;
    }

    if (item is DocPicture)
    {
      DocPicture picture = item as DocPicture;
      Paragraph ownerParagraph = picture.OwnerParagraph;
      if (picture.TextWrappingStyle == TextWrappingStyle.InFrontOfText || picture.TextWrappingStyle == TextWrappingStyle.Behind)
      {
        if (ownerParagraph != null && ownerParagraph.ChildObjects.Count == 1 && LayoutGeometry.GetBounds().Height == 0f)
          size.Height = GetMarkLineHeight(ownerParagraph, size.Height);
        else
          size.Height = LayoutGeometry.GetBounds().Height;
      }
      else if (picture.TextWrappingStyle == TextWrappingStyle.Inline && ownerParagraph != null && ownerParagraph.Format.LineSpacingRule == LineSpacingRule.Multiple)
      {
        // Inline pictures under multiple line spacing add a rounded share of extraHeight. Example:
        // LineSpacing 18 and extraHeight 20 add round(20 * 6 / 12) = 10.
        size.Height = size.Height + (float) Math.Round((double) (extraHeight * ((ownerParagraph.Format.LineSpacing - 12f) / 12f)));
      }

      if (picture.TextWrappingStyle != TextWrappingStyle.Inline)
      {
        // Non-inline pictures register their area with a matching style entry at the same index.
        WrapBounds.Add(ContentNode.GetBounds());
        WrapStyles.Add(picture.TextWrappingStyle);
      }

      if (ownerParagraph == null)
        ownerParagraph = FindOwnerParagraph((DocumentObject) picture);
      Table ownerTable = ownerParagraph.OwnerTextBody.Owner.Owner as Table;
      // Inside a text-box table, the height is reset to the paragraph mark height.
      if (ownerTable != null && ownerTable.IsTextBox)
        size.Height = MeasureParagraphMark(ownerParagraph).Height;

      if (picture.TextWrappingStyle != TextWrappingStyle.Inline && picture.TextWrappingStyle != TextWrappingStyle.InFrontOfText && picture.TextWrappingStyle != TextWrappingStyle.Behind)
      {
        FrameBottom = 0d;
        size.Height = (float) FrameBottom - bounds.Y < 0f ? 0f : (float) FrameBottom - bounds.Y;
        if (size.Height == 0f)
          size.Height = MeasureParagraphMark(ownerParagraph).Height;
      }
    }

    // FrameBottom takes the computed bottom here, replacing the value set in the picture branch;
    // the text-box branch below can reset it again.
    FrameBottom = bottom;

    if (item is Table)
    {
      Table table = item as Table;
      if (table.IsTextBox)
      {
        TextWrappingStyle wrapping = table.TextBoxFormat.TextWrappingStyle;
        if (wrapping == TextWrappingStyle.InFrontOfText || wrapping == TextWrappingStyle.Behind)
        {
          Paragraph frameParagraph = frameItem as Paragraph;
          if (frameParagraph != null && LayoutGeometry.GetBounds().Height == 0f && frameParagraph.Text == string.Empty)
            size.Height = GetMarkLineHeight(frameParagraph, size.Height);
          else
            size.Height = LayoutGeometry.GetBounds().Height;
        }
        if (wrapping != TextWrappingStyle.Inline && wrapping != TextWrappingStyle.InFrontOfText && wrapping != TextWrappingStyle.Behind)
        {
          FrameBottom = 0d;
          size.Height = (float) FrameBottom - bounds.Y < 0f ? 0f : (float) FrameBottom - bounds.Y;
          if (size.Height == 0f)
          {
            Paragraph frameParagraph = frameItem as Paragraph;
            if (frameParagraph != null && LayoutGeometry.GetBounds().Height == 0f && frameParagraph.Text == string.Empty)
              size.Height = MeasureParagraphMark(frameParagraph).Height;
            else
              size.Height = LayoutGeometry.GetBounds().Height;
          }
          // Text boxes allowed in cells register a wrap area only when their content is narrower
          // than the page.
          if (table.TextBoxFormat.IsAllowInCell && contentBounds.Width < PageMetrics.GetPageBounds().Width)
            AddTableWrapBounds(table);
        }
      }
      else if ((item as FloatingObject).GetPositionFormat().UseAbsolutePosition)
      {
        AddTableWrapBounds(table);
      }

      // The table frame is laid out only for top-level tables, and not during measure-only passes.
      if (IsTopLevelTable(table) && !eje().IsMeasuringOnly())
        LayoutTableFrame(table);
    }

    // A frame whose only line holds just a column break takes up no space.
    if (frameItem is Paragraph && LayoutGeometry.GetChildren().Count == 1 && LayoutGeometry.GetChildren()[0].GetItem() is Paragraph && LayoutGeometry.GetChildren()[0].GetChildren().Count == 1)
    {
      Break columnBreak = (object) LayoutGeometry.GetChildren()[0].GetChildren()[0].GetItem() as Break;
      if (columnBreak != null && columnBreak.BreakType == BreakType.ColumnBreak)
        size = default(SizeF);
    }

    if (frameItem is Paragraph && LayoutGeometry.GetChildren().Count == 1 && LayoutGeometry.GetChildren()[0].GetItem() is Paragraph)
    {
      Paragraph frameParagraph = frameItem as Paragraph;
      if (!frameParagraph.HasBeenRedrawn && frameParagraph.Format.IsFrame && frameParagraph.Format.FrameVerticalPos == 2 && frameParagraph.Format.FrameYEx < 0)
      {
        IDocumentObject next = frameParagraph.NextSibling;
        // The paragraph is registered only when no framed paragraph or table follows it. The
        // Contains check and the HasBeenRedrawn flag keep it from being added more than once.
        bool register = next == null
          || next is Paragraph && !(next as Paragraph).Format.IsFrame
          || next is Table && !(next as Table).IsFrame;
        if (register)
        {
          Document document = frameParagraph.Document;
          if (document != null && !document.DocObject.Contains(frameParagraph))
            document.DocObject.Add(frameParagraph);
          frameParagraph.HasBeenRedrawn = true;
          LayoutGeometry.SetRedrawn(true);
        }
      }
    }

    // Clipped exact-height rows get half a point of extra height.
    if (IsExactRowHeightClipped())
    {
      LayoutGeometry.SetBounds(new RectangleF(bounds.Location, new SizeF(size.Width, size.Height + 0.5f)));
    }
    else
    {
      RectangleF wrapRect = new RectangleF(bounds.Location, size);
      FloatingItemInfo wrapItem = eje().GetWrapManager().FindWrapItem(wrapRect, LayoutGeometry.GetItem());
      // The size is kept when nothing wraps against the frame, or when the wrap source's style
      // does not narrow the text beside it.
      bool keepSize = wrapItem.GetBounds().IsEmpty;
      if (!keepSize)
      {
        TextWrappingStyle wrapStyle = wrapItem.GetWrapSource().GetTextWrappingStyle();
        keepSize = wrapStyle == TextWrappingStyle.Inline || wrapStyle == TextWrappingStyle.Behind || wrapStyle == TextWrappingStyle.InFrontOfText || wrapStyle == TextWrappingStyle.TopAndBottom;
      }
      if (keepSize)
      {
        LayoutGeometry.SetBounds(new RectangleF(bounds.Location, size));
      }
      else
      {
        float width = wrapRect.Width;
        // For a picture frame, the width is cut to end at the wrap item's left edge. Example:
        // frame X 50 and wrap item X 200 give a width of 150.
        if (frameItem is DocPicture)
          width = wrapItem.GetBounds().X - bounds.X;
        LayoutGeometry.SetBounds(new RectangleF(bounds.Location, new SizeF(width, size.Height)));
      }
    }

    // A hidden framed paragraph measured from a non-paragraph frame collapses to zero height
    // during measure-only passes.
    if (!(frameItem is Paragraph) && item is Paragraph && (item as Paragraph).Format.IsFrame && layouter.GetItem().GetLayoutInfo().IsHidden() && eje().IsMeasuringOnly())
      LayoutGeometry.SetBounds(new RectangleF(bounds.Location, new SizeF(bounds.Width, 0f)));

    // The frame state from LayoutParagraphFrame, or None, is passed on with the final geometry.
    LayoutFrameContent(frameState, LayoutGeometry);
  }

  private SizeF MeasureParagraphMark(Paragraph paragraph)
  {
    // Measures the string returned by BookmarkStart.b in the paragraph-break font; the frame code
    // uses this as the height of an empty line.
    return eje().MeasureString(BookmarkStart.b(string.Empty, 10), eje().GetFont(paragraph.BreakCharacterFormat), (StringFormat) null);
  }

  private float GetMarkLineHeight(Paragraph paragraph, float current)
  {
    SizeF markSize = MeasureParagraphMark(paragraph);
    float lineSpacing = paragraph.Format.LineSpacing;
    switch (paragraph.Format.LineSpacingRule)
    {
      case LineSpacingRule.AtLeast:
        return markSize.Height > lineSpacing ? markSize.Height : lineSpacing;
      case LineSpacingRule.Exactly:
        return Math.Abs(lineSpacing);
      case LineSpacingRule.Multiple:
        return lineSpacing != 0f ? markSize.Height * (lineSpacing / 12f) : markSize.Height;
      default:
        return current;
    }
  }

  private void AddTableWrapBounds(Table table)
  {
    // The rectangle starts at the first child's position but keeps the content node's full size;
    // without children, the content bounds are used as they are.
    if (ContentNode.GetChildren().Count > 0)
      WrapBounds.Add(new RectangleF(ContentNode.GetChildren()[0].GetBounds().X, ContentNode.GetChildren()[0].GetBounds().Y, ContentNode.GetBounds().Width, ContentNode.GetBounds().Height));
    else
      WrapBounds.Add(ContentNode.GetBounds());
    WrapStyles.Add(TextWrappingStyle.Square);
    RectangleF last = WrapBounds[WrapBounds.Count - 1];
    // The last entry is widened by the table's distance from the right. Example: a width of 300
    // with a distance of 9 becomes 309.
    WrapBounds[WrapBounds.Count - 1] = new RectangleF(last.Left, last.Top, last.Width + table.TableFormat.Positioning.DistanceFromRight, last.Height);
  }
}
