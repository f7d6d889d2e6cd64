/*
 * Lays out a list, including nested sublists, onto a single canvas or across a sequence of pages,
 * drawing each item's marker and text. The public entry points wrap a point or rectangle into
 * one-page params and pass them to the base jlf. Layout, the override that receives the params,
 * runs the page loop: it raises begin and end page events and calls LayoutItems. LayoutItems walks
 * the items depth-first, using item_stack to save the parent list, index, style and marker width
 * before it descends into a SubList. LayoutItem measures and draws one item and records in the
 * cursor any text or marker that spilled over, so the next page resumes from that remainder. Many
 * fields, such as page, canvas, bounds, size, index, indentPosition, maxwidth and the current
 * style, are shared and changed across these calls.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using LanvoDex;
using LanvoDex.Graphics;
using LanvoDex.Lists;

internal partial class ListLayouter : ElementLayouter
{
    /// <summary>
    /// Casts the result of base.jlc() with as, so this is null when that object is not a
    /// PdfListBase.
    /// </summary>
    public PdfListBase CurrentList
    {
        get
        {
            return base.jlc() as PdfListBase;
        }
    }
    public ListLayouter(PdfListBase list)
        : base(list)
    {
        // The stack holds one SavedLayoutState for each enclosing list while a sublist is being
        // laid out. isFirstLayout stays true until a begin-page handler runs, and only while it is
        // true can PaginateBounds replace the bounds.
        item_stack = new System.Collections.Generic.Stack<SavedLayoutState>();
        isFirstLayout = true;
    }
    /// <summary>
    /// Behaves the same as LayoutAtPoint: the bounds get a zero size at the given coordinates.
    /// </summary>
    public void LayoutAtCoordinates(PdfCanvas canvas, float x, float y)
    {
        PointF point = new PointF(x, y);
        RectangleF bounds = new RectangleF(point, SizeF.Empty);
        this.LayoutInRectangle(canvas, bounds);
    }
    public void LayoutAtPoint(PdfCanvas canvas, PointF location)
    {
        RectangleF bounds = new RectangleF(location, SizeF.Empty);
        this.LayoutInRectangle(canvas, bounds);
    }
    public void LayoutInRectangle(PdfCanvas canvas, RectangleF bounds)
    {
        // The exception names the parameter "Canvas", with a capital C.
        if (canvas == null)
        {
            throw new ArgumentNullException("Canvas");
        }
        // The canvas is stored before the base call because Layout replaces it only when the
        // params carry a page. Without a page, all drawing goes to this canvas.
        this.canvas = canvas;
        PdfLayoutParams layoutParams = new PdfLayoutParams();
        layoutParams.Bounds = bounds;
        layoutParams.Format = new PdfTextLayout();
        // OnePage makes the page loop in Layout stop after its first pass.
        layoutParams.Format.Layout = PdfLayoutType.OnePage;
        base.jlf(layoutParams);
    }
    protected override PdfLayoutResult Layout(PdfLayoutParams param)
    {
        // RectangleF is a struct, so later edits to this.bounds leave param.Bounds unchanged.
        this.page = param.Page;
        this.bounds = param.Bounds;
        if (null != this.page)
        {
            this.canvas = this.page.Canvas;
            // An empty size means "fill the page": the client size minus the origin offset. For
            // example, a 500x700 client area with X=50 and Y=40 gives 450x660.
            if (param.Bounds.Size == SizeF.Empty)
            {
                bounds.Size = page.GetClientSize();
                bounds.Width -= bounds.X;
                bounds.Height -= bounds.Y;
            }
        }
        // The cursor carries continuation state between passes. wdc is set when an item spilled,
        // and wdd holds the current vertical position.
        LayoutCursor cursor = new LayoutCursor();
        cursor.wdc = false;
        cursor.wdd = this.bounds.Y;
        this.list = this.CurrentList;
        this.indentPosition = this.CurrentList.Indent;
        this.ApplyListStyle(this.CurrentList);
        // ApplyListStyle has already copied the list's non-null brush and font, so these defaults
        // apply only when the list leaves them unset.
        if (this.CurrentList.Brush == null)
            this.brush = PdfBrushes.Black;
        if (this.CurrentList.Font == null)
            this.font = PdfNewDocument.DefaultFont;
        // In a sorted list, every item's text is aligned to the widest marker, so that width is
        // measured once before layout starts.
        if (this.list is PdfSortedList)
            this.maxwidth = this.GetMaxMarkerWidth(this.list as PdfSortedList, this.item_stack);
        bool onePage = param.Format.Layout == PdfLayoutType.OnePage;

        while (!this.isFinished)
        {
            // A begin-page handler can cancel the layout or replace this.bounds, which is why wdd
            // is re-read just after this call.
            bool pageLimitReached = this.RaiseBeginPageLayout(this.bounds, this.page, this.list);
            cursor.wdd = this.bounds.Y;
            ListEndPageLayoutEventArgs nextArgs = null;
            if (!pageLimitReached)
            {
                // LayoutItems returns either when an item spills (wdc true) or when every item is
                // done (isFinished true).
                cursor = this.LayoutItems(cursor);
                nextArgs = this.RaiseEndPageLayout(this.bounds, this.page, this.list);
                pageLimitReached = nextArgs == null ? false : nextArgs.Cancel;
            }
            //stop layout
            if (onePage || pageLimitReached)
                break;
            // When there is no page there is nothing to advance to, so continue goes straight back
            // to the isFinished test.
            if (this.page == null || this.isFinished)
                continue;
            // A NextPage supplied by the end-page handler takes precedence; otherwise the base
            // jlf(page) supplies the page.
            if (nextArgs != null && nextArgs.NextPage != null)
                page = nextArgs.NextPage;
            else
                page = jlf(page);
            canvas = page.Canvas;
            // The new page's bounds are sized the same way as the first page's when the caller
            // gave no size.
            if (param.Bounds.Size == SizeF.Empty)
            {
                bounds.Size = page.GetClientSize();
                bounds.Width -= bounds.X;
                bounds.Height -= bounds.Y;
            }
            //paginate bounds if exist  
            if (param.Format != null && param.Format.UsePaginateBounds && this.isFirstLayout)
                bounds = param.Format.PaginateBounds;
        }
        // Clearing the stack keeps saved parent states from reaching a later run.
        item_stack.Clear();
        // The result starts at the cursor's vertical position. Its height is commonHeight, the
        // item heights summed by the last LayoutItems call.
        RectangleF workAreaBounds = new RectangleF(bounds.X, cursor.wdd, bounds.Width, commonHeight);
        PdfLayoutResult result = new PdfLayoutResult(page, workAreaBounds);
        return result;
    }
    /// <summary>
    /// Lays out every marker with recalculate set to true, so each one is measured in the full area
    /// rather than clipped to maxwidth. Numbers start at Marker.StartNumber; for example, start 1
    /// with 12 items measures the markers for 1 through 12. Returns -1 for a list with no items. As
    /// a side effect, Marker.CurrentIndex is left at the last value.
    /// </summary>
    private float GetMaxMarkerWidth(PdfSortedList ordered_list, Stack<SavedLayoutState> stack)
    {
        float maxwidth = -1.0f;
        for (int i = 0; i < ordered_list.Items.Count; i++)
        {
            PdfListItem item = ordered_list.Items[i];
            PdfStringLayoutResult result = this.CreateOrderedMarkerResult(ordered_list, item, i + ordered_list.Marker.StartNumber, stack, true);
            if (maxwidth < result.ActualSize.Width)
                maxwidth = result.ActualSize.Width;
        }
        return maxwidth;
    }
    /// <summary>
    /// Only non-null properties are copied, so anything the list leaves unset keeps the style
    /// inherited from the parent list or item.
    /// </summary>
    private void ApplyListStyle(PdfListBase list)
    {
        if (null != list.Font)
            this.font = list.Font;
        if (null != list.Brush)
            this.brush = list.Brush;
        if (null != list.Pen)
            this.pen = list.Pen;
        if (null != list.StringFormat)
            this.format = list.StringFormat;
    }
    /// <summary>
    /// Follows the same non-null rule as ApplyListStyle. It runs before a sublist's own style so
    /// that the sublist inherits from its parent item.
    /// </summary>
    private void ApplyItemStyle(PdfListItem item)
    {
        if (null != item.Font)
            this.font = item.Font;
        if (null != item.Brush)
            this.brush = item.Brush;
        if (null != item.Pen)
            this.pen = item.Pen;
        if (null != item.StringFormat)
            this.format = item.StringFormat;
    }
    /// <summary>
    /// Walks items depth-first with an explicit stack instead of recursion. this.index persists
    /// between calls, so a call made for a new page resumes at the item that spilled. step is
    /// passed by reference and holds the previous item's height, which LayoutItem adds to the
    /// previous y to place the next item.
    /// </summary>
    private LayoutCursor LayoutItems(LayoutCursor setup)
    {
        float step = 0;
        float all_step = 0;
        float list_start_vertical = this.bounds.Y;
        float start_horizontal = this.bounds.X;

        // The usable width is the bounds width minus the indent accumulated through the enclosing
        // lists.
        this.size = this.bounds.Size;
        this.size.Width -= this.indentPosition;

        while (true)
        {
            if (this.index < this.list.Items.Count)
            {
                PdfListItem item = this.list.Items[this.index];
                // The begin-item event is skipped when resuming a spilled item (wdc true), so it
                // is raised only once per item.
                if (this.page != null && !setup.wdc)
                    this.RaiseBeginItemLayout(item, this.page);
                this.LayoutItem(ref setup, start_horizontal, this.list, this.index, this.indentPosition,
                                this.item_stack, item, ref step, ref list_start_vertical);
                all_step += step;
                // Returning here leaves index on the spilled item, and its end-item event waits
                // until it finishes on a later page.
                if (setup.wdc)
                    return setup;
                if (this.page != null)
                    this.RaiseEndItemLayout(item, this.page);
                // Clearing wdg lets the next item draw its own marker.
                setup.wdg = false;
                if (item.SubList != null && item.SubList.Items.Count > 0)
                {
                    // For a sorted parent, the saved state also holds the marker text at this
                    // index (awfa with CurrentIndex set) and the parent's maxwidth. The text is
                    // used for hierarchical numbering, and the width is restored on pop.
                    if (this.list is PdfSortedList)
                    {
                        PdfSortedList ordered_list = this.list as PdfSortedList;
                        ordered_list.Marker.CurrentIndex = this.index;

                        SavedLayoutState stepback = new SavedLayoutState(this.list, this.index, ordered_list.Marker.awfa());
                        stepback.wcw(this.brush);
                        stepback.wcw(this.font);
                        stepback.wcw(this.format);
                        stepback.wcw(this.pen);
                        stepback.wcu = this.maxwidth;
                        this.item_stack.Push(stepback);
                    }
                    else
                    {
                        SavedLayoutState stepback1 = new SavedLayoutState(this.list, this.index);
                        stepback1.wcw(this.brush);
                        stepback1.wcw(this.font);
                        stepback1.wcw(this.format);
                        stepback1.wcw(this.pen);
                        this.item_stack.Push(stepback1);
                    }
                    this.list = item.SubList;
                    if (this.list is PdfSortedList)
                        this.maxwidth = this.GetMaxMarkerWidth(this.list as PdfSortedList, this.item_stack);
                    // Set to -1 because the increment below turns it into 0, the sublist's first
                    // item.
                    this.index = -1;
                    this.indentPosition += this.list.Indent;
                    this.size.Width -= this.list.Indent;
                    // The item style is applied before the sublist style, so the sublist's own
                    // properties win over the parent item's.
                    this.ApplyItemStyle(item);
                    this.ApplyListStyle(this.list);
                }
                this.index++;
            }
            else if (this.item_stack.Count != 0)
            {
                // Resumes one past the parent item. The indent is undone using the sublist's
                // Indent before this.list is restored to the parent, so the order of these lines
                // matters.
                SavedLayoutState state = this.item_stack.Pop();
                this.index = state.wcv() + 1;
                this.indentPosition -= this.list.Indent;
                this.size.Width += this.list.Indent;
                this.maxwidth = state.wcu;
                this.brush = state.wcz();
                this.pen = state.wcw();
                this.font = state.wda();
                this.format = state.wdb();
                this.list = state.wcx();
            }
            else
            {
                // commonHeight covers only the items laid out during this call.
                this.commonHeight = all_step;
                this.isFinished = true;
                return setup;
            }
        }
    }
    /// <summary>
    /// Lays out a single item. It places the item below the previous one, resolves the item's
    /// style, and measures the marker to find how far the text starts from the indent. It then lays
    /// out and draws the text and finally draws the marker. item_height becomes the taller of the
    /// text and the marker. When anything is left over, the remainders go into the cursor and both
    /// y_position and item_height are zeroed, so the continuation starts at the top.
    /// </summary>
    private void LayoutItem(ref LayoutCursor setup, float start_horizontal, PdfListBase list, int current_item_offs_in_list, float indent, Stack<SavedLayoutState> available_bullets,
        PdfListItem item, ref float item_height, ref float y_position)
    {
        PdfStringLayouter layouter = new PdfStringLayouter();
        PdfStringLayoutResult markerResult = null;
        PdfStringLayoutResult textResult = null;
        float list_text_indent = list.TextIndent;
        // Places this item below the previous one; for example, a previous y of 100 and a height
        // of 14 give y = 114.
        float y = item_height + y_position;
        float x = indent + start_horizontal;
        float textHeight = 0f;
        float markerHeight = 0f;
        SizeF textSize = this.size;
        string item_text = item.Text;
        string marker_remainder = null;

        // Item-level properties override the current style for this item only, and none of them
        // are stored back into the fields.
        PdfBrush itemBrush = this.brush;
        if (item.Brush != null)
            itemBrush = item.Brush;
        PdfPen itemPen = this.pen;
        if (item.Pen != null)
            itemPen = item.Pen;
        PdfFontBase itemFont = this.font;
        if (item.Font != null)
            itemFont = item.Font;
        PdfStringFormat itemFormat = this.format;
        if (item.StringFormat != null)
            itemFormat = item.StringFormat;

        // This check throws only for paged layout; with no page, a narrow area is accepted.
        if ((this.size.Width <= 0f || this.size.Width < itemFont.Size) && this.page != null)
            throw new Exception("The list item does not fit into the layout area.");

        // The remaining height shrinks by the previous item's height, and the reduction
        // accumulates across items.
        this.size.Height -= item_height;
        PdfMarkerBase marker = null;
        // Any list that is not a PdfList is treated as a PdfSortedList.
        if (list is PdfList)
            marker = (list as PdfList).Marker;
        else
            marker = (list as PdfSortedList).Marker;

        // When resuming a spilled item, the text and marker come from the remainders saved in the
        // cursor.
        if (setup.wdc)
        {
            item_text = setup.wde;
            marker_remainder = setup.wdf;
        }

        bool fits = true;
        // A custom-string marker with leftover text is continued from that remainder instead of
        // being rebuilt.
        if (marker_remainder != null && marker is PdfMarker && (marker as PdfMarker).Style == PdfUnorderedMarkerStyle.CustomString)
        {
            markerResult = layouter.Layout(marker_remainder, this.GetMarkerFont(marker, item), this.GetMarkerFormat(marker, item), this.size);
            x += markerResult.ActualSize.Width;
            setup.wdh = markerResult.ActualSize.Width;
            markerHeight = markerResult.ActualSize.Height;
            fits = true;
        }
        else
        {
            markerResult = this.CreateMarkerResult(current_item_offs_in_list, list, available_bullets, item);
            if (markerResult != null)
            {
                // Sorted lists advance by maxwidth so that every item's text starts at the same x,
                // whatever its own marker width.
                if (list is PdfSortedList)
                {
                    x += this.maxwidth;
                    setup.wdh = this.maxwidth;
                }
                else
                {
                    x += markerResult.ActualSize.Width;
                    setup.wdh = markerResult.ActualSize.Width;
                }
                markerHeight = markerResult.ActualSize.Height;
                // In paged layout, the marker fits only if its height is strictly below the
                // remaining height.
                if (this.page != null)
                    fits = markerHeight < this.size.Height;
                if (markerResult.Empty)
                    fits = false;
            }
            else
            {
                // A null result comes from the CustomImage and CustomTemplate styles. Their size
                // was set by CreateUnorderedMarkerResult to a square the size of the font.
                PdfMarker unordered_marker = marker as PdfMarker;
                x += unordered_marker.Size.Width;
                setup.wdh = unordered_marker.Size.Width;
                markerHeight = unordered_marker.Size.Height;
                if (this.page != null)
                    fits = markerHeight < this.size.Height;
            }
        }
        // Without a marker remainder, fits is set to true whatever the checks above decided.
        if (IsNullOrEmpty(marker_remainder))
            fits = true;

        if (item_text != null && fits)
        {
            // The text width is the area minus the marker width minus the text indent, using the
            // item's indent when it is non-zero and the list's otherwise. For example, 400 - 20 -
            // 10 = 370.
            textSize = this.size;
            textSize.Width -= setup.wdh;
            if (item.TextIndent != 0f)
                textSize.Width -= item.TextIndent;
            else
                textSize.Width -= list_text_indent;

            if ((textSize.Width <= 0f || textSize.Width < itemFont.Size) && this.page != null)
                throw new Exception("The list item does not fit into the layout area.");

            float textX = x;
            // Right-to-left text is pulled back by the marker width, and further by the indent
            // when it is right or center aligned.
            if (marker.RightToLeft)
            {
                textX -= setup.wdh;
                if (itemFormat != null && (itemFormat.Alignment == PdfTextAlignment.Right || itemFormat.Alignment == PdfTextAlignment.Center))
                    textX -= indent;
            }
            else if (item.TextIndent != 0f)
                textX += item.TextIndent;
            else
                textX += list_text_indent;

            // Without a page, the format is cloned and forced to left alignment, which leaves the
            // shared format object unchanged.
            if (this.page == null && itemFormat != null)
            {
                itemFormat = (PdfStringFormat)itemFormat.Clone();
                itemFormat.Alignment = PdfTextAlignment.Left;
            }
            textResult = layouter.Layout(item_text, itemFont, itemFormat, textSize);
            RectangleF rect = new RectangleF(textX, y, textSize.Width, textSize.Height);
            // The layout result and its target rectangle are handed to canvas.cec.
            this.canvas.cec(textResult, itemFont, itemPen, itemBrush, rect, itemFormat);
            // y_position advances only when text was laid out.
            y_position = y;
            textHeight = textResult.ActualSize.Height;
        }

        item_height = textHeight < markerHeight ? markerHeight : textHeight;

        bool textDone = textResult == null || IsNullOrEmpty(textResult.Remainder);
        bool markerDone = markerResult == null || IsNullOrEmpty(markerResult.Remainder);
        // The item counts as complete only when both text and marker have no remainder and the
        // marker fit.
        if (textDone && markerDone && fits)
        {
            setup.wdc = false;
        }
        else
        {
            // Zeroing the position and height, and setting bounds.Y to 0, makes the continuation
            // start at the top of the next page.
            y_position = 0f;
            item_height = 0f;
            if (textResult != null)
            {
                setup.wde = textResult.Remainder;
                // If none of the text fit, so the remainder equals the whole text, fits becomes
                // false and the marker is not drawn on this page.
                if (textResult.Remainder == item.Text)
                    fits = false;
            }
            else if (fits)
                setup.wde = null;
            else
                setup.wde = item.Text;
            setup.wdf = markerResult != null ? markerResult.Remainder : null;
            setup.wdc = true;
            setup.wdd = 0f;
            this.bounds.Y = 0f;
        }

        // wdi is the x where the marker's right edge is anchored, and the marker is drawn to the
        // left of it. For center alignment with x=50, a width of 300 and text 100 wide, wdi = 50 +
        // 150 - 50 = 150.
        if (textResult != null)
        {
            setup.wdi = x;
            if (itemFormat != null)
            {
                switch (itemFormat.Alignment)
                {
                    case PdfTextAlignment.Center:
                        setup.wdi = x + textSize.Width / 2f - textResult.ActualSize.Width / 2f;
                        break;
                    case PdfTextAlignment.Right:
                        setup.wdi = x + textSize.Width - textResult.ActualSize.Width;
                        break;
                }
            }
            // For right-to-left, the marker anchor moves past the text's right end and its text
            // indent, and back by the indent for right or center alignment.
            if (marker.RightToLeft)
            {
                setup.wdi += textResult.ActualSize.Width;
                if (item.TextIndent != 0f)
                    setup.wdi += item.TextIndent;
                else
                    setup.wdi += list_text_indent;
                if (itemFormat != null && (itemFormat.Alignment == PdfTextAlignment.Right || itemFormat.Alignment == PdfTextAlignment.Center))
                    setup.wdi -= indent;
            }
        }

        // A custom-string marker is drawn whenever a result exists, even when fits is false, and
        // the method returns before the normal marker path runs.
        if (marker is PdfMarker && (marker as PdfMarker).Style == PdfUnorderedMarkerStyle.CustomString)
        {
            if (markerResult != null)
            {
                this.DrawMarker(list, item, markerResult, y, setup.wdi);
                setup.wdg = true;
                setup.wdh = markerResult.ActualSize.Width;
            }
            return;
        }

        // wdg stops a resumed item from drawing its marker a second time. After drawing, wdh is
        // set to the marker's actual width.
        if (fits && !setup.wdg)
        {
            setup.wdg = this.DrawMarker(list, item, markerResult, y, setup.wdi);
            if (list is PdfSortedList)
                setup.wdh = markerResult.ActualSize.Width;
            else
                setup.wdh = (marker as PdfMarker).Size.Width;
        }
    }
    /// <summary>
    /// Gives the same result as string.IsNullOrEmpty.
    /// </summary>
    private static bool IsNullOrEmpty(string check)
    {
        return check == null || check == string.Empty;
    }
    /// <summary>
    /// Both item events are delivered through the list's awfn with their own argument types.
    /// </summary>
    private void RaiseEndItemLayout(PdfListItem item, PdfPageBase page)
    {
        EndItemLayoutEventArgs args = new EndItemLayoutEventArgs(item, page);
        this.CurrentList.awfn(args);
    }
    private void RaiseBeginItemLayout(PdfListItem item, PdfPageBase page)
    {
        BeginItemLayoutEventArgs args = new BeginItemLayoutEventArgs(item, page);
        this.CurrentList.awfn(args);
    }
    /// <summary>
    /// Returns null when the list does not request the event or there is no page. Layout treats
    /// null as not cancelled and then takes the next page from the base jlf.
    /// </summary>
    private ListEndPageLayoutEventArgs RaiseEndPageLayout(RectangleF bounds, PdfPageBase page, PdfListBase list)
    {
        ListEndPageLayoutEventArgs args = null;
        if (this.CurrentList.RaiseEndPageLayout && null != page)
        {
            PdfLayoutResult result = new PdfLayoutResult(page, bounds);
            args = new ListEndPageLayoutEventArgs(result, list);
            this.CurrentList.bsn(args);
        }
        return args;
    }
    /// <summary>
    /// A handler may replace the bounds. Running one also clears isFirstLayout, which stops
    /// PaginateBounds from being applied afterwards.
    /// </summary>
    private bool RaiseBeginPageLayout(RectangleF bounds, PdfPageBase page, PdfListBase list)
    {
        bool pageLimitReached = false;
        if (this.CurrentList.RaiseBeginPageLayout && null != page)
        {
            ListBeginPageLayoutEventArgs args = new ListBeginPageLayoutEventArgs(bounds, page, list);
            this.CurrentList.bsn(args);
            pageLimitReached = args.Cancel;
            this.bounds = args.Bounds;
            this.isFirstLayout = false;
        }
        return pageLimitReached;
    }
    /// <summary>
    /// Sorted lists use the ordered path with recalculate false, so the marker is clipped to
    /// maxwidth. For unordered lists, the size passed by reference is discarded.
    /// </summary>
    private PdfStringLayoutResult CreateMarkerResult(int current_item_idx, PdfListBase list, Stack<SavedLayoutState> available_bullets, PdfListItem item)
    {
        if (list is PdfSortedList)
        {
            return this.CreateOrderedMarkerResult(list, item, current_item_idx, available_bullets, false);
        }
        SizeF size = SizeF.Empty;
        return this.CreateUnorderedMarkerResult(list, item, ref size);
    }
    /// <summary>
    /// CustomString lays out the marker text in the current area. CustomImage and CustomTemplate
    /// return null and set a square the size of the font. Every other style lays out the string
    /// from awhv() in ZapfDingbats and records its size. With a pen, ckl grows by twice the pen
    /// width in each dimension; for example, 8x10 with a pen width of 1 becomes 10x12.
    /// </summary>
    private PdfStringLayoutResult CreateUnorderedMarkerResult(PdfListBase list, PdfListItem item, ref SizeF out_size)
    {
        PdfMarker unordered_marker = (list as PdfList).Marker;
        PdfStringLayoutResult result = null;

        PdfFontBase font = this.GetMarkerFont(unordered_marker, item);
        PdfStringFormat format = this.GetMarkerFormat(unordered_marker, item);
        PdfStringLayouter layouter = new PdfStringLayouter();
        switch (unordered_marker.Style)
        {
            case PdfUnorderedMarkerStyle.CustomString:
                result = layouter.Layout(unordered_marker.Text, font, format, this.size);
                break;

            case PdfUnorderedMarkerStyle.CustomImage:
            case PdfUnorderedMarkerStyle.CustomTemplate:
                out_size = new SizeF(font.Size, font.Size);
                unordered_marker.Size = out_size;
                break;

            default:
                {
                    PdfFont unicode_font = new PdfFont(PdfFontFamily.ZapfDingbats, font.Size);
                    result = layouter.Layout(unordered_marker.awhv(), unicode_font, null, this.size);
                    unordered_marker.Size = result.ActualSize;

                    if (null != unordered_marker.Pen)
                    {
                        result.ckl = new SizeF(result.ActualSize.Width + 2.0f * unordered_marker.Pen.Width,
                                                           result.ActualSize.Height + 2.0f * unordered_marker.Pen.Width);
                    }
                }
                break;
        }

        return result;
    }
    /// <summary>
    /// Builds the number as awfa() plus Suffix, or as an empty string when the style is None. With
    /// MarkerHierarchy, it prefixes each saved parent's wcy() and the parent's Delimiter.
    /// Stack.ToArray yields the innermost parent first. The walk stops at a parent that is not
    /// sorted or has style None, and after a parent without MarkerHierarchy. For example, a parent
    /// value of 2 with delimiter "." turns "3." into "2.3.".
    /// </summary>
    private PdfStringLayoutResult CreateOrderedMarkerResult(PdfListBase list, PdfListItem item, int current_item_idx, Stack<SavedLayoutState> available_bullets, bool recalculate)
    {
        PdfSortedList ordered_list = list as PdfSortedList;
        PdfOrderedMarker ordered_marker = ordered_list.Marker;
        ordered_marker.CurrentIndex = current_item_idx;

        string number = string.Empty;
        if (ordered_list.Marker.Style != PdfNumberStyle.None)
        {
            number = ordered_list.Marker.awfa() + ordered_list.Marker.Suffix;
        }
        if (ordered_list.MarkerHierarchy)
        {
            foreach (SavedLayoutState step in available_bullets.ToArray())
            {
                ordered_list = step.wcx() as PdfSortedList;
                if (ordered_list == null || ordered_list.Marker.Style == PdfNumberStyle.None)
                    break;
                ordered_marker = ordered_list.Marker;
                number = step.wcy() + ordered_marker.Delimiter + number;
                if (!ordered_list.MarkerHierarchy)
                    break;
            }
        }

        PdfStringLayouter layouter = new PdfStringLayouter();

        ordered_list = list as PdfSortedList;
        ordered_marker = ordered_list.Marker;
        PdfFontBase font = this.GetMarkerFont(ordered_marker, item);
        PdfStringFormat format = this.GetMarkerFormat(ordered_marker, item);

        // Measuring (recalculate true) uses the whole area; drawing limits the width to maxwidth
        // and applies the marker alignment.
        SizeF layout_area = new SizeF(this.size.Width, this.size.Height);

        if (!recalculate)
        {
            layout_area.Width = maxwidth;
            format = this.SetMarkerAlignment(ordered_marker, format);
        }

        return layouter.Layout(number, font, format, layout_area);
    }
    /// <summary>
    /// Always returns a copy, so the caller's format is never changed. Right alignment, or left for
    /// right-to-left, is applied only when the marker has no format of its own. Without a page,
    /// alignment is forced to left.
    /// </summary>
    private PdfStringFormat SetMarkerAlignment(PdfOrderedMarker marker, PdfStringFormat format)
    {
        if (null == format)
            format = new PdfStringFormat();
        else
            format = (PdfStringFormat)format.Clone();
        if (marker.StringFormat == null)
        {
            format.Alignment = PdfTextAlignment.Right;
            if (marker.RightToLeft)
                format.Alignment = PdfTextAlignment.Left;
        }
        if (this.page == null)
        {
            format = (PdfStringFormat)format.Clone();
            format.Alignment = PdfTextAlignment.Left;
        }
        return format;
    }
    /// <summary>
    /// When the list font is taller than the marker, the marker is moved down to center it. For
    /// example, a font of 12 and a marker 8 high give starty + 2. Always returns true.
    /// </summary>
    private bool DrawMarker(PdfListBase list, PdfListItem item, PdfStringLayoutResult result, float starty, float startx)
    {
        if (list is PdfSortedList)
        {
            if (null != list.Font && null != result && list.Font.Size > result.ckl.Height)
            {
                starty += (list.Font.Size / 2 - result.ckl.Height / 2);
                result.ckl.Height += starty;
            }
            this.DrawOrderedMarker(list, result, item, startx, starty);
        }
        else
        {
            if (null != list.Font && null != result && list.Font.Size > result.ckl.Height)
            {
                starty += (list.Font.Size / 2 - result.ckl.Height / 2);
                result.ckl.Height += starty;
            }
            this.DrawUnorderedMarker(list, result, item, startx, starty);
        }
        return true;
    }
    /// <summary>
    /// The marker is drawn ending at startx. A custom string goes through canvas.cec, and other
    /// styles set a ZapfDingbats UnicodeFont and call marker.awhv. A null result (image or
    /// template) is drawn as a square the size of the font. Always returns null.
    /// </summary>
    private PdfStringLayoutResult DrawUnorderedMarker(PdfListBase list, PdfStringLayoutResult result, PdfListItem item, float startx, float starty)
    {
        PdfMarker marker = (list as PdfList).Marker;
        PdfFontBase font = this.GetMarkerFont(marker, item);
        PdfPen pen = this.GetMarkerPen(marker, item);
        PdfBrush brush = this.GetMarkerBrush(marker, item);
        PdfStringFormat format = this.GetMarkerFormat(marker, item);

        if (null != result)
        {
            PointF location = new PointF(startx - result.ActualSize.Width, starty);
            marker.Size = result.ActualSize;
            if (marker.Style == PdfUnorderedMarkerStyle.CustomString)
            {
                RectangleF rect = new RectangleF(location, result.ActualSize);
                this.canvas.cec(result, font, pen, brush, rect, format);
            }
            else
            {
                marker.UnicodeFont = new PdfFont(PdfFontFamily.ZapfDingbats, font.Size);
                marker.awhv(this.canvas, location, brush, pen);
            }

        }
        else
        {
            marker.Size = new SizeF(font.Size, font.Size);
            PointF location = new PointF(startx - font.Size, starty);
            marker.awhv(this.canvas, location, brush, pen);
        }

        return null;
    }
    /// <summary>
    /// Draws the number in a box maxwidth wide whose right edge is at startx, so right-aligned
    /// numbers line up in one column. result must be non-null here.
    /// </summary>
    private PdfStringLayoutResult DrawOrderedMarker(PdfListBase list, PdfStringLayoutResult result, PdfListItem item, float startx, float starty)
    {
        PdfSortedList ordered_list = list as PdfSortedList;
        PdfOrderedMarker marker = ordered_list.Marker;
        PdfFontBase font = this.GetMarkerFont(marker, item);
        PdfStringFormat format = this.GetMarkerFormat(marker, item);
        PdfPen pen = this.GetMarkerPen(marker, item);
        PdfBrush brush = this.GetMarkerBrush(marker, item);

        PointF location = new PointF(startx - maxwidth, starty);
        RectangleF rect = new RectangleF(location, result.ActualSize);
        rect.Width = maxwidth;

        format = this.SetMarkerAlignment(marker, format);
        this.canvas.cec(result, font, pen, brush, rect, format);
        return result;
    }
    /// <summary>
    /// The marker's own font wins, then the item's, then the current style. The pen, brush and
    /// format getters follow the same order.
    /// </summary>
    private PdfFontBase GetMarkerFont(PdfMarkerBase marker, PdfListItem item)
    {
        if (null == marker.Font)
            return null != item.Font ? item.Font : this.font;
        return marker.Font;
    }
    private PdfStringFormat GetMarkerFormat(PdfMarkerBase marker, PdfListItem item)
    {
        if (null == marker.StringFormat)
            return null != item.StringFormat ? item.StringFormat : this.format;
        return marker.StringFormat;
    }
    private PdfPen GetMarkerPen(PdfMarkerBase marker, PdfListItem item)
    {
        if (null == marker.Pen)
            return null != item.Pen ? item.Pen : this.pen;
        return marker.Pen;
    }
    private PdfBrush GetMarkerBrush(PdfMarkerBase marker, PdfListItem item)
    {
        if (null == marker.Brush)
        {
            if (null != item.Brush)
                return item.Brush;
            return this.brush;
        }
        return marker.Brush;
    }
}
