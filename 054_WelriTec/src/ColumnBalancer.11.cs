internal partial class ColumnBalancer : LayoutBase2
{
    private void ApplyFrameLayout(FloatingPlacement A_0, LayoutItem A_1)
    {
        // Nothing is done for a null item or for placement None, so every later call on A_1 can
        // assume an item is present.
        if (A_1 == null || A_0 == FloatingPlacement.None)
        {
            return;
        }
        // The paragraph comes either from the item itself or from the cqd() of a LayoutNode the
        // item holds; any other content leaves it null.
        WelriTec.Documents.Paragraph paragraph;
        if (A_1.itk() is WelriTec.Documents.Paragraph)
        {
            paragraph = A_1.itk() as WelriTec.Documents.Paragraph;
        }
        else if (A_1.itk() is LayoutNode && (A_1.itk() as LayoutNode).cqd() is WelriTec.Documents.Paragraph)
        {
            paragraph = (A_1.itk() as LayoutNode).cqd() as WelriTec.Documents.Paragraph;
        }
        else
        {
            paragraph = null;
        }
        WelriTec.Documents.Paragraph element = paragraph;
        // For a table, the first paragraph of its first cell replaces the resolved paragraph, so
        // the table needs at least one row, one cell and one paragraph here.
        if (A_1.itk() is WelriTec.Table)
        {
            element = (A_1.itk() as WelriTec.Table).Rows[0].Cells[0].Paragraphs[0];
        }
        // The item is passed to iue before the height check below, because that check reads the
        // rectangle back from the same elj() object through iuc().
        owl().elj().iue(A_1);
        if (A_1.itl().Count > 0
            && A_1.itl().iue(0).itk() is WelriTec.Documents.Paragraph
            && element != null
            && element.Format.IsFrame
            && element.Format.FrameHeightRule == FrameHeightRule2.Exact)
        {
            System.Drawing.RectangleF current = owl().elj().iuc();
            // When taldaren returns a positive result for the current height against FrameHeightEx
            // with tolerance 0.5, the difference is added to the height of the child item from
            // iua(). For example, a current height of 100 and a FrameHeightEx of 80 give num =
            // -20, so that child loses 20 in height.
            if (FloatComparer.taldaren(current.Height, element.Format.FrameHeightEx, 0.5f) > 0)
            {
                float frameHeightEx = element.Format.FrameHeightEx;
                System.Drawing.RectangleF rectangleF = owl().elj().iuc();
                float num = frameHeightEx - rectangleF.Height;
                LayoutItem layoutItem = A_1.itl().iua();
                System.Drawing.RectangleF bounds = layoutItem.itg();
                layoutItem.irv(new System.Drawing.RectangleF(bounds.Location, new System.Drawing.SizeF(bounds.Width, bounds.Height + num)));
            }
        }
        // Height and wrapping are applied only to frame paragraphs, after any height correction
        // above.
        if (element != null && element.Format.IsFrame)
        {
            ApplyFrameHeight(element, A_0);
        }
    }
    private void ApplyFrameWrapping(WelriTec.Documents.Paragraph A_0, System.Drawing.RectangleF A_1)
    {
        if (A_0 == null)
        {
            return;
        }
        // The flag is true only when ehu() and its lhn() both exist and the page's top margin is
        // negative. When elo() or eln() is also set, no wrap area is registered.
        bool a;
        if (owl().ehu() == null || owl().ehu().lhn() == null)
        {
            a = false;
        }
        else
        {
            a = owl().ehu().lhn().PageSetup.Margins.Top < 0f;
        }
        bool flag = a;
        if ((owl().elo() || owl().eln()) && flag)
        {
            return;
        }
        WelriTec.DocumentObject documentObject = A_0;
        // A paragraph in a cell goes on only if an owning table is found and that table neither
        // wraps text around nor is a frame.
        if (A_0.IsInCell)
        {
            while (documentObject != null && !(documentObject is WelriTec.Table))
            {
                documentObject = documentObject.Owner;
            }
            if (!(documentObject is WelriTec.Table)
                || (documentObject as WelriTec.Table).TableFormat.WrapTextAround
                || (documentObject as WelriTec.Table).IsFrame)
            {
                return;
            }
        }
        WelriTec.Formatting.ParagraphFormat paragraphFormat = A_0.Format;
        // With an exact frame width, owu supplies the geometry. In a cell only the width changes.
        // With WrapFrameAround, X, width and height come from owu. Otherwise X and width come from
        // owu. Y always stays the same.
        if (paragraphFormat.FrameWidthRule == FrameHeightRule2.Exact)
        {
            System.Drawing.RectangleF rectangleF2 = owu(A_0, A_1);
            if (A_0.IsInCell)
            {
                A_1 = new System.Drawing.RectangleF(A_1.Location, new System.Drawing.SizeF(rectangleF2.Width, A_1.Height));
            }
            else if (paragraphFormat.WrapFrameAround)
            {
                A_1 = new System.Drawing.RectangleF(new System.Drawing.PointF(rectangleF2.X, A_1.Y), new System.Drawing.SizeF(rectangleF2.Width, rectangleF2.Height));
            }
            else
            {
                A_1 = new System.Drawing.RectangleF(new System.Drawing.PointF(rectangleF2.X, A_1.Y), new System.Drawing.SizeF(rectangleF2.Width, A_1.Height));
            }
        }
        FloatingItem floatingItem = new FloatingItem();
        System.Drawing.RectangleF wrapRect = A_1;
        float num2;
        if (paragraphFormat.FrameHorizontalDistanceFromText != 0)
        {
            num2 = paragraphFormat.FrameHorizontalDistanceFromText / 20f;
        }
        else
        {
            num2 = 0f;
        }
        float num3;
        if (paragraphFormat.FrameVerticalDistanceFromText != 0)
        {
            num3 = paragraphFormat.FrameVerticalDistanceFromText / 20f;
        }
        else
        {
            num3 = 0f;
        }
        // The rectangle grows by each distance on both sides. For example, a horizontal distance
        // of 180 gives 9, which moves X left by 9 and adds 18 to the width.
        wrapRect = new System.Drawing.RectangleF(wrapRect.X - num2, wrapRect.Y - num3, wrapRect.Width + num2 * 2f, wrapRect.Height + num3 * 2f);
        floatingItem.hig(wrapRect);
        floatingItem.hiq(true);
        floatingItem.hig((LayoutItem2)A_0);
        floatingItem.hif(owl().elo());
        floatingItem.his(owl().eln());
        // Square wrapping needs WrapFrameAround together with a non-Auto width rule or a drop cap.
        // Every other case wraps top and bottom, and both cases wrap on both sides.
        if (paragraphFormat.WrapFrameAround
            && (paragraphFormat.FrameWidthRule != FrameHeightRule2.Auto || paragraphFormat.DropCapPosition != WelriTec.Documents.DropCapPosition.None))
        {
            floatingItem.hih().hhs(WelriTec.Documents.TextWrappingStyle.Square);
            floatingItem.hih().hhs(WelriTec.Documents.TextWrappingType.Both);
        }
        else
        {
            floatingItem.hih().hhs(WelriTec.Documents.TextWrappingStyle.TopAndBottom);
            floatingItem.hih().hhs(WelriTec.Documents.TextWrappingType.Both);
        }
        owl().ehu().lgx(floatingItem);
        // wrapRects and wrapStyles get one entry each per registered item and so stay
        // index-aligned. The style stored here depends on WrapFrameAround alone, so an Auto-width
        // frame without a drop cap records Square even though its floating item uses TopAndBottom.
        wrapRects.Add(wrapRect);
        if (A_0.Format.WrapFrameAround)
        {
            wrapStyles.Add(WelriTec.Documents.TextWrappingStyle.Square);
            return;
        }
        wrapStyles.Add(WelriTec.Documents.TextWrappingStyle.TopAndBottom);
    }
    protected virtual void ApplyVerticalOffset(short A_0, float A_1)
    {
    }
    private void ApplyFrameHeight(WelriTec.Documents.Paragraph A_0, FloatingPlacement A_1)
    {
        // The vertical shift happens only for Frame placement, while the wrapping call at the end
        // runs for every placement.
        if (A_1 == FloatingPlacement.Frame)
        {
            System.Drawing.RectangleF A_3 = owl().elj().iuc();
            WelriTec.Formatting.ParagraphFormat format = A_0.Format;
            float a;
            // The shift distance is FrameHeightEx for exact-height frames and the current
            // rectangle's height otherwise.
            if (format.IsFrame && format.FrameHeightRule == FrameHeightRule2.Exact)
            {
                a = format.FrameHeightEx;
            }
            else
            {
                a = A_3.Height;
            }
            float a_ = a;
            short frameY = format.FrameY;
            // A FrameY of -20 or -12 moves the rectangle up by the full height, and -8 moves it up
            // by half. Other values leave the position as it is.
            if (frameY == -20 || frameY == -12)
            {
                owl().elj().iub(0d, (double)(-a_), true, true);
            }
            else if (frameY == -8)
            {
                owl().elj().iub(0d, (double)(-a_ / 2f), true, true);
            }
        }
        // The rectangle is read again after the shift, so the wrap area is built from the
        // rectangle as it stands at that point.
        ApplyFrameWrapping(A_0, owl().elj().iuc());
    }
    private void ApplyFrameOffset(short A_0)
    {
        // This applies the same FrameY rules as ApplyFrameHeight, but to CurrentSelection and
        // using the selection's own height.
        System.Drawing.RectangleF A_1 = CurrentSelection.itg();
        short num = A_0;
        if (num == -20 || num == -12)
        {
            CurrentSelection.irv(0d, (double)(-A_1.Height), true);
            return;
        }
        if (num == -8)
        {
            CurrentSelection.irv(0d, (double)(-A_1.Height / 2f), true);
        }
    }
    protected virtual void ResetState()
    {
    }
    protected bool TryAdvance()
    {
        // owz is an index that moves forward only while it is below the count minus one. For
        // example, with a count of 3, the index goes 0 to 1 and 1 to 2, then stepping from 2
        // returns false and resets it to -1. A negative index or a count of zero also gives -1 and
        // false.
        if (owz >= 0)
        {
            if (owz < oxg().__nd4735e3a265e16eee03f5971() - 1)
            {
                owz++;
                return true;
            }
        }
        owz = -1;
        return false;
    }
    protected void BeginFrame(LayoutItem2 A_0)
    {
        // The new node is built with the current owz, so any TryAdvance call made beforehand
        // decides which index it gets.
        ovv = new LayoutNode(oxg(), A_0, owz);
    }
    protected void DispatchElement(LayoutBase2 A_0)
    {
        int num = 9;
        // Each status goes to its own handler, and unknown statuses are ignored. Done is stored in
        // ovu without any further call.
        LayoutStatus status = A_0.owi();
        switch (status)
        {
            case LayoutStatus.Split:
                WalkTableContent(A_0);
                // For Split, the table content is walked before the GeometryHelper call.
                GeometryHelper.irt(WelriTec.BookmarkStart.b("", num));
                return;
            case LayoutStatus.Relayout:
                RelayoutBlock(A_0);
                return;
            case LayoutStatus.Break:
                // For Break, the GeometryHelper call comes before the spacing is applied.
                GeometryHelper.irt(WelriTec.BookmarkStart.b("", num));
                ApplyBreakSpacing(A_0);
                return;
            case LayoutStatus.Done:
                ovu = LayoutStatus.Done;
                return;
            case LayoutStatus.Pending:
                oxi(A_0);
                return;
            default:
                return;
        }
    }
    protected virtual void UpdateSelection(LayoutBase2 A_0)
    {
        // The default bounds from tlv() are replaced by the current table cell's clip bounds when
        // the element's content is a paragraph in a cell context or a standalone table. In that
        // case currentTableCell must be a PageLayoutItem.
        System.Drawing.RectangleF bounds = LayoutHelper.tlv();
        if ((A_0.owp() is WelriTec.Documents.Paragraph && IsInCellContext(A_0.owp() as WelriTec.Documents.Paragraph))
            || (A_0.owp() is WelriTec.Table && IsStandaloneTable(A_0.owp() as WelriTec.Table)))
        {
            bounds = (currentTableCell as PageLayoutItem).GetClipBounds();
        }
        // Floating-picture and table engines receive this balancer before ows runs, so ows can use
        // that context when it computes the new selection.
        if (A_0 is FloatingPictureLayout)
        {
            (A_0 as FloatingPictureLayout).Context(this);
        }
        else if (A_0 is TableLayoutEngine)
        {
            (A_0 as TableLayoutEngine).rhd(this);
        }
        CurrentSelection = A_0.ows(bounds);
    }
}
