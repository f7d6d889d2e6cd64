internal partial class FrameLayoutEngine : TableLayoutBase
{
    /// <summary>
    /// Pads the bounds held by hyg by the spacing of the object hyg.cwv() returns, then pushes one
    /// edge of ColumnBounds out to the padded result. Several object kinds leave early or go
    /// through AdjustFrameBounds instead.
    /// </summary>
    protected virtual void LayoutContent()
    {
        // Non-inline pictures are skipped entirely, so they never change the bounds or
        // ColumnBounds.
        if ((object)hyg.cwv() is WelriTec.Fields.DocPicture && ((object)hyg.cwv() as WelriTec.Fields.DocPicture).TextWrappingStyle != WelriTec.Documents.TextWrappingStyle.Inline)
            return;

        if ((object)hyg.cwv() is WelriTec.Fields.Field)
        {
            WelriTec.Fields.Field field = (object)hyg.cwv() as WelriTec.Fields.Field;
            // An empty hyperlink field sets a flag to true on its formatting object and then
            // leaves before any padding is applied.
            if (field.Type == WelriTec.FieldType.FieldHyperlink && field.Text.Length == 0)
            {
                hyg.cwv().__n6b86b273ff34fce19d6b804e().__nd4735e3a265e16eee03f5971(true);
                return;
            }
        }

        // A paragraph accepted by IsFlowingParagraph shrinks the context area through
        // AdjustFrameBounds. Unlike the standalone-table and shape cases, it then continues into
        // the padding logic below.
        if ((object)hyg.cwv() is WelriTec.Documents.Paragraph && IsFlowingParagraph((object)hyg.cwv() as WelriTec.Documents.Paragraph))
            AdjustFrameBounds();

        if ((object)hyg.cwv() is WelriTec.Table)
        {
            WelriTec.Table table = (object)hyg.cwv() as WelriTec.Table;
            // Only non-inline text boxes stop here; inline ones fall through to the general
            // padding and column handling.
            if (table.IsTextBox)
            {
                WelriTec.Formatting.TextBoxFormat textBoxFormat = table.TextBoxFormat;
                if (textBoxFormat.TextWrappingStyle != WelriTec.Documents.TextWrappingStyle.Inline)
                    return;
            }
            else if (IsStandaloneFrameTable(table))
            {
                AdjustFrameBounds();
                return;
            }
            else if (((object)hyg.cwv() as FloatingObject).__n6b86b273ff34fce19d6b804e().UseAbsolutePosition)
            {
                return;
            }
        }

        if ((object)hyg.cwv() is WelriTec.Fields.ShapeObject)
        {
            AdjustFrameBounds();
            return;
        }

        // The bounds grow outward by this object's padding: left by mvd, top by mvg, right by mvi
        // and bottom by mvj. For example, X=100 and Width=200 with left 5 and right 7 become X=95
        // and Width=212.
        EdgeSpacing padding = hyg.cwv().__n6b86b273ff34fce19d6b804e().__n4fc82b26aecb47d2868c4efb();
        System.Drawing.RectangleF bounds = hyg.cwu();
        EdgeSpacing previousSpacing = RectangleHelper.cwv().__n6b86b273ff34fce19d6b804e().__n4a44dc15364204a80fe80e90();
        bounds.X -= (float)padding.mvd();

        // When the previous object from ctn() is not a paragraph or has no borders, the paragraph
        // held by a CellWrapper is tried instead.
        WelriTec.Documents.Paragraph previous = (object)ctn().cwv() as WelriTec.Documents.Paragraph;
        if (previous == null || previous.Format.Borders.NoBorder)
        {
            CellWrapper wrapper = (object)ctn().cwv() as CellWrapper;
            previous = wrapper != null ? (object)wrapper.lzc() as WelriTec.Documents.Paragraph : null;
        }
        // Against a bordered previous paragraph, the top moves up by both paddings. For example,
        // own mvg 4 and previous mvg 3 lift Y by 7.
        if (previous != null && !previous.Format.Borders.NoBorder)
            bounds.Y -= (float)(padding.mvg() + previousSpacing.mvg());
        else
            bounds.Y -= (float)padding.mvg();

        bounds.Width += (float)(padding.mvd() + padding.mvi());
        bounds.Height += (float)(padding.mvg() + padding.mvj());

        // Horizontal layout pushes the right edge of ColumnBounds and vertical layout pushes the
        // bottom. Any other direction returns without storing the padded bounds.
        Spire.Layouting.ChildrenLayoutDirection direction = ctk().__n4b227777d4dd1fc61c6f884f();
        switch (direction)
        {
            case Spire.Layouting.ChildrenLayoutDirection.Horizontal:
                {
                    System.Drawing.RectangleF columnArea = ColumnBounds.snh();
                    bool pageField = false;
                    // Page-field detection only runs when the column area has no positive width.
                    // It counts a text range followed directly by a PAGE or NUMPAGES field, or
                    // such a field itself.
                    if (columnArea.Width <= 0f)
                    {
                        object current = null;
                        if ((object)hyg.cwv() is WelriTec.Fields.TextRange)
                            current = hyg.cwv();
                        else if ((object)hyg.cwv() is TextSegment)
                            current = ((object)hyg.cwv() as TextSegment).sbh();

                        WelriTec.Fields.TextRange range = current as WelriTec.Fields.TextRange;
                        if (range != null)
                        {
                            WelriTec.Fields.Field nextField = (object)range.NextSibling as WelriTec.Fields.Field;
                            if (nextField != null
                                && nextField.DocumentObjectType == WelriTec.Documents.DocumentObjectType.Field
                                && (nextField.Type == WelriTec.FieldType.FieldPage || nextField.Type == WelriTec.FieldType.FieldNumPages))
                                pageField = true;
                        }
                        if (!pageField)
                        {
                            WelriTec.Fields.Field field = current as WelriTec.Fields.Field;
                            if (field != null
                                && field.DocumentObjectType == WelriTec.Documents.DocumentObjectType.Field
                                && (field.Type == WelriTec.FieldType.FieldPage || field.Type == WelriTec.FieldType.FieldNumPages))
                                pageField = true;
                        }
                    }
                    // Page-number content goes through snc and all other content through smx, both
                    // with the padded right edge. The padded bounds are then written back into
                    // hyg.
                    if (pageField)
                        ColumnBounds.snc((double)bounds.Right);
                    else
                        ColumnBounds.smx((double)bounds.Right);
                    hyg.cwj(bounds);
                    return;
                }
            case Spire.Layouting.ChildrenLayoutDirection.Vertical:
                {
                    if ((object)hyg.cwv() is WelriTec.Documents.Paragraph)
                    {
                        WelriTec.Documents.Paragraph paragraph = (object)hyg.cwv() as WelriTec.Documents.Paragraph;
                        // Two kinds of paragraph add nothing to the column bounds: those in a cell
                        // where rre() is true, and frame paragraphs outside cells.
                        if (paragraph.IsInCell && paragraph.rre())
                            return;
                        if (paragraph.Format != null && !paragraph.IsInCell && paragraph.Format.IsFrame)
                            return;

                        // A zero-height paragraph gets one measured line in its break character
                        // format, with three exceptions. It keeps zero height when the context's
                        // hbl() is true, when it is an empty end-of-section paragraph, or when it
                        // has a column break without hidden runs or an IF field end.
                        System.Drawing.RectangleF current = hyg.cwu();
                        if (current.Height == 0f
                            && !((object)ctd as LayoutContext).hbl()
                            && !(paragraph.IsEndOfSection && paragraph.IsEmptyParagraph)
                            && (!ContainsColumnBreak() || HasHiddenTextRuns() || HasIfFieldEnd()))
                        {
                            System.Drawing.SizeF lineSize = ctm().lhn(WelriTec.Collections.ColumnCollection.b("", 7), ctm().lhi(paragraph.BreakCharacterFormat), (System.Drawing.StringFormat)null);
                            float lineHeight = lineSize.Height;
                            bool exact = false;
                            float offset = ComputeLineOffset(hyg, ref exact);
                            float height = (!exact && lineHeight > offset) ? lineHeight : offset;
                            bounds = new System.Drawing.RectangleF(bounds.Location, new System.Drawing.SizeF(bounds.Width, bounds.Height + height));
                            hyg.cwj(bounds);
                        }

                        EdgeSpacing spacing = hyg.cwv().__n6b86b273ff34fce19d6b804e().__n4a44dc15364204a80fe80e90();
                        // For a bordered paragraph whose dk object reports hfq(), spacing.mvk() is
                        // added both to the local bounds that feed ColumnBounds and to the stored
                        // area.
                        if (!paragraph.Format.Borders.NoBorder
                            && spacing.mvk() != 0f
                            && ((object)hyg.cwv().__n6b86b273ff34fce19d6b804e() as WelriTec.Documents.Paragraph.dk).hfq())
                        {
                            bounds.Height += spacing.mvk();
                            System.Drawing.RectangleF area = hyg.cwu();
                            area.Height += spacing.mvk();
                            hyg.cwj(area);
                        }
                    }
                    // In the vertical case the padded bounds reach hyg only through the
                    // zero-height branch above, but their bottom always moves ColumnBounds.
                    ColumnBounds.sni((double)bounds.Bottom);
                    return;
                }
            default:
                return;
        }
    }

    /// <summary>
    /// Pads a copy of hyg's bounds top and bottom without storing it, clamps its bottom into the
    /// context area hbj(), and makes that the area's new top. For example, with area Top 100 and
    /// Bottom 500, a padded bottom of 220 gives Y=220 and Height=280. A bottom of 600 clamps to 500
    /// and leaves Height 0.
    /// </summary>
    private void AdjustFrameBounds()
    {
        EdgeSpacing padding = hyg.cwv().__n6b86b273ff34fce19d6b804e().__n4fc82b26aecb47d2868c4efb();
        System.Drawing.RectangleF bounds = hyg.cwu();
        bounds.Y -= (float)padding.mvg();
        bounds.Height += (float)(padding.mvg() + padding.mvj());
        float top = bounds.Bottom;

        LayoutContext context = (object)ctd as LayoutContext;
        if (top < context.hbj().Top)
            top = context.hbj().Top;
        else if (top > context.hbj().Bottom)
            top = context.hbj().Bottom;

        System.Drawing.RectangleF area = context.hbj();
        area.Height = area.Bottom - top;
        area.Y = top;
        context.hbf(area);
    }

    /// <summary>
    /// Returns Layouted when this frame paragraph closes its frame group and Layouting otherwise.
    /// Either way, the FrameX shift is applied last.
    /// </summary>
    private Spire.Layouting.FrameLayoutState ComputeFrameState(WelriTec.Documents.Paragraph paragraph)
    {
        Spire.Layouting.FrameLayoutState state = Spire.Layouting.FrameLayoutState.Layouting;
        System.Drawing.RectangleF bounds = hyg.cwu();
        LayoutContext context = (object)ctd as LayoutContext;
        // An empty context area is seeded with the current bounds before any group check.
        if (context.hbj().IsEmpty)
            context.hbf(bounds);

        object next = paragraph.NextSibling;
        bool endsGroup;
        // The group ends when nothing follows, or when the next paragraph or table is not a frame
        // or has a different FrameX or FrameY. Any other sibling type keeps the group open.
        if (next == null)
        {
            endsGroup = true;
        }
        else if (next is WelriTec.Documents.Paragraph)
        {
            WelriTec.Documents.Paragraph nextParagraph = next as WelriTec.Documents.Paragraph;
            endsGroup = !nextParagraph.Format.IsFrame
                || paragraph.Format.FrameX != nextParagraph.Format.FrameX
                || paragraph.Format.FrameY != nextParagraph.Format.FrameY;
        }
        else if (next is WelriTec.Table)
        {
            WelriTec.Table nextTable = next as WelriTec.Table;
            endsGroup = !nextTable.IsFrame
                || paragraph.Format.FrameX != nextTable.FrameX
                || paragraph.Format.FrameY != nextTable.FrameY;
        }
        else
        {
            endsGroup = false;
        }

        if (endsGroup)
        {
            if (paragraph.Format.FrameHeight != 0)
            {
                // Bit 0x8000 of FrameHeight is read as the exact flag. Without it, the height
                // always moves the bottom to hbk().Y plus FrameHeightEx, which can shrink the
                // bounds. With it, the bounds only grow. For example, with FrameHeightEx 300, a
                // used height of 250 adds 50 in both modes, while 320 subtracts 20 only when not
                // exact.
                bool exact = ((ushort)paragraph.Format.FrameHeight & 0x8000) != 0;
                float used = bounds.Bottom - context.hbk().Y;
                if (!exact || used < paragraph.Format.FrameHeightEx)
                    bounds.Height += paragraph.Format.FrameHeightEx - used;
                hyg.cwj(bounds);
            }
            state = Spire.Layouting.FrameLayoutState.Layouted;
        }

        ApplyFrameShift(paragraph.Format.FrameX);
        return state;
    }
}
