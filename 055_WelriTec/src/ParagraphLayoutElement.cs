/*
 * Lays out one paragraph, or a fragment of a paragraph that continues after a split, inside the
 * page area. BuildLayout narrows the client area by indents, cell top padding and break-related
 * indents, creates CurrentLayout from it and clears the host's tab state. The OnFitted,
 * OnNotFitted and OnSplitted callbacks then set the layout state, and Continued links a split to
 * the next not-fitted decision. UpdateArea moves the page top below the result, and AlignLayout
 * shifts the lines horizontally by the free space; both read the CurrentLayout that BuildLayout
 * stored, so it must run first.
 */
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using Spire.Layouting;
using System;
using System.Collections.Generic;
using System.Drawing;

/// <summary>
/// Paragraph layout element; the items it chains to through CreateNextItem are plain FormatSettings
/// instances that share the same host.
/// </summary>
internal class ParagraphLayoutElement : FormatSettings
{

    public ParagraphLayoutElement(Layouter layouter, ElementHost host)
        : base(layouter, host)
    {
        this.UseSimpleLayout = true;
    }

    /// <summary>
    /// Builds the layout area of the paragraph from its indents and the padding of its cell.
    /// </summary>
    /// <param name="item"></param>
    protected override void BuildLayout(LayoutItem2 item)
    {
        // Starts from the full client area; every adjustment below changes only this local copy.
        RectangleF area = PageLayout.ClientArea();
        FontMetricsProvider metrics = ElementLayout() as FontMetricsProvider;
        bool hasLeftIndent = false;

        if (metrics != null)
            hasLeftIndent = metrics.LeftIndent() != 0f;

        // Indents and padding are applied only while the placer has no laid-out children, so later
        // passes keep the unnarrowed client area.
        if (Placer.Children().Count == 0)
        {
            // A left indent is applied here only to a whole paragraph that is not a list item,
            // meaning ListIndex below zero.
            if (hasLeftIndent && !(item.Element is ParagraphFragment) && metrics.ListIndex() < 0)
            {
                area.X += metrics.LeftIndent();
                area.Width -= metrics.LeftIndent();
            }

            // A non-list paragraph also gets its first-line indent, so a left indent of 36 and a
            // first-line indent of 18 start it at X+54 with the width reduced by 54.
            if (metrics.ListIndex() < 0)
            {
                area.X += metrics.FirstLineIndent();
                area.Width -= metrics.FirstLineIndent();
            }

            // A list item gets left and first-line indent together when it has a left indent and
            // is a whole paragraph, and only the first-line indent when it has no left indent; a
            // list fragment with a left indent gets neither here.
            if (metrics.ListIndex() != -1)
            {
                if (hasLeftIndent && !(item.Element is ParagraphFragment))
                {
                    area.X += metrics.LeftIndent() + metrics.FirstLineIndent();
                    area.Width -= metrics.LeftIndent() + metrics.FirstLineIndent();
                }
                else if (!hasLeftIndent)
                {
                    area.X += metrics.FirstLineIndent();
                    area.Width -= metrics.FirstLineIndent();
                }
            }

            //The first paragraph of a cell starts below the cell's top padding.
            Paragraph ownerParagraph = item.Element as Paragraph;
            // Only a paragraph directly owned by a TableCell is considered.
            if (ownerParagraph != null && ownerParagraph.IsInCell && ownerParagraph.Owner is TableCell)
            {
                TableCell cell = ownerParagraph.Owner as TableCell;
                int index = cell.Items.IndexOf(ownerParagraph);
                LayoutContext cellWidget = cell;
                // Padding is added only outside text-box tables, when the cell's top padding is
                // nonzero and its layout is not skipped.
                if (!cell.OwnerRow.OwnerTable.IsTextBox && index == 0 && cellWidget != null
                    && ((BoxLayout)cellWidget.LayoutInfo()).Padding().Top() != 0d
                    && !cellWidget.LayoutInfo().IsSkipped())
                {
                    // Only Y moves; the height of the area is left unchanged.
                    area.Y += (float)((BoxLayout)cellWidget.LayoutInfo()).Padding().Top();
                }
            }

            //A part that follows a page or column break gets the full indent.
            ParagraphFragment fragment = item.Element as ParagraphFragment;
            if (fragment != null && fragment.Owner() is Paragraph)
            {
                Paragraph paragraph = fragment.Owner() as Paragraph;
                int count = paragraph.WidgetCollection.Count;
                // Offset counts back from the end of the widget collection: with 5 widgets and
                // offset 1, the widget at index 3 is checked; requiring count != offset keeps the
                // index from reaching -1.
                if (count > 1 && count != fragment.Offset())
                {
                    DocumentObject widget = paragraph.WidgetCollection[count - 1 - fragment.Offset()];
                    Break lastBreak = widget as Break;
                    if (lastBreak != null
                        && (lastBreak.BreakType == BreakType.PageBreak || lastBreak.BreakType == BreakType.ColumnBreak))
                    {
                        area.X += metrics.LeftIndent() + metrics.FirstLineIndent();
                        area.Width -= metrics.LeftIndent() + metrics.FirstLineIndent();
                    }
                }
            }
        }

        // The layout is created from the narrowed area, and the host's tab stop and tab position
        // are replaced with fresh values so those of the previous element are not reused.
        CurrentLayout = item.CreateLayout(area);
        (Host as DocumentHost).SetTabStop(new PageCache.TabStop());
        (Host as DocumentHost).SetTabPosition(0f);
    }

