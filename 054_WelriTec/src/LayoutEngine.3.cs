/*
 * Answers whether a paragraph item sits in a table cell or a frame, works out the horizontal
 * offset at which a paragraph's first word can start beside wrapping floating objects, and draws a
 * laid-out page. The cell and frame checks walk owner chains from an item up to its paragraph,
 * cell and table. The LayoutFloatingObject overloads funnel into one method that measures the
 * first word, asks FindContainingItem for an overlapping wrap shape and lets PlaceInLine push the
 * word past it. Draw paints the page in a fixed layer order and ends with DrawPageBorders.
 */
using System;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Documents.Rendering;
using WelriTec.Fields;
using WelriTec.Formatting;
using WelriTec.Interface;

internal partial class LayoutEngine : IDisposable
{
    #region Private members

    // Calculate owner paragraph of the textrange and, when it is in a cell, the cell and the table which hold it.
    private bool ResolveTableCell(ParagraphBase item, ref Table table, ref TableCell cell)
    {
        // Owner sources are tried in order: the direct Owner when it is a Paragraph, then
        // OwnerParagraph, then a TextRange's OwnerEmptyParagraph, and the first one found decides
        // the result. The cell is that paragraph's owner and the table is the owner three levels
        // above the paragraph. When the item is not in a cell, table and cell keep whatever the
        // caller passed in.
        bool inCell = false;

        if (item.Owner is Paragraph)
        {
            inCell = (item.Owner as Paragraph).IsInCell;
            if (inCell)
            {
                cell = (item.Owner as Paragraph).Owner as TableCell;
                table = (item.Owner as Paragraph).Owner.Owner.Owner as Table;
            }
            return inCell;
        }

        if (item.OwnerParagraph != null)
        {
            inCell = item.OwnerParagraph.IsInCell;
            if (inCell)
            {
                cell = item.OwnerParagraph.Owner as TableCell;
                table = item.OwnerParagraph.Owner.Owner.Owner as Table;
            }
            return inCell;
        }

        // Reached only when neither owner is set; an item with no owner of any kind returns false.
        if (item is TextRange && (item as TextRange).OwnerEmptyParagraph != null)
        {
            inCell = (item as TextRange).OwnerEmptyParagraph.IsInCell;
            if (inCell)
            {
                cell = (item as TextRange).OwnerEmptyParagraph.Owner as TableCell;
                table = (item as TextRange).OwnerEmptyParagraph.Owner.Owner.Owner as Table;
            }
        }

        return inCell;
    }

    private bool IsTextRangeInFrame(TextRange textRange)
    {
        // Delegates to the general item check, so a text range counts as framed by the same rules
        // as any other item.
        return IsInTableFrame(textRange);
    }

    private bool IsInTableFrame(ParagraphBase item)
    {
        // The text range of an empty paragraph has no OwnerParagraph, so its OwnerEmptyParagraph
        // is used instead.
        Paragraph para = item.OwnerParagraph;
        if (para == null && item is TextRange)
        {
            para = (item as TextRange).OwnerEmptyParagraph;
        }

        if (para == null)
        {
            return false;
        }
        else if (!para.IsInCell)
        {
            // Outside a cell only the paragraph's own layout info decides.
            return (((ILayoutWidget)para).GetLayoutInfo() as ParagraphLayoutInfo).IsFrame;
        }
        else if (!(para.Owner.Owner.Owner is Table))
        {
            return false;
        }

        // For a cell paragraph only the table's frame flag counts; unlike IsParagraphInFrame, the
        // paragraph's own layout frame flag is not consulted here.
        return (para.Owner.Owner.Owner as TableHost).GetTable().IsFrame;
    }

    private bool IsParagraphInFrame(Paragraph paragraph)
    {
        // A paragraph counts as framed when its own layout info is a frame or, failing that, when
        // it lies in a cell of a frame table.
        if (paragraph == null)
        {
            return false;
        }
        else if ((((ILayoutWidget)paragraph).GetLayoutInfo() as ParagraphLayoutInfo).IsFrame)
        {
            return true;
        }
        else if (paragraph.IsInCell)
        {
            return (paragraph.Owner.Owner.Owner as Table).IsFrame;
        }

        return false;
    }

