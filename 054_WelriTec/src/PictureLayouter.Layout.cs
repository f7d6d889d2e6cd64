/*
 * Works out whether the element hosted by this layouter fits the given area and builds its layout
 * block. Layout measures the element, adjusts the area for wrapping, and lets a text run split
 * itself first. It then applies tab stops and a series of cases that force a fit: page fields,
 * lone cell paragraphs, framed tables, trailing punctuation and trailing spaces. A fitting element
 * is placed through FitTextToLine or LayoutPicture, and its status is set from wrap shapes and
 * page-break info; otherwise it may wrap beside a shape, be split through LayoutContent, or be
 * marked NotFitted. Finally ApplyPendingLayout runs, and the returned PageBounds is adjusted for
 * line breaks, wide inline pictures and column breaks.
 */
using System;
using System.Drawing;
using Spire.CompoundFile.Doc;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using Spire.Layouting;

internal partial class PictureLayouter : LayoutBase
{
    /// <summary>
    /// Returns PageBounds as set by the steps below. It returns early when SplitRunToFit or
    /// FitTextToLine yields a block.
    /// </summary>
    public override LayoutBlock Layout(RectangleF area)
    {
        ejq(area);
        // availableWidth keeps the width from before CalculateWrapBounds changes area by ref; only
        // the non-fitting split path uses it.
        float availableWidth = area.Width;
        DocElement element = (DocElement)Host();
        // size is the element's measured size; it is replaced for column breaks and may be changed
        // by MeasureTabRegion.
        SizeF size = element.__nd4735e3a265e16eee03f5971(eje());
        // elementRun is the element itself when it is a TextRange, the run from hrx() for a
        // TextSegment, and null for anything else.
        TextRange elementRun = element is TextRange
            ? element as TextRange
            : (element is TextSegment ? (element as TextSegment).hrx() as TextRange : null);

        // A column break takes the full remaining height and marks its section.
        if (element is Break && (element as Break).BreakType == BreakType.ColumnBreak)
        {
            // Zero width with the full area height; the block's bounds are reset to empty at the
            // end of Layout.
            size = new SizeF(0f, area.Height);
            Section section = FindParentSection(element as Break);
            if (section != null)
            {
                section.IsColumnsBreak = true;
            }
        }

        // area may be moved or shrunk here, and every later fit check uses the adjusted area.
        CalculateWrapBounds(element, size, ref area);
        if (Host() is TextRange)
        {
            // A non-null block from SplitRunToFit ends layout at once, skipping all tab and fit
            // checks.
            PageBounds = SplitRunToFit(area, size);
            if (PageBounds != null)
            {
                return PageBounds;
            }
        }

        TextRange hostRun = Host() is TextRange
            ? Host() as TextRange
            : (Host() is TextSegment ? (Host() as TextSegment).hrx() as TextRange : null);
        TabStopLayout tabStops = ((LayoutElement2)element).GetLayoutInfo() as TabStopLayout;
        if (tabStops != null)
        {
            if (hostRun != null)
            {
                Paragraph paragraph = hostRun.OwnerParagraph ?? hostRun.OwnerEmptyParagraph;
                // float.MinValue marks an unset indent position, so frame paragraphs without one
                // keep their tab stops unchanged.
                if (paragraph != null && paragraph.Format.IsFrame && (paragraph.LayoutInfo as ParagraphLayoutInfo).GetIndentPosition() != float.MinValue)
                {
                    tabStops.ApplyParagraphTabs(paragraph, (paragraph.LayoutInfo as ParagraphLayoutInfo).GetIndentPosition(), tabStops);
                }
            }

            // Both area and size may change here by ref.
            MeasureTabRegion(ref area, ref size);
            // While the section layouter reports overflow or floating, the run's text is replaced
            // with the string from ClipboardData.b.
            if (element is TextRange && ((eix as SectionLayouter).HasOverflow || (eix as SectionLayouter).IsFloating))
            {
                (element as TextRange).Text = ClipboardData.b("", 3);
            }
        }

        if (ejc().HasFixedHeight && LayoutGeometry.hvh() != 0d)
        {
            LayoutGeometry.hvg();
        }

        // runRight is the run's right edge, compared with currentStop.Position below.
        float runRight = area.X + size.Width;
        SizeF tabSize = size;
        if (hostRun != null)
        {
            string hostText = Host() is TextRange ? (Host() as TextRange).Text : (Host() as TextSegment).hrw();
            Paragraph ownerParagraph = hostRun.OwnerParagraph;
            // Only a run that starts at position 0 and still holds its full text adds its
            // paragraph's XPosition; for example, width 40 at XPosition 72 is checked as 112.
            if (hostRun.StartPos == 0 && !string.IsNullOrEmpty(hostText) && hostText == hostRun.Text && ownerParagraph != null)
            {
                ParagraphLayoutInfo paragraphInfo = ((LayoutElement2)ownerParagraph).GetLayoutInfo() as ParagraphLayoutInfo;
                tabSize.Width += paragraphInfo.XPosition;
            }
        }

        bool fitsTab = CanFitTabContent(tabSize);
        // fits is true when CanFitTabContent returns false, or when the run ends at or before the
        // current tab stop within hvo() height. It is also true when the width is strictly below
        // hvo() width and the height is within hvo().
        bool fits = !fitsTab
            || (tabStops != null && runRight <= tabStops.currentStop.Position && size.Height <= LayoutGeometry.hvo().Height)
            || (size.Width < LayoutGeometry.hvo().Width && size.Height <= LayoutGeometry.hvo().Height);

        // Page number fields are always placed when there is no width left.
        if (LayoutGeometry.hvp().Width <= 0f && !fits)
        {
            // Sibling checks apply only to TextRange elements; a Field element is checked by its
            // own type.
            TextRange run = element as TextRange;
            Field field = element as Field;
            Field nextField = run != null ? run.NextSibling as Field : null;
            FieldMark nextMark = run != null ? run.NextSibling as FieldMark : null;
            FieldMark previousMark = run != null ? run.PreviousSibling as FieldMark : null;
            if (nextField != null && nextField.DocumentObjectType == DocumentObjectType.Field
                && (nextField.Type == FieldType.FieldPage || nextField.Type == FieldType.FieldNumPages))
            {
                fits = true;
            }
            else if (field != null && field.DocumentObjectType == DocumentObjectType.Field
                && (field.Type == FieldType.FieldPage || field.Type == FieldType.FieldNumPages))
            {
                fits = true;
            }
            else if (nextMark != null && nextMark.Type == FieldMarkType.FieldEnd
                && previousMark != null && previousMark.Type == default(FieldMarkType))
            {
                // This case matches a following field-end mark together with a preceding mark
                // whose type is the enum's default value.
                fits = true;
            }
        }

        if (!fits && element is TextRange)
        {
            Paragraph emptyParagraph = (element as TextRange).OwnerEmptyParagraph;
            // A run in an empty paragraph that is the only item in its cell's text body fits
            // whenever any height is left.
            if (emptyParagraph != null && emptyParagraph.IsInCell && area.Height > 0f
                && emptyParagraph.OwnerTextBody != null && emptyParagraph.OwnerTextBody.Items.Count <= 1)
            {
                fits = true;
            }
        }

        if (!fits && area.Height < 1f && elementRun != null)
        {
            Paragraph runParagraph = elementRun.OwnerParagraph ?? elementRun.OwnerEmptyParagraph;
            // Owner.Owner.Owner is taken as the table; a run in a framed table's cell is forced to
            // fit when less than 1 point of height remains.
            if (runParagraph != null && runParagraph.IsInCell && (runParagraph.Owner.Owner.Owner as Table).IsFrame)
            {
                fits = true;
            }
        }

        // Trailing punctuation may overhang the line end.
        if (!fits && element is TextRange)
        {
            string runText = (element as TextRange).Text;
            // A single non-opening punctuation character always fits. Longer text is re-measured
            // without its last character and fits only if that shorter text fits and the paragraph
            // allows OverflowPunc.
            if (runText.Length == 1 && PunctuationRules.IsPunctuation(runText[0]) && !PunctuationRules.IsOpeningPunctuation(runText[0]))
            {
                fits = true;
            }
            else if (runText.Length > 1 && PunctuationRules.IsPunctuation(runText[runText.Length - 1]) && !PunctuationRules.IsOpeningPunctuation(runText[runText.Length - 1]))
            {
                SizeF trimmedSize = eje().MeasureText(element as TextRange, runText.Substring(0, runText.Length - 1));
                Paragraph runParagraph = (element as TextRange).OwnerParagraph;
                if (trimmedSize.Width <= area.Width && trimmedSize.Height <= area.Height
                    && runParagraph != null && runParagraph.Format.OverflowPunc)
                {
                    fits = true;
                }
            }
        }

        // Trailing spaces do not count against the available width.
        if (!fits && (element is TextRange || element is TextSegment))
        {
            string trimmed = element is TextRange ? (element as TextRange).Text : (element as TextSegment).hrw();
            // Skipped for text containing the ClipboardData.b string and for runs in empty
            // paragraphs.
            if (!string.IsNullOrEmpty(trimmed) && !trimmed.Contains(ClipboardData.b("", 3))
                && elementRun != null && elementRun.OwnerEmptyParagraph == null)
            {
                trimmed = trimmed.TrimEnd(' ');
                SizeF trimmedSize = eje().MeasureText(elementRun, trimmed);
                // Text made only of spaces trims to empty, so only its height is checked;
                // otherwise "word   " fits if "word" fits a non-empty area.
                bool fitsArea = trimmed.Length > 0
                    ? area.Width > 0f && area.Height > 0f && trimmedSize.Width <= area.Width && trimmedSize.Height <= area.Height
                    : area.Height > 0f && trimmedSize.Height <= area.Height;
                if (fitsArea && !trimmed.Contains(ClipboardData.b("", 3)) && !trimmed.Contains(ClipboardData.b("", 3)))
                {
                    fits = true;
                }
            }
        }

        // A merge field with that text is refused when it exceeds hvo() by more than 1 point in
        // either dimension, even if a rule above forced a fit.
        if (fits && element is MergeField && (element as MergeField).Text.Contains(ClipboardData.b("", 3))
            && (size.Width - LayoutGeometry.hvo().Width > 1f || size.Height - LayoutGeometry.hvo().Height > 1f))
        {
            fits = false;
        }

        if (fits)
        {
            // FitTextToLine is limited to the hvp() width; a non-null result ends layout.
            LayoutBlock fitted = FitTextToLine((DocElement)Host(), size, area, LayoutGeometry.hvp().Width);
            if (fitted != null)
            {
                return fitted;
            }

            // LayoutPicture sets PageBounds, whose bounds and owner are then used to find the top
            // wrap shape.
            LayoutPicture(size, (LayoutElement2)element);
            string elementText = element is TextRange
                ? (element as TextRange).Text
                : (element is TextSegment ? (element as TextSegment).hrw() : null);
            WrapShape region = eje().GetActiveItem().FindTopLayoutItem(PageBounds.Bounds(), PageBounds.Owner());
            // Status is set directly unless a text owner overlaps a shape with a real wrapping
            // style; in that case the content is split instead.
            bool updateStatus = !(PageBounds.Owner() is TextRange || PageBounds.Owner() is TextSegment)
                || region.GetBounds().IsEmpty
                || region.GetStyle().icn() == TextWrappingStyle.Inline
                || region.GetStyle().icn() == TextWrappingStyle.Behind
                || region.GetStyle().icn() == TextWrappingStyle.InFrontOfText
                || elementText == null
                || (elementText.Contains(ClipboardData.b("", 3)) && elementText.Length == 1);
            if (updateStatus)
            {
                ParagraphLayoutInfo info = ejc() as ParagraphLayoutInfo;
                bool canBreak = info != null && info.HasPageBreakAfter();
                // Breaked is chosen only when the paragraph reports a page break after and ejc()
                // is not enabled.
                if (canBreak && !ejc().IsEnabled)
                {
                    LayoutStatus = LayoutState.Breaked;
                }
                else
                {
                    LayoutStatus = LayoutState.Fitted;
                }
            }
            else
            {
                ISplittable content = Host() as ISplittable;
                if (content != null
                    && (size.Height <= LayoutGeometry.hvo().Height
                        || Math.Abs(LayoutGeometry.hvo().Height - size.Height) <= 0.5
                        || ContainsMarkerText()))
                {
                    LayoutContent(content, LayoutGeometry.hvp().Width);
                    RectangleF laidOut = PageBounds.Bounds();
                    if (laidOut.Bottom > region.GetBounds().Bottom)
                    {
                        // The block is cut at the shape's bottom; for example, bounds from 100 to
                        // 130 against a shape bottom of 120 become height 20.
                        float height = laidOut.Height - (laidOut.Bottom - region.GetBounds().Bottom);
                        PageBounds.Bounds(new RectangleF(laidOut.Location, new SizeF(laidOut.Width, height)));
                    }
                }
                else
                {
                    LayoutStatus = LayoutState.NotFitted;
                    IsOverflowing = size.Height > LayoutGeometry.hvo().Height;
                }
            }
        }
        else
        {
            TextRange current = Host() as TextRange;
            TextRange previousRun = current != null ? current.PreviousSibling as TextRange : null;
            string previousText = previousRun != null ? previousRun.Text : string.Empty;
            string currentText = Host() is TextRange ? (Host() as TextRange).Text : string.Empty;

            // Words joined to the previous run wrap around a shape in the way.
            if (!string.IsNullOrEmpty(currentText) && !currentText.StartsWith(ClipboardData.b("", 3))
                && !char.IsPunctuation(currentText, 0)
                && !string.IsNullOrEmpty(previousText) && !previousText.EndsWith(ClipboardData.b("", 3))
                && !char.IsPunctuation(previousText, previousText.Length - 1))
            {
                WrapShape region = eje().GetActiveItem().FindTopLayoutItem(new RectangleF(area.Location, size), (LayoutElement2)Host());
                if (Host() is TextRange && !region.GetBounds().IsEmpty
                    && region.GetStyle().icn() != TextWrappingStyle.Inline
                    && region.GetStyle().icn() != TextWrappingStyle.Behind
                    && region.GetStyle().icn() != TextWrappingStyle.InFrontOfText)
                {
                    // offset is the room beside the shape: the gap up to the shape when it lies to
                    // the right of area.X, otherwise the space from its right edge to hvp().Right.
                    float offset = area.X < region.GetBounds().X
                        ? region.GetBounds().X - area.X
                        : LayoutGeometry.hvp().Right - region.GetBounds().Right;
                    LayoutBlock wrapped = FitTextToLine((DocElement)Host(), size, area, offset);
                    if (wrapped != null)
                    {
                        return wrapped;
                    }
                }
            }

            ISplittable content = Host() as ISplittable;
            // hasContent lets a run with fixed-height layout info be split whenever hvo() has any
            // positive height.
            bool hasContent = (Host() is TextRange || Host() is TextSegment)
                && (((LayoutElement2)Host()).GetLayoutInfo() as LayoutInfo).HasFixedHeight;
            if (content != null
                && (size.Height <= LayoutGeometry.hvo().Height
                    || Math.Abs(LayoutGeometry.hvo().Height - size.Height) <= 0.5
                    || ContainsMarkerText()
                    || (hasContent && LayoutGeometry.hvo().Height > 0f)))
            {
                // Unlike the fitting branch, which uses the hvp() width, this uses the width from
                // before the wrap adjustments.
                LayoutContent(content, availableWidth);
            }
            else
            {
                LayoutStatus = LayoutState.NotFitted;
                IsOverflowing = size.Height > LayoutGeometry.hvo().Height;
            }
        }

        // Runs for both branches before the result is finished.
        ApplyPendingLayout();
        if (PageBounds == null)
        {
            return PageBounds;
        }

        // A run followed by a line break marks its block as whitespace.
        if (elementRun != null && elementRun.NextSibling is Break
            && (elementRun.NextSibling as Break).BreakType == BreakType.LineBreak)
        {
            PageBounds.IsWhitespace = true;
        }

        // While eje() is running, an inline picture whose right edge passes the page width is
        // flagged IsMarked.
        if (eje().IsRunning && PageBounds.Owner() is DocPicture
            && (PageBounds.Owner() as DocPicture).TextWrappingStyle == TextWrappingStyle.Inline
            && PageBounds.Bounds().Right > eje().GetActiveItem().GetPageSetup().PageSize.Width)
        {
            PageBounds.IsMarked = true;
        }

        if (element is Break && (element as Break).BreakType == BreakType.ColumnBreak)
        {
            PageBounds.Bounds(new RectangleF(PageBounds.Bounds().Location, SizeF.Empty));
        }

        return PageBounds;
    }
}
