/*
 * Lays out a bulleted or numbered PDF list, including nested sublists, either on pages or on a
 * bare canvas. The public entry points build layout parameters with a OnePage format and pass them
 * to the inherited jcd. LayoutPage is the override that loops over pages, raising begin and end
 * page events and calling LayoutItems until uti is set or an event cancels. LayoutItems walks
 * items depth first and pushes the parent list, its index and its current brush, font, format and
 * pen onto utk before entering a sublist, then restores them on the way back. Because utl, utm,
 * utq and utj are fields, a layout cut off by the page bottom resumes at the same item on the next
 * page. LayoutItem measures and draws one item's marker and text, and saves any leftover text in
 * LayoutState for the continuation.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

internal partial class PdfListLayouter : GridLayouterBase
{
    /// <summary>
    /// Casts whatever the base's jca() returns; the as-cast yields null when that object is not a
    /// PdfListBase.
    /// </summary>
    public LanvoDex.Lists.PdfListBase GetList()
    {
        return jca() as LanvoDex.Lists.PdfListBase;
    }

    /// <summary>
    /// utk starts as an empty stack of parent entries. utr starts true so PaginateBounds may apply
    /// on later pages; RaiseBeginPageLayout sets it false once a begin-page handler has run.
    /// </summary>
    public PdfListLayouter(LanvoDex.Lists.PdfListBase list) : base(list)
    {
        utk = new System.Collections.Generic.Stack<ListStackEntry>();
        utr = true;
    }

    /// <summary>
    /// The zero-size rectangle marks bounds as unsized. LayoutPage expands such bounds to the page
    /// client area only when a page is present.
    /// </summary>
    public void LayoutAt(LanvoDex.Graphics.PdfCanvas canvas, float x, float y)
    {
        System.Drawing.PointF location = new System.Drawing.PointF(x, y);
        System.Drawing.RectangleF bounds = new System.Drawing.RectangleF(location, System.Drawing.SizeF.Empty);
        LayoutInBounds(canvas, bounds);
    }

    public void LayoutAtPoint(LanvoDex.Graphics.PdfCanvas canvas, System.Drawing.PointF location)
    {
        System.Drawing.RectangleF bounds = new System.Drawing.RectangleF(location, System.Drawing.SizeF.Empty);
        LayoutInBounds(canvas, bounds);
    }

    /// <summary>
    /// Stores the canvas in uth so drawing has a target even without a page. The OnePage format
    /// makes the LayoutPage loop stop after its first pass.
    /// </summary>
    public void LayoutInBounds(LanvoDex.Graphics.PdfCanvas canvas, System.Drawing.RectangleF bounds)
    {
        if (canvas == null)
        {
            // A null canvas is rejected before any field is changed.
            throw (new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("Bÿþéúÿ#Oöûÿÿ+-ÿÿ", 16)));
        }
        uth = canvas;
        LanvoDex.Graphics.PdfLayoutParams layoutParams = new LanvoDex.Graphics.PdfLayoutParams();
        layoutParams.Bounds = bounds;
        layoutParams.Format = new LanvoDex.Graphics.PdfTextLayout();
        layoutParams.Format.Layout = LanvoDex.Graphics.PdfLayoutType.OnePage;
        jcd(layoutParams);
    }

    /// <summary>
    /// Returns the page the list ended on and a rectangle from the start Y, using the height the
    /// list took.
    /// </summary>
    protected override LanvoDex.Graphics.PdfLayoutResult LayoutPage(LanvoDex.Graphics.PdfLayoutParams param)
    {
        utp = param.Page;
        uto = param.Bounds;
        System.Drawing.RectangleF startBounds = param.Bounds;
        // An empty size means the rest of the page is used. For example, a 500x700 client area
        // with bounds at (50,100) gives 450x600.
        if (startBounds.Size == System.Drawing.SizeF.Empty && utp != null)
        {
            uto.Size = utp.GetClientSize();
            uto.Width -= uto.X;
            uto.Height -= uto.Y;
        }
        if (utp != null)
        {
            // A page's own canvas replaces any canvas stored by LayoutInBounds.
            uth = utp.Canvas;
        }

        // uuq false means no item is half laid out. uur records the top Y used for the result
        // rectangle.
        LayoutState state = new LayoutState();
        state.uuq = false;
        state.uur = uto.Y;
        utj = GetList();
        // utm is the running horizontal indent. It grows by each nested sublist's Indent and
        // shrinks again when that sublist is left.
        utm = GetList().Indent;
        // Copies only the non-null list styles. Brush and font then get defaults when the list
        // leaves them null, but pen and string format may stay null.
        ApplyListStyle(GetList());
        if (GetList().Brush == null)
        {
            uts = LanvoDex.Graphics.PdfBrushes.Black;
        }
        if (GetList().Font == null)
        {
            utu = LanvoDex.PdfNewDocument.DefaultFont;
        }
        // All numbers of a sorted list share one column whose width is the widest marker. This
        // keeps item text aligned regardless of how many digits a number has.
        if (utj is LanvoDex.Lists.PdfSortedList)
        {
            utw = GetMarkerMaxWidth(utj as LanvoDex.Lists.PdfSortedList, utk);
        }
        bool onePage = param.Format.Layout == LanvoDex.Graphics.PdfLayoutType.OnePage;

        while (!uti)
        {
            // A begin-page handler may cancel the page and may replace uto with its own bounds.
            bool cancel = RaiseBeginPageLayout(uto, utp, utj);
            state.uur = uto.Y;
            LanvoDex.Lists.ListEndPageLayoutEventArgs endArgs = null;
            if (!cancel)
            {
                // LayoutItems returns either with uti set, when every item is done, or with
                // state.uuq set, when an item overflowed the page.
                state = LayoutItems(state);
                endArgs = RaiseEndPageLayout(uto, utp, utj);
                // A null result means no page or no end-page event, which counts as not cancelled.
                if (endArgs == null)
                {
                    cancel = false;
                }
                else
                {
                    cancel = endArgs.Cancel;
                }
            }

            // A OnePage layout or a cancel stops here even if items remain. The remaining position
            // stays in the fields.
            if (onePage || cancel)
            {
                break;
            }
            // Without a page there is nothing to advance to. When uti is already set, continue
            // re-tests the loop condition and ends the loop.
            if (utp == null || uti)
            {
                continue;
            }

            // Uses the next page chosen by the end-page handler when it gives one, and otherwise
            // asks the inherited jcd for one.
            if (endArgs == null || endArgs.NextPage == null)
            {
                utp = jcd(utp);
            }
            else
            {
                utp = endArgs.NextPage;
            }
            uth = utp.Canvas;

            // Applies the same empty-size rule to the new page using the caller's original bounds.
            // After an overflow LayoutItem set uto.Y to 0, so the height becomes the full client
            // height.
            System.Drawing.RectangleF pageBounds = param.Bounds;
            if (pageBounds.Size == System.Drawing.SizeF.Empty)
            {
                uto.Size = utp.GetClientSize();
                uto.Width -= uto.X;
                uto.Height -= uto.Y;
            }
            // PaginateBounds applies only while utr is true, so bounds set by a begin-page handler
            // are not overwritten.
            if (param.Format != null && param.Format.UsePaginateBounds && utr)
            {
                uto = param.Format.PaginateBounds;
            }
        }

        // Clearing the stack means a later layout does not start inside an old sublist.
        utk.Clear();
        // utn is the total height stored by LayoutItems when the last item was finished.
        System.Drawing.RectangleF resultBounds = new System.Drawing.RectangleF(uto.X, state.uur, uto.Width, utn);
        LanvoDex.Graphics.PdfLayoutResult result = new LanvoDex.Graphics.PdfLayoutResult(utp, resultBounds);
        return result;
    }

    /// <summary>
    /// Measures every item's marker with measureOnly set, so each marker is measured against the
    /// full utq width. Item i is numbered i + StartNumber. An empty list returns -1.
    /// </summary>
    private float GetMarkerMaxWidth(LanvoDex.Lists.PdfSortedList list, System.Collections.Generic.Stack<ListStackEntry> stack)
    {
        float maxWidth = -1f;
        LanvoDex.Graphics.PdfStringLayoutResult markerResult;
        for (int i = 0; i < list.Items.Count; i++)
        {
            markerResult = CreateOrderedMarkerResult(list, list.Items[i], i + list.Marker.StartNumber, stack, true);
            if (maxWidth < markerResult.ActualSize.Width)
            {
                maxWidth = markerResult.ActualSize.Width;
            }
        }
        return maxWidth;
    }

    /// <summary>
    /// Only non-null values replace the current style, so a sublist without its own settings
    /// inherits the style in effect above it.
    /// </summary>
    private void ApplyListStyle(LanvoDex.Lists.PdfListBase list)
    {
        if (list.Brush != null)
        {
            uts = list.Brush;
        }
        if (list.Pen != null)
        {
            utt = list.Pen;
        }
        if (list.Font != null)
        {
            utu = list.Font;
        }
        if (list.StringFormat != null)
        {
            utv = list.StringFormat;
        }
    }

    /// <summary>
    /// LayoutItems calls this for the parent item just before ApplyListStyle for its sublist. The
    /// sublist therefore inherits the item's style unless the sublist sets its own.
    /// </summary>
    private void ApplyItemStyle(LanvoDex.Lists.PdfListItem item)
    {
        if (item.Brush != null)
        {
            uts = item.Brush;
        }
        if (item.Pen != null)
        {
            utt = item.Pen;
        }
        if (item.Font != null)
        {
            utu = item.Font;
        }
        if (item.StringFormat != null)
        {
            utv = item.StringFormat;
        }
    }

    /// <summary>
    /// Walks the list tree iteratively, using utl as the index within utj. Because it resumes at
    /// utl, a continued page restarts at the item that overflowed.
    /// </summary>
    private LayoutState LayoutItems(LayoutState state)
    {
        float itemHeight = 0;
        float totalHeight = 0;
        float y = uto.Y;
        float x = uto.X;
        // utq is the space left for content: the bounds minus the current indent, and later
        // reduced in height as items are placed.
        utq = uto.Size;
        utq.Width -= utm;

        for (; ; )
        {
            if (utl < utj.Items.Count)
            {
                LanvoDex.Lists.PdfListItem item = utj.Items[utl];
                // The begin-item event is skipped when an item is resuming after a page break, so
                // each item raises it once.
                if (utp != null && !state.uuq)
                {
                    RaiseBeginItemLayout(item, utp);
                }
                LayoutItem(ref state, x, utj, utl, utm, utk, item, ref itemHeight, ref y);
                totalHeight += itemHeight;
                // Returns on overflow without incrementing utl, so the next page repeats this item
                // using the remainder saved in state.
                if (state.uuq)
                {
                    return state;
                }
                if (utp != null)
                {
                    RaiseEndItemLayout(item, utp);
                }
                // Clears the marker-drawn flag so the next item gets its marker.
                state.uuu = false;

                if (item.SubList != null && item.SubList.Items.Count > 0)
                {
                    // Before descending, the parent list, its index and the current brush, font,
                    // format and pen are saved. For a sorted parent, the entry also stores the
                    // value of the marker's asty() for this index and the parent's column width
                    // utw.
                    if (utj is LanvoDex.Lists.PdfSortedList)
                    {
                        LanvoDex.Lists.PdfSortedList sortedList = utj as LanvoDex.Lists.PdfSortedList;
                        sortedList.Marker.CurrentIndex = utl;
                        ListStackEntry sortedEntry = new ListStackEntry(utj, utl, sortedList.Marker.asty());
                        sortedEntry.uuk(uts);
                        sortedEntry.uuk(utu);
                        sortedEntry.uuk(utv);
                        sortedEntry.uuk(utt);
                        sortedEntry.uui = utw;
                        utk.Push(sortedEntry);
                    }
                    else
                    {
                        ListStackEntry entry = new ListStackEntry(utj, utl);
                        entry.uuk(uts);
                        entry.uuk(utu);
                        entry.uuk(utv);
                        entry.uuk(utt);
                        utk.Push(entry);
                    }

                    // Switches the walk to the sublist. Its style is applied below, after the
                    // parent's style has been saved.
                    utj = item.SubList;
                    if (utj is LanvoDex.Lists.PdfSortedList)
                    {
                        utw = GetMarkerMaxWidth(utj as LanvoDex.Lists.PdfSortedList, utk);
                    }
                    // Setting -1 makes the utl++ below start the sublist at index 0.
                    utl = -1;
                    // Example: a parent indent of 10 and a sublist Indent of 15 give utm 25, and
                    // utq.Width shrinks by another 15.
                    utm += utj.Indent;
                    utq.Width -= utj.Indent;
                    ApplyItemStyle(item);
                    ApplyListStyle(utj);
                }
                utl++;
            }
            else if (utk.Count != 0)
            {
                // The sublist is finished. The parent resumes at the next index, and the child's
                // indent is subtracted while utj still refers to the child, before utj is
                // restored.
                ListStackEntry parent = utk.Pop();
                utl = parent.uuj() + 1;
                utm -= utj.Indent;
                utq.Width += utj.Indent;
                utw = parent.uui;
                uts = parent.uun();
                utt = parent.uuk();
                utu = parent.uuo();
                utv = parent.uup();
                utj = parent.uul();
            }
            else
            {
                // totalHeight is local, so after a page break it counts only the items placed in
                // this call.
                utn = totalHeight;
                uti = true;
                return state;
            }
        }
    }

    /// <summary>
    /// height and y come in as the previous item's height and top and go out as this item's. On
    /// overflow both are reset to 0 so the continuation starts at the top of the next page.
    /// </summary>
    private void LayoutItem(ref LayoutState state, float x, LanvoDex.Lists.PdfListBase list, int index, float indent, System.Collections.Generic.Stack<ListStackEntry> stack, LanvoDex.Lists.PdfListItem item, ref float height, ref float y)
    {
        LanvoDex.Graphics.PdfStringLayouter layouter = new LanvoDex.Graphics.PdfStringLayouter();
        LanvoDex.Graphics.PdfStringLayoutResult markerResult = null;
        LanvoDex.Graphics.PdfStringLayoutResult textResult = null;
        float textIndent = list.TextIndent;
        // Example: a previous item at top 100 with height 14 puts this item at top 114.
        float top = height + y;
        float left = indent + x;
        float textHeight = 0f;
        float markerHeight = 0f;
        System.Drawing.SizeF textSize = utq;
        string text = item.Text;
        string markerText = null;

        // Item-level brush, pen, font and format override the current style for this item only;
        // the fields are not changed.
        LanvoDex.Graphics.PdfBrush brush = uts;
        if (item.Brush != null)
        {
            brush = item.Brush;
        }
        LanvoDex.Graphics.PdfPen pen = utt;
        if (item.Pen != null)
        {
            pen = item.Pen;
        }
        LanvoDex.Graphics.PdfFontBase font = utu;
        if (item.Font != null)
        {
            font = item.Font;
        }
        LanvoDex.Graphics.PdfStringFormat format = utv;
        if (item.StringFormat != null)
        {
            format = item.StringFormat;
        }

        // The available width must be at least the font size. This is enforced only when laying
        // out on a page.
        if (utq.Width <= 0f || utq.Width < font.Size)
        {
            if (utp != null)
            {
                throw new System.Exception(LanvoDex.Actions.PdfNamedAction.b("", 14));
            }
        }

        // Remaining height shrinks by the previous item's height, so utq.Height tracks the space
        // left on the page.
        utq.Height -= height;
        LanvoDex.Lists.PdfMarkerBase marker = null;
        if (list is LanvoDex.Lists.PdfList)
        {
            marker = (list as LanvoDex.Lists.PdfList).Marker;
        }
        else
        {
            marker = (list as LanvoDex.Lists.PdfSortedList).Marker;
        }

        // When resuming, the saved text and marker remainders replace the item's full text.
        if (state.uuq)
        {
            text = state.uus;
            markerText = state.uut;
        }

        bool fits = true;
        // Leftover custom-string marker text is laid out directly, and its width pushes the text
        // start to the right.
        if (markerText != null && marker is LanvoDex.Lists.PdfMarker && (marker as LanvoDex.Lists.PdfMarker).Style == LanvoDex.Lists.PdfUnorderedMarkerStyle.CustomString)
        {
            markerResult = layouter.Layout(markerText, GetMarkerFont(marker, item), GetMarkerStringFormat(marker, item), utq);
            left += markerResult.ActualSize.Width;
            state.uuv = markerResult.ActualSize.Width;
            markerHeight = markerResult.ActualSize.Height;
            fits = true;
        }
        else
        {
            markerResult = CreateMarkerResult(index, list, stack, item);
            if (markerResult != null)
            {
                // Sorted lists advance by the shared column width utw rather than this marker's
                // own width, so item texts line up.
                if (list is LanvoDex.Lists.PdfSortedList)
                {
                    left += utw;
                    state.uuv = utw;
                }
                else
                {
                    left += markerResult.ActualSize.Width;
                    state.uuv = markerResult.ActualSize.Width;
                }
                markerHeight = markerResult.ActualSize.Height;
                if (utp != null)
                {
                    // The marker must be strictly shorter than the remaining height. For example,
                    // a marker 12 high does not fit in 10.
                    fits = markerHeight < utq.Height;
                }
                if (markerResult.Empty)
                {
                    fits = false;
                }
            }
            else
            {
                // A null result happens for template and image markers.
                // CreateUnorderedMarkerResult gave those a square of the font size.
                LanvoDex.Lists.PdfMarker bullet = marker as LanvoDex.Lists.PdfMarker;
                left += bullet.Size.Width;
                state.uuv = bullet.Size.Width;
                markerHeight = bullet.Size.Height;
                if (utp != null)
                {
                    fits = markerHeight < utq.Height;
                }
            }
        }

        // markerText is set only when resuming, so on every first pass of an item fits becomes
        // true here, whatever the height checks above found.
        if (markerText == null || markerText == string.Empty)
        {
            fits = true;
        }

        if (text != null && fits)
        {
            // Example: utq.Width 400, marker width 20 and list TextIndent 5 give a text width of
            // 375. A non-zero item TextIndent replaces the list's.
            textSize = utq;
            textSize.Width -= state.uuv;
            if (item.TextIndent != 0f)
            {
                textSize.Width -= item.TextIndent;
            }
            else
            {
                textSize.Width -= textIndent;
            }

            if (textSize.Width <= 0f || textSize.Width < font.Size)
            {
                if (utp != null)
                {
                    throw new System.Exception(LanvoDex.Actions.PdfNamedAction.b("", 14));
                }
            }

            float textLeft = left;
            // With right-to-left markers the text starts before the marker width instead of after
            // it.
            if (marker.RightToLeft)
            {
                textLeft -= state.uuv;
                if (format != null && (format.Alignment == LanvoDex.Graphics.PdfTextAlignment.Right || format.Alignment == LanvoDex.Graphics.PdfTextAlignment.Center))
                {
                    textLeft -= indent;
                }
            }
            else if (item.TextIndent != 0f)
            {
                textLeft += item.TextIndent;
            }
            else
            {
                textLeft += textIndent;
            }

            // Without a page the format is cloned before forcing left alignment, so the shared
            // format object keeps its alignment.
            if (utp == null && format != null)
            {
                format = (LanvoDex.Graphics.PdfStringFormat)format.Clone();
                format.Alignment = LanvoDex.Graphics.PdfTextAlignment.Left;
            }

            textResult = layouter.Layout(text, font, format, textSize);
            System.Drawing.RectangleF textBounds = new System.Drawing.RectangleF(textLeft, top, textSize.Width, textSize.Height);
            // Passes the text layout and the resolved style to the canvas's btc with the text
            // rectangle.
            uth.btc(textResult, font, pen, brush, textBounds, format);
            y = top;
            textHeight = textResult.ActualSize.Height;
        }

        // The row height is the taller of the text and the marker.
        if (textHeight < markerHeight)
        {
            height = markerHeight;
        }
        else
        {
            height = textHeight;
        }

        // The item is complete only if neither text nor marker has a remainder and the marker
        // fitted.
        bool textLeftOver = textResult != null && !IsNullOrEmpty(textResult.Remainder);
        bool markerLeftOver = markerResult != null && !IsNullOrEmpty(markerResult.Remainder);
        if (!textLeftOver && !markerLeftOver && fits)
        {
            state.uuq = false;
        }
        else
        {
            // Zeroing y, height, uur and uto.Y makes the next page's LayoutItems start this item
            // at the page top.
            y = 0f;
            height = 0f;
            if (textResult != null)
            {
                state.uus = textResult.Remainder;
                // If nothing of the text was placed, fits is cleared so the marker is not drawn on
                // this page and is drawn with the continuation.
                if (textResult.Remainder == item.Text)
                {
                    fits = false;
                }
            }
            else if (fits)
            {
                state.uus = null;
            }
            else
            {
                // When the marker did not fit and no text was laid out, the whole item text is
                // deferred.
                state.uus = item.Text;
            }

            if (markerResult != null)
            {
                state.uut = markerResult.Remainder;
            }
            else
            {
                state.uut = null;
            }
            state.uuq = true;
            state.uur = 0f;
            uto.Y = 0f;
        }

        // uuw is the x coordinate handed to DrawMarker. Example for Center: left 50, text width
        // 300 and actual width 100 give 50 + 150 - 50 = 150.
        if (textResult != null)
        {
            state.uuw = left;
            if (format != null)
            {
                switch (format.Alignment)
                {
                    case LanvoDex.Graphics.PdfTextAlignment.Center:
                        state.uuw = left + textSize.Width / 2f - textResult.ActualSize.Width / 2f;
                        break;
                    case LanvoDex.Graphics.PdfTextAlignment.Right:
                        state.uuw = left + textSize.Width - textResult.ActualSize.Width;
                        break;
                }
            }
            // For right-to-left markers the marker is placed after the end of the text plus the
            // text indent.
            if (marker.RightToLeft)
            {
                state.uuw += textResult.ActualSize.Width;
                if (item.TextIndent != 0f)
                {
                    state.uuw += item.TextIndent;
                }
                else
                {
                    state.uuw += textIndent;
                }
                if (format != null && (format.Alignment == LanvoDex.Graphics.PdfTextAlignment.Right || format.Alignment == LanvoDex.Graphics.PdfTextAlignment.Center))
                {
                    state.uuw -= indent;
                }
            }
        }

        // Custom-string markers are drawn whenever a result exists, including continued pieces.
        // The return skips the once-per-item draw below.
        if (marker is LanvoDex.Lists.PdfMarker && (marker as LanvoDex.Lists.PdfMarker).Style == LanvoDex.Lists.PdfUnorderedMarkerStyle.CustomString)
        {
            if (markerResult != null)
            {
                DrawMarker(list, item, markerResult, top, state.uuw);
                state.uuu = true;
                state.uuv = markerResult.ActualSize.Width;
            }
            return;
        }

        // Other markers are drawn once per item. uuu keeps a continued item from drawing its
        // marker again.
        if (fits && !state.uuu)
        {
            state.uuu = DrawMarker(list, item, markerResult, top, state.uuw);
            if (list is LanvoDex.Lists.PdfSortedList)
            {
                state.uuv = markerResult.ActualSize.Width;
            }
            else
            {
                state.uuv = (marker as LanvoDex.Lists.PdfMarker).Size.Width;
            }
        }
    }

    /// <summary>
    /// Treats null and the empty string alike, the same test as string.IsNullOrEmpty.
    /// </summary>
    private static bool IsNullOrEmpty(string text)
    {
        if (text != null)
        {
            return (text == string.Empty);
        }
        return true;
    }

    /// <summary>
    /// Raised through the list's asul after the item and its marker have been laid out.
    /// </summary>
    private void RaiseEndItemLayout(LanvoDex.Lists.PdfListItem item, LanvoDex.PdfPageBase page)
    {
        LanvoDex.Lists.EndItemLayoutEventArgs args = new LanvoDex.Lists.EndItemLayoutEventArgs(item, page);
        GetList().asul(args);
    }

    /// <summary>
    /// Raised before the item is laid out, but not when the item is resuming after a page break.
    /// </summary>
    private void RaiseBeginItemLayout(LanvoDex.Lists.PdfListItem item, LanvoDex.PdfPageBase page)
    {
        LanvoDex.Lists.BeginItemLayoutEventArgs args = new LanvoDex.Lists.BeginItemLayoutEventArgs(item, page);
        GetList().asul(args);
    }

    /// <summary>
    /// Returns null when there is no page or the list's RaiseEndPageLayout flag is off. LayoutPage
    /// treats that as no cancel and no chosen next page.
    /// </summary>
    private LanvoDex.Lists.ListEndPageLayoutEventArgs RaiseEndPageLayout(System.Drawing.RectangleF bounds, LanvoDex.PdfPageBase page, LanvoDex.Lists.PdfListBase list)
    {
        LanvoDex.Lists.ListEndPageLayoutEventArgs args = null;
        if (page != null)
        {
            if (GetList().RaiseEndPageLayout)
            {
                LanvoDex.Graphics.PdfLayoutResult layoutResult = new LanvoDex.Graphics.PdfLayoutResult(page, bounds);
                args = new LanvoDex.Lists.ListEndPageLayoutEventArgs(layoutResult, list);
                GetList().bhq((LanvoDex.Graphics.EndPageLayoutEventArgs)args);
            }
        }
        return args;
    }

    /// <summary>
    /// A handler's bounds replace uto. Clearing utr stops LayoutPage from swapping in
    /// PaginateBounds afterwards.
    /// </summary>
    private bool RaiseBeginPageLayout(System.Drawing.RectangleF bounds, LanvoDex.PdfPageBase page, LanvoDex.Lists.PdfListBase list)
    {
        bool cancel = false;
        if (page != null)
        {
            if (GetList().RaiseBeginPageLayout)
            {
                LanvoDex.Lists.ListBeginPageLayoutEventArgs args = new LanvoDex.Lists.ListBeginPageLayoutEventArgs(bounds, page, list);
                GetList().bhq((LanvoDex.Graphics.BeginPageLayoutEventArgs)args);
                cancel = args.Cancel;
                uto = args.Bounds;
                utr = false;
            }
        }
        return cancel;
    }

    /// <summary>
    /// Sorted lists get a numbered marker for the given index. For other lists the size filled in
    /// by the unordered helper is discarded here.
    /// </summary>
    private LanvoDex.Graphics.PdfStringLayoutResult CreateMarkerResult(int index, LanvoDex.Lists.PdfListBase list, System.Collections.Generic.Stack<ListStackEntry> stack, LanvoDex.Lists.PdfListItem item)
    {
        if (list is LanvoDex.Lists.PdfSortedList)
        {
            return CreateOrderedMarkerResult(list, item, index, stack, false);
        }
        System.Drawing.SizeF markerSize = System.Drawing.SizeF.Empty;
        return CreateUnorderedMarkerResult(list, item, ref markerSize);
    }

    /// <summary>
    /// Custom strings lay out the marker's Text. Templates and images return null with a font-size
    /// square. Other styles lay out the marker's glyph in a symbol font. With a pen, ccm grows by
    /// the pen width on each side; for example, an 8x10 glyph with pen width 1 gives 10x12.
    /// </summary>
    private LanvoDex.Graphics.PdfStringLayoutResult CreateUnorderedMarkerResult(LanvoDex.Lists.PdfListBase list, LanvoDex.Lists.PdfListItem item, ref System.Drawing.SizeF markerSize)
    {
        LanvoDex.Lists.PdfMarker marker = (list as LanvoDex.Lists.PdfList).Marker;
        LanvoDex.Graphics.PdfStringLayoutResult result = null;
        LanvoDex.Graphics.PdfFontBase font = GetMarkerFont(marker, item);
        LanvoDex.Graphics.PdfStringFormat format = GetMarkerStringFormat(marker, item);
        LanvoDex.Graphics.PdfStringLayouter layouter = new LanvoDex.Graphics.PdfStringLayouter();
        LanvoDex.Lists.PdfUnorderedMarkerStyle style = marker.Style;
        switch (style)
        {
            case LanvoDex.Lists.PdfUnorderedMarkerStyle.CustomString:
                result = layouter.Layout((marker.Text), font, format, utq);
                break;
            case LanvoDex.Lists.PdfUnorderedMarkerStyle.CustomTemplate:
                markerSize = new System.Drawing.SizeF(font.Size, font.Size);
                marker.Size = markerSize;
                break;
            case LanvoDex.Lists.PdfUnorderedMarkerStyle.CustomImage:
                markerSize = new System.Drawing.SizeF(font.Size, font.Size);
                marker.Size = markerSize;
                break;
            default:
                LanvoDex.Graphics.PdfFont symbolFont = new LanvoDex.Graphics.PdfFont(LanvoDex.Graphics.PdfFontFamily.ZapfDingbats, font.Size);
                result = layouter.Layout((marker.aswp()), symbolFont, null, utq);
                marker.Size = result.ActualSize;
                if (marker.Pen != null)
                {
                    result.ccm = new System.Drawing.SizeF(result.ActualSize.Width + 2 * marker.Pen.Width, result.ActualSize.Height + 2 * marker.Pen.Width);
                }
                break;
        }

        return result;
    }

    /// <summary>
    /// When MarkerHierarchy is on, Stack.ToArray yields the nearest parent first. Each parent's
    /// uum() and delimiter are prefixed until a parent is not sorted, has style None, or has
    /// hierarchy off; that last parent is still included.
    /// </summary>
    private LanvoDex.Graphics.PdfStringLayoutResult CreateOrderedMarkerResult(LanvoDex.Lists.PdfListBase list, LanvoDex.Lists.PdfListItem item, int index, System.Collections.Generic.Stack<ListStackEntry> stack, bool measureOnly)
    {
        LanvoDex.Lists.PdfSortedList sortedList = list as LanvoDex.Lists.PdfSortedList;
        LanvoDex.Lists.PdfOrderedMarker marker = sortedList.Marker;
        marker.CurrentIndex = index;
        string markerText = string.Empty;
        if (sortedList.Marker.Style != LanvoDex.Lists.PdfOrderedMarkerStyle.None)
        {
            markerText = sortedList.Marker.asty() + sortedList.Marker.Suffix;
        }

        if (sortedList.MarkerHierarchy)
        {
            ListStackEntry[] entries = stack.ToArray();
            for (int i = 0; i < entries.Length; i++)
            {
                ListStackEntry entry = entries[i];
                sortedList = entry.uul() as LanvoDex.Lists.PdfSortedList;
                if (sortedList == null || sortedList.Marker.Style == LanvoDex.Lists.PdfOrderedMarkerStyle.None)
                {
                    break;
                }
                marker = sortedList.Marker;
                markerText = entry.uum() + marker.Delimiter + markerText;
                if (!sortedList.MarkerHierarchy)
                {
                    break;
                }
            }
        }

        LanvoDex.Graphics.PdfStringLayouter layouter = new LanvoDex.Graphics.PdfStringLayouter();
        // The loop reassigned sortedList and marker, so both are reset to this list's own before
        // measuring.
        sortedList = list as LanvoDex.Lists.PdfSortedList;
        marker = sortedList.Marker;
        LanvoDex.Graphics.PdfFontBase font = GetMarkerFont(marker, item);
        LanvoDex.Graphics.PdfStringFormat format = GetMarkerStringFormat(marker, item);
        System.Drawing.SizeF size = new System.Drawing.SizeF(utq.Width, utq.Height);
        // When drawing rather than measuring, the width is the shared column utw and the format is
        // aligned by GetMarkerFormat.
        if (!measureOnly)
        {
            size.Width = utw;
            format = GetMarkerFormat(marker, format);
        }

        LanvoDex.Graphics.PdfStringLayoutResult result = layouter.Layout(markerText, font, format, size);
        return result;
    }

    /// <summary>
    /// Always returns a new format, so the caller's format is not changed. Right alignment, or left
    /// for right-to-left, is the default only when the marker has no format of its own. Without a
    /// page, alignment is forced to Left.
    /// </summary>
    private LanvoDex.Graphics.PdfStringFormat GetMarkerFormat(LanvoDex.Lists.PdfOrderedMarker marker, LanvoDex.Graphics.PdfStringFormat format)
    {
        if (format != null)
        {
            format = (LanvoDex.Graphics.PdfStringFormat)format.Clone();
        }
        else
        {
            format = new LanvoDex.Graphics.PdfStringFormat();
        }

        if (marker.StringFormat == null)
        {
            format.Alignment = LanvoDex.Graphics.PdfTextAlignment.Right;
            if (marker.RightToLeft)
            {
                format.Alignment = LanvoDex.Graphics.PdfTextAlignment.Left;
            }
        }

        if (utp == null && format != null)
        {
            format = (LanvoDex.Graphics.PdfStringFormat)format.Clone();
            format.Alignment = LanvoDex.Graphics.PdfTextAlignment.Left;
        }

        return format;
    }

    /// <summary>
    /// When the list font is taller than the marker's ccm height, y moves down by half the
    /// difference. For example, a font of 12 and a height of 8 give y + 2. Always returns true.
    /// </summary>
    private bool DrawMarker(LanvoDex.Lists.PdfListBase list, LanvoDex.Lists.PdfListItem item, LanvoDex.Graphics.PdfStringLayoutResult markerResult, float y, float x)
    {
        if (!(list is LanvoDex.Lists.PdfSortedList))
        {
            if (list.Font != null)
            {
                if (markerResult != null)
                {
                    if (list.Font.Size > markerResult.ccm.Height)
                    {
                        y = y + list.Font.Size / 2 - markerResult.ccm.Height / 2;
                        markerResult.ccm.Height = markerResult.ccm.Height + y;
                    }
                }
            }
            DrawUnorderedMarker(list, markerResult, item, x, y);
        }
        else
        {
            if (list.Font != null)
            {
                if (markerResult != null)
                {
                    if (list.Font.Size > markerResult.ccm.Height)
                    {
                        y = y + list.Font.Size / 2 - markerResult.ccm.Height / 2;
                        markerResult.ccm.Height = markerResult.ccm.Height + y;
                    }
                }
            }
            this.DrawOrderedMarker(list, markerResult, item, x, y);
        }

        return true;
    }

    /// <summary>
    /// The marker is placed so it ends at x. The shown code always returns null.
    /// </summary>
    private LanvoDex.Graphics.PdfStringLayoutResult DrawUnorderedMarker(LanvoDex.Lists.PdfListBase list, LanvoDex.Graphics.PdfStringLayoutResult markerResult, LanvoDex.Lists.PdfListItem item, float x, float y)
    {
        LanvoDex.Lists.PdfList unorderedList = list as LanvoDex.Lists.PdfList;
        LanvoDex.Lists.PdfMarker marker = unorderedList.Marker;
        LanvoDex.Graphics.PdfFontBase font = GetMarkerFont(marker, item);
        LanvoDex.Graphics.PdfPen pen = GetMarkerPen((LanvoDex.Lists.PdfMarkerBase)marker, item);
        LanvoDex.Graphics.PdfBrush brush = GetMarkerBrush((LanvoDex.Lists.PdfMarkerBase)marker, item);
        LanvoDex.Graphics.PdfStringFormat format = GetMarkerStringFormat(marker, item);
        if (markerResult != null)
        {
            System.Drawing.PointF location = new System.Drawing.PointF(x - markerResult.ActualSize.Width, y);
            marker.Size = markerResult.ActualSize;
            if (marker.Style == LanvoDex.Lists.PdfUnorderedMarkerStyle.CustomString)
            {
                System.Drawing.RectangleF bounds = new System.Drawing.RectangleF(location, markerResult.ActualSize);
                uth.btc(markerResult, font, pen, brush, bounds, format);
            }
            else
            {
                LanvoDex.Graphics.PdfFont symbolFont = new LanvoDex.Graphics.PdfFont(LanvoDex.Graphics.PdfFontFamily.ZapfDingbats, font.Size);
                marker.UnicodeFont = (LanvoDex.Graphics.PdfFontBase)symbolFont;
                marker.aswp(uth, location, brush, pen);
            }
        }
        else
        {
            // With no layout result, a font-size square is drawn ending at x.
            marker.Size = new System.Drawing.SizeF(font.Size, font.Size);
            System.Drawing.PointF location = new System.Drawing.PointF(x - font.Size, y);
            marker.aswp(uth, location, brush, pen);
        }

        return null;
    }

    /// <summary>
    /// Draws the number in a box of width utw ending at x, with the alignment from GetMarkerFormat.
    /// </summary>
    private LanvoDex.Graphics.PdfStringLayoutResult DrawOrderedMarker(LanvoDex.Lists.PdfListBase list, LanvoDex.Graphics.PdfStringLayoutResult markerResult, LanvoDex.Lists.PdfListItem item, float x, float y)
    {
        LanvoDex.Lists.PdfSortedList sortedList = list as LanvoDex.Lists.PdfSortedList;
        LanvoDex.Lists.PdfOrderedMarker marker = sortedList.Marker;
        LanvoDex.Graphics.PdfFontBase font = GetMarkerFont(marker, item);
        LanvoDex.Graphics.PdfStringFormat format = GetMarkerStringFormat(marker, item);
        LanvoDex.Graphics.PdfPen pen = GetMarkerPen((LanvoDex.Lists.PdfMarkerBase)marker, item);
        LanvoDex.Graphics.PdfBrush brush = GetMarkerBrush((LanvoDex.Lists.PdfMarkerBase)marker, item);
        System.Drawing.PointF location = new System.Drawing.PointF(x - utw, y);
        System.Drawing.RectangleF bounds = new System.Drawing.RectangleF(location, markerResult.ActualSize);
        bounds.Width = utw;
        format = this.GetMarkerFormat(marker, format);
        uth.btc(markerResult, font, pen, brush, bounds, format);
        return markerResult;
    }

    /// <summary>
    /// Precedence is the marker's font, then the item's, then utu. The chosen font is written back
    /// to marker.Font, so later calls for other items find it already set on the marker.
    /// </summary>
    private LanvoDex.Graphics.PdfFontBase GetMarkerFont(LanvoDex.Lists.PdfMarkerBase marker, LanvoDex.Lists.PdfListItem item)
    {
        LanvoDex.Graphics.PdfFontBase result = marker.Font;
        if (marker.Font == null)
        {
            result = item.Font;
            if (item.Font == null)
            {
                result = utu;
            }
        }
        marker.Font = result;
        return result;
    }

    /// <summary>
    /// Precedence is the marker's format, then the item's, then utv. Unlike the font, nothing is
    /// written back.
    /// </summary>
    private LanvoDex.Graphics.PdfStringFormat GetMarkerStringFormat(LanvoDex.Lists.PdfMarkerBase marker, LanvoDex.Lists.PdfListItem item)
    {
        LanvoDex.Graphics.PdfStringFormat result = marker.StringFormat;
        if (marker.StringFormat == null)
        {
            result = item.StringFormat;
            if (item.StringFormat == null)
            {
                result = utv;
            }
        }
        return result;
    }

    /// <summary>
    /// Precedence is the marker's pen, then the item's, then utt.
    /// </summary>
    private LanvoDex.Graphics.PdfPen GetMarkerPen(LanvoDex.Lists.PdfMarkerBase marker, LanvoDex.Lists.PdfListItem item)
    {
        LanvoDex.Graphics.PdfPen result = marker.Pen;
        if (marker.Pen == null)
        {
            result = item.Pen;
            if (item.Pen == null)
            {
                result = utt;
            }
        }
        return result;
    }

    /// <summary>
    /// Precedence is the marker's brush, then the item's, then uts.
    /// </summary>
    private LanvoDex.Graphics.PdfBrush GetMarkerBrush(LanvoDex.Lists.PdfMarkerBase marker, LanvoDex.Lists.PdfListItem item)
    {
        LanvoDex.Graphics.PdfBrush result = marker.Brush;
        if (marker.Brush == null)
        {
            result = item.Brush;
            if (item.Brush == null)
            {
                result = uts;
            }
        }
        return result;
    }
}