    protected override LayoutItem2 CreateNextItem()
    {
        // Without a parent layouter no further item is created, which ends the chain.
        if (ParentLayouter() == null)
            return null;
        return new FormatSettings(ParentLayouter(), Host);
    }

    protected override void OnNotFitted(LayoutItem2 item)
    {
        // Finished is copied from the item even when it did not fit.
        Finished = item.IsFinished;

        // A first attempt that does not fit reports NotFitted; only after a part has already been
        // placed, with Continued set by OnSplitted, can the paragraph split.
        if (!Continued)
        {
            CurrentState = global::LayoutState.NotFitted;
            return;
        }

        FontMetricsProvider metrics = ElementLayout() as FontMetricsProvider;
        // Missing metrics count as no keep-together, so such a continued paragraph splits.
        bool keepTogether = metrics != null ? metrics.KeepTogether() : false;

        if (keepTogether)
        {
            CurrentState = global::LayoutState.NotFitted;
            return;
        }

        // The source of the unfitted item is stored so the rest of the paragraph resumes from it.
        OriginalElement = item.Source;
        CurrentState = global::LayoutState.Splitted;
    }

    protected override void OnFitted(LayoutItem2 item)
    {
        // The item is committed first; a page break after the paragraph then breaks the page and
        // replaces Fitted with Breaked.
        CommitLayout(item);
        CurrentState = global::LayoutState.Fitted;

        FontMetricsProvider metrics = item.ElementLayout as FontMetricsProvider;
        bool pageBreakAfter = metrics != null ? metrics.PageBreakAfter() : false;

        if (pageBreakAfter)
        {
            PageLayout.BreakPage();
            CurrentState = global::LayoutState.Breaked;
        }
    }

    protected override void OnSplitted(LayoutItem2 item)
    {
        // Commits the placed part, keeps the remaining source as CurrentElement and sets
        // Continued, which OnNotFitted reads.
        CommitLayout(item);
        CurrentElement = item.Source;
        Continued = true;
    }

