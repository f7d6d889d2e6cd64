/*
 * Lays out the items of a frame one at a time and records how the frame ended. LayoutNextItem
 * loops over the ranges returned by ExtractFieldRange, prepares each one and hands it to
 * TableLayoutBase.LayoutElement. When an item must be skipped, MoveToNextFrame is tried first; if
 * it fails, m_hasSkippedContent is set and null is returned. ApplyLayoutState later reads that
 * flag to choose between the NotFitted and Splitted states, so the two methods share it.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Resources;

internal partial class FrameLayoutEngine : TableLayoutBase
{
    /// <summary>
    /// Returns the layout of the next item that can be placed, or null when there are no more items
    /// or the frame cannot go on. Each skip case uses the same step: continue with the next frame
    /// if MoveToNextFrame succeeds, otherwise set m_hasSkippedContent and stop.
    /// </summary>
    protected virtual TableLayoutBase LayoutNextItem()
    {
        while (true)
        {
            LayoutItem2 item = ExtractFieldRange();
            // The item is stored before any check, so m_currentItem also holds the item that
            // caused a null return.
            m_currentItem = item;
            if (item == null)
                return null;

            // Content already placed in a frame is skipped unless a wrapping table follows.
            if (item.GetLayoutInfo() != null && item.GetLayoutInfo().IsFrameContent()
                && !(FindNextRange() is WelriTec.Table && (FindNextRange() as WelriTec.Table).TableFormat.WrapTextAround))
            {
                if (MoveToNextFrame())
                    continue;
                m_hasSkippedContent = true;
                return null;
            }

            if (item is WelriTec.Fields.Field)
            {
                WelriTec.Fields.Field field = item as WelriTec.Fields.Field;

                // An empty hyperlink field is not laid out.
                if (field.Type == WelriTec.FieldType.FieldHyperlink
                    && field.NextSibling is WelriTec.Fields.FieldMark
                    && (field.NextSibling as WelriTec.Fields.FieldMark).Type == WelriTec.Documents.FieldMarkType.FieldEnd)
                {
                    if (MoveToNextFrame())
                        continue;
                    m_hasSkippedContent = true;
                    return null;
                }

                // The result of a page-count field is kept at three characters.
                if (field.Type == WelriTec.FieldType.FieldNumPages
                    && field.NextSibling is WelriTec.Fields.FieldMark
                    && (field.NextSibling as WelriTec.Fields.FieldMark).Type == WelriTec.Documents.FieldMarkType.FieldSeparator
                    && field.NextSibling.NextSibling is WelriTec.Fields.TextRange
                    && field.NextSibling.NextSibling.NextSibling is WelriTec.Fields.FieldMark
                    && (field.NextSibling.NextSibling.NextSibling as WelriTec.Fields.FieldMark).Type == WelriTec.Documents.FieldMarkType.FieldEnd
                    && !field.IsLocked)
                {
                    WelriTec.Fields.TextRange result = field.NextSibling.NextSibling as WelriTec.Fields.TextRange;
                    string text = result.Text;
                    // Only two cases change the text: "12345" with no formatting string becomes
                    // "123", and "7" becomes "700". Text of exactly three characters, or a longer
                    // text with a formatting string, is left as it is.
                    if (text.Length >= 4 && string.IsNullOrEmpty(field.FormattingString))
                        result.Text = text.Substring(0, 3);
                    else if (text.Length < 3)
                        result.Text = text.PadRight(3, '0');
                }
            }

            if (item is WelriTec.Fields.ShapeObject
                && (item as WelriTec.Fields.ShapeObject).DocumentObjectType == WelriTec.Documents.DocumentObjectType.TextBox)
            {
                WelriTec.Fields.ShapeObject shape = item as WelriTec.Fields.ShapeObject;
                // Only the first entry of the text collection is used. It gets the shape's owner
                // and is laid out at the available width, and the method returns from inside the
                // loop.
                foreach (object child in shape.AutoShapeTextCollection)
                {
                    (child as WelriTec.Fields.ParagraphBase).SetOwner(shape.OwnerBase);
                    return TableLayoutBase.LayoutElement(child as LayoutItem2, LayoutContext, (float)ColumnBounds.GetAvailableWidth());
                }
            }

            if (item is FloatingObjectWrapper)
            {
                FloatingObjectWrapper wrapper = item as FloatingObjectWrapper;
                // A wrapper that holds a picture but no shape is replaced by the picture itself.
                // The picture then takes the wrapper's owner paragraph, so the later type checks
                // see a DocPicture.
                if (wrapper.GetPicture() != null && wrapper.GetShape() == null)
                {
                    WelriTec.Documents.Paragraph owner = wrapper.OwnerParagraph;
                    item = wrapper.GetPicture();
                    (item as WelriTec.Fields.DocPicture).SetOwner(owner);
                }
            }

            // AlignItemTop marks a paragraph as in-frame and sets its top. For cell wrappers it
            // may also pull the cell paragraph up to the column top.
            AlignItemTop(item);

            if (item is WelriTec.Documents.Paragraph)
            {
                WelriTec.Documents.Paragraph paragraph = item as WelriTec.Documents.Paragraph;
                bool markHidden = false;
                bool hiddenContent = false;
                // If there is no break character format, both flags stay false, so the
                // hidden-paragraph test below cannot skip the paragraph.
                if (paragraph.BreakCharacterFormat != null)
                {
                    markHidden = paragraph.BreakCharacterFormat.Hidden;
                    hiddenContent = paragraph.HasOnlyHiddenText();
                }

                // This repeats the top placement that AlignItemTop made. For flowing paragraphs it
                // also sets the left edge from the measured bounds.
                if (IsFlowingParagraph(paragraph))
                {
                    RectangleF bounds = MeasureObject(paragraph, ColumnBounds.GetBounds());
                    (item.GetLayoutInfo() as ParagraphLayout).SetTop(bounds.Y);
                    (item.GetLayoutInfo() as ParagraphLayout).SetLeft(bounds.X);
                }
                else
                {
                    ParagraphLayout paragraphLayout = item.GetLayoutInfo() as ParagraphLayout;
                    RectangleF columnBounds = ColumnBounds.GetBounds();
                    paragraphLayout.SetTop(columnBounds.Y);
                }

                // A paragraph is skipped when both its mark and its text are hidden in a visible
                // section with no wrapping table after it. It is also skipped when the left indent
                // is wider than the column: a width of 100 with an indent of 120 gives -20.
                if ((markHidden && hiddenContent && !GetDocumentLayout().GetCurrentSection().IsHidden
                        && !(FindNextRange() is WelriTec.Table && (FindNextRange() as WelriTec.Table).TableFormat.WrapTextAround))
                    || ColumnBounds.GetBounds().Width - paragraph.Format.LeftIndent < 0f)
                {
                    if (MoveToNextFrame())
                        continue;
                    m_hasSkippedContent = true;
                    return null;
                }
            }

            // A standalone frame table is measured against the column first, then laid out through
            // the general call at the end.
            if (item is WelriTec.Table && IsStandaloneFrameTable(item as WelriTec.Table))
                MeasureObject(item as WelriTec.Table, ColumnBounds.GetBounds());

            if (item is WelriTec.Fields.TextRange)
            {
                WelriTec.Fields.TextRange textRange = item as WelriTec.Fields.TextRange;
                bool hidden = false;
                if (textRange.CharacterFormat != null)
                {
                    // A form field is hidden if its own format is hidden. Otherwise the format of
                    // its inner text range decides, and it counts as visible when there is no
                    // inner range.
                    if (item is WelriTec.Fields.TextFormField)
                    {
                        WelriTec.Fields.TextFormField formField = item as WelriTec.Fields.TextFormField;
                        if (textRange.CharacterFormat.Hidden)
                            hidden = true;
                        else if (formField.TextRange == null)
                            hidden = false;
                        else
                            hidden = formField.TextRange.CharacterFormat.Hidden;
                    }
                    else
                    {
                        hidden = textRange.CharacterFormat.Hidden;
                    }
                }

                if (hidden && !GetDocumentLayout().GetCurrentSection().IsHidden)
                {
                    if (MoveToNextFrame())
                        continue;
                    m_hasSkippedContent = true;

                    // Even after setting the skip flag, the hidden range is still laid out at full
                    // width when its owner paragraph is followed by a text-wrapping table.
                    WelriTec.Documents.Paragraph owner = textRange.OwnerEmptyParagraph != null
                        ? textRange.OwnerEmptyParagraph
                        : textRange.FindOwnerParagraph();
                    if (owner != null && owner.NextSibling is WelriTec.Table
                        && (owner.NextSibling as WelriTec.Table).TableFormat.WrapTextAround)
                        return TableLayoutBase.LayoutElement(item, LayoutContext, (float)ColumnBounds.GetTotalWidth());
                    return null;
                }

                // The range takes its parent layout info from its owning paragraph's layout. A
                // range without an owner takes it from the current layout instead.
                if (textRange.OwnerParagraph == null)
                    item.GetLayoutInfo().SetParentInfo(GetCurrentLayout().GetParentInfo());
                else
                    item.GetLayoutInfo().SetParentInfo(((LayoutItem2)textRange.OwnerParagraph).GetLayoutInfo().GetParentInfo());
            }

            // Shapes, inline items, text targets and floating wrappers use the available width
            // plus the layout settings. Everything else falls through to the total-width call
            // below.
            if (item is WelriTec.Fields.ShapeObject || item is InlineLayoutItem || item is TextLayoutTarget || item is FloatingObjectWrapper)
                return TableLayoutBase.LayoutElement(item, LayoutContext, (float)ColumnBounds.GetAvailableWidth(), GetLayoutSettings());

            if (item is WelriTec.Fields.TextBox)
            {
                WelriTec.Fields.TextBox textBox = item as WelriTec.Fields.TextBox;
                // A text box whose parent shape is not itself a text box is laid out through that
                // parent. The parent is first given the text box's owner and made to point back to
                // it as its container.
                if (textBox.ParentShape.ShapeType != WelriTec.Documents.ShapeType.TextBox)
                {
                    if (textBox.ParentShape != null)
                    {
                        textBox.ParentShape.SetOwner(textBox.Owner);
                        textBox.ParentShape.ParentContainer = textBox;
                    }
                    return TableLayoutBase.LayoutElement((LayoutItem2)textBox.ParentShape, LayoutContext, (float)ColumnBounds.GetAvailableWidth(), GetLayoutSettings());
                }
            }

            return TableLayoutBase.LayoutElement(item, LayoutContext, (float)ColumnBounds.GetTotalWidth());
        }
    }

    /// <summary>
    /// Returns true when every child is a bookmark start, a bookmark end or a break. A paragraph
    /// with no children also gives true.
    /// </summary>
    private bool HasOnlyBookmarksAndBreaks(WelriTec.Documents.Paragraph paragraph)
    {
        foreach (WelriTec.Fields.ParagraphBase child in paragraph.ChildObjects)
        {
            if (child.DocumentObjectType != WelriTec.Documents.DocumentObjectType.BookmarkStart
                && child.DocumentObjectType != WelriTec.Documents.DocumentObjectType.BookmarkEnd
                && child.DocumentObjectType != WelriTec.Documents.DocumentObjectType.Break)
                return false;
        }
        return true;
    }

    /// <summary>
    /// Sets the top of a frame paragraph, or adjusts the paragraph inside a cell wrapper. Any other
    /// item type is left unchanged.
    /// </summary>
    private void AlignItemTop(LayoutItem2 item)
    {
        if (item is WelriTec.Documents.Paragraph)
        {
            (item.GetLayoutInfo() as ParagraphLayout).SetInFrame(true);
            if (IsFlowingParagraph(item as WelriTec.Documents.Paragraph))
            {
                RectangleF bounds = MeasureObject(item as WelriTec.Documents.Paragraph, ColumnBounds.GetBounds());
                (item.GetLayoutInfo() as ParagraphLayout).SetTop(bounds.Y);
            }
            else
            {
                ParagraphLayout paragraphLayout = item.GetLayoutInfo() as ParagraphLayout;
                RectangleF columnBounds = ColumnBounds.GetBounds();
                paragraphLayout.SetTop(columnBounds.Y);
            }
        }

        if (!(item is CellWrapper))
            return;
        CellWrapper cell = item as CellWrapper;
        if (!(cell.GetContent() is WelriTec.Documents.Paragraph))
            return;

        WelriTec.Documents.Paragraph paragraph = cell.GetContent() as WelriTec.Documents.Paragraph;
        int count = paragraph.ChildObjects.Count;
        // The trailing items are skipped from the end. With 5 children and 1 trailing item, child
        // index 3 is checked. The count test keeps that index at zero or above.
        if (count > cell.GetTrailingItemCount()
            && paragraph.ChildObjects[count - 1 - cell.GetTrailingItemCount()].DocumentObjectType.ToString() == WelriTec.Collections.ColumnCollection.DecodeString("", 8))
        {
            WelriTec.DocumentObject last = paragraph.ChildObjects[count - 1 - cell.GetTrailingItemCount()];
            WelriTec.Break lastBreak = last as WelriTec.Break;
            // A page or column break at that position moves the paragraph to the column top. Any
            // other child found there ends the method without moving it.
            if (lastBreak.BreakType == WelriTec.Documents.BreakType.PageBreak
                || lastBreak.BreakType == WelriTec.Documents.BreakType.ColumnBreak)
            {
                ParagraphLayout paragraphLayout = paragraph.LayoutData as ParagraphLayout;
                RectangleF columnBounds = ColumnBounds.GetBounds();
                paragraphLayout.SetTop(columnBounds.Y);
            }
            return;
        }

        // Only pages set up with exactly two columns get this adjustment. A paragraph whose top is
        // below the column top is pulled up to it, so a top of 300 with a column Y of 72 becomes
        // 72.
        if (GetDocumentLayout().GetPageSetup().GetColumns().Count != 2)
            return;
        float top = (paragraph.LayoutData as ParagraphLayout).GetTop();
        RectangleF bounds2 = ColumnBounds.GetBounds();
        if (top > bounds2.Y)
        {
            ParagraphLayout paragraphLayout = paragraph.LayoutData as ParagraphLayout;
            RectangleF columnBounds = ColumnBounds.GetBounds();
            paragraphLayout.SetTop(columnBounds.Y);
        }
    }

    /// <summary>
    /// Applies the child layout's result and sets this layout's state. When TrySplitCurrentPage
    /// succeeds, the state is left unchanged.
    /// </summary>
    protected virtual void ApplyLayoutState(TableLayoutBase layout)
    {
        LastChildResult = layout.GetResult();
        if (TrySplitCurrentPage())
            return;

        // If nothing was skipped, the frame is reported as NotFitted. Only content skipped in
        // LayoutNextItem leads to the Splitted branch.
        if (!m_hasSkippedContent)
        {
            State = global::LayoutState.NotFitted;
            return;
        }

        // The frame cursor is bound to the range ExtractFieldRange returns next. A floating wrap
        // is applied only when the current layout is a paragraph layout.
        BindFrameCursor(ExtractFieldRange());
        ParagraphLayout paragraphLayout = GetCurrentLayout() as ParagraphLayout;
        if (paragraphLayout != null)
            ApplyFloatingWrap(layout, paragraphLayout);
        State = global::LayoutState.Splitted;
    }

    /// <summary>
    /// Returns true only for a break whose owner paragraph reports IsInCell. Any other item, or a
    /// break without an owner paragraph, gives false.
    /// </summary>
    private bool IsInTableCell(LayoutItem2 item)
    {
        if (item is WelriTec.Break)
        {
            WelriTec.Break lineBreak = item as WelriTec.Break;
            if (lineBreak.OwnerParagraph != null)
            {
                WelriTec.Interface.IParagraph paragraph = lineBreak.OwnerParagraph;
                if (paragraph.IsInCell)
                    return true;
            }
        }
        return false;
    }
}