    private bool IsOwnedByFrame(ParagraphBase item)
    {
        // Only OwnerParagraph is checked, so a text range known only through OwnerEmptyParagraph
        // returns false.
        if (item.OwnerParagraph != null)
        {
            Paragraph para = item.OwnerParagraph;
            return IsParagraphInFrame(para);
        }

        return false;
    }

    private bool IsFrameTable(Table table)
    {
        if (table == null)
        {
            return false;
        }

        return table.IsFrame;
    }

    internal float LayoutFloatingObject(Paragraph paragraph, AnchorInfo anchor, PointF location, BorderRenderer renderer, TextBoxFormat format)
    {
        PointF originalLocation = location;
        // With Behind or InFrontOfText the anchor-adjusted location is also passed as
        // nextLocation, so the search ends after the first line; other styles pass the caller's
        // original location as the following line.
        if (anchor != null)
        {
            location.Y = anchor.GetTop();
        }

        if (format.TextWrappingStyle == TextWrappingStyle.Behind || format.TextWrappingStyle == TextWrappingStyle.InFrontOfText)
        {
            return LayoutFloatingObject(paragraph, location, renderer, location);
        }

        return LayoutFloatingObject(paragraph, location, renderer, originalLocation);
    }

    internal float LayoutFloatingObject(Paragraph paragraph, PointF location, BorderRenderer renderer, PointF nextLocation)
    {
        // Callers of this overload do not need to know whether a wrapping object is anchored in
        // the paragraph, so the flag is discarded.
        bool isAnchored = false;

        return LayoutFloatingObject(paragraph, location, renderer, nextLocation, ref isAnchored);
    }

    internal float LayoutFloatingObject(Paragraph paragraph, PointF location, BorderRenderer renderer, PointF nextLocation, ref bool isAnchored)
    {
        return LayoutFloatingObject(paragraph, location, renderer, nextLocation, ref isAnchored, null);
    }

    // Places the first word of the paragraph beside the floating objects which the text wraps around.
    // paragraph : current paragraph.
    // location : The y location is the line where the text starts.
    // renderer : Helps to measure the text.
    // nextLocation : The location of the following line.
    // isAnchored : Set when a wrapping floating object is anchored in this paragraph.
    // lastItem : Last item which is formerly in this paragraph.
    // Return : The x offset at which the text can be placed.
    internal float LayoutFloatingObject(Paragraph paragraph, PointF location, BorderRenderer renderer, PointF nextLocation, ref bool isAnchored, DocumentObject lastItem)
    {
        // With layout suspended nothing is measured and the text starts at offset zero.
        if (renderer.IsLayoutSuspended())
            return 0f;

        float offset = 0f;

        // If the current paragraph has no text, measure its break character.
        TextRange breakText = paragraph.GetFirstTextRange();
        if (breakText == null)
        {
            breakText = new TextRange((IDocument)paragraph.Document);
            breakText.ApplyCharacterFormat(paragraph.BreakCharacterFormat);
        }

        string strMerged = breakText.Text;
        // Only the first space-separated word is measured, since that is what must fit beside the
        // object; text made only of spaces yields no words.
        string[] words = strMerged.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length > 0)
        {
            strMerged = words[0];
        }
        else
        {
            strMerged = BookmarkStart.b("", 3);
        }
        strMerged = strMerged.Replace(BookmarkStart.b("", 3), BookmarkStart.b("", 3));

        SizeF size;
        if (renderer.UsesCustomCanvas())
        {
            size = renderer.MeasureString(strMerged, renderer.GetCustomFont(breakText.CharacterFormat), null);
        }
        else
        {
            size = renderer.MeasureString(strMerged, renderer.GetFont(breakText.CharacterFormat), null);
        }

        Section section = paragraph.GetOwnerSection();
        float left = section.PageSetup.Margins.Left;
        // right is the last x at which the measured word still fits inside the client width; for
        // example a left margin of 72, a client width of 468 and a word width of 30 give 510.
        float right = left + section.PageSetup.ClientWidth - size.Width;
        // The search always starts at the left margin, whatever x the caller passed.
        location = new PointF(left, location.Y);
        RectangleF rec = new RectangleF(location, size);

