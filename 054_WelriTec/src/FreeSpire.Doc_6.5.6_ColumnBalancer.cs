/*
 * Lays out a column's elements, with special handling for framed paragraphs. Exact frame heights
 * are pushed onto child elements, and frames are shifted up by their FrameY setting. Each frame's
 * bounds and wrapping style are recorded in the paired lists hto and htp, and a wrap geometry is
 * registered with eiq().hyv(). A child layout's result state picks the next step. When later
 * content hits a registered frame region, the affected children are removed and layout restarts
 * below the remaining content.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

internal partial class ColumnBalancer : LayoutBase
{
    private void ArrangeFrameRows(Spire.Layouting.FrameLayoutState state, LayoutElement element)
    {
        // Nothing is arranged without an element or for the default state.
        if (element == null || state == default(Spire.Layouting.FrameLayoutState))
            return;

        // The paragraph is taken from the item itself, from a slice's parent paragraph, or for a
        // table from its first cell's first paragraph. That last case assumes the table has at
        // least one row, cell and paragraph.
        object item = element.skh();
        WelriTec.Documents.Paragraph paragraph;
        if (item is WelriTec.Documents.Paragraph)
            paragraph = item as WelriTec.Documents.Paragraph;
        else if (item is LayoutSlice && (object)(item as LayoutSlice).Parent is WelriTec.Documents.Paragraph)
            paragraph = (object)(item as LayoutSlice).Parent as WelriTec.Documents.Paragraph;
        else
            paragraph = null;

        if (item is WelriTec.Table)
            paragraph = (item as WelriTec.Table).Rows[0].Cells[0].Paragraphs[0];

        eiq().rqk().sls(element);

        if (element.slk().Count > 0
            && (object)element.slk()[0].skh() is WelriTec.Documents.Paragraph
            && paragraph != null
            && paragraph.Format.IsFrame
            && paragraph.Format.FrameHeightRule == WelriTec.FrameSizeRule.Exact)
        {
            // Bounds are compared after rounding to two decimals, so differences of only a
            // fraction of a hundredth do not trigger the resize.
            RectangleF bounds = eiq().rqk().slr();
            if (Math.Round(bounds.Height, 2) > Math.Round(paragraph.Format.FrameHeightEx, 2))
            {
                float frameHeight = paragraph.Format.FrameHeightEx;
                RectangleF current = eiq().rqk().slr();
                float height = frameHeight - current.Height;
                int count = element.slk().Count;
                // Each child keeps its location and width, and its height is set to FrameHeightEx
                // minus the current bounds height.
                for (int index = 0; index < count; index++)
                {
                    LayoutElement child = element.slk()[index];
                    RectangleF childBounds = child.sli();
                    child.skf(new RectangleF(childBounds.Location, new SizeF(childBounds.Width, height)));
                }
            }
        }

        // Vertical adjustment and wrapping run only once the frame state is Layouted.
        if (state == Spire.Layouting.FrameLayoutState.Layouted && paragraph != null && paragraph.Format.IsFrame)
            AdjustParagraphFrame(paragraph);
    }

    private void ApplyFrameWrapping(WelriTec.Documents.Paragraph paragraph, RectangleF frameBounds)
    {
        if (paragraph == null)
            return;

        // hto and htp grow together, one entry each per call, before any early return below. Their
        // indexes therefore stay paired even when no geometry is registered.
        hto.Add(frameBounds);
        if (paragraph.Format.WrapFrameAround)
            htp.Add(WelriTec.Documents.TextWrappingStyle.Square);
        else
            htp.Add(WelriTec.Documents.TextWrappingStyle.TopAndBottom);

        WelriTec.DocumentObject owner = paragraph;
        if (paragraph.IsInCell)
        {
            // A paragraph in a cell registers wrap geometry only when an owning table exists and
            // that table does not itself wrap text.
            while (owner != null && !(owner is WelriTec.Table))
                owner = owner.Owner;

            if (!(owner is WelriTec.Table) || (owner as WelriTec.Table).TableFormat.WrapTextAround)
                return;
        }

        WelriTec.Formatting.ParagraphFormat format = paragraph.Format;
        RectangleF layoutBounds = eiz(paragraph, frameBounds);
        // With an exact width rule the width comes from eiz. Outside a cell the X position also
        // moves to eiz's X, while in a cell the original location is kept.
        if (paragraph.Format.FrameWidthRule == WelriTec.FrameSizeRule.Exact)
        {
            if (paragraph.IsInCell)
                frameBounds = new RectangleF(frameBounds.Location, new SizeF(layoutBounds.Width, frameBounds.Height));
            else
                frameBounds = new RectangleF(new PointF(layoutBounds.X, frameBounds.Y), new SizeF(layoutBounds.Width, frameBounds.Height));
        }

        ShapeGeometry geometry = new ShapeGeometry();
        RectangleF wrapBounds = frameBounds;
        // Distances are divided by 20 and added on every side. For example, 180 and 100 inflate a
        // 50-wide, 30-tall frame by 9 left and right and 5 top and bottom, giving 68 by 40.
        float horizontalDistance = format.FrameHorizontalDistanceFromText != 0 ? format.FrameHorizontalDistanceFromText / 20f : 0f;
        float verticalDistance = format.FrameVerticalDistanceFromText != 0 ? format.FrameVerticalDistanceFromText / 20f : 0f;
        wrapBounds = new RectangleF(wrapBounds.X - horizontalDistance, wrapBounds.Y - verticalDistance,
            wrapBounds.Width + horizontalDistance * 2f, wrapBounds.Height + verticalDistance * 2f);
        geometry.ick(wrapBounds);
        geometry.icn(true);

        // Square wrapping needs WrapFrameAround plus either a non-default width rule or a drop
        // cap. Every other case falls back to TopAndBottom, and the wrap type is Both either way.
        if (format.WrapFrameAround
            && (paragraph.Format.FrameWidthRule != default(WelriTec.FrameSizeRule)
                || paragraph.Format.DropCapPosition != DropCapPosition2.None))
        {
            geometry.Style().ica(WelriTec.Documents.TextWrappingStyle.Square);
            geometry.Style().ica(WelriTec.Documents.TextWrappingType.Both);
        }
        else
        {
            geometry.Style().ica(WelriTec.Documents.TextWrappingStyle.TopAndBottom);
            geometry.Style().ica(WelriTec.Documents.TextWrappingType.Both);
        }

        eiq().hyv().vjr(geometry);
    }

    protected virtual void OnLayoutStep(short step)
    {
    }

    private void AdjustParagraphFrame(WelriTec.Documents.Paragraph paragraph)
    {
        RectangleF bounds = eiq().rqk().slr();
        WelriTec.Formatting.ParagraphFormat format = paragraph.Format;

        // An exact-height frame shifts by its declared height rather than its measured one.
        float height = format.IsFrame && format.FrameHeightRule == WelriTec.FrameSizeRule.Exact
            ? format.FrameHeightEx
            : bounds.Height;
        short frameY = format.FrameY;

        // FrameY -20 or -12 moves the bounds up by the full height, and -8 by half of it. For
        // example, a height of 40 with -8 moves it up by 20. Any other value leaves it in place.
        if (frameY == -20 || frameY == -12)
            eiq().rqk().slr(0d, -height, true, true);
        else if (frameY == -8)
            eiq().rqk().slr(0d, -height / 2f, true, true);

        // Wrapping uses the bounds after the shift, so the wrap region matches the frame's final
        // position.
        ApplyFrameWrapping(paragraph, eiq().rqk().slr());
    }

    private void OffsetFrameVertically(short frameY)
    {
        // Applies the same FrameY shift rule as AdjustParagraphFrame, but to htm using its
        // measured height.
        RectangleF bounds = htm.sli();

        if (frameY == -20 || frameY == -12)
            htm.skf(0d, -bounds.Height, true);
        else if (frameY == -8)
            htm.skf(0d, -bounds.Height / 2f, true);
    }

    protected virtual void OnPrepareLayout()
    {
    }

    protected bool MoveNextElement()
    {
        // htk only advances from a valid index short of the last one. For example, with a count of
        // 3, htk 1 becomes 2 and returns true, while htk 2 resets to -1 and returns false. An htk
        // of -1 stays -1.
        if (htk <= -1 || htk >= htr().__nd4735e3a265e16eee03f5971() - 1)
        {
            htk = -1;
            return false;
        }

        htk++;
        return true;
    }

    protected void CreateSlice(IIndexable source)
    {
        // The slice is built from htr() and the source, starting at the current htk index.
        eic = new LayoutSlice(htr(), source, htk);
    }

    protected void HandleLayoutState(LayoutBase layout)
    {
        global::LayoutState state = layout.ein();
        int key = 7;

        // NotFitted and Splitted both call DocumentLayout.skf. Fitted, Splitted and Breaked each
        // pass the child layout on to a different layout routine, and Unknown is copied into eib.
        switch (state)
        {
            case global::LayoutState.NotFitted:
                __n4e07408562bedb8b60ce05c1(layout);
                DocumentLayout.skf(Spire.CompoundFile.Doc.ClipboardData.b("", key));
                return;
            case global::LayoutState.Fitted:
                LayoutSplitItem(layout);
                return;
            case global::LayoutState.Splitted:
                DocumentLayout.skf(Spire.CompoundFile.Doc.ClipboardData.b("", key));
                LayoutRemainingBody(layout);
                return;
            case global::LayoutState.Unknown:
                eib = global::LayoutState.Unknown;
                return;
            case global::LayoutState.Breaked:
                LayoutNestedObjects(layout);
                return;
            default:
                return;
        }
    }

    protected virtual void ResolveSourceElement(LayoutBase layout)
    {
        RectangleF bounds = LayoutMetrics.hvb();
        object source = layout.eiu();

        // Column bounds from the ColumnStateHandle replace the default metrics only for paragraphs
        // that pass the check or for top-level tables.
        if ((source is WelriTec.Documents.Paragraph && __n4e07408562bedb8b60ce05c1(source as WelriTec.Documents.Paragraph))
            || (source is WelriTec.Table && IsTopLevelTable(source as WelriTec.Table)))
        {
            object context = LayoutContext;
            bounds = (context as ColumnStateHandle).lqq();
        }

        object target = layout;
        if (target is DocumentLayoutHelper)
            (target as DocumentLayoutHelper).SetTarget(this);

        // The child's result is kept in htm, which the other methods later read and shift.
        htm = layout.Layout(bounds);
    }

    protected void RelayoutParagraphFrames(LayoutBase layout)
    {
        object owner = DocumentLayout.skh();
        bool inSection = owner is WelriTec.Section
            || (owner is LayoutSlice && (object)(owner as LayoutSlice).Parent is WelriTec.Section);

        // The collision relayout runs only when htm.skt() is true and the owner is a section or a
        // slice of one. Otherwise plain selection layout is used.
        if (!htm.skt() || !inSection)
        {
            LayoutSelection(layout);
            return;
        }

        List<LayoutElement> elements = new List<LayoutElement>();
        // The scan runs backwards, so the last entry added is the earliest child whose bounds
        // collide.
        for (int index = DocumentLayout.slk().Count - 1; index >= 0; index--)
        {
            if (eiq().hyv().vjr(DocumentLayout.slk()[index].sli()))
                elements.Add(DocumentLayout.slk()[index]);
        }

        if (elements.Count <= 0)
        {
            htm.sko(false);
            LayoutSelection(layout);
            return;
        }

        int firstIndex = DocumentLayout.slk().IndexOf(elements[elements.Count - 1]);
        elements.Clear();
        // The earliest colliding child and everything after it are removed. For example, if the
        // layout bottom is 400 and that child's top is 250, removedHeight is 150.
        for (int index = DocumentLayout.slk().Count - 1; index >= firstIndex; index--)
            elements.Add(DocumentLayout.slk()[index]);

        float removedHeight = DocumentLayout.sli().Bottom - elements[elements.Count - 1].sli().Top;
        foreach (LayoutElement removed in elements)
            DocumentLayout.slk().Remove(removed);

        // The counter from htu() is reduced by the number of removed children.
        htv(htu() - elements.Count);
        elements[elements.Count - 1].skh();
        PointF firstLocation = elements[elements.Count - 1].sli().Location;
        PointF layoutLocation = DocumentLayout.sli().Location;
        float left = layoutLocation.X;
        // If no children remain and the removed child started above the layout, restarting at the
        // layout's own top keeps the new area inside it.
        float top = DocumentLayout.slk().Count == 0 && firstLocation.Y < layoutLocation.Y
            ? layoutLocation.Y
            : firstLocation.Y;

        // Used height is zero when skw() is true and is clamped at zero. The new area's height is
        // huv() minus that amount, for example huv() minus (300 minus 150).
        float usedHeight = DocumentLayout.skw() ? 0f : DocumentLayout.sli().Height - removedHeight;
        if (usedHeight <= 0f)
            usedHeight = 0f;

        SizeF size = new SizeF((float)eip().huu(), (float)(eip().huv() - usedHeight));
        RectangleF area = new RectangleF(new PointF(left, top), size);
        eib = global::LayoutState.Unknown;
        elements.Clear();

        List<RectangleF> collided = new List<RectangleF>();
        // Frame rectangles that collide are dropped from hto before layout restarts in the new
        // area.
        for (int index = hto.Count - 1; index >= 0; index--)
        {
            if (eiq().hyv().vjr(hto[index]))
                collided.Add(hto[index]);
        }

        foreach (RectangleF frame in collided)
            hto.Remove(frame);

        collided.Clear();
        DocumentLayout.skt(true);
        ejc(area);
    }
}
