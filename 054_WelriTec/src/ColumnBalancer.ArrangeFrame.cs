/*
 * Fixes the final bounds of the frame block (PageBounds) once an element has been laid out in it,
 * then lays out the frame's elements and may queue a frame paragraph for another layout pass.
 * ArrangeFrame first calls FinishLayout, grows the current block for empty cell paragraphs, and
 * derives right and bottom edges from the current block, the frame, the spacing and the measured
 * content height. It then adjusts that size for bordered paragraphs, pictures, text-box tables and
 * column breaks. Floating pictures and tables append to floatingBounds and floatingWrapStyles
 * together, keeping the two lists index-aligned, and FloatBottom is overwritten with the computed
 * bottom.
 */
using System;
using System.Drawing;
using Spire.CompoundFile.Doc;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using Spire.Layouting;

internal partial class ColumnBalancer : LayoutBase
{
    /// <summary>
    /// Key passed with the string to ClipboardData.DecodeString whenever MeasureLineHeight measures
    /// a line.
    /// </summary>
    private const int MeasureTextKey = 9;

    private void ArrangeFrame(LayoutBase element)
    {
        float contentHeight = 0f;
        RectangleF frame = PageBounds.Bounds();
        bool fitsContent = false;
        FrameLayoutState state = FrameLayoutState.None;
        // Spacing is zero under UseSimpleLayout; otherwise the element's content width and height
        // are added to the current block's right and bottom edges below.
        double rightSpacing = UseSimpleLayout ? 0.0 : element.ContentWidth();
        double bottomSpacing = UseSimpleLayout ? 0.0 : element.ContentHeight();
        FinishLayout();

        if (element.GetOwner() is Paragraph)
        {
            Paragraph paragraph = element.GetOwner() as Paragraph;
            // An empty paragraph in a table cell would otherwise give a zero-height block, so the
            // block is grown to at least one line of its break-character font.
            if (paragraph.IsInCell && string.IsNullOrEmpty(paragraph.Text) && HasOnlyEmptyContent())
            {
                ExpandContentBlock(MeasureLineHeight(paragraph.BreakCharacterFormat.Font));
                TableCell cell = paragraph.Owner as TableCell;
                // ExpandContentBlock only grows, so when the cell's character format also has key
                // 3, the taller of the paragraph-font line and the cell-font line wins.
                if (cell != null && cell.LastParagraph.Equals(paragraph) && cell.CharacterFormat.HasValue(3))
                {
                    ExpandContentBlock(MeasureLineHeight(cell.CharacterFormat.Font));
                }
            }
        }

        if (PageBounds.Owner() is Paragraph && !(element.GetOwner() is ParagraphBase) && IsFloatingFrameParagraph(PageBounds.Owner() as Paragraph))
        {
            // Assumes PageBounds has at least one child line; the last line's last child, or the
            // line itself when it has none, names the item laid out last.
            LayoutBlock lastLine = PageBounds.Children()[PageBounds.Children().Count - 1];
            Paragraph frameParagraph = PageBounds.Owner() as Paragraph;
            LayoutElement2 lastItem = lastLine.Owner();
            if (lastLine.Children().Count > 0)
            {
                lastItem = lastLine.Children()[lastLine.Children().Count - 1].Owner();
            }
            if (lastItem is TextSegment)
            {
                lastItem = (lastItem as TextSegment).GetSourceItem();
            }
            if (lastItem is ParagraphBase)
            {
                int index = frameParagraph.ChildObjects.IndexOf(lastItem as DocumentObject);
                int lastIndex = frameParagraph.ChildObjects.Count - 1;
                // Trailing children whose layout info is skipped are not counted. Example: five
                // children, last item at index 2, children 3 and 4 skipped: lastIndex drops from 4
                // to 2, matches index, and LayoutFrameParagraph runs.
                for (int i = index + 1; i < frameParagraph.ChildObjects.Count && ((frameParagraph.ChildObjects[i] as LayoutElement2).GetLayoutInfo() as LayoutInfo).IsSkipped(); i++)
                {
                    lastIndex--;
                }
                if (index == lastIndex)
                {
                    state = LayoutFrameParagraph(frameParagraph);
                }
            }
        }

        RectangleF content = CurrentBlock.Bounds();
        // The right edge is the larger of the content's right plus spacing and the frame's right.
        double right = Math.Max(content.Right + rightSpacing, (double)frame.Right);
        double bottom = 0.0;
        if (PageBounds.Owner() is Paragraph || (PageBounds.Owner() is ChildWindow && (PageBounds.Owner() as ChildWindow).Parent is Paragraph))
        {
            // contentHeight stays 0 and fitsContent false unless the frame belongs to a paragraph
            // or to a child window inside one.
            contentHeight = MeasureContentHeight(PageBounds, ref fitsContent);
        }
        // Overflow is the part of the content beyond the frame. Example: content 30 in a 20-high
        // frame gives 10; with a zero-height frame or content that fits, it is the whole 30.
        float overflow = contentHeight;
        if (contentHeight > frame.Height && frame.Height != 0f)
        {
            overflow -= frame.Height;
        }

        // Branches are tried in order. Example for the first: frame bottom 100, frame height 20,
        // contentHeight 30, content bottom 90, no spacing gives max(90, 100 + 10) = 110.
        if (frame.Bottom >= content.Bottom && frame.X <= content.X)
        {
            if (contentHeight > frame.Height && frame.Height != 0f)
            {
                bottom = Math.Max(content.Bottom + bottomSpacing, (double)(frame.Bottom + (contentHeight - frame.Height)));
            }
            else
            {
                bottom = Math.Max(content.Bottom + bottomSpacing, (double)frame.Bottom);
            }
        }
        else if (fitsContent && frame.Height == 0f && contentHeight > 0f)
        {
            bottom = Math.Max(frame.Bottom + contentHeight, content.Bottom + (contentHeight - content.Height));
        }
        else if (fitsContent)
        {
            bottom = content.Y + contentHeight;
        }
        else if (contentHeight > frame.Height)
        {
            bottom = Math.Max(content.Bottom + bottomSpacing, (double)(frame.Bottom + overflow));
        }
        else
        {
            bottom = Math.Max(content.Bottom + bottomSpacing, (double)frame.Bottom);
        }

        // An anchored block ignores every branch above and keeps its own bottom.
        if (CurrentBlock.IsAnchored)
        {
            bottom = content.Bottom;
        }
        SizeF size = new SizeF((float)(right - frame.Left), (float)(bottom - frame.Top));

        Paragraph borderParagraph = null;
        if (element.GetOwner() is Paragraph)
        {
            borderParagraph = element.GetOwner() as Paragraph;
        }
        else if (element.GetOwner() is ChildWindow && (element.GetOwner() as ChildWindow).Parent is Paragraph)
        {
            borderParagraph = (element.GetOwner() as ChildWindow).Parent as Paragraph;
        }
        if (borderParagraph != null)
        {
            ParagraphStyle style = borderParagraph.GetStyle();
            // A border on the paragraph, its style, or that style's direct base style counts;
            // deeper base styles are not checked.
            bool hasBorder = !borderParagraph.Format.Borders.NoBorder
                || (style != null && style.ParagraphFormat != null && !style.ParagraphFormat.Borders.NoBorder)
                || (style != null && style.BaseStyle != null && style.BaseStyle.ParagraphFormat != null && !style.BaseStyle.ParagraphFormat.Borders.NoBorder);
            if (hasBorder)
            {
                // A bordered paragraph spans the full client width so its border is drawn across
                // the area.
                size.Width = LayoutGeometry.GetClientArea().Width;
            }
        }

        if (element.GetOwner() is DocPicture)
        {
            DocPicture picture = element.GetOwner() as DocPicture;
            Paragraph pictureParagraph = picture.OwnerParagraph;
            TextWrappingStyle wrapping = picture.TextWrappingStyle;
            if (wrapping == TextWrappingStyle.InFrontOfText || wrapping == TextWrappingStyle.Behind)
            {
                // A picture in front of or behind text takes one break line's height only when it
                // is alone in its paragraph and the frame has no height yet; otherwise the frame
                // keeps its height.
                if (pictureParagraph != null && pictureParagraph.ChildObjects.Count == 1 && PageBounds.Bounds().Height == 0f)
                {
                    size.Height = GetBreakLineHeight(pictureParagraph, size.Height);
                }
                else
                {
                    size.Height = PageBounds.Bounds().Height;
                }
            }
            else if (wrapping == TextWrappingStyle.Inline && pictureParagraph != null && pictureParagraph.Format.LineSpacingRule == LineSpacingRule.Multiple)
            {
                // LineSpacing 12 means single spacing, so only the extra part scales the overflow.
                // Example: LineSpacing 18 and overflow 20 add round(20 × 0.5) = 10.
                size.Height += (float)Math.Round((double)(overflow * ((pictureParagraph.Format.LineSpacing - 12f) / 12f)));
            }

            if (wrapping != TextWrappingStyle.Inline)
            {
                // Only floating pictures register wrap bounds, appended to both lists together.
                floatingBounds.Add(CurrentBlock.Bounds());
                floatingWrapStyles.Add(wrapping);
            }
            if (pictureParagraph == null)
            {
                pictureParagraph = GetOwningParagraph(picture);
            }
            // A picture inside a text-box table gets exactly one line of its paragraph's break
            // font as height.
            Table textBoxTable = pictureParagraph.OwnerTextBody.Owner.Owner as Table;
            if (textBoxTable != null && textBoxTable.IsTextBox)
            {
                size.Height = MeasureLineHeight(eje().GetFont(pictureParagraph.BreakCharacterFormat));
            }

            if (wrapping != TextWrappingStyle.Inline && wrapping != TextWrappingStyle.InFrontOfText && wrapping != TextWrappingStyle.Behind)
            {
                FloatBottom = 0.0;
                size.Height = (float)FloatBottom - frame.Y < 0f ? 0f : (float)FloatBottom - frame.Y;
                // When the height comes out zero, one line of the break font is used instead.
                if (size.Height == 0f)
                {
                    size.Height = MeasureLineHeight(eje().GetFont(pictureParagraph.BreakCharacterFormat));
                }
            }
        }

        // FloatBottom ends with this method's computed bottom whatever was assigned to it above.
        FloatBottom = bottom;

        if (element.GetOwner() is Table)
        {
            Table table = element.GetOwner() as Table;
            if (table.IsTextBox)
            {
                TextWrappingStyle tableWrapping = table.TextBoxFormat.TextWrappingStyle;
                if (tableWrapping == TextWrappingStyle.InFrontOfText || tableWrapping == TextWrappingStyle.Behind)
                {
                    Paragraph frameOwner = PageBounds.Owner() as Paragraph;
                    // Same rule as for pictures, except the test is that the frame owner's text is
                    // empty rather than that it has a single child.
                    if (frameOwner != null && PageBounds.Bounds().Height == 0f && frameOwner.Text == string.Empty)
                    {
                        size.Height = GetBreakLineHeight(frameOwner, size.Height);
                    }
                    else
                    {
                        size.Height = PageBounds.Bounds().Height;
                    }
                }
                if (tableWrapping != TextWrappingStyle.Inline && tableWrapping != TextWrappingStyle.InFrontOfText && tableWrapping != TextWrappingStyle.Behind)
                {
                    FloatBottom = 0.0;
                    size.Height = (float)FloatBottom - frame.Y < 0f ? 0f : (float)FloatBottom - frame.Y;
                    if (size.Height == 0f)
                    {
                        Paragraph emptyOwner = PageBounds.Owner() as Paragraph;
                        if (emptyOwner != null && PageBounds.Bounds().Height == 0f && emptyOwner.Text == string.Empty)
                        {
                            size.Height = MeasureLineHeight(eje().GetFont(emptyOwner.BreakCharacterFormat));
                        }
                        else
                        {
                            size.Height = PageBounds.Bounds().Height;
                        }
                    }
                    // Only a text box allowed in a cell and narrower than the client area adds
                    // wrap bounds.
                    if (table.TextBoxFormat.IsAllowInCell && content.Width < LayoutGeometry.GetClientArea().Width)
                    {
                        RectangleF textBoxBounds = GetContentBounds();
                        if (!textBoxBounds.IsEmpty)
                        {
                            AddWrapBounds(textBoxBounds, table);
                        }
                    }
                }
            }
            else if ((element.GetOwner() as ITableModel).Layout().UseAbsolutePosition)
            {
                // Absolutely positioned ordinary tables also add wrap bounds for text to flow
                // around.
                RectangleF tableBounds = GetContentBounds();
                if (!tableBounds.IsEmpty)
                {
                    AddWrapBounds(tableBounds, table);
                }
            }

            // A standalone table gets frame layout only when layout is not on a new page.
            if (IsStandaloneTable(table) && !eje().isNewPage)
            {
                LayoutFrameTable(table);
            }
        }

        if (PageBounds.Owner() is Paragraph
            && PageBounds.Children().Count == 1
            && PageBounds.Children()[0].Owner() is Paragraph
            && PageBounds.Children()[0].Children().Count == 1
            && PageBounds.Children()[0].Children()[0].Owner() is Break
            && (PageBounds.Children()[0].Children()[0].Owner() as Break).BreakType == BreakType.ColumnBreak)
        {
            // A frame whose only line holds only a column break takes no space.
            size = SizeF.Empty;
        }

        if (IsExactHeightTopAligned())
        {
            // Exact-height, top-aligned frames get half a point of extra height.
            PageBounds.Bounds(new RectangleF(frame.Location, new SizeF(size.Width, size.Height + 0.5f)));
        }
        else
        {
            RectangleF requested = new RectangleF(frame.Location, size);
            WrapShape region = eje().GetActiveItem().FindTopLayoutItem(requested, PageBounds.Owner());
            TextWrappingStyle regionWrapping = region.GetStyle().GetTextWrapping();
            // The full size is kept unless an overlapping item wraps text beside it.
            if (region.GetBounds().IsEmpty
                || regionWrapping == TextWrappingStyle.Inline
                || regionWrapping == TextWrappingStyle.Behind
                || regionWrapping == TextWrappingStyle.InFrontOfText
                || regionWrapping == TextWrappingStyle.TopAndBottom)
            {
                PageBounds.Bounds(new RectangleF(frame.Location, size));
            }
            else
            {
                float width = requested.Width;
                if (PageBounds.Owner() is DocPicture)
                {
                    // A picture frame is cut to end at the overlapping item's left edge. Example:
                    // item X 300, frame X 100 gives width 200.
                    width = region.GetBounds().X - frame.X;
                }
                PageBounds.Bounds(new RectangleF(frame.Location, new SizeF(width, size.Height)));
            }
        }

        if (!(PageBounds.Owner() is Paragraph)
            && element.GetOwner() is Paragraph
            && (element.GetOwner() as Paragraph).Format.IsFrame
            && (((LayoutElement2) element.GetOwner()).GetLayoutInfo() as LayoutInfo).IsFloating
            && eje().isNewPage)
        {
            // A floating frame paragraph arranged on a new page keeps the frame width but
            // collapses to zero height.
            PageBounds.Bounds(new RectangleF(frame.Location, new SizeF(frame.Width, 0f)));
        }
        // state is None unless LayoutFrameParagraph returned one above.
        LayoutFrameElements(state, PageBounds);

        Paragraph ownerParagraph = PageBounds.Owner() as Paragraph;
        // Only a top-level frame paragraph with one child paragraph, vertical position 2, negative
        // FrameYEx and no earlier relayout goes on to the relayout check.
        if (ownerParagraph == null
            || ownerParagraph.IsInCell
            || PageBounds.Children().Count != 1
            || !(PageBounds.Children()[0].Owner() is Paragraph)
            || ownerParagraph.HasRelayout
            || !ownerParagraph.Format.IsFrame
            || ownerParagraph.Format.FrameVerticalPos != 2
            || ownerParagraph.Format.FrameYEx >= 0)
        {
            return;
        }
        object next = ownerParagraph.NextSibling;
        // Relayout is needed when nothing follows, or the next paragraph or table is not a frame.
        bool relayout = next == null
            || (next is Paragraph && !(next as Paragraph).Format.IsFrame)
            || (next is Table && !(next as Table).IsFrame);
        if (relayout)
        {
            Document document = ownerParagraph.Document;
            // The paragraph is added to DocObject at most once, and HasRelayout stops this path
            // from running again for it; the current block is hidden meanwhile.
            if (document != null && !document.DocObject.Contains(ownerParagraph))
            {
                document.DocObject.Add(ownerParagraph);
            }
            ownerParagraph.HasRelayout = true;
            PageBounds.IsHidden = true;
        }
    }