    /// <summary>
    /// Moves the layout area below the laid out paragraph.
    /// </summary>
    protected override void UpdateArea()
    {
        RectangleF bounds = CurrentLayout.Bounds();

        // While wrapping around a floating object is active, the wrap top is set to the wrapping
        // bottom and wrapping is switched off and reset, so the next element starts without it.
        if (ContextSettings().Wrapping().IsActive())
        {
            PageLayout.SetWrapTop((double)ContextSettings().Wrapping().Bottom());
            ContextSettings().Wrapping().SetActive(false);
            ContextSettings().Wrapping().SetBottom(0f);

            List<RectangleF> pictureBounds = new List<RectangleF>();
            int count = CurrentLayout.Children().Count;
            for (int i = 0; i < count; i++)
            {
                LayoutNode child = CurrentLayout.Children()[i];
                DocPicture picture = child.Widget() as DocPicture;
                if (picture != null && picture.TextWrappingStyle == TextWrappingStyle.Inline)
                    pictureBounds.Add(child.GetBounds());
            }

            // With no inline pictures the method returns without SetTop, so only the wrap top set
            // above applies.
            if (pictureBounds.Count <= 0)
                return;

            // Picks the picture with the greatest bottom; the start is an empty rectangle with
            // bottom 0, and on a tie the later rectangle wins.
            RectangleF lowest = default(RectangleF);
            foreach (RectangleF rect in pictureBounds)
                lowest = lowest.Bottom > rect.Bottom ? lowest : rect;

            // RectangleF.IsEmpty is true when width or height is zero or less, so a flat picture
            // moves nothing.
            if (lowest.IsEmpty)
                return;

            // The top margin and then the descent of the paragraph-mark font are taken off: bottom
            // 200, margin 6 and descent 4 give a new top of 190.
            lowest.Height -= (float)((BoxLayout)CurrentLayout.Widget().LayoutInfo()).Margin().Top();

            Paragraph ownerParagraph = GetParagraph();
            if (ownerParagraph != null)
            {
                var fontMetrics = ContextSettings().GetFontMetrics(ContextSettings().GetFont(ownerParagraph.BreakCharacterFormat));
                float descent = (float)fontMetrics.Descent();
                lowest.Height -= descent;
            }
            PageLayout.SetTop((double)lowest.Bottom);
            return;
        }

        // When the column area does not start at the client area's X, the area is reset before the
        // top is moved.
        RectangleF columnArea = PageLayout.ColumnArea();
        if (columnArea.X != PageLayout.ClientArea().X)
            PageLayout.ResetArea();

        // The top margin is taken off the height, so bottom 300 with margin 12 puts the next top
        // at 288.
        bounds.Height -= (float)((BoxLayout)CurrentLayout.Widget().LayoutInfo()).Margin().Top();
        PageLayout.SetTop((double)bounds.Bottom);
    }