        while (true)
        {
            // An empty Bounds on the returned shape means nothing overlaps the rectangle.
            WrapShape baseShape = FindContainingItem(rec, (ILayoutWidget)breakText);

            // Move past the floating objects which the text wraps around.
            while (true)
            {
                if (baseShape.Bounds.IsEmpty)
                {
                    break;
                }

                TextWrappingStyle wrappingStyle = baseShape.Format.WrappingStyle;
                // Only square, through and tight wrapping push text sideways; any other style ends
                // the inner loop with the current offset.
                if (wrappingStyle != TextWrappingStyle.Square && wrappingStyle != TextWrappingStyle.Through &&
                    wrappingStyle != TextWrappingStyle.Tight)
                {
                    break;
                }

                // An object anchored in this paragraph after lastItem ends the inner loop with a
                // zero offset, while isAnchored stays set.
                if (baseShape.Parent is ParagraphBase && paragraph.Items.Contains(baseShape.Parent as DocumentObject))
                {
                    isAnchored = true;
                    if (lastItem != null &&
                        paragraph.Items.InnerList.IndexOf(baseShape.Parent) > paragraph.Items.InnerList.IndexOf(lastItem))
                    {
                        offset = 0f;
                        break;
                    }
                }

                // After a move the shifted rectangle is searched again, so a further object can be
                // found; an empty result ends the inner loop through an empty WrapShape.
                RectangleF placed = PlaceInLine(baseShape, location, left, right, size, ref offset);
                if (placed.IsEmpty)
                {
                    baseShape = new WrapShape();
                }
                else
                {
                    baseShape = FindContainingItem(placed, (ILayoutWidget)breakText);
                }
            }

            // The 0.05 tolerance treats y values that differ only by rounding as the same line; an
            // empty nextLocation means there is no following line to try.
            if (nextLocation.IsEmpty || FloatComparer.Compare(location.Y, nextLocation.Y, 0.05f) >= 0)
            {
                return offset;
            }

            // Try the following line.
            RectangleF nextRec = new RectangleF(new PointF(offset, nextLocation.Y), size);
            // If nothing overlaps the following line at the found offset, that offset is returned
            // as it stands.
            if (FindContainingItem(nextRec, (ILayoutWidget)breakText).Bounds.IsEmpty)
            {
                return offset;
            }

            // Otherwise the following line is also blocked, so the search repeats from there.
            location = nextRec.Location;
            rec = nextRec;
        }
    }

    private RectangleF PlaceInLine(WrapShape item, PointF location, float left, float right, SizeF size, ref float offset)
    {
        // There is no room in the line at all.
        if (right < 0f)
        {
            offset = 0f;
            return RectangleF.Empty;
        }

        // If the rectangle starts within the floating object and there is room after it, place it right after the object.
        RectangleF bounds = item.Bounds;
        // Example: an object spanning x 60 to 200, text at x 72 and right at 510 give an offset of
        // 200, and the returned rectangle starts there.
        if (location.X >= bounds.X && location.X < bounds.Right && bounds.Right < right)
        {
            offset = bounds.Right;
            return new RectangleF(new PointF(offset, location.Y), size);
        }

        // Otherwise, come to the next line.
        if (offset >= right)
        {
            // Reached when an earlier move pushed the offset to or past right; the rectangle drops
            // by one word height and restarts at the left margin.
            offset = 0f;
            location.Y += size.Height;
            return new RectangleF(new PointF(left, location.Y), size);
        }

        // No move is possible, so the offset falls back to zero and the empty result stops the
        // caller's inner loop.
        offset = 0f;
        return RectangleF.Empty;
    }

    #endregion

    #region Public members

    // Render the current page into the target device.
    public void Draw(BorderRenderer renderer)
    {
        // Draw background.
        if (SectionPageSetup().Document.ViewSetup.DisplayBackgroundShape)
        {
            // The image and the fill are drawn only when the document's view setup shows
            // background shapes.
            if (backgroundImage != null)
                renderer.DrawBackgroundImage(backgroundImage, SectionPageSetup());

            renderer.FillBackground(backgroundColor, (int)SectionPageSetup().PageSize.Width, (int)SectionPageSetup().PageSize.Height);
        }

        if (Borders().Count > 2)
        {
            // The watermark is drawn only when the page has more than two page elements.
            renderer.DrawWatermark(CurrentHeaderFooter.Watermark, this);
        }

        if (!SectionPageSetup().IsFrontPageBorder)
        {
            // When IsFrontPageBorder is false, page borders are applied beneath all content; when
            // true, they are applied after all content further down.
            ApplyPageBorders(this, renderer);
        }

        // Header objects get their true-flag pass before any page element, so they lie beneath the
        // header, footer and body.
        DrawObjects(HeaderObjects(), renderer, true);

        // Draw header/footer and body of current page.
        for (int i = 0; i < Borders().Count; i++)
        {
            PageElement shape = Borders().GetItem(i);

            // Element 0 is drawn in header state, element 1 in footer state and every later
            // element in body state; drawState is set before each element is drawn.
            if (i < 1)
            {
                drawState = DrawPageState.DrawHeader;
            }
            else if (i != 1)
            {
                drawState = DrawPageState.DrawBody;
            }
            else
            {
                drawState = DrawPageState.DrawFooter;
            }

            shape.Draw(renderer);

            if (i == 1)
            {
                // Right after the footer element, and before any body element, body and footer
                // objects get their true-flag pass and header objects their false-flag pass.
                DrawObjects(BodyObjects(), renderer, true);
                DrawObjects(FooterObjects(), renderer, true);
                DrawObjects(HeaderObjects(), renderer, false);
            }
        }

        // The remaining false-flag passes for body and footer objects come after every page
        // element.
        DrawObjects(BodyObjects(), renderer, false);
        DrawObjects(FooterObjects(), renderer, false);

        if (SectionPageSetup().IsFrontPageBorder)
        {
            ApplyPageBorders(this, renderer);
        }

        // Anchored blocks and their separator are drawn after the page borders, so they lie on top
        // of them.
        DrawPageBorders(renderer);
        DrawPageDecorations(renderer);
    }

    /// <summary>
    /// Draw the separator line above the first block and then the blocks themselves.
    /// </summary>
    /// <param name="renderer">The renderer object, which is used to draw something on the target device.</param>
    private void DrawPageBorders(BorderRenderer renderer)
    {
        // With no anchored blocks there is neither a separator nor a block to draw.
        if (AnchoredBlocks().Count <= 0)
        {
            return;
        }

        // Calculate the starting point and the ending point of the separator line.
        PointF start = new PointF(AnchoredBlocks().GetItem(0).GetBounds().Location.X, AnchoredBlocks().GetItem(0).GetBounds().Y - 6f);
        // The line sits 6 units above the first block and is 144 units long, or as wide as the
        // client area when the first block's content is a NoteContinuation.
        PointF end = new PointF(start.X + 144f, start.Y);
        if (AnchoredBlocks().GetItem(0).GetContent() is NoteContinuation)
        {
            end = new PointF(start.X + SectionPageSetup().ClientWidth, start.Y);
        }

        Pen pen = null;
        // The same half-width black line goes either to the Graphics object or to the custom
        // canvas, and the pen is disposed in either case.
        if (!renderer.UsesCustomCanvas())
        {
            pen = new Pen(Color.Black, 0.5f);
            try
            {
                renderer.GetGraphics().DrawLine(pen, start, end);
            }
            finally
            {
                if (pen != null)
                {
                    pen.Dispose();
                }
            }
        }
        else
        {
            pen = new Pen(Color.Black, 0.5f);
            try
            {
                renderer.GetCustomCanvas().DrawLine(pen, start, end);
            }
            finally
            {
                if (pen != null)
                {
                    pen.Dispose();
                }
            }
        }

        // Every anchored block is drawn after the separator, in list order.
        foreach (PageElement block in AnchoredBlocks())
        {
            block.Draw(renderer);
        }
    }

    #endregion
}