    private float MeasureLineHeight(Font font)
    {
        // Returns the height of the measured decoded text in the given font, used as one line's
        // height.
        return eje().MeasureString(ClipboardData.DecodeString("", MeasureTextKey), font, null).Height;
    }

    private float GetBreakLineHeight(Paragraph paragraph, float height)
    {
        // AtLeast returns the larger of the line and the spacing; Exactly uses the spacing's
        // magnitude; Multiple scales the line by LineSpacing/12 (24 doubles it; 0 leaves it). Any
        // other rule returns the passed height unchanged.
        float lineHeight = MeasureLineHeight(eje().GetFont(paragraph.BreakCharacterFormat));
        switch (paragraph.Format.LineSpacingRule)
        {
            case LineSpacingRule.AtLeast:
                return lineHeight > paragraph.Format.LineSpacing ? lineHeight : paragraph.Format.LineSpacing;
            case LineSpacingRule.Exactly:
                return Math.Abs(paragraph.Format.LineSpacing);
            case LineSpacingRule.Multiple:
                return paragraph.Format.LineSpacing != 0f ? lineHeight * (paragraph.Format.LineSpacing / 12f) : lineHeight;
            default:
                return height;
        }
    }

    private void ExpandContentBlock(float height)
    {
        // Only grows the block's height and never shrinks it; location and width stay.
        if (height > CurrentBlock.Bounds().Height)
        {
            CurrentBlock.Bounds(new RectangleF(CurrentBlock.Bounds().Location, new SizeF(CurrentBlock.Bounds().Width, height)));
        }
    }