    /// <summary>
    /// Aligns the lines of the paragraph horizontally.
    /// </summary>
    protected override void AlignLayout()
    {
        bool skipAlignment = false;
        // The line count is read before Finish runs.
        int lineCount = CurrentLayout.Children().Count;
        CurrentLayout.Finish(ContextSettings());
        // The right edge is set to the client area's right before the free space is measured
        // against it.
        CurrentLayout.SetRight(PageLayout.ClientArea().Right);

        FontMetricsProvider metrics = CurrentLayout.Widget().LayoutInfo() as FontMetricsProvider;
        // The alignment is converted by its integer value; missing metrics mean left alignment.
        Spire.Layouting.HorizontalAlignment alignment = metrics != null
            ? (Spire.Layouting.HorizontalAlignment)(int)metrics.Alignment()
            : Spire.Layouting.HorizontalAlignment.Left;
        double space = ContextSettings().GetFreeSpace(CurrentLayout);

        PointF location;
        // When the first line does not sit at the layout's own location, the test area starts at
        // the first line instead.
        if (lineCount > 0 && CurrentLayout.Bounds().Location != CurrentLayout.Children()[0].Bounds().Location)
            location = CurrentLayout.Children()[0].Bounds().Location;
        else
            location = CurrentLayout.Bounds().Location;

        // The test rectangle spans the layout width plus the free space, the full width the lines
        // could use.
        RectangleF lineArea = new RectangleF(location,
            new SizeF((float)(CurrentLayout.Bounds().Width + space), CurrentLayout.Bounds().Height));
        FloatingObjectInfo floating = ContextSettings().Wrapping().FindIntersecting(lineArea, Placer.Widget());
        RectangleF floatingBounds = floating.Bounds();

        //A floating object wrapped beside the text narrows the free space.
        if (!floatingBounds.IsEmpty)
        {
            // Only a wrapping style that keeps text beside the object, with the object starting
            // right of the layout's X, narrows the space: layout right 300 and object X 350 give a
            // space of 50.
            TextWrappingStyle style = floating.Shape().WrappingStyle();
            if (style != TextWrappingStyle.Inline
                && style != TextWrappingStyle.Behind
                && style != TextWrappingStyle.InFrontOfText
                && floating.Bounds().X > CurrentLayout.Bounds().X)
            {
                space = floating.Bounds().X - CurrentLayout.Bounds().Right;
            }
        }

        Paragraph ownerParagraph = GetParagraph();

        // A frame paragraph with zero frame width gets no shift.
        if (ownerParagraph != null && IsFrame(ownerParagraph) && ownerParagraph.Format.FrameWidth == 0)
            space = 0d;

        if (space < 0d)
            space = 0d;

        // A justified paragraph whose first line is not empty and whose text differs from the
        // string returned here is left as laid out, so the Justify case below runs for justified
        // layouts only when one of these conditions fails.
        if (ownerParagraph != null
            && CurrentLayout.Text() != BookmarkStart.DecryptString("", 9)
            && CurrentLayout.Children().Count > 0
            && !CurrentLayout.Children()[0].IsEmpty()
            && alignment == Spire.Layouting.HorizontalAlignment.Justify)
        {
            skipAlignment = true;
        }

        // Paragraphs that start with a table of contents or a heading hyperlink are never shifted.
        if (!IsHyperlinkOrToc(ownerParagraph) && !skipAlignment)
        {
            switch (alignment)
            {
                case Spire.Layouting.HorizontalAlignment.Center:
                    // Centering uses half the free space: a space of 40 shifts every line by 20.
                    space /= 2d;
                    CurrentLayout.Offset(space, 0d, true);
                    break;
                case Spire.Layouting.HorizontalAlignment.Right:
                    CurrentLayout.AlignRight(ContextSettings(), space);
                    break;
                case Spire.Layouting.HorizontalAlignment.Justify:
                case Spire.Layouting.HorizontalAlignment.Distributed:
                    CurrentLayout.Justify(ContextSettings(), space);
                    // After justifying, each line takes the alignment and has its bounds set again
                    // from its own bounds, as does the line after it.
                    for (int i = 0; i < CurrentLayout.Children().Count; i++)
                    {
                        LayoutNode line = CurrentLayout.Children()[i];
                        line.SetAlignment(alignment);
                        line.SetBounds(line.GetBounds());
                        if (i < CurrentLayout.Children().Count - 1)
                        {
                            LayoutNode nextLine = CurrentLayout.Children()[i + 1];
                            nextLine.SetBounds(nextLine.GetBounds());
                        }
                    }
                    break;
            }
        }

        // float.MinValue means no minimum top; otherwise a layout above it moves down and loses
        // the same height, so Y 100, MinTop 110 and height 50 become Y 110 and height 40 with the
        // bottom unchanged.
        if (CurrentLayout.MinTop() != float.MinValue && CurrentLayout.Bounds().Y < CurrentLayout.MinTop())
        {
            float shift = CurrentLayout.MinTop() - CurrentLayout.Bounds().Y;
            CurrentLayout.SetBounds(new RectangleF(
                new PointF(CurrentLayout.Bounds().X, CurrentLayout.MinTop()),
                new SizeF(CurrentLayout.Bounds().Width, CurrentLayout.Bounds().Height - shift)));
        }
    }

