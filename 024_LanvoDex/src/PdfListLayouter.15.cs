/*
 * Lays out a bulleted or numbered PDF list, including nested sub-lists, drawing each item's marker
 * and wrapped text and carrying unfinished text onto following pages. LayoutPage runs a per-page
 * loop that raises begin and end page events, calls DoLayoutOrderedList, and then picks the next
 * page. DoLayoutOrderedList walks the items depth-first and uses the markers_ stack of
 * ListLevelState to save and restore the parent list, index, marker width and style when it enters
 * or leaves a sub-list. DoLayoutCurrentItem measures the marker, lays out and draws the text, and
 * records any leftover text in the ListLayoutState so the next pass resumes that item. Shared
 * fields hold the traversal position, indent, available size and inherited brush, pen, font and
 * format across calls and pages.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using LanvoDex;
using LanvoDex.Graphics;
using LanvoDex.Lists;

internal partial class PdfListLayouter : GridLayouterBase
{
    /// <summary>
    /// Returns the widget given to the constructor, cast to PdfListBase, or null if it is another
    /// type. This is always the root list, unlike current_list_, which moves into sub-lists, so
    /// every list event is raised on the root list.
    /// </summary>
    public PdfListBase GetCurrentList()
    {
        return base.Widget as PdfListBase;
    }

    public PdfListLayouter(PdfListBase list)
        : base(list)
    {
        // Holds one saved parent level per open sub-list; the top entry is the nearest parent.
        markers_ = new System.Collections.Generic.Stack<ListLevelState>();
        // Stays true until a begin-page handler runs, and only while it is true are PaginateBounds
        // used for later pages.
        page_begin_ = true;
    }

    public void LayoutAt(PdfCanvas canvas, float x, float y)
    {
        // An empty size tells LayoutPage to stretch the bounds to the page's client area when a
        // page is present.
        LayoutInBounds(canvas, new RectangleF(new PointF(x, y), SizeF.Empty));
    }

    public void LayoutAt(PdfCanvas canvas, PointF location)
    {
        LayoutInBounds(canvas, new RectangleF(location, SizeF.Empty));
    }

    public void LayoutInBounds(PdfCanvas canvas, RectangleF layout_rect)
    {
        if (canvas == null)
            throw new ArgumentNullException("canvas");

        // Stored before layout so drawing goes to this canvas unless a page later replaces it in
        // LayoutPage.
        canvas_ = canvas;

        PdfLayoutParams param = new PdfLayoutParams();
        param.Bounds = layout_rect;
        param.Format = new PdfTextLayout();
        // OnePage makes isFitPage true in LayoutPage, so its page loop stops after a single pass.
        param.Format.Layout = PdfLayoutType.OnePage;

        Layout(param);
    }

    protected override PdfLayoutResult LayoutPage(PdfLayoutParams param)
    {
        current_page_ = param.Page;
        layout_bounds_ = param.Bounds;

        RectangleF bounds = param.Bounds;

        // With no size given, the bounds run from the given origin to the far edge of the client
        // area, e.g. origin (50,100) on a 595x842 client area gives 545x742.
        if (bounds.Size == SizeF.Empty && null != current_page_)
        {
            layout_bounds_.Size = current_page_.GetClientSize();
            layout_bounds_.Width -= layout_bounds_.X;
            layout_bounds_.Height -= layout_bounds_.Y;
        }

        if (null != current_page_)
        {
            // A page's own canvas overrides any canvas passed to LayoutInBounds.
            canvas_ = current_page_.Canvas;
        }

        ListLayoutState state = new ListLayoutState();
        state.NeedsNextPage = false;
        state.Y = layout_bounds_.Y;

        current_list_ = GetCurrentList();
        indent_ = GetCurrentList().Indent;
        // Copies only the list's non-null style values; the two checks below then fill black and
        // the document default font when the list has none.
        SetMarkerStyle(GetCurrentList());

        if (GetCurrentList().Brush == null)
        {
            PdfBrushes_ = PdfBrushes.Black;
        }

        if (GetCurrentList().Font == null)
        {
            base_layout_font_ = PdfNewDocument.DefaultFont;
        }

        // For a numbered root list, every marker is measured up front so all numbers share the
        // widest width and the item text lines up.
        if (current_list_ is PdfSortedList)
        {
            marker_width_ = DrawCurrentOrderedList(current_list_ as PdfSortedList, markers_);
        }

        bool isFitPage = (param.Format.Layout == PdfLayoutType.OnePage);

        while (!finished_)
        {
            // A handler may cancel the page or replace layout_bounds_, so the start y is re-read
            // from the bounds right after.
            bool cancel = OnBeginPage(layout_bounds_, current_page_, current_list_);
            state.Y = layout_bounds_.Y;
            ListEndPageLayoutEventArgs CurEndPage = null;

            if (!cancel)
            {
                state = DoLayoutOrderedList(state);
                CurEndPage = OnEndPage(layout_bounds_, current_page_, current_list_);
                cancel = CurEndPage != null && CurEndPage.Cancel;
            }

            // A cancel from either page event ends layout, as does one-page mode after its first
            // pass.
            if (isFitPage || cancel)
                break;

            // When layout is finished, continue falls through to the loop test and exits.
            if (current_page_ == null || finished_)
                continue;

            // An end-page handler may choose the next page; otherwise the base class supplies one.
            if (CurEndPage != null && CurEndPage.NextPage != null)
                current_page_ = CurEndPage.NextPage;
            else
                current_page_ = GetNextPage(current_page_);

            canvas_ = current_page_.Canvas;
            RectangleF clibounds = param.Bounds;
            if (clibounds.Size == SizeF.Empty)
            {
                layout_bounds_.Size = current_page_.GetClientSize();
                layout_bounds_.Width -= layout_bounds_.X;
                layout_bounds_.Height -= layout_bounds_.Y;
            }

            // PaginateBounds replace the computed bounds only if no begin-page handler has run.
            if (null != param.Format && param.Format.UsePaginateBounds && page_begin_)
            {
                layout_bounds_ = param.Format.PaginateBounds;
            }
        }

        // Emptied so saved levels from this layout are not seen by a later one.
        markers_.Clear();

        // Width and X come from the current bounds, Y from the last state, and height is the sum
        // of item heights set when the list finishes.
        RectangleF result_rect = new RectangleF(layout_bounds_.X, state.Y, layout_bounds_.Width, result_height_);
        PdfLayoutResult result = (new PdfLayoutResult(current_page_, result_rect));

        return result;
    }

    private float DrawCurrentOrderedList(PdfSortedList list, Stack<ListLevelState> hierarch)
    {
        // Starts at -1, so an empty list yields -1.
        float max_width = -1;
        for (int i = 0; i < list.Items.Count; i++)
        {
            // Numbers start at the marker's StartNumber, e.g. StartNumber 1 with three items
            // measures 1, 2 and 3. Measuring mode lays each out in the full available width
            // without ordered alignment, and leaves the marker's CurrentIndex at the last number.
            PdfStringLayoutResult result = DrawListItem(list, list.Items[i], i + list.Marker.StartNumber, hierarch, true);
            if (max_width < result.ActualSize.Width)
                max_width = result.ActualSize.Width;
        }

        return max_width;
    }

    /// <summary>
    /// Only non-null values overwrite the current style, so anything the list leaves unset is
    /// inherited from the enclosing level.
    /// </summary>
    private void SetMarkerStyle(PdfListBase item)
    {
        if (null != item.Font)
        {
            base_layout_font_ = item.Font;
        }
        if (null != item.Brush)
        {
            PdfBrushes_ = item.Brush;
        }
        if (null != item.StringFormat)
        {
            PdfStringFormat_ = item.StringFormat;
        }
        if (null != item.Pen)
        {
            PdfPen_ = item.Pen;
        }
    }

    /// <summary>
    /// Same as the list overload; called when entering an item's sub-list so the child items
    /// inherit that item's style.
    /// </summary>
    private void SetMarkerStyle(PdfListItem item)
    {
        if (null != item.Font)
        {
            base_layout_font_ = item.Font;
        }
        if (null != item.Brush)
        {
            PdfBrushes_ = item.Brush;
        }
        if (null != item.StringFormat)
        {
            PdfStringFormat_ = item.StringFormat;
        }
        if (null != item.Pen)
        {
            PdfPen_ = item.Pen;
        }
    }

    /// <summary>
    /// Visits items depth-first from current_index_ in current_list_. On overflow it returns at
    /// once with NeedsNextPage set and leaves the index, list and stack untouched, so the next page
    /// resumes the same item. finished_ is set only when the stack is empty and the root list is
    /// exhausted.
    /// </summary>
    private ListLayoutState DoLayoutOrderedList(ListLayoutState layout_info)
    {
        float item_height = 0f;
        float total_height = 0f;
        // y and item_height pass by ref into each item, so each item starts at the previous item's
        // top plus its height.
        float y = layout_bounds_.Y;
        float x = layout_bounds_.X;

        available_size_ = layout_bounds_.Size;
        // The width left for markers and text excludes the accumulated indent.
        available_size_.Width -= indent_;

        while (true)
        {
            while (current_index_ < current_list_.Items.Count)
            {
                PdfListItem current = current_list_.Items[current_index_];

                // Skipped when resuming an item carried from the previous page, so the begin event
                // fires once per item.
                if (current_page_ != null && !layout_info.NeedsNextPage)
                {
                    OnBeginLayoutItem(current, current_page_);
                }

                DoLayoutCurrentItem(ref layout_info, x, current_list_, current_index_, indent_, markers_, current, ref item_height, ref y);
                total_height += item_height;

                if (layout_info.NeedsNextPage)
                {
                    return layout_info;
                }

                if (current_page_ != null)
                {
                    OnEndLayoutItem(current, current_page_);
                }

                // Cleared so the next item draws its own marker.
                layout_info.MarkerDrawn = false;

                if (current.SubList != null && current.SubList.Items.Count > 0)
                {
                    if (current_list_ is PdfSortedList)
                    {
                        PdfSortedList sorted_list = current_list_ as PdfSortedList;
                        // Records this item's number with the parent level so hierarchical child
                        // markers can prefix it, e.g. item 2 makes children read "2.1".
                        sorted_list.Marker.CurrentIndex = current_index_;
                        ListLevelState level = new ListLevelState(current_list_, current_index_, sorted_list.Marker.GetNumber());
                        level.SetBrush(PdfBrushes_);
                        level.SetFont(base_layout_font_);
                        level.SetFormat(PdfStringFormat_);
                        level.SetPen(PdfPen_);
                        level.MarkerWidth = marker_width_;
                        markers_.Push(level);
                    }
                    else
                    {
                        ListLevelState level = new ListLevelState(current_list_, current_index_);
                        level.SetBrush(PdfBrushes_);
                        level.SetFont(base_layout_font_);
                        level.SetFormat(PdfStringFormat_);
                        level.SetPen(PdfPen_);
                        markers_.Push(level);
                    }

                    current_list_ = current.SubList;

                    if (current_list_ is PdfSortedList)
                    {
                        marker_width_ = DrawCurrentOrderedList(current_list_ as PdfSortedList, markers_);
                    }

                    // Set to -1 because the increment below moves it to 0, the first sub-list
                    // item.
                    current_index_ = -1;
                    indent_ += current_list_.Indent;
                    available_size_.Width -= current_list_.Indent;
                    // Item style is applied first and the sub-list's own style second, so the
                    // sub-list's non-null values win.
                    SetMarkerStyle(current);
                    SetMarkerStyle(current_list_);
                }

                current_index_++;
            }

            if (markers_.Count == 0)
            {
                break;
            }

            // Returns to the parent list and resumes after the item that owned the finished
            // sub-list.
            ListLevelState last = markers_.Pop();

            current_index_ = last.Index() + 1;
            // The child's indent is removed while current_list_ is still the child; restoring the
            // parent list first would subtract the wrong indent.
            indent_ -= current_list_.Indent;

            available_size_.Width += current_list_.Indent;

            marker_width_ = last.MarkerWidth;
            PdfBrushes_ = last.Brush();
            PdfPen_ = last.Pen();
            base_layout_font_ = last.Font();
            PdfStringFormat_ = last.Format();

            current_list_ = last.List();
        }

        // Total height is stored only when the whole list is done.
        result_height_ = total_height;
        finished_ = true;

        return layout_info;
    }

    /// <summary>
    /// Lays out one item at y plus height, where height is the previous item's height; on return
    /// height is this item's height and y its top. Each style value is the item's own when set,
    /// otherwise the inherited one.
    /// </summary>
    private void DoLayoutCurrentItem(
        ref ListLayoutState layout_info,
        float x,
        PdfListBase list,
        int index,
        float indent,
        Stack<ListLevelState> hierarch,
        PdfListItem list_item,
        ref float height,
        ref float y)
    {
        PdfStringLayouter layouter = new PdfStringLayouter();
        PdfStringLayoutResult marker_result = null;
        PdfStringLayoutResult text_result = null;
        float text_indent = list.TextIndent;
        float top = height + y;
        float left = indent + x;
        float text_height = 0f;
        float marker_height = 0f;
        SizeF text_size = available_size_;
        string text = list_item.Text;
        string marker_text = null;

        PdfBrush brush = PdfBrushes_;
        if (list_item.Brush != null)
        {
            brush = list_item.Brush;
        }

        PdfPen pen = PdfPen_;
        if (list_item.Pen != null)
        {
            pen = list_item.Pen;
        }

        PdfFontBase font = base_layout_font_;
        if (list_item.Font != null)
        {
            font = list_item.Font;
        }

        PdfStringFormat format = PdfStringFormat_;
        if (list_item.StringFormat != null)
        {
            format = list_item.StringFormat;
        }

        // Throws when no width is left or the width is narrower than the font size, but only when
        // drawing onto a page.
        if ((available_size_.Width <= 0f || available_size_.Width < font.Size) && current_page_ != null)
        {
            throw new Exception("The list item does not fit into the layout bounds.");
        }

        // The remaining height shrinks by the previous item's height before this item is measured.
        available_size_.Height -= height;

        PdfMarkerBase marker = null;
        // Any list that is not a PdfList is handled as a PdfSortedList.
        if (list is PdfList)
        {
            marker = (list as PdfList).Marker;
        }
        else
        {
            marker = (list as PdfSortedList).Marker;
        }

        // When resuming on a new page, only the leftover text and marker text are laid out.
        if (layout_info.NeedsNextPage)
        {
            text = layout_info.RemainingText;
            marker_text = layout_info.RemainingMarkerText;
        }

        bool fits = true;

        // A custom-string marker with leftover text lays out that remainder rather than the whole
        // marker.
        if (marker_text != null && marker is PdfMarker && (marker as PdfMarker).Style == PdfUnorderedMarkerStyle.CustomString)
        {
            marker_result = layouter.Layout(marker_text, SetPdfMarkerFont(marker, list_item), GetPdfMarkerFormat(marker, list_item), available_size_);
            left += marker_result.ActualSize.Width;
            layout_info.MarkerWidth = marker_result.ActualSize.Width;
            marker_height = marker_result.ActualSize.Height;
            fits = true;
        }
        else
        {
            // Numbered lists get their number laid out in marker_width_; bullet lists get a glyph
            // or custom-string result, or null for image and template markers.
            marker_result = DrawListItem(index, list, hierarch, list_item);

            if (marker_result != null)
            {
                // Numbered items advance by the shared marker width so text aligns however wide
                // each number is.
                if (list is PdfSortedList)
                {
                    left += marker_width_;
                    layout_info.MarkerWidth = marker_width_;
                }
                else
                {
                    left += marker_result.ActualSize.Width;
                    layout_info.MarkerWidth = marker_result.ActualSize.Width;
                }

                marker_height = marker_result.ActualSize.Height;

                if (current_page_ != null)
                {
                    // The marker fits only when it is strictly shorter than the remaining height.
                    fits = marker_height < available_size_.Height;
                }

                if (marker_result.Empty)
                {
                    fits = false;
                }
            }
            else
            {
                PdfMarker unordered_marker = marker as PdfMarker;
                left += unordered_marker.Size.Width;
                layout_info.MarkerWidth = unordered_marker.Size.Width;
                marker_height = unordered_marker.Size.Height;

                if (current_page_ != null)
                {
                    fits = marker_height < available_size_.Height;
                }
            }
        }

        // marker_text is set only when resuming, so on a first pass fits is reset to true and the
        // height test above only takes effect for leftover marker text.
        if (marker_text == null || marker_text == string.Empty)
        {
            fits = true;
        }

        if (text != null && fits)
        {
            text_size = available_size_;
            // The text width is the available width minus the marker width and text indent, e.g.
            // 500 − 20 − 10 = 470.
            text_size.Width -= layout_info.MarkerWidth;

            // A non-zero item TextIndent replaces the list's; zero means inherit the list value.
            if (list_item.TextIndent != 0f)
            {
                text_size.Width -= list_item.TextIndent;
            }
            else
            {
                text_size.Width -= text_indent;
            }

            if ((text_size.Width <= 0f || text_size.Width < font.Size) && current_page_ != null)
            {
                throw new Exception("The list item does not fit into the layout bounds.");
            }

            float text_left = left;

            // For right-to-left markers the text starts back at the marker position, and right or
            // center alignment also gives up the indent.
            if (marker.RightToLeft)
            {
                text_left -= layout_info.MarkerWidth;

                if (format != null && (format.Alignment == PdfTextAlignment.Right || format.Alignment == PdfTextAlignment.Center))
                {
                    text_left -= indent;
                }
            }
            else if (list_item.TextIndent != 0f)
            {
                text_left += list_item.TextIndent;
            }
            else
            {
                text_left += text_indent;
            }

            // Without a page the alignment is forced to Left on a clone, so the shared format
            // object is not changed.
            if (current_page_ == null && format != null)
            {
                format = (PdfStringFormat)format.Clone();
                format.Alignment = PdfTextAlignment.Left;
            }

            text_result = layouter.Layout(text, font, format, text_size);
            RectangleF text_rect = new RectangleF(text_left, top, text_size.Width, text_size.Height);
            canvas_.DrawString(text_result, font, pen, brush, text_rect, format);
            y = top;
            text_height = text_result.ActualSize.Height;
        }

        // The item's height is the taller of its text and its marker.
        height = text_height < marker_height ? marker_height : text_height;

        // Complete only when neither the text nor the marker left a remainder and the marker fit.
        bool completed = (text_result == null || IsEmptyString(text_result.Remainder))
            && (marker_result == null || IsEmptyString(marker_result.Remainder))
            && fits;

        if (completed)
        {
            layout_info.NeedsNextPage = false;
        }
        else
        {
            // Reset so the continuation starts at the top, y 0, of the next page; layout_bounds_.Y
            // is also zeroed because LayoutPage reads the next page's start y from it.
            y = 0f;
            height = 0f;

            if (text_result != null)
            {
                layout_info.RemainingText = text_result.Remainder;

                // If the remainder is the whole text, nothing fit; fits becomes false so the
                // marker is drawn with the text on the next page instead.
                if (text_result.Remainder == list_item.Text)
                {
                    fits = false;
                }
            }
            else if (fits)
            {
                // No text was laid out: if the marker fit nothing is left, otherwise the whole
                // item text is carried over.
                layout_info.RemainingText = null;
            }
            else
            {
                layout_info.RemainingText = list_item.Text;
            }

            layout_info.RemainingMarkerText = marker_result != null ? marker_result.Remainder : null;

            layout_info.NeedsNextPage = true;
            layout_info.Y = 0f;
            layout_bounds_.Y = 0f;
        }

        // The marker position follows where the text actually lands, e.g. center alignment with
        // left 100, width 400 and text width 200 gives 100 + 200 − 100 = 200.
        if (text_result != null)
        {
            layout_info.MarkerX = left;

            if (format != null)
            {
                switch (format.Alignment)
                {
                    case PdfTextAlignment.Center:
                        layout_info.MarkerX = left + text_size.Width / 2f - text_result.ActualSize.Width / 2f;
                        break;
                    case PdfTextAlignment.Right:
                        layout_info.MarkerX = left + text_size.Width - text_result.ActualSize.Width;
                        break;
                }
            }

            // Right-to-left markers go after the end of the text plus the text indent, less the
            // indent for right or center alignment.
            if (marker.RightToLeft)
            {
                layout_info.MarkerX += text_result.ActualSize.Width;

                if (list_item.TextIndent != 0f)
                {
                    layout_info.MarkerX += list_item.TextIndent;
                }
                else
                {
                    layout_info.MarkerX += text_indent;
                }

                if (format != null && (format.Alignment == PdfTextAlignment.Right || format.Alignment == PdfTextAlignment.Center))
                {
                    layout_info.MarkerX -= indent;
                }
            }
        }

        // Custom-string markers are drawn whenever a result exists, without the fit and
        // already-drawn checks below.
        if (marker is PdfMarker && (marker as PdfMarker).Style == PdfUnorderedMarkerStyle.CustomString)
        {
            if (marker_result != null)
            {
                Layout(list, list_item, marker_result, top, layout_info.MarkerX);
                layout_info.MarkerDrawn = true;
                layout_info.MarkerWidth = marker_result.ActualSize.Width;
            }
            return;
        }

        // Skipped when the marker did not fit, or was already drawn on an earlier page for this
        // item.
        if (!fits || layout_info.MarkerDrawn)
        {
            return;
        }

        layout_info.MarkerDrawn = Layout(list, list_item, marker_result, top, layout_info.MarkerX);

        // Numbered markers take their width from the layout result and bullets from the marker's
        // Size.
        if (list is PdfSortedList)
        {
            layout_info.MarkerWidth = marker_result.ActualSize.Width;
        }
        else
        {
            layout_info.MarkerWidth = (marker as PdfMarker).Size.Width;
        }
    }

    /// <summary>
    /// Null counts as empty, so a missing remainder means nothing is left.
    /// </summary>
    private static bool IsEmptyString(string text)
    {
        if (text != null)
        {
            return text == string.Empty;
        }
        return true;
    }

    void OnEndLayoutItem(PdfListItem item, PdfPageBase page)
    {
        EndItemLayoutEventArgs args = new EndItemLayoutEventArgs(item, page);
        GetCurrentList().OnEndItemLayout(args);
    }

    void OnBeginLayoutItem(PdfListItem item, PdfPageBase page)
    {
        BeginItemLayoutEventArgs args = new BeginItemLayoutEventArgs(item, page);
        GetCurrentList().OnBeginItemLayout(args);
    }

    /// <summary>
    /// Returns null when end-page events are off or there is no page; the caller treats null as not
    /// cancelled.
    /// </summary>
    private ListEndPageLayoutEventArgs OnEndPage(RectangleF bounds, PdfPageBase page, PdfListBase list)
    {
        ListEndPageLayoutEventArgs result = null;

        if (GetCurrentList().RaiseEndPageLayout && page != null)
        {
            PdfLayoutResult res = new PdfLayoutResult(page, bounds);
            result = new ListEndPageLayoutEventArgs(res, list);
            GetCurrentList().OnEndPageLayout(result);
        }

        return result;
    }

    /// <summary>
    /// Returns the handler's cancel flag and adopts its bounds; once a handler runs, PaginateBounds
    /// are no longer used.
    /// </summary>
    private bool OnBeginPage(RectangleF bounds, PdfPageBase page, PdfListBase list)
    {
        bool result = false;

        if (GetCurrentList().RaiseBeginPageLayout && page != null)
        {
            ListBeginPageLayoutEventArgs arg = new ListBeginPageLayoutEventArgs(bounds, page, list);
            GetCurrentList().OnBeginPageLayout(arg);
            result = arg.Cancel;
            layout_bounds_ = arg.Bounds;

            page_begin_ = false;
        }

        return result;
    }

    /// <summary>
    /// Numbered lists lay out the number in the shared marker width; bullet lists use the unordered
    /// marker layout.
    /// </summary>
    private PdfStringLayoutResult DrawListItem(int idx, PdfListBase parent, Stack<ListLevelState> hierarch, PdfListItem list_item)
    {
        if (parent is PdfSortedList)
        {
            return DrawListItem(parent, list_item, idx, hierarch, false);
        }

        SizeF size = SizeF.Empty;
        return DrawListItem(parent, list_item, ref size);
    }

    /// <summary>
    /// Custom strings are laid out in the available size. Image and template markers get a square
    /// the size of the font and a null result, so callers use marker.Size. Glyph markers use
    /// ZapfDingbats and are enlarged by twice the pen width, e.g. 6x6 with pen 1 becomes 8x8.
    /// marker_size is assigned only in the image and template case.
    /// </summary>
    private PdfStringLayoutResult DrawListItem(PdfListBase parent, PdfListItem list_item, ref SizeF marker_size)
    {
        PdfMarker marker = ((PdfList)parent).Marker;

        PdfStringLayoutResult result = null;

        PdfFontBase marker_font = SetPdfMarkerFont(marker, list_item);
        PdfStringFormat marker_format = GetPdfMarkerFormat(marker, list_item);

        PdfStringLayouter layouter = new PdfStringLayouter();

        PdfUnorderedMarkerStyle style = marker.Style;

        switch (style)
        {
            case PdfUnorderedMarkerStyle.CustomString:
                {
                    result = layouter.Layout(marker.Text, marker_font, marker_format, available_size_);
                    break;
                }
            case PdfUnorderedMarkerStyle.CustomImage:
            case PdfUnorderedMarkerStyle.CustomTemplate:
                {
                    marker_size = new SizeF(marker_font.Size, marker_font.Size);
                    marker.Size = marker_size;
                    break;
                }
            default:
                {
                    PdfFont zapf_dingbats = new PdfFont(PdfFontFamily.ZapfDingbats, marker_font.Size);
                    result = layouter.Layout(marker.GetMarkerText(), zapf_dingbats, null, available_size_);
                    marker.Size = result.ActualSize;

                    if (marker.Pen != null)
                    {
                        result.actualSize = new SizeF(result.ActualSize.Width + (2 * marker.Pen.Width), result.ActualSize.Height + (2 * marker.Pen.Width));
                    }
                    break;
                }
        }

        return result;
    }

    /// <summary>
    /// Builds the number plus suffix, e.g. "3" and "." give "3.". With MarkerHierarchy on, ancestor
    /// numbers are prefixed from the nearest parent outward, each joined by that ancestor's
    /// delimiter: parents 2 then 1 give "2.3." and then "1.2.3.". The walk stops at a non-numbered
    /// or unstyled ancestor, or after adding an ancestor whose hierarchy is off.
    /// </summary>
    PdfStringLayoutResult DrawListItem(PdfListBase parent, PdfListItem list_item, int idx, Stack<ListLevelState> hierarch, bool measuring)
    {
        PdfSortedList sorted_list = parent as PdfSortedList;
        PdfOrderedMarker marker = sorted_list.Marker;
        marker.CurrentIndex = idx;
        string marker_text = string.Empty;

        if (sorted_list.Marker.Style != PdfNumberStyle.None)
        {
            marker_text = string.Concat(sorted_list.Marker.GetNumber(), sorted_list.Marker.Suffix);
        }

        if (sorted_list.MarkerHierarchy)
        {
            ListLevelState[] parent_items = hierarch.ToArray();
            int parent_items_count = 0;
            while (parent_items_count < parent_items.Length)
            {
                ListLevelState item = parent_items[parent_items_count];
                sorted_list = item.List() as PdfSortedList;

                if (sorted_list == null || sorted_list.Marker.Style == PdfNumberStyle.None)
                {
                    break;
                }

                marker = sorted_list.Marker;
                marker_text = string.Concat(item.Number(), marker.Delimiter, marker_text);

                if (!sorted_list.MarkerHierarchy)
                {
                    break;
                }
                parent_items_count++;
            }
        }

        PdfStringLayouter layouter = new PdfStringLayouter();

        // Restored to this item's own list, since the ancestor walk reassigned both variables.
        sorted_list = parent as PdfSortedList;
        marker = sorted_list.Marker;

        PdfFontBase marker_font = SetPdfMarkerFont(marker, list_item);
        PdfStringFormat marker_format = GetPdfMarkerFormat(marker, list_item);

        SizeF marker_layout_size = new SizeF(available_size_.Width, available_size_.Height);

        // When drawing, the number is laid out in the shared marker width with the ordered-marker
        // alignment.
        if (!measuring)
        {
            marker_layout_size.Width = marker_width_;
            marker_format = GetOrderedMarkerFormat(marker, marker_format);
        }

        return layouter.Layout(marker_text, marker_font, marker_format, marker_layout_size);
    }

    /// <summary>
    /// Works on a clone so the caller's format is not changed. Right alignment, or Left for
    /// right-to-left markers, applies only when the marker has no format of its own, and without a
    /// page the alignment is always Left.
    /// </summary>
    private PdfStringFormat GetOrderedMarkerFormat(PdfOrderedMarker marker, PdfStringFormat format)
    {
        if (format != null)
        {
            format = (PdfStringFormat)format.Clone();
        }
        else
        {
            format = new PdfStringFormat();
        }

        if (marker.StringFormat == null)
        {
            format.Alignment = PdfTextAlignment.Right;

            if (marker.RightToLeft)
            {
                format.Alignment = PdfTextAlignment.Left;
            }
        }

        if (current_page_ == null)
        {
            format = (PdfStringFormat)format.Clone();
            format.Alignment = PdfTextAlignment.Left;
        }

        return format;
    }

    bool Layout(PdfListBase parent,
                PdfListItem list_item,
                PdfStringLayoutResult result,
                float top,
                float left)
    {
        // Centers the marker vertically on a taller list font, e.g. font 12, marker height 8, top
        // 100 gives top 102.
        if (parent.Font != null && result != null && parent.Font.Size > result.actualSize.Height)
        {
            top = top + (parent.Font.Size / 2) - (result.actualSize.Height / 2);
            result.actualSize.Height = result.actualSize.Height + top;
        }

        // Always returns true, which the caller stores as MarkerDrawn.
        if (parent is PdfSortedList)
        {
            SetDefaultEnumeratedLineSpacing(parent, result, list_item, left, top);
        }
        else
        {
            SetDefaultMarkerLineSpacing(parent, result, list_item, left, top);
        }

        return true;
    }

    private PdfStringLayoutResult SetDefaultMarkerLineSpacing(
        PdfListBase parent,
        PdfStringLayoutResult result,
        PdfListItem list_item,
        float left,
        float top)
    {
        PdfMarker marker = (parent as PdfList).Marker;
        PdfFontBase marker_font = SetPdfMarkerFont(marker, list_item);
        PdfPen marker_pen = GetPdfMarkerPen(marker, list_item);
        PdfBrush marker_brush = GetPdfMarkerBrush(marker, list_item);
        PdfStringFormat marker_format = GetPdfMarkerFormat(marker, list_item);

        // Image and template markers have no result and are drawn in a font-size square ending at
        // left.
        if (result == null)
        {
            marker.Size = new SizeF(marker_font.Size, marker_font.Size);
            PointF marker_loc = new PointF(left - marker_font.Size, top);
            marker.Draw(canvas_, marker_loc, marker_brush, marker_pen);
            return null;
        }

        // The marker is placed so its right edge meets left, where the text begins.
        PointF location = new PointF(left - result.ActualSize.Width, top);
        marker.Size = result.ActualSize;

        if (marker.Style == PdfUnorderedMarkerStyle.CustomString)
        {
            RectangleF bounds = new RectangleF(location, result.ActualSize);
            canvas_.DrawString(result, marker_font, marker_pen, marker_brush, bounds, marker_format);
        }
        else
        {
            // Glyph markers are drawn with a ZapfDingbats font of the marker font's size.
            marker.UnicodeFont = new PdfFont(PdfFontFamily.ZapfDingbats, marker_font.Size);
            marker.Draw(canvas_, location, marker_brush, marker_pen);
        }

        return null;
    }

    private PdfStringLayoutResult SetDefaultEnumeratedLineSpacing(
      PdfListBase parent,
      PdfStringLayoutResult result,
      PdfListItem list_item,
      float left,
      float top)
    {
        PdfOrderedMarker marker = (parent as PdfSortedList).Marker;
        PdfFontBase marker_font = SetPdfMarkerFont(marker, list_item);
        PdfStringFormat marker_format = GetPdfMarkerFormat(marker, list_item);
        PdfPen marker_pen = GetPdfMarkerPen(marker, list_item);
        PdfBrush marker_brush = GetPdfMarkerBrush(marker, list_item);

        // The number is drawn in a box marker_width_ wide ending at left, aligned by the
        // ordered-marker format.
        PointF num_loc = new PointF(left - marker_width_, top);
        RectangleF bounds = new RectangleF(num_loc, result.ActualSize);
        bounds.Width = marker_width_;
        marker_format = GetOrderedMarkerFormat(marker, marker_format);
        canvas_.DrawString(result, marker_font, marker_pen, marker_brush, bounds, marker_format);

        return result;
    }

    /// <summary>
    /// When the marker has no font, the item's font or the inherited font is stored on the marker
    /// itself, so later items of that list keep the first value chosen.
    /// </summary>
    private PdfFontBase SetPdfMarkerFont(PdfMarkerBase marker, PdfListItem list_item)
    {
        if (marker.Font == null)
        {
            if (list_item.Font == null)
            {
                marker.Font = base_layout_font_;
            }
            else
            {
                marker.Font = list_item.Font;
            }
        }

        return marker.Font;
    }

    /// <summary>
    /// The marker's format wins, then the item's, then the inherited format; the pen and brush
    /// helpers below use the same order.
    /// </summary>
    private PdfStringFormat GetPdfMarkerFormat(PdfMarkerBase marker, PdfListItem list_item)
    {
        if (marker.StringFormat != null)
        {
            return marker.StringFormat;
        }

        if (list_item.StringFormat != null)
        {
            return list_item.StringFormat;
        }

        return PdfStringFormat_;
    }

    private PdfPen GetPdfMarkerPen(PdfMarkerBase marker, PdfListItem list_item)
    {
        if (marker.Pen != null)
        {
            return marker.Pen;
        }

        if (list_item.Pen != null)
        {
            return list_item.Pen;
        }

        return PdfPen_;
    }

    private PdfBrush GetPdfMarkerBrush(PdfMarkerBase marker, PdfListItem list_item)
    {
        if (marker.Brush != null)
        {
            return marker.Brush;
        }

        if (list_item.Brush != null)
        {
            return list_item.Brush;
        }

        return PdfBrushes_;
    }
}
