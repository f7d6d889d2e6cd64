/*
 * Lays out a bulleted or numbered list onto a canvas or a series of pages, drawing each item's
 * marker and text and splitting items that do not fit. LayoutInBounds stores the canvas and builds
 * one-page parameters, and LayoutContent runs a per-page loop that raises the list's page events
 * and calls LayoutItems until every item is placed. LayoutItems walks items and nested sublists
 * depth-first, pushing the parent's position and style onto a stack on the way down and popping it
 * on the way up. LayoutItem measures and draws one item, and stores any unfinished text or marker
 * in an ItemLayoutState so the next pass resumes it. Progress lives in instance fields shared by
 * all these methods, so the same instance carries position, indent, style and marker width across
 * pages.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using LanvoDex;
using LanvoDex.Lists;
using LanvoDex.Graphics;

/// <summary>
/// Keeps layout progress in fields rather than locals: urt is the current page, urs the bounds, urn
/// the list being walked, urp the item index in it, urq the total indent, uru the remaining size,
/// and urw, urx, ury, urz the current brush, pen, font and string format.
/// </summary>
internal class PdfListLayouter : GridLayoutBase
{
    public PdfListBase CurrentList
    {
        get
        {
            // The as cast yields null when jba() returns something that is not a PdfListBase.
            return (jba() as PdfListBase);
        }
    }

    // Methods
    public PdfListLayouter(PdfListBase owner)
        : base(owner)
    {
        // The stack holds one saved state per open sublist level. urv stays true until a
        // begin-page handler runs, and only while it is true can PaginateBounds replace the bounds
        // on later pages.
        this.uro = new Stack<ListNestingState>();
        urv = true;
    }

    public void LayoutAtCoords(PdfCanvas canvas, float x, float y)
    {
        // A zero size makes LayoutContent size the bounds from the page's client area when a page
        // exists.
        PointF ptf = new PointF(x, y);
        RectangleF layoutRect = new RectangleF(ptf, SizeF.Empty);
        this.LayoutInBounds(canvas, layoutRect);
    }

    public void LayoutAtPoint(PdfCanvas canvas, PointF location)
    {
        // Same as LayoutAtCoords, but takes the origin as a point.
        RectangleF layoutRect = new RectangleF(location, SizeF.Empty);
        this.LayoutInBounds(canvas, layoutRect);
    }
    /// <summary>
    /// Draws a list with the specified layout constraints onto a canvas.
    /// </summary>
    /// <param name="canvas">The canvas.</param>
    /// <param name="layoutRect">The layout area.</param>
    public void LayoutInBounds(PdfCanvas canvas, RectangleF layoutRect)
    {
        // A null canvas is rejected before any state changes.
        if (canvas == null)
        {
            throw new ArgumentNullException("canvas");
        }
        // Every draw call goes through urk, so the canvas must be set before layout starts.
        this.urk = canvas;
        PdfLayoutParams param = new PdfLayoutParams();
        param.Bounds = layoutRect;
        param.Format = new PdfTextLayout();
        // OnePage makes the page loop in LayoutContent stop after its first pass, even if items
        // remain.
        param.Format.Layout = PdfLayoutType.OnePage;
        this.jbd(param);
    }

    /// <summary>
    /// Returns the last page together with a rectangle that starts at the bounds' X, has the
    /// bounds' width, and has the total height that the final pass of LayoutItems stored in urr.
    /// </summary>
    protected override PdfLayoutResult LayoutContent(PdfLayoutParams param)
    {
        urt = param.Page;
        urs = param.Bounds;
        RectangleF rect = param.Bounds;
        // An empty size means fill the page from the given offset: a client size of 500 by 700 at
        // X=50, Y=20 gives bounds of 450 by 680.
        if (rect.Size == SizeF.Empty && urt != null)
        {
            urs.Size = urt.GetClientSize();
            urs.Width -= urs.X;
            urs.Height -= urs.Y;
        }
        if (urt != null)
        {
            // When a page is given, its canvas replaces any canvas stored by LayoutInBounds.
            this.urk = urt.Canvas;
        }
        ItemLayoutState args = new ItemLayoutState();
        // usu false means no item is being carried over from a previous page, and usv records the
        // Y where this layout starts.
        args.usu = false;
        args.usv = urs.Y;
        urn = this.CurrentList;
        // urq grows by each nested sublist's indent and shrinks again when that sublist ends.
        urq = this.CurrentList.Indent;
        this.ApplyListStyle(this.CurrentList);
        // ApplyListStyle copies only non-null values, so these defaults apply only when the list
        // gives no brush or font.
        if (this.CurrentList.Brush == null)
        {
            urw = PdfBrushes.Black;
        }
        if (this.CurrentList.Font == null)
        {
            ury = PdfNewDocument.DefaultFont;
        }
        // Ordered lists measure their widest marker once, so all of their numbers share one column
        // of width usa.
        if (urn is PdfSortedList)
        {
            usa = this.MeasureMarkerWidth(urn as PdfSortedList, uro);
        }
        bool isOnePage = param.Format.Layout == PdfLayoutType.OnePage;
        // urm is set by LayoutItems only after the last item of the top-level list, sublists
        // included, has been placed.
        while (!urm)
        {
            // A begin-page handler can cancel the page and can also replace urs with its own
            // bounds.
            bool cancel = this.RaiseBeginPageLayout(urs, urt, urn);
            args.usv = urs.Y;
            ListEndPageLayoutEventArgs e = null;
            if (!cancel)
            {
                args = this.LayoutItems(args);
                e = this.RaiseEndPageLayout(urs, this.urt, this.urn);
                // An end-page handler can stop the layout by setting Cancel.
                cancel = (e != null) && e.Cancel;
            }
            if (isOnePage || cancel)
            {
                break;
            }
            // Without a page there is nothing to move to, so no next page is fetched and the loop
            // simply runs again.
            if (urt == null || urm)
            {
                continue;
            }
            // A next page chosen by the end-page handler takes priority over the page returned by
            // jbd(urt).
            if (e != null && e.NextPage != null)
            {
                this.urt = e.NextPage;
            }
            else
            {
                this.urt = this.jbd(urt);
            }
            this.urk = this.urt.Canvas;
            RectangleF layoutBounds = param.Bounds;
            // As on the first page, an empty size is refilled from the new page's client area.
            if (layoutBounds.Size == SizeF.Empty)
            {
                urs.Size = this.urt.GetClientSize();
                urs.Width -= urs.X;
                urs.Height -= urs.Y;
            }
            // PaginateBounds are used only when no begin-page handler has run, because such a
            // handler clears urv.
            if (param.Format != null && param.Format.UsePaginateBounds && urv)
            {
                urs = param.Format.PaginateBounds;
            }
        }
        // Sublist states are discarded once layout ends.
        this.uro.Clear();
        RectangleF bounds1 = new RectangleF(urs.X, args.usv, urs.Width, urr);
        PdfLayoutResult res1 = new PdfLayoutResult(urt, bounds1);
        return res1;
    }

    private float MeasureMarkerWidth(PdfSortedList list, Stack<ListNestingState> items)
    {
        // Returns -1 for a list with no items, because the loop never runs.
        float all = -1f;
        for (int i = 0; i < list.Items.Count; i++)
        {
            // Items are numbered from the marker's StartNumber: with three items and StartNumber 8
            // the markers for 8, 9 and 10 are measured. resize=true measures against the full
            // remaining size, not the current column width.
            PdfStringLayoutResult res = this.LayoutOrderedMarker(list, list.Items[i],
                i + list.Marker.StartNumber, items, true);
            if (all < res.ActualSize.Width)
            {
                all = res.ActualSize.Width;
            }
        }
        return all;
    }

    /// <summary>
    /// Only non-null values are copied, so a list inherits any style it leaves unset from the list
    /// or item above it.
    /// </summary>
    private void ApplyListStyle(PdfListBase list)
    {
        if (list.Pen != null)
        {
            urx = list.Pen;
        }
        if (list.Brush != null)
        {
            urw = list.Brush;
        }
        if (list.StringFormat != null)
        {
            urz = list.StringFormat;
        }
        if (list.Font != null)
        {
            ury = list.Font;
        }
    }

    /// <summary>
    /// Same rule as ApplyListStyle, applied to an item whose sublist is about to be laid out.
    /// </summary>
    private void ApplyItemStyle(PdfListItem item)
    {
        if (item.Pen != null)
        {
            urx = item.Pen;
        }
        if (item.Brush != null)
        {
            urw = item.Brush;
        }
        if (item.StringFormat != null)
        {
            urz = item.StringFormat;
        }
        if (item.Font != null)
        {
            ury = item.Font;
        }
    }

    /// <summary>
    /// Walks the current list and its nested sublists until the end of the top-level list is
    /// reached or an item has to continue on the next page. It returns the state that LayoutItem
    /// filled in and adds the items' heights to totalHeight.
    /// </summary>
    private ItemLayoutState LayoutItems(ItemLayoutState stat)
    {
        float itemHeight = 0.0f;
        float totalHeight = 0.0f;
        float top = urs.Y;
        float left = urs.X;
        // The width available for items excludes the indent that is already in effect.
        uru = urs.Size;
        uru.Width -= urq;
        while (true)
        {
            if (urp < urn.Items.Count)
            {
                PdfListItem item = urn.Items[urp];
                // A split item that resumes on a new page does not raise the begin-item event a
                // second time.
                if (urt != null && !stat.usu)
                {
                    this.RaiseBeginItemLayout(item, urt);
                }
                this.LayoutItem(ref stat, left, urn, urp, urq, uro, item, ref itemHeight, ref top);
                totalHeight += itemHeight;
                if (stat.usu)
                {
                    // Item continues on the next page.
                    return stat;
                }
                if (urt != null)
                {
                    this.RaiseEndItemLayout(item, urt);
                }
                // usy marks that the current item's marker has been drawn, so it is cleared before
                // the next item.
                stat.usy = false;
                if (item.SubList != null && item.SubList.Items.Count > 0)
                {
                    // Sub list of the current item
                    // Save list variables
                    ListNestingState args;
                    if (urn is PdfSortedList)
                    {
                        PdfSortedList sortedList = urn as PdfSortedList;
                        // Setting CurrentIndex before asrb() makes the value stored in the saved
                        // state belong to this item. LayoutOrderedMarker later uses the saved
                        // states to build hierarchical numbers.
                        sortedList.Marker.CurrentIndex = urp;
                        args = new ListNestingState(urn, urp, sortedList.Marker.asrb());
                        args.uso(urw);
                        args.uso(ury);
                        args.uso(urz);
                        args.uso(urx);
                        // The parent's marker column width is saved so it can be restored when the
                        // sublist ends.
                        args.usm = usa;
                    }
                    else
                    {
                        args = new ListNestingState(urn, urp);
                        args.uso(urw);
                        args.uso(ury);
                        args.uso(urz);
                        args.uso(urx);
                    }
                    uro.Push(args);
                    urn = item.SubList;
                    if (urn is PdfSortedList)
                    {
                        usa = this.MeasureMarkerWidth(urn as PdfSortedList, uro);
                    }
                    // -1 so that the urp++ below starts the sublist at index 0.
                    urp = -1;
                    urq += urn.Indent;
                    uru.Width -= urn.Indent;
                    // The item's style is applied first and the sublist's own style second, so the
                    // sublist's values win where both are set.
                    this.ApplyItemStyle(item);
                    this.ApplyListStyle(urn);
                }
                urp++;
            }
            else if (uro.Count != 0)
            {
                // Restore the parent list.
                ListNestingState args = uro.Pop();
                // Layout resumes with the parent item after the one that owned the finished
                // sublist.
                urp = args.usn() + 1;
                // The child's indent is removed while urn still refers to the child, so this must
                // happen before urn is restored.
                urq -= urn.Indent;
                uru.Width += urn.Indent;
                usa = args.usm;
                urw = args.usr();
                urx = args.uso();
                ury = args.uss();
                urz = args.ust();
                urn = args.usp();
            }
            else
            {
                // urr keeps only the height summed during this final pass, and urm ends the page
                // loop.
                urr = totalHeight;
                urm = true;
                return stat;
            }
        }
    }

    /// <summary>
    /// Lays out one item at the Y given by top plus the previous item's height. height and top are
    /// updated for the next item, and args records whether the item was split, what text and marker
    /// remain, the marker width (usz), the marker position (uta), and whether the marker has been
    /// drawn (usy).
    /// </summary>
    private void LayoutItem(ref ItemLayoutState args, float left, PdfListBase list, int number, float indent, Stack<ListNestingState> items, PdfListItem item, ref float height, ref float top)
    {
        PdfStringLayouter sl = new PdfStringLayouter();
        PdfStringLayoutResult markerFragment = null, textFragment = null;
        float gap = list.TextIndent;
        float textTop = height + top;
        float x = indent + left;
        float textHeight = 0;
        float markerHeight = 0;
        SizeF newListSize = uru;
        string textLine = item.Text;
        string markerLine = null;
        // Any style the item sets overrides the current inherited style for this item only.
        PdfBrush br = urw;
        if (item.Brush != null)
            br = item.Brush;
        PdfPen pen = urx;
        if (item.Pen != null)
            pen = item.Pen;
        PdfFontBase font = ury;
        if (item.Font != null)
            font = item.Font;
        PdfStringFormat format = urz;
        if (item.StringFormat != null)
            format = item.StringFormat;

        // When drawing to a page, an area narrower than the font size stops the layout with an
        // exception.
        if ((uru.Width <= 0 || uru.Width < font.Size) && urt != null)
        {
            throw new Exception("There is not enough space to draw the list item.");
        }
        // The remaining height shrinks by the height of the item placed just before this one.
        uru.Height -= height;

        PdfMarkerBase marker;
        if (list is PdfList)
            marker = (list as PdfList).Marker;
        else
            marker = (list as PdfSortedList).Marker;

        // A resumed item continues with the leftover text and marker stored on the previous page
        // instead of starting over.
        if (args.usu)
        {
            // Continue the item that was split at the previous page.
            textLine = args.usw;
            markerLine = args.usx;
        }

        bool fits = true;
        PdfMarker unorderedMarker = marker as PdfMarker;
        // Only a custom-string marker that has leftover text is laid out again from that leftover.
        if (markerLine != null && unorderedMarker != null && unorderedMarker.Style == PdfUnorderedMarkerStyle.CustomString)
        {
            markerFragment = sl.Layout(markerLine, GetMarkerFont(marker, item), GetMarkerFormat(marker, item), uru);
            x += markerFragment.ActualSize.Width;
            args.usz = markerFragment.ActualSize.Width;
            markerHeight = markerFragment.ActualSize.Height;
        }
        else
        {
            markerFragment = this.LayoutMarker(number, list, items, item);
            if (markerFragment != null)
            {
                if (list is PdfSortedList)
                {
                    // Ordered markers take the shared column width usa, not their own width, so
                    // the text of all numbered items starts at one X.
                    x += usa;
                    args.usz = usa;
                }
                else
                {
                    x += markerFragment.ActualSize.Width;
                    args.usz = markerFragment.ActualSize.Width;
                }
                markerHeight = markerFragment.ActualSize.Height;
                // On a page, the marker fits only when its height is less than the remaining
                // height, and an empty layout result means nothing fitted.
                if (urt != null)
                    fits = markerHeight < uru.Height;
                if (markerFragment.Empty)
                    fits = false;
            }
            else
            {
                // A null result comes from template and image markers, whose size
                // LayoutUnorderedMarker has already set to a square as wide as the font size.
                x += unorderedMarker.Size.Width;
                args.usz = unorderedMarker.Size.Width;
                markerHeight = unorderedMarker.Size.Height;
                if (urt != null)
                    fits = markerHeight < uru.Height;
            }
        }
        // markerLine is non-null only when a split item resumes, so for a new item this sets fits
        // back to true whatever the checks above found.
        if (IsEmpty(markerLine))
            fits = true;

        // Draw item's text.
        if (textLine != null && fits)
        {
            newListSize = uru;
            // Excluding marker width from the area of item's text drawing.
            newListSize.Width -= args.usz;
            if (item.TextIndent != 0)
                newListSize.Width -= item.TextIndent;
            else
                newListSize.Width -= gap;
            if ((newListSize.Width <= 0 || newListSize.Width < font.Size) && urt != null)
            {
                throw new Exception("There is not enough space to draw the list item.");
            }
            float textX = x;
            // With right-to-left markers the text starts at the marker's left edge instead of
            // after the gap.
            if (marker.RightToLeft)
            {
                textX -= args.usz;
                if (format != null && (format.Alignment == PdfTextAlignment.Right || format.Alignment == PdfTextAlignment.Center))
                    textX -= indent;
            }
            else if (item.TextIndent != 0)
                textX += item.TextIndent;
            else
                textX += gap;
            // Without a page the text is always laid out left-aligned, using a clone so the shared
            // format is left unchanged.
            if (urt == null && format != null)
            {
                format = (PdfStringFormat)format.Clone();
                format.Alignment = PdfTextAlignment.Left;
            }
            textFragment = sl.Layout(textLine, font, format, newListSize);
            RectangleF textBounds = new RectangleF(textX, textTop, newListSize.Width, newListSize.Height);
            this.urk.btd(textFragment, font, pen, br, textBounds, format);
            top = textTop;
            textHeight = textFragment.ActualSize.Height;
        }
        // The item is as tall as the taller of its text and its marker.
        height = (textHeight < markerHeight) ? markerHeight : textHeight;

        // A null fragment counts as finished, because there was nothing of that part to draw.
        bool textDone = textFragment == null || IsEmpty(textFragment.Remainder);
        bool markerDone = markerFragment == null || IsEmpty(markerFragment.Remainder);
        if (textDone && markerDone && fits)
        {
            args.usu = false;
        }
        else
        {
            // Need to open new page and continue to draw
            top = 0;
            height = 0;
            if (textFragment != null)
            {
                args.usw = textFragment.Remainder;
                // When none of the text fitted, the item counts as not fitted, so the check below
                // does not draw its marker on this page.
                if (textFragment.Remainder == item.Text)
                    fits = false;
            }
            else if (fits)
                args.usw = null;
            else
                args.usw = item.Text;
            if (markerFragment != null)
                args.usx = markerFragment.Remainder;
            else
                args.usx = null;
            args.usu = true;
            args.usv = 0;
            urs.Y = 0;
        }

        if (textFragment != null)
        {
            // uta is the X where the marker ends, and the marker is drawn to its left. Centered or
            // right-aligned text moves it to the text's actual position: with right alignment, x
            // 50, width 370 and text 100 wide, uta is 320.
            args.uta = x;
            if (format != null)
            {
                switch (format.Alignment)
                {
                    case PdfTextAlignment.Center:
                        args.uta = x + newListSize.Width / 2 - textFragment.ActualSize.Width / 2;
                        break;
                    case PdfTextAlignment.Right:
                        args.uta = x + newListSize.Width - textFragment.ActualSize.Width;
                        break;
                }
            }
            if (marker.RightToLeft)
            {
                args.uta += textFragment.ActualSize.Width;
                if (item.TextIndent != 0)
                    args.uta += item.TextIndent;
                else
                    args.uta += gap;
                if (format != null && (format.Alignment == PdfTextAlignment.Right || format.Alignment == PdfTextAlignment.Center))
                    args.uta -= indent;
            }
        }

        // Draw item's marker.
        if (unorderedMarker != null && unorderedMarker.Style == PdfUnorderedMarkerStyle.CustomString)
        {
            if (markerFragment != null)
            {
                this.DrawMarker(list, item, markerFragment, textTop, args.uta);
                args.usy = true;
                args.usz = markerFragment.ActualSize.Width;
            }
            return;
        }
        // Other markers are drawn only once per item, and only when the item fitted.
        if (fits && !args.usy)
        {
            args.usy = this.DrawMarker(list, item, markerFragment, textTop, args.uta);
            if (list is PdfSortedList)
                args.usz = markerFragment.ActualSize.Width;
            else
                args.usz = unorderedMarker.Size.Width;
        }
    }

    private static bool IsEmpty(string p)
    {
        return ((p == null) || (p == string.Empty));
    }

    /// <summary>
    /// Raised once per item, after the item has been placed completely.
    /// </summary>
    private void RaiseEndItemLayout(PdfListItem item, PdfPageBase page)
    {
        EndItemLayoutEventArgs args = new EndItemLayoutEventArgs(item, page);
        this.CurrentList.asrs(args);
    }

    private void RaiseBeginItemLayout(PdfListItem item, PdfPageBase page)
    {
        BeginItemLayoutEventArgs args = new BeginItemLayoutEventArgs(item, page);
        this.CurrentList.asrs(args);
    }

    private LanvoDex.Lists.ListEndPageLayoutEventArgs RaiseEndPageLayout(RectangleF bounds, PdfPageBase page, PdfListBase list)
    {
        // Returns null when the list does not raise end-page events or when there is no page, and
        // LayoutContent then neither cancels nor switches pages from it.
        LanvoDex.Lists.ListEndPageLayoutEventArgs args = null;
        if ((this.CurrentList.RaiseEndPageLayout && (page != null)))
        {
            LanvoDex.Graphics.PdfLayoutResult result = new LanvoDex.Graphics.PdfLayoutResult(page, bounds);
            args = new LanvoDex.Lists.ListEndPageLayoutEventArgs(result, list);
            this.CurrentList.bhq(args);
        }
        return args;
    }

    private bool RaiseBeginPageLayout(RectangleF rect, PdfPageBase page, PdfListBase list)
    {
        // Begin-page events are skipped when there is no page. Once a handler runs, its bounds
        // replace urs and urv is cleared, which turns off PaginateBounds for the rest of the
        // layout.
        if ((this.CurrentList.RaiseBeginPageLayout && (page != null)))
        {
            LanvoDex.Lists.ListBeginPageLayoutEventArgs args =
                new LanvoDex.Lists.ListBeginPageLayoutEventArgs(rect, page, list);
            this.CurrentList.bhq(args);
            bool res = args.Cancel;
            urs = args.Bounds;
            urv = false;

            return res;
        }
        return false;
    }

    private PdfStringLayoutResult LayoutMarker(int number, PdfListBase list, Stack<ListNestingState> items, PdfListItem item)
    {
        // Any list that is not a PdfSortedList is treated as an unordered list.
        if (!(list is PdfSortedList))
        {
            SizeF ssz = SizeF.Empty;
            return this.LayoutUnorderedMarker(list, item, ref ssz);
        }
        return this.LayoutOrderedMarker(list, item, number, items, false);
    }

    private PdfStringLayoutResult LayoutUnorderedMarker(PdfListBase list, PdfListItem item, ref SizeF size)
    {
        PdfMarker maker = (list as PdfList).Marker;
        PdfStringLayoutResult res = null;

        PdfFontBase font = GetMarkerFont(maker, item);
        PdfStringFormat format = GetMarkerFormat(maker, item);
        PdfStringLayouter sizer = new PdfStringLayouter();

        // Returns a fragment for custom-string and glyph markers, and null for template and image
        // markers. For those two, only the square size, as wide as the font size, is set on the
        // marker and in size.
        PdfUnorderedMarkerStyle style = maker.Style;
        switch (style)
        {
            case PdfUnorderedMarkerStyle.CustomString:
                res = sizer.Layout(maker.Text, font, format, this.uru);
                break;

            case PdfUnorderedMarkerStyle.CustomTemplate:
                size = new SizeF(font.Size, font.Size);
                maker.Size = size;
                break;

            case PdfUnorderedMarkerStyle.CustomImage:
                size = new SizeF(font.Size, font.Size);
                maker.Size = size;
                break;

            default:
                // Glyph markers are laid out in ZapfDingbats at the item's font size. With a pen,
                // cbk is enlarged by two pen widths in each direction, so a 10 by 12 glyph with a
                // pen 1 wide gives 12 by 14.
                PdfFont mfont = new PdfFont(PdfFontFamily.ZapfDingbats, font.Size);
                res = sizer.Layout(maker.astq(), mfont, null, this.uru);
                maker.Size = res.ActualSize;
                if (maker.Pen != null)
                    res.cbk = new SizeF(res.ActualSize.Width + 2 * maker.Pen.Width, res.ActualSize.Height + 2 * maker.Pen.Width);
                break;
        }
        return res;
    }

    private PdfStringLayoutResult LayoutOrderedMarker(PdfListBase list, PdfListItem item, int number, Stack<ListNestingState> items, bool resize)
    {
        PdfSortedList sortedList = (list as PdfSortedList);
        PdfOrderedMarker marker = sortedList.Marker;
        marker.CurrentIndex = number;
        string str = string.Empty;

        // The style None leaves the item's own number empty.
        if (sortedList.Marker.Style != PdfNumberStyle.None)
        {
            str = sortedList.Marker.asrb() + sortedList.Marker.Suffix;
        }
        if (sortedList.MarkerHierarchy)
        {
            // Stack.ToArray returns the innermost parent first, so each ancestor's stored value is
            // put in front of the string. A parent storing "2" with delimiter "." in front of "3"
            // plus suffix gives "2.3" plus suffix. The walk stops at an unnumbered or unordered
            // ancestor, and also after including an ancestor that does not use MarkerHierarchy
            // itself.
            ListNestingState[] array = items.ToArray();
            for (int i = 0; i < array.Length; i++)
            {
                ListNestingState args1 = array[i];
                sortedList = (args1.usp() as PdfSortedList);
                if (sortedList == null || sortedList.Marker.Style == PdfNumberStyle.None)
                {
                    break;
                }
                str = args1.usq() + sortedList.Marker.Delimiter + str;
                if (!sortedList.MarkerHierarchy)
                {
                    break;
                }
            }
        }

        PdfStringLayouter sizer = new PdfStringLayouter();
        // sortedList was reused for the ancestors during the walk, so it is reset to the list that
        // is being laid out.
        sortedList = (list as PdfSortedList);
        marker = sortedList.Marker;
        PdfFontBase font = GetMarkerFont(marker, item);
        PdfStringFormat format = GetMarkerFormat(marker, item);
        SizeF size = new SizeF(this.uru.Width, this.uru.Height);
        // When drawing rather than measuring, the marker is laid out in the shared column width
        // and with column alignment, so its line breaks match DrawOrderedMarker.
        if (!resize)
        {
            size.Width = usa;
            format = this.GetOrderedMarkerFormat(marker, format);
        }

        PdfStringLayoutResult result = sizer.Layout(str, font, format, size);
        return result;
    }

    private PdfStringFormat GetOrderedMarkerFormat(PdfOrderedMarker mkr, PdfStringFormat format)
    {
        if (format != null)
        {
            // The format is cloned before alignment is changed, so the marker's or item's own
            // format is left unchanged.
            format = (PdfStringFormat)format.Clone();
        }
        else
        {
            format = new PdfStringFormat();
        }
        // Without a format of its own, an ordered marker is right-aligned against the text, or
        // left-aligned for right-to-left, so numbers of different widths line up.
        if (mkr.StringFormat == null)
        {
            format.Alignment = PdfTextAlignment.Right;
            if (mkr.RightToLeft)
            {
                format.Alignment = PdfTextAlignment.Left;
            }
        }
        // Without a page, the marker is always left-aligned.
        if (urt == null)
        {
            format = (PdfStringFormat)format.Clone();
            format.Alignment = PdfTextAlignment.Left;
        }
        return format;
    }

    private bool DrawMarker(PdfListBase list, PdfListItem item, PdfStringLayoutResult textFrag, float textY, float textX)
    {
        // When the list font is taller than the marker, the marker is moved down by half the
        // difference: font size 12 and marker height 8 move it down by 2.
        if ((list.Font != null) && (textFrag != null) && (list.Font.Size > textFrag.cbk.Height))
        {
            textY += (list.Font.Size / ((float)2)) - (textFrag.cbk.Height / ((float)2));
            textFrag.cbk.Height += textY;
        }
        if (list is PdfSortedList)
        {
            this.DrawOrderedMarker(list, textFrag, item, textX, textY);
        }
        else
        {
            this.DrawUnorderedMarker(list, textFrag, item, textX, textY);
        }
        // Always returns true, which LayoutItem stores in usy.
        return true;
    }

    private PdfStringLayoutResult DrawUnorderedMarker(PdfListBase list, PdfStringLayoutResult textFrag, PdfListItem item, float textX, float textY)
    {
        PdfList list2 = (list as PdfList);
        PdfMarker maker = list2.Marker;
        PdfFontBase font = GetMarkerFont(maker, item);
        PdfPen pen = GetMarkerPen(maker, item);
        PdfBrush bs = this.GetMarkerBrush(maker, item);
        PdfStringFormat format = GetMarkerFormat(maker, item);

        if (textFrag != null)
        {
            // The marker's right edge is placed at textX.
            PointF ptf = new PointF(textX - textFrag.ActualSize.Width, textY);
            maker.Size = textFrag.ActualSize;
            if (maker.Style == PdfUnorderedMarkerStyle.CustomString)
            {
                RectangleF rect = new RectangleF(ptf, textFrag.ActualSize);
                this.urk.btd(textFrag, font, pen, bs, rect, format);
                return null;
            }

            // The glyph is drawn in ZapfDingbats at the marker font's size, matching
            // LayoutUnorderedMarker.
            maker.UnicodeFont = new PdfFont(PdfFontFamily.ZapfDingbats, font.Size);
            maker.astq(this.urk, ptf, bs, pen);
        }
        else
        {
            // With no fragment, as for template and image markers, the marker is drawn as a square
            // as wide as the font size, ending at textX.
            maker.Size = new SizeF(font.Size, font.Size);
            PointF point = new PointF(textX - font.Size, textY);
            maker.astq(this.urk, point, bs, pen);
        }
        return null;
    }

    private PdfStringLayoutResult DrawOrderedMarker(PdfListBase list, PdfStringLayoutResult textFrag, PdfListItem item, float textX, float textY)
    {
        PdfSortedList sortedList = (list as PdfSortedList);
        PdfOrderedMarker marker = sortedList.Marker;
        PdfFontBase font = GetMarkerFont(marker, item);
        PdfStringFormat format = GetMarkerFormat(marker, item);

        PdfPen pen = GetMarkerPen(marker, item);
        PdfBrush bs = this.GetMarkerBrush(marker, item);
        // Ordered markers fill the column of width usa that ends at textX, and are aligned inside
        // it by GetOrderedMarkerFormat.
        PointF ptf = new PointF(textX - usa, textY);
        RectangleF point = new RectangleF(ptf, textFrag.ActualSize);
        point.Width = usa;
        format = this.GetOrderedMarkerFormat(marker, format);
        this.urk.btd(textFrag, font, pen, bs, point, format);
        return textFrag;
    }

    /// <summary>
    /// Priority is the marker's font, then the item's, then the current font. The choice is stored
    /// on the marker, so on later calls the marker's font wins over any item font.
    /// </summary>
    private PdfFontBase GetMarkerFont(PdfMarkerBase pdfMarker, PdfListItem item)
    {
        PdfFontBase font;
        if (pdfMarker.Font != null)
        {
            font = pdfMarker.Font;
        }
        else if (item.Font != null)
        {
            font = item.Font;
        }
        else
        {
            // Use current font.
            font = ury;
        }
        pdfMarker.Font = font;
        return font;
    }

    /// <summary>
    /// Same priority as GetMarkerFont, but nothing is stored on the marker.
    /// </summary>
    private PdfStringFormat GetMarkerFormat(PdfMarkerBase pdfMarker, PdfListItem item)
    {
        PdfStringFormat format;
        if (pdfMarker.StringFormat != null)
        {
            format = pdfMarker.StringFormat;
        }
        else if (item.StringFormat != null)
        {
            format = item.StringFormat;
        }
        else
        {
            // Use current string format.
            format = urz;
        }
        return format;
    }

    /// <summary>
    /// Same priority as GetMarkerFormat, using the current pen as the last choice.
    /// </summary>
    private PdfPen GetMarkerPen(PdfMarkerBase pdfMarker, PdfListItem item)
    {
        PdfPen pen;
        if (pdfMarker.Pen != null)
        {
            pen = pdfMarker.Pen;
        }
        else if (item.Pen != null)
        {
            pen = item.Pen;
        }
        else
        {
            // Use current pen.
            pen = urx;
        }
        return pen;
    }

    /// <summary>
    /// Same priority as GetMarkerPen, using the current brush as the last choice.
    /// </summary>
    private PdfBrush GetMarkerBrush(PdfMarkerBase pdfMarker, PdfListItem item)
    {
        PdfBrush brush;
        if (pdfMarker.Brush != null)
        {
            brush = pdfMarker.Brush;
        }
        else if (item.Brush != null)
        {
            brush = item.Brush;
        }
        else
        {
            // Use current brush.
            brush = urw;
        }
        return brush;
    }
}