    private RectangleF GetContentBounds()
    {
        // Uses the first child's position with the block's own size; a block without children
        // returns its bounds unchanged.
        if (CurrentBlock.Children().Count > 0)
        {
            return new RectangleF(CurrentBlock.Children()[0].Bounds().X, CurrentBlock.Children()[0].Bounds().Y, CurrentBlock.Bounds().Width, CurrentBlock.Bounds().Height);
        }
        return CurrentBlock.Bounds();
    }

    private void AddWrapBounds(RectangleF bounds, Table table)
    {
        // Grows the bounds by the table's distance from surrounding text on every side and always
        // records Square wrapping. Example: bounds (100, 50, 200, 80) with every distance 10
        // become (90, 40, 220, 100).
        float left = bounds.Left - table.TableFormat.Positioning.DistanceFromLeft;
        float top = bounds.Top - table.TableFormat.Positioning.DistanceFromTop;
        float width = bounds.Width + table.TableFormat.Positioning.DistanceFromLeft + table.TableFormat.Positioning.DistanceFromRight;
        float height = bounds.Height + table.TableFormat.Positioning.DistanceFromTop + table.TableFormat.Positioning.DistanceFromBottom;
        floatingBounds.Add(new RectangleF(left, top, width, height));
        floatingWrapStyles.Add(TextWrappingStyle.Square);
    }
}
