internal partial class DocumentLayouter2 : TableLayoutBase
{
    /// <summary>
    /// Resolves the paragraph that carries the frame formatting for the box. For an exact-height
    /// frame it then changes the height of the last child by the gap to the frame height, and
    /// finally passes the paragraph to ArrangeFrameHeight. It returns early on a null box or a
    /// default state.
    /// </summary>
    private void LayoutFrameContent(Spire.Layouting.FrameLayoutState state, LayoutBox3 box)
    {
        WelriTec.Documents.Paragraph paragraph;
        System.Drawing.RectangleF currentBounds;
        float heightDelta;
        LayoutBox3 lastChild;
        System.Drawing.RectangleF childBounds, frameBounds;
        if (box == null)
        {
            return;
        }
        if (state == default(Spire.Layouting.FrameLayoutState))
        {
            return;
        }
        // The paragraph is taken from the box's container directly, or from the item a
        // LayoutContainer wraps via oyz(); otherwise it stays null.
        if ((object)box.Container() is WelriTec.Documents.Paragraph)
        {
            paragraph = (object)box.Container() as WelriTec.Documents.Paragraph;
        }
        else
        {
            if ((object)box.Container() is LayoutContainer
                && ((object)box.Container() as LayoutContainer).oyz() is WelriTec.Documents.Paragraph)
            {
                paragraph = ((object)box.Container() as LayoutContainer).oyz()
                    as WelriTec.Documents.Paragraph;
            }
            else
            {
                paragraph = null;
            }
        }
        // A table container overrides any earlier choice with the first paragraph of its first
        // cell, so the table is expected to have at least one row, cell and paragraph.
        if ((object)box.Container() is WelriTec.Table)
        {
            paragraph = ((object)box.Container() as WelriTec.Table)
                .Rows[0]
                .Cells[0]
                .Paragraphs[0];
        }
        csn().nvh().cxj(box);
        if (box.Children().Count > 0)
        {
            if (box.Children()[0].Container() is WelriTec.Documents.Paragraph)
            {
                if (paragraph != null)
                {
                    if (paragraph.Format.IsFrame)
                    {
                        // The height adjustment happens only for an exact frame height, and only
                        // when the first child of the box is a paragraph.
                        if (paragraph.Format.FrameHeightRule == WelriTec.FrameSizeRule.Exact)
                        {
                            currentBounds = csn().nvh().cxh();
                            // When aayf, with a 0.5 tolerance, reports a positive result,
                            // FrameHeightEx minus the current height is added to the last child's
                            // height; this delta can be negative, for example 100 against 120
                            // gives -20, turning a child height of 50 into 30.
                            if (FloatComparer.aayf(currentBounds.Height, paragraph.Format.FrameHeightEx, 0.5f
                                ) > 0)
                            {
                                float frameHeight = paragraph.Format.FrameHeightEx;
                                frameBounds = csn().nvh().cxh();
                                heightDelta = frameHeight - frameBounds.Height;
                                lastChild = box.Children().cxf();
                                childBounds = lastChild.Bounds();
                                // Location and width are kept and only the last child's height
                                // changes, so earlier children keep their positions.
                                lastChild.Bounds(new System.Drawing.RectangleF(childBounds.Location, new System.Drawing.SizeF(childBounds.Width, childBounds.Height + heightDelta)));
                            }
                        }
                    }
                }
            }
        }
        // This runs whether or not the height was adjusted, as long as the paragraph is framed.
        if (paragraph != null)
        {
            if (paragraph.Format.IsFrame)
            {
                ArrangeFrameHeight(paragraph, state);
            }
        }
    }
    /// <summary>
    /// Records the frame bounds and a wrapping style in jtu and jtv. Unless the paragraph lies in a
    /// cell of a table that wraps text, or in a cell with no table owner, it builds a WrapInfo from
    /// the frame grown by its distances from text and registers it through csn().nrt().scl.
    /// </summary>
    private void ApplyFrameWrap(WelriTec.Documents.Paragraph paragraph, System.Drawing.RectangleF frameBounds)
    {
        WelriTec.DocumentObject owner;
        WelriTec.Formatting.ParagraphFormat format;
        System.Drawing.RectangleF cellBounds;
        WrapInfo wrapInfo;
        System.Drawing.RectangleF wrapBounds;
        float horizontalDistance, verticalDistance;
        if (ReferenceEquals(paragraph, null))
        {
            return;
        }
        // Every call with a non-null paragraph adds one entry to each list before any early
        // return, keeping the two lists parallel: Square when text wraps around the frame,
        // TopAndBottom otherwise.
        jtu.Add(frameBounds);
        if (paragraph.Format.WrapFrameAround)
        {
            jtv.Add(WelriTec.Documents.TextWrappingStyle.Square);
        }
        else
        {
            jtv.Add(WelriTec.Documents.TextWrappingStyle.TopAndBottom);
        }
        owner = paragraph;
        if (paragraph.IsInCell)
        {
            // Walks Owner links up to the nearest table; if none is found, no wrap is registered.
            while (owner != null && !((object)owner is WelriTec.Table))
            {
                owner = owner.Owner;
            }
            if (!((object)owner is WelriTec.Table))
            {
                return;
            }
            if (((object)owner as WelriTec.Table).TableFormat.WrapTextAround)
            {
                return;
            }
        }
        format = paragraph.Format;
        // For an exact frame width the rectangle from csw supplies the width. Outside a cell it
        // also supplies X, and the height as well when the frame wraps and its width rule is not
        // the default value.
        if (format.FrameWidthRule == WelriTec.FrameSizeRule.Exact)
        {
            cellBounds = csw(paragraph, frameBounds);
            if (paragraph.IsInCell)
            {
                frameBounds = new System.Drawing.RectangleF(frameBounds.Location, new System.Drawing.SizeF(cellBounds.Width, frameBounds.Height));
            }
            else
            {
                if (format.WrapFrameAround && format.FrameWidthRule != default(WelriTec.FrameSizeRule))
                {
                    frameBounds = new System.Drawing.RectangleF(new System.Drawing.PointF(cellBounds.X, frameBounds.Y
                        ), new System.Drawing.SizeF(cellBounds.Width, cellBounds.Height));
                }
                else
                {
                    frameBounds = new System.Drawing.RectangleF(new System.Drawing.PointF(cellBounds.X, frameBounds.Y
                        ), new System.Drawing.SizeF(cellBounds.Width, frameBounds.Height));
                }
            }
        }
        wrapInfo = new WrapInfo();
        wrapBounds = frameBounds;
        // Distances are divided by 20 before use; for example 144 becomes 7.2.
        if (format.FrameHorizontalDistanceFromText != 0)
        {
            horizontalDistance = format.FrameHorizontalDistanceFromText / 20f;
        }
        else
        {
            horizontalDistance = 0f;
        }
        if (format.FrameHorizontalDistanceFromText != 0)
        {
            verticalDistance = format.FrameVerticalDistanceFromText / 20f;
        }
        else
        {
            verticalDistance = 0f;
        }
        // The wrap rectangle grows by the distance on each side: a 100 by 50 frame at (10, 10)
        // with distances 7.2 and 3 becomes 114.4 by 56 at (2.8, 7).
        wrapBounds = new System.Drawing.RectangleF(wrapBounds.X - horizontalDistance, wrapBounds.Y - verticalDistance
            , wrapBounds.Width + horizontalDistance * 2f, wrapBounds.Height + verticalDistance * 2f);
        wrapInfo.sha(wrapBounds);
        wrapInfo.shb(true);
        wrapInfo.sha((LayoutItem)paragraph);
        wrapInfo.sha(csn().nvm());
        wrapInfo.shf(csn().nvl()
            );
        // A drop cap also selects Square wrapping even when the width rule is the default value;
        // both branches wrap on both sides.
        if (format.WrapFrameAround
            && (format.FrameWidthRule != default(WelriTec.FrameSizeRule)
                || paragraph.Format.DropCapPosition != WelriTec.Documents.DropCapType.None))
        {
            wrapInfo.shb().sgl(WelriTec.Documents.TextWrappingStyle.Square);
            wrapInfo.shb().sgl(WelriTec.Documents.TextWrappingType.Both);
        }
        else
        {
            wrapInfo.shb().sgl(WelriTec.Documents.TextWrappingStyle.TopAndBottom
                );
            wrapInfo.shb().sgl(WelriTec.Documents.TextWrappingType.Both);
        }
        csn().nrt().scl(wrapInfo);
    }
    /// <summary>
    /// Does nothing here; a subclass may override it.
    /// </summary>
    protected virtual void OffsetFrameVertically(short frameY, float height)
    {
    }
    /// <summary>
    /// Only in the Layouted state does this shift the current bounds upward: by the full height for
    /// FrameY -20 or -12, or by half for -8. The height is FrameHeightEx for an exact-height frame,
    /// otherwise the measured height. In every state the wrap is then applied with the bounds as
    /// they stand after any shift.
    /// </summary>
    private void ArrangeFrameHeight(WelriTec.Documents.Paragraph paragraph, Spire.Layouting.FrameLayoutState state)
    {
        System.Drawing.RectangleF bounds;
        WelriTec.Formatting.ParagraphFormat format;
        float height;
        short frameY;
        if (state == Spire.Layouting.FrameLayoutState.Layouted)
        {
            bounds = csn().nvh().cxh();
            format = paragraph.Format;
            if (format.IsFrame && format.FrameHeightRule == WelriTec.FrameSizeRule.Exact)
            {
                height = format.FrameHeightEx;
            }
            else
            {
                height = bounds.Height;
            }
            // Example: with an exact height of 40 and FrameY -8, cxg receives a vertical offset of
            // -20.
            frameY = format.FrameY;
            if (frameY == -20 || frameY == -12)
            {
                csn().nvh().cxg(0d, (double)(-height), true, true);
            }
            else
            {
                if (frameY == -8)
                {
                    csn().nvh().cxg(0d, (double)(-height / 2f), true, true);
                }
            }
        }
        ApplyFrameWrap(paragraph, csn().nvh().cxh());
    }
    /// <summary>
    /// Uses the same FrameY cases as ArrangeFrameHeight but moves jts by its own measured height: a
    /// full height for -20 and -12, half for -8, and no move for any other value. jts is expected
    /// to be set already, as DispatchLayout does.
    /// </summary>
    private void PositionFrameOffset(short frameY)
    {
        System.Drawing.RectangleF bounds = jts.Bounds();
        switch (frameY)
        {
            case -20:
            case -12:
                {
                    jts.OffsetBy(0d, (double)(-bounds.Height), true);
                    return;
                }
            case -8:
                {
                    jts.OffsetBy(0d, (double)(-bounds.Height / 2f), true);
                    return;
                }
            default:
                {
                    return;
                }
        }
    }
    /// <summary>
    /// Does nothing here; a subclass may override it.
    /// </summary>
    protected virtual void HandleNotFitted()
    {
    }
    /// <summary>
    /// Advances jtq while it is below the count from jtx() minus one and returns true. Otherwise,
    /// including when jtq is already -1, it resets jtq to -1 and returns false. With a count of 3,
    /// jtq goes from 0 to 1 to 2, and the next call sets it to -1 and returns false.
    /// </summary>
    protected bool AdvanceCursor()
    {
        if (jtq > -1)
        {
            if (jtq < jtx().__n5feceb66ffc86f38d952786c() - 1)
            {
                jtq++;
                return true;
            }
        }
        jtq = -1;
        return false;
    }
    protected void BeginParagraphLayout(LayoutItem item)
    {
        // The new container captures the current jtq, so the position AdvanceCursor last set
        // decides where the item is placed.
        crx = new LayoutContainer(jtx(), item, jtq);
    }
    /// <summary>
    /// Routes on the child layout's state from csk(). NotFitted fits the table and then reports
    /// through crz.cuy, and Splitted reports before handling the split. Unknown copies the state
    /// into crw, Breaked lays out floating content, and any other state is ignored.
    /// </summary>
    protected void OnLayoutStateChanged(TableLayoutBase layout)
    {
        global::LayoutState state;
        int messageKey = 15;
        state = layout.csk();
        switch (state)
        {
            case global::LayoutState.NotFitted:
            {
                FitTable(layout);
                crz.cuy(WelriTec.Collections.ColumnCollection.b("", messageKey));
                break;
            }
            case global::LayoutState.Fitted:
            {
                __nef2d127de37b942baad06145(layout);
                break;
            }
            case global::LayoutState.Splitted:
            {
                crz.cuy(WelriTec.Collections.ColumnCollection.b("", messageKey));
                __n4e07408562bedb8b60ce05c1(layout);
                break;
            }
            case global::LayoutState.Unknown:
            {
                crw = global::LayoutState.Unknown;
                break;
            }
            case global::LayoutState.Breaked:
            {
                LayoutFloatingContent(layout);
                break;
            }
        }
    }
    /// <summary>
    /// Chooses the area for the child layout: csd.xne() by default, or the context's iiu() for a
    /// top-level paragraph or a nested table. Picture and table engines receive this layouter, then
    /// csu lays them out in that area, and the result is stored in jts for later use such as
    /// PositionFrameOffset.
    /// </summary>
    protected virtual void DispatchLayout(TableLayoutBase layout)
    {
        System.Drawing.RectangleF area;
        area = csd.xne();
        if ((object)layout.csr() is WelriTec.Documents.Paragraph)
        {
            if (IsTopLevelParagraph((object)layout.csr()
                as WelriTec.Documents.Paragraph))
            {
                area = ((object)cse as LayoutContext).iiu();
            }
        }
        else
        {
            if ((object)layout.csr() is WelriTec.Table)
            {
                if (IsNestedTable((object
                    )layout.csr() as WelriTec.Table))
                {
                    area = ((object)cse as LayoutContext).iiu();
                }
            }
        }
        // This hand-off happens before csu is called, so the engine already holds this instance
        // while it lays out.
        if (layout is FloatingPictureLayout)
        {
            (layout as FloatingPictureLayout).set_Rule(this);
        }
        else
        {
            if (layout is TableLayoutEngine)
            {
                (layout as TableLayoutEngine).SetWorkspace(this);
            }
        }
        jts = layout.csu(area);
    }
}
