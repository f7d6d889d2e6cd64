/*
 * Keeps page layout bookkeeping: it refreshes field text on pages, applies footnote and endnote
 * restart rules, and grows the parallel lists blockHeights, pageBreakFlags and breakOffsets as
 * sections and breaks are met. ComputeMaxHeight derives extraSpacing from those lists and may set
 * isLayoutDone. Other helpers pick the narrowest or widest column, read header and footer
 * rectangles, and clamp an item that runs past the bottom margin. LayoutPage places a footer-like
 * item by shifting it up by its own height; for compatibility modes below 12 it also pulls
 * text-anchored pictures and frames up and passes the pictures' wrap bounds to their floating
 * items.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Interface;

internal partial class DocumentLayouter : LayoutBase, IDisposable
{
    #region Method
    /// <summary>
    /// A startIndex at or past Pages.Count updates nothing.
    /// </summary>
    private void UpdateLayoutItems(int startIndex)
    {
        for (int i = startIndex; i < Pages.Count; i++)
        {
            DocumentLayout layout = Pages[i];
            layout.UpdateFieldText((currentSection as DocumentElement2).__n6b86b273ff34fce19d6b804e().__n624b60c58c9d8bfb6ff1886c(), true);
        }
    }

    /// <summary>
    /// The section's options are merged with the document-level ones through ApplyBase first, so
    /// the restart rule read afterwards is the merged one.
    /// </summary>
    private void ApplyNoteOptions(bool isFootnote, int startNumber)
    {
        FootEndnoteOptions options = null;
        if (!isFootnote)//Endnote
        {
            options = (ejb() as Section).EndnoteOptions;
            options.ApplyBase((document as Document).EndnoteOptions);

            if (options.RestartRule == FootnoteRestartRule.RestartSection)
                PageSource.PageNumber = 0;
        }
        else//Footnote
        {
            options = (ejb() as Section).FootnoteOptions;
            options.ApplyBase((document as Document).FootnoteOptions);

            // A section restart resets LineCount to 0, a page restart leaves it as it is, and any
            // other rule sets it to startNumber.
            if (options.RestartRule == FootnoteRestartRule.RestartSection)
                PageSource.LineCount = 0;

            else if (options.RestartRule != FootnoteRestartRule.RestartPage)
                PageSource.LineCount = startNumber;
        }
    }

    /// <summary>
    /// Returns false at once without a new section or a new layout; otherwise it finds the last
    /// recorded page break and, if there is one, appends an entry for the item.
    /// </summary>
    private bool AddSectionHeight(ISection newSection, LayoutItem item, bool newLayout)
    {
        bool result = false;

        if (newSection == null || !newLayout)
            return result;

        // isContinuous is set before the scan, so AddBreakHeight skips its break handling
        // afterwards even when this returns false.
        isContinuous = true;
        float preBottom = bodyBottom;
        bodyRowIndex = 0;
        bodyBottom = 0f;

        // Only the last true flag counts: flags [false, true, false, true] leave bodyRowIndex at 4
        // and bodyBottom at breakOffsets[3].
        for (int i = 0; i < pageBreakFlags.Count; i++)
        {
            if (!pageBreakFlags[i])
                continue;

            bodyRowIndex = i + 1;
            bodyBottom = breakOffsets[i];
            result = true;
        }

        // One entry goes into each of the three lists at the same index, keeping them parallel;
        // the offset is the bodyBottom saved before the reset.
        if (result)
        {
            blockHeights.Insert(blockHeights.Count, item.Box.Height);
            pageBreakFlags.Insert(pageBreakFlags.Count, false);
            breakOffsets.Insert(breakOffsets.Count, preBottom);
            ComputeMaxHeight();
        }

        return result;
    }

    /// <summary>
    /// With two or more FirstFrames, a new layout and no continuous section, the item's deepest
    /// last descendant decides what is recorded at bodyRowIndex - 1, which must then be at least 1
    /// because List.Insert rejects a negative index. Outside that case the result is the caller's
    /// flag, limited to new layouts.
    /// </summary>
    private bool AddBreakHeight(LayoutItem item, bool newLayout, bool flag)
    {
        if (eiz().FirstFrames.Count >= 2 && newLayout && !isContinuous)
        {
            LayoutItem last = item;
            while (last.Children.Count != 0)
                last = last.Children.ivk(last.Children.Count - 1);

            // An ending that is not a Break records the height with a false flag and reports no
            // break.
            if (!(last.Owner is Break))
            {
                blockHeights.Insert(bodyRowIndex - 1, item.Box.Height);
                pageBreakFlags.Insert(bodyRowIndex - 1, false);
                breakOffsets.Insert(bodyRowIndex - 1, bodyBottom);
                return false;
            }

            Break lastBreak = last.Owner as Break;
            // Page and column breaks record a true flag, which AddSectionHeight later finds; only
            // a page break ends the layout, and other break types record nothing.
            if (lastBreak.BreakType == BreakType.PageBreak || lastBreak.BreakType == BreakType.ColumnBreak)
            {
                blockHeights.Insert(bodyRowIndex - 1, item.Box.Height);
                pageBreakFlags.Insert(bodyRowIndex - 1, true);
                breakOffsets.Insert(bodyRowIndex - 1, bodyBottom);
                isLayoutDone = lastBreak.BreakType == BreakType.PageBreak;
                return true;
            }
            return false;
        }

        return flag && newLayout;
    }

    /// <summary>
    /// Each height is capped at pageBodyHeight before taking the maximum; an empty list gives 0.
    /// </summary>
    private void ComputeMaxHeight()
    {
        extraSpacing = 0f;
        foreach (float height in blockHeights)
        {
            extraSpacing = Math.Max(extraSpacing, Math.Min(pageBodyHeight, height));
        }
        // Example: pageBodyHeight 700, heights [120, 900] and columnSpacing 0 give extraSpacing
        // 700, and 710 >= 700 ends the layout.
        if (columnSpacing + extraSpacing + 10.0f >= pageBodyHeight)
        {
            isLayoutDone = true;
        }
    }

    /// <summary>
    /// Only direct children owned by a Paragraph or Table count; an absolutely positioned table
    /// adds its own height to columnWidths, created on first use, while every other such child adds
    /// each of its children's heights to cellHeights.
    /// </summary>
    private void CollectHeights(LayoutItem item)
    {
        for (int i = 0; i < item.Children.Count; i++)
        {
            LayoutItem child = item.Children.ivk(i);
            if (!(child.Owner is Paragraph) && !(child.Owner is Table))
                continue;

            if (child.Owner is Table && (child.Owner as PositionedObject).__n4e07408562bedb8b60ce05c1().UseAbsolutePosition)
            {
                if (columnWidths == null)
                    columnWidths = new List<float>();
                columnWidths.Add(child.Box.Height);
                continue;
            }

            for (int j = 0; j < child.Children.Count; j++)
                cellHeights.Insert(cellHeights.Count, child.Children.ivk(j).Box.Height);
        }
    }

    /// <summary>
    /// Needs at least one column; the strict comparison keeps the first index on ties, so widths
    /// [200, 150, 150] give 1. FindWidestColumnIndex mirrors this.
    /// </summary>
    private int FindNarrowestColumnIndex()
    {
        int index = 0;
        float width = ejb().Columns[0].Width;
        for (int i = 1; i < ejb().Columns.Count; i++)
        {
            if (ejb().Columns[i].Width < width)
            {
                index = i;
                width = ejb().Columns[i].Width;
            }
        }
        return index;
    }

    private int FindWidestColumnIndex()
    {
        int index = 0;
        float width = ejb().Columns[0].Width;
        for (int i = 1; i < ejb().Columns.Count; i++)
        {
            if (ejb().Columns[i].Width > width)
            {
                index = i;
                width = ejb().Columns[i].Width;
            }
        }
        return index;
    }

    /// <summary>
    /// Both rectangles come from eiz() only when FirstFrames is empty; otherwise both are Empty,
    /// and the result is false.
    /// </summary>
    internal bool TryGetHeaderFooterRects(out RectangleF markerRect, out RectangleF textRect)
    {
        //text area.
        textRect = eiz().FirstFrames.Count != 0 ?
            RectangleF.Empty : eiz().ljq();

        //number area.
        markerRect = eiz().FirstFrames.Count != 0 ?
            RectangleF.Empty : eiz().ljr();

        return !textRect.Equals(RectangleF.Empty);
    }

    /// <summary>
    /// When cnw with a 0.005 tolerance is positive for the bottom against page height less bottom
    /// margin, the item keeps location and width but takes the height of the children that fit.
    /// </summary>
    internal void ClampToPageBottom(LayoutItem item)
    {
        eiz().FirstFrames.ivi(item);
        RectangleF box = item.Box;
        if (FloatComparer.cnw(box.Bottom, eiz().PageSetup.PageSize.Height - eiz().PageSetup.Margins.Bottom, 0.005f) > 0)
            item.Box = new RectangleF(box.Location, new SizeF(box.Width, SumHeightsUntilPageBottom(item)));
    }

    /// <summary>
    /// Returns 0 for null or for an item that does not pass the limit.
    /// </summary>
    private float SumHeightsUntilPageBottom(LayoutItem item)
    {
        float height = 0f;
        if (item == null)
            return height;

        if (FloatComparer.cnw(item.Box.Bottom, eiz().PageSetup.PageSize.Height - eiz().PageSetup.Margins.Bottom, 0.005f) <= 0)
            return height;

        // Summing stops at the first child reaching the limit: with limit 780, bottoms 300, 600,
        // 800 and heights 200, 300, 200 the result is 500.
        foreach (LayoutItem child in item.Children)
        {
            RectangleF box = child.Box;
            if (FloatComparer.cnw(box.Bottom, eiz().PageSetup.PageSize.Height - eiz().PageSetup.Margins.Bottom, 0.005f) >= 0)
                break;
            height += box.Height;
        }
        return height;
    }

    /// <summary>
    /// Same pattern as TryGetHeaderFooterRects, but rectangles are read only when FirstFrames holds
    /// exactly one entry.
    /// </summary>
    internal bool TryGetFooterRects(out RectangleF markerRect, out RectangleF textRect)
    {
        //text area.
        textRect = eiz().FirstFrames.Count != 1 ?
            RectangleF.Empty : eiz().ljs();

        //number area.
        markerRect = eiz().FirstFrames.Count != 1 ?
            RectangleF.Empty : eiz().GetFooterRect();

        return !textRect.Equals(RectangleF.Empty);
    }

    internal void LayoutPage(LayoutItem item)
    {
        ClearWrapping(item);
        // The offset is the negated height, so an item 50 high gives -50 to both Shift and
        // LayoutFloatingItems.
        float offset = -item.Box.Height;
        item.Shift(0d, (double)offset, true);
        item.ComputeFooterBounds(eiz().PageSetup);
        eiz().FirstFrames.ivi(item);
        ArrangeFloatingPicture(item);
        LayoutFloatingItems(offset);

        // Mode 12 and above stop here; top is read after the shift and footer bounds are applied.
        if (eiz().CompatibilityMode >= 12)
            return;

        float top = item.Box.Top;
        float distance = eiz().PageSetup.FooterDistance;
        Dictionary<DocPicture, RectangleF> pictureBounds = new Dictionary<DocPicture, RectangleF>();
        PositionFloatingPictures(item, top, distance, pictureBounds);
        ApplyPictureBounds(pictureBounds);
    }

    /// <summary>
    /// Recurses through the whole subtree, sharing one dictionary so each picture is recorded once.
    /// </summary>
    private void PositionFloatingPictures(LayoutItem item, float top, float distance, Dictionary<DocPicture, RectangleF> pictureBounds)
    {
        if (item == null)
            return;

        if (pictureBounds == null)
            pictureBounds = new Dictionary<DocPicture, RectangleF>();

        for (int i = 0; i < item.Children.Count; i++)
        {
            LayoutItem child = item.Children.ivk(i);
            if (child == null)
                continue;

            if (child.Owner is DocPicture)
            {
                DocPicture pic = child.Owner as DocPicture;
                // Behind-text, in-front and inline pictures never move.
                if (pic.TextWrappingStyle != TextWrappingStyle.Behind
                    && pic.TextWrappingStyle != TextWrappingStyle.InFrontOfText
                    && pic.TextWrappingStyle != TextWrappingStyle.Inline
                    && (pic.VerticalOrigin == VerticalOrigin.Line || pic.VerticalOrigin == VerticalOrigin.Paragraph))
                {
                    RectangleF box = child.Box;
                    // Pictures only move up: top 700, distance 36 and height 50 give limit 686, so
                    // Y 690 becomes 686 while Y 600 stays.
                    float y = Math.Min(box.Y, top + distance - box.Height);
                    child.Box = new RectangleF(new PointF(box.X, y), box.Size);
                    box = child.Box;
                    // Stored bounds grow by the wrap distances on all four sides, and the first
                    // box seen for a picture wins.
                    if (!pictureBounds.ContainsKey(pic))
                    {
                        pictureBounds.Add(pic, new RectangleF(box.X - pic.WrapDistanceLeft, box.Y - pic.WrapDistanceTop,
                            box.Width + pic.WrapDistanceLeft + pic.WrapDistanceRight, box.Height + pic.WrapDistanceBottom + pic.WrapDistanceTop));
                    }
                }
            }
            else if (child.Owner is Paragraph)
            {
                Paragraph paragraph = child.Owner as Paragraph;
                if (paragraph.Format.IsFrame && paragraph.Format.FrameVerticalAnchor == FrameVertAnchor.Text)
                {
                    RectangleF box = child.Box;
                    // Framed paragraphs anchored to text get the same upward clamp through Shift,
                    // skipped when the difference is zero.
                    float shift = Math.Min(box.Y, top + distance - box.Height) - box.Y;
                    if (shift != 0f)
                        child.Shift(0d, (double)shift, false);
                }
            }

            PositionFloatingPictures(child, top, distance, pictureBounds);
        }
    }

    /// <summary>
    /// Does nothing when there are no floating items or no collected bounds; otherwise only items
    /// where hjy() holds and whose hjo() picture has bounds are updated.
    /// </summary>
    private void ApplyPictureBounds(Dictionary<DocPicture, RectangleF> pictureBounds)
    {
        if (eiz().Items.Count <= 0)
            return;

        if (pictureBounds == null || pictureBounds.Count <= 0)
            return;

        foreach (FloatingItem floating in eiz().Items)
        {
            if (!floating.hjy())
                continue;

            DocumentElement2 element = floating.hjo();
            if (!(element is DocPicture))
                continue;

            DocPicture pic = element as DocPicture;
            if (!pictureBounds.ContainsKey(pic))
                continue;

            RectangleF bounds = pictureBounds[pic];
            floating.hjm(new RectangleF(bounds.Location, bounds.Size));
            floating.hjm((Region)null);
        }
    }
    #endregion

    #region Override
    /// <summary>
    /// Adds the item's height to accumulatedHeight; since CollectHeights inspects children of what
    /// it receives, the paragraphs and tables examined are the item's grandchildren.
    /// </summary>
    void LayoutBase.__n6b86b273ff34fce19d6b804e(LayoutItem item)
    {
        accumulatedHeight = accumulatedHeight + item.Box.Height;
        for (int i = 0; i < item.Children.Count; i++)
        {
            CollectHeights(item.Children.ivk(i));
        }
    }
    #endregion
}