    /// <summary>
    /// Moves the layout to the left by its whole or half width.
    /// </summary>
    /// <param name="position"></param>
    protected override void AdjustPosition(short position)
    {
        RectangleF rectInfo = CurrentLayout.Bounds();
        // Position -16 or -8 moves the layout left by its whole width, -4 by half; any other value
        // leaves it in place.
        switch (position)
        {
            case -16:
            case -8:
                CurrentLayout.Offset((double)(-rectInfo.Width), 0d, false);
                break;
            case -4:
                CurrentLayout.Offset((double)(-rectInfo.Width / 2f), 0d, false);
                break;
        }
    }

    /// <summary>
    /// Gets the paragraph of the current layout.
    /// </summary>
    /// <returns></returns>
    private Paragraph GetParagraph()
    {
        if (CurrentLayout.Widget() is Paragraph)
            return CurrentLayout.Widget() as Paragraph;

        if (CurrentLayout.Widget() is ParagraphFragment
            && (CurrentLayout.Widget() as ParagraphFragment).Owner() is Paragraph)
            return (CurrentLayout.Widget() as ParagraphFragment).Owner() as Paragraph;

        // Any other widget yields null, which UpdateArea and AlignLayout check before use.
        return null;
    }

    /// <summary>
    /// Check if the paragraph starts with a table of contents or a hyperlink to a heading bookmark.
    /// </summary>
    /// <param name="paragraph"></param>
    /// <returns></returns>
    internal bool IsHyperlinkOrToc(Paragraph paragraph)
    {
        if (paragraph == null)
            return false;

        // Only the first child object is examined; a paragraph with no children is not treated as
        // either.
        if (paragraph.ChildObjects.FirstItem == null)
            return false;

        if (paragraph.ChildObjects.FirstItem is TableOfContent)
            return true;

        Field field = paragraph.ChildObjects.FirstItem as Field;
        if (field == null)
            return false;

        if (field.Type != FieldType.FieldHyperlink)
            return false;

        // A hyperlink field without a bookmark name does not count; one with a name counts only
        // when it starts with the prefix string returned below.
        if (new Hyperlink(field).BookmarkName == null)
            return false;

        return new Hyperlink(field).BookmarkName.StartsWith(BookmarkStart.DecryptString("", 0));
    }

    protected override void ResetState()
    {
        ElementLayout();
        Paragraph ownerParagraph = GetParagraph();

        // Headings are registered only when the host collects them.
        if ((Host as DocumentHost).CollectHeadings())
            UpdateHeading(ownerParagraph);
    }

    /// <summary>
    /// Registers the layout when the paragraph has a heading style.
    /// </summary>
    /// <param name="paragraph"></param>
    private void UpdateHeading(Paragraph paragraph)
    {
        if ((Host as DocumentHost).HeadingStyles().Count <= 0)
            return;

        // Style names are compared in lower case with a given substring removed; a null style name
        // becomes that substring itself.
        string paraStyleName = paragraph.StyleName;
        if (paraStyleName != null)
            paraStyleName = paraStyleName.ToLower().Replace(BookmarkStart.DecryptString("", 10), "");
        else
            paraStyleName = BookmarkStart.DecryptString("", 10);

        foreach (KeyValuePair<int, string> headerName in (Host as DocumentHost).HeadingStyles())
        {
            string name = headerName.Value.ToLower().Replace(BookmarkStart.DecryptString("", 10), "");
            if (name == paraStyleName)
            {
                RectangleF area = Placer.Bounds();
                // Only a placer with positive width is registered, once for each heading entry
                // whose name matches.
                if (area.Width > 0f)
                    Host.AddHeading(Placer);
            }
        }
    }
}
