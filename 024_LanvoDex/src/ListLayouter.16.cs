/// <summary>
/// Lays out a list's items and their markers onto a canvas or across pages, walking nested
/// sub-lists with an explicit stack instead of recursion. LayoutPages runs a page loop that raises
/// the root list's begin and end page events and calls LayoutItems once per page. LayoutItems
/// advances the shared index vga, pushes a SavedListState onto vfz when it enters a sub-list, and
/// pops it to resume the parent. LayoutItem measures and draws one item's text and marker; when
/// either does not fit, it stores the unfinished text and marker in the LayoutState so the next
/// page resumes mid-item. Brush, pen, font and format (vgi, vgj, vgk, vgl) pass from list to
/// sub-list and are restored on pop, and for sorted lists the widest marker (vgm) is measured
/// before drawing so all markers share one column.
/// </summary>
internal class ListLayouter : ElementLayouter
{
    /// <summary>
    /// Returns null when the element from jim() is not a PdfListBase, because the cast uses as.
    /// </summary>
    public LanvoDex.Lists.PdfListBase CurrentList() { return (jim() as LanvoDex.Lists.PdfListBase); }
    public ListLayouter(LanvoDex.Lists.PdfListBase list) : base(list)
    {
        // The stack is empty while the top-level list is being laid out. LayoutItems pushes and
        // pops it, and LayoutPages clears it when layout ends.
        vfz = new System.Collections.Generic.Stack<SavedListState>();
        // vgh starts true and is cleared once a begin-page handler has run. Only while it is true
        // can the format's PaginateBounds replace the bounds on continuation pages.
        vgh = true;
    }
    public void LayoutAtCoordinates(LanvoDex.Graphics.PdfCanvas graphics, float x, float y)
    {
        // The size is left empty. LayoutPages replaces an empty size only when a page is present.
        System.Drawing.PointF origin = new System.Drawing.PointF(x, y);
        System.Drawing.RectangleF bounds = new System.Drawing.RectangleF(origin, System.Drawing.SizeF.Empty);
        LayoutInBounds(graphics, bounds);
    }
    public void LayoutAtPoint(LanvoDex.Graphics.PdfCanvas graphics, System.Drawing.PointF point)
    {
        System.Drawing.RectangleF bounds = new System.Drawing.RectangleF(point, System.Drawing.SizeF.Empty);
        LayoutInBounds(graphics, bounds);
    }
    public void LayoutInBounds(LanvoDex.Graphics.PdfCanvas graphics, System.Drawing.RectangleF bounds)
    {
        // A null canvas is rejected before any field is touched.
        if (graphics == null)
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 13));
        // The canvas is stored for LayoutItem and the marker drawing. LayoutPages swaps in a
        // page's canvas whenever a page is present.
        vfw = graphics;
        LanvoDex.Graphics.PdfLayoutParams layout = new LanvoDex.Graphics.PdfLayoutParams();
        layout.Bounds = bounds;
        layout.Format = new LanvoDex.Graphics.PdfTextLayout();
        // OnePage makes the loop in LayoutPages stop after a single pass, even if items remain.
        layout.Format.Layout = LanvoDex.Graphics.PdfLayoutType.OnePage;
        jip(layout);
    }
    /// <summary>
    /// Method to support list items layout on document
    /// </summary>
    /// <param name="param">Layout settings.</param>
    protected override LanvoDex.Graphics.PdfLayoutResult LayoutPages(LanvoDex.Graphics.PdfLayoutParams param)
    {
        // vgf is the current page, or null when drawing on a bare canvas. vge is the area being
        // filled. Both change as layout moves to later pages.
        vgf = param.Page;

        vge = param.Bounds;
        System.Drawing.RectangleF b = param.Bounds;

        // Only an empty size is derived from the page. For example, origin (50, 100) on a page
        // with client size 595x842 gives a 545x742 area, which is the client size minus X and
        // minus Y.
        if (b.Size == System.Drawing.SizeF.Empty && vgf != null)
        {
            // Set inner bounds.
            vge.Size = vgf.GetClientSize();
            vge.Width -= vge.X;
            vge.Height -= vge.Y;
        }

        // Set canvas.
        if (vgf != null)
        {
            vfw = vgf.Canvas;
        }

        // vhg false means no item is half drawn. vhh records the top at which layout starts on
        // this page.
        LayoutState state = new LayoutState();
        state.vhg = false;
        state.vhh = vge.Y;
        // vfy is the list currently being walked. It starts at the root, and LayoutItems swaps it
        // for sub-lists and back.
        vfy = CurrentList();
        // vgb accumulates horizontal indentation, and each nested sub-list adds its own Indent to
        // it.
        vgb = CurrentList().Indent;
        SetListAppearance(CurrentList());

        // These defaults apply only when the root list leaves brush or font null, because
        // SetListAppearance has already copied any non-null values.
        if (CurrentList().Brush == null)
        {
            vgi = LanvoDex.Graphics.PdfBrushes.Black;
        }

        if (CurrentList().Font == null)
        {
            vgk = LanvoDex.PdfNewDocument.DefaultFont;
        }

        // The widest marker is measured before any drawing so that every item's text in a sorted
        // list starts at the same offset.
        if (vfy is LanvoDex.Lists.PdfSortedList)
        {
            vgm = GetMarkerMaxWidth(vfy as LanvoDex.Lists.PdfSortedList, vfz);
        }

        bool onePage = param.Format.Layout == LanvoDex.Graphics.PdfLayoutType.OnePage;

        // vfx becomes true only after LayoutItems has finished every item, including all
        // sub-lists. Each pass of this loop fills one page.
        while (vfx == false)
        {
            // A true result means a begin-page handler cancelled layout, so LayoutItems is skipped
            // and the loop exits. The handler may also have replaced vge.
            bool shouldReturn = RaiseBeginPageLayout(vge, vgf, vfy);
            // The top is re-read here because the handler may have moved the bounds.
            state.vhh = vge.Y;
            LanvoDex.Lists.ListEndPageLayoutEventArgs args = null;

            if (shouldReturn == false)
            {
                //Make layout.
                state = LayoutItems(state);
                args = RaiseEndPageLayout(vge, vgf, vfy);
                // The end-page handler can stop further pages through Cancel, or supply the next
                // page through NextPage.
                shouldReturn = (args != null) ? args.Cancel : false;
            }

            if (onePage || shouldReturn)
            {
                break;
            }

            if ((vgf != null) && (vfx == false))
            {
                // A page supplied by the handler takes precedence. Otherwise jip is asked for the
                // page that follows vgf.
                if (args != null && args.NextPage != null)
                {
                    vgf = args.NextPage;
                }
                else
                {
                    vgf = jip(vgf);
                }

                // Drawing must switch to the new page's canvas before the next LayoutItems pass.
                vfw = vgf.Canvas;
                System.Drawing.RectangleF pageBounds = param.Bounds;
                // This is the same empty-size rule as on the first page. When an item was split,
                // LayoutItem has set vge.Y to 0, so the full client height is used.
                if (pageBounds.Size == System.Drawing.SizeF.Empty)
                {
                    vge.Size = vgf.GetClientSize();
                    vge.Width -= vge.X;
                    vge.Height -= vge.Y;
                }

                // PaginateBounds is applied to continuation pages only when no begin-page handler
                // has run, because such a handler clears vgh.
                if (param.Format != null && param.Format.UsePaginateBounds && vgh)
                {
                    vge = param.Format.PaginateBounds;
                }
            }
        }

        // Clearing the stack ensures a repeated layout does not start with stale parent states.
        vfz.Clear();

        // The result spans the list's X and width, starts at the top recorded on the last page
        // (state.vhh), and uses vgd as its height, the sum of item heights that LayoutItems stores
        // when it finishes.
        System.Drawing.RectangleF r = new System.Drawing.RectangleF(vge.X, state.vhh, vge.Width, vgd);
        LanvoDex.Graphics.PdfLayoutResult rst = new LanvoDex.Graphics.PdfLayoutResult(vgf, r);

        return rst;
    }
    /// <summary>
    /// Calculates supportive alphabetical marker list width.
    /// </summary>
    /// <param name="list">Current list.</param>
    /// <param name="parents">Items stack.</param>
    private float GetMarkerMaxWidth(LanvoDex.Lists.PdfSortedList list, System.Collections.Generic.Stack<SavedListState> parents)
    {
        // Starting at -1 means a list with no items yields -1. Otherwise the result is the largest
        // measured width.
        float width = -1f;
        for (int i = 0; i < list.Items.Count; i++)
        {
            // Each item is measured as number i + StartNumber, with measureOnly true, so the full
            // vgg width and the unmodified format are used.
            LanvoDex.Graphics.PdfStringLayoutResult res = CreateOrderedMarkerResult(list as LanvoDex.Lists.PdfListBase, list.Items[i],
                           i + list.Marker.StartNumber, parents, true);
            if (width < res.ActualSize.Width)
            {
                width = res.ActualSize.Width;
            }
        }

        return width;
    }
    /// <summary>
    /// Applies the appearance settings of the list.
    /// </summary>
    /// <param name="list">Current list.</param>
    private void SetListAppearance(LanvoDex.Lists.PdfListBase list)
    {
        // Only non-null settings overwrite the fields, so a sub-list inherits any setting it
        // leaves null from the values currently in force.
        if (list.Brush != null)
        {
            vgi = list.Brush;
        }

        if (list.Font != null)
        {
            vgk = list.Font;
        }

        if (list.Pen != null)
        {
            vgj = list.Pen;
        }

        if (list.StringFormat != null)
        {
            vgl = list.StringFormat;
        }
    }
    /// <summary>
    /// Applies the appearance settings of the list item.
    /// </summary>
    /// <param name="item">Current list item.</param>
    private void SetItemAppearance(LanvoDex.Lists.PdfListItem item)
    {
        // This follows the same overwrite rule as SetListAppearance. LayoutItems applies it to the
        // owning item before the sub-list's own settings, so the sub-list's settings win.
        if (item.Brush != null)
        {
            vgi = item.Brush;
        }

        if (item.Font != null)
        {
            vgk = item.Font;
        }

        if (item.Pen != null)
        {
            vgj = item.Pen;
        }

        if (item.StringFormat != null)
        {
            vgl = item.StringFormat;
        }
    }
    /// <summary>
    /// Makes list items layout on page.
    /// </summary>
    /// <param name="state">Current state.</param>
    private LayoutState LayoutItems(LayoutState state)
    {
        // textWidth is passed to LayoutItem as its height and receives each item's height.
        // listHeight sums those heights.
        float textWidth = 0;
        float listHeight = 0;
        // maxX is LayoutItem's top. Each item is placed at the previous top plus the previous
        // height; for example, items of heights 14 and 20 starting at Y=100 land at 100 and 114.
        float maxX = vge.Y;
        float minX = vge.X;
        // vgg is the space left for items: the bounds minus the accumulated indent. LayoutItem
        // reduces its height by each item's height.
        vgg = vge.Size;
        vgg.Width -= vgb;

        while (true)
        {
            // vga is a field, so a new page resumes at the item that was split rather than at the
            // start of the list.
            for (; vga < vfy.Items.Count; vga++)
            {
                LanvoDex.Lists.PdfListItem item = vfy.Items[vga];

                // The begin-item event is not raised a second time for an item resumed after a
                // split.
                if (vgf != null && state.vhg == false)
                {
                    RaiseBeginItemLayout(item, vgf);
                }

                LayoutItem(ref state, minX, vfy, vga, vgb, vfz, item,
                    ref textWidth, ref maxX);
                // On a split, LayoutItem sets height to 0, so a partial item adds nothing to the
                // total.
                listHeight += textWidth;

                // The item did not fit. Returning lets LayoutPages move to a new page, with vga
                // still pointing at this item.
                if (state.vhg == true)
                {
                    return state;
                }

                if (vgf != null)
                {
                    RaiseEndItemLayout(item, vgf);
                }

                // Clearing vhk lets the next item draw its marker.
                state.vhk = false;

                // Entering a non-empty sub-list saves the current list, index and appearance. A
                // sorted parent also stores its marker text for this item (via CurrentIndex and
                // atwi) and its marker width vgm, which are used for hierarchical numbers and for
                // restoring vgm.
                if (item.SubList != null && item.SubList.Items.Count > 0)
                {
                    if (vfy is LanvoDex.Lists.PdfSortedList)
                    {
                        LanvoDex.Lists.PdfSortedList alfa = vfy as LanvoDex.Lists.PdfSortedList;
                        alfa.Marker.CurrentIndex = vga;
                        SavedListState marker = new SavedListState(vfy, vga, alfa.Marker.atwi());
                        marker.vha(vgi);
                        marker.vha(vgk);
                        marker.vha(vgl);
                        marker.vha(vgj);
                        marker.vgy = vgm;
                        vfz.Push(marker);
                    }
                    else
                    {
                        SavedListState marker = new SavedListState(vfy, vga);
                        marker.vha(vgi);
                        marker.vha(vgk);
                        marker.vha(vgl);
                        marker.vha(vgj);
                        vfz.Push(marker);
                    }

                    vfy = item.SubList;

                    if (vfy is LanvoDex.Lists.PdfSortedList)
                    {
                        vgm = GetMarkerMaxWidth(vfy as LanvoDex.Lists.PdfSortedList, vfz);
                    }

                    // Setting -1 lets the for-loop increment bring the index to 0 for the
                    // sub-list's first item.
                    vga = -1;
                    // Indent grows and available width shrinks by the sub-list's Indent. The pop
                    // branch undoes both.
                    vgb += vfy.Indent;
                    vgg.Width -= vfy.Indent;
                    SetItemAppearance(item);
                    SetListAppearance(vfy);
                }
            }

            // An empty stack here means the root list itself has run out of items.
            if (vfz.Count == 0)
            {
                break;
            }

            SavedListState parent = vfz.Pop();

            // Layout resumes at the parent item after the one that owns the finished sub-list. The
            // indent is undone using vfy.Indent before vfy is restored, so this order must stay.
            vga = parent.vgz() + 1;
            vgb -= vfy.Indent;
            vgg.Width += vfy.Indent;
            vgm = parent.vgy;
            vgi = parent.vhd();
            vgj = parent.vha();
            vgk = parent.vhe();
            vgl = parent.vhf();
            vfy = parent.vhb();
        }

        // The total height and the finished flag are set only after every item is laid out. A
        // split returns before reaching this point.
        vgd = listHeight;
        vfx = true;

        return state;
    }
    /// <summary>
    /// Lays out specified list item.
    /// </summary>
    /// <param name="state">Layout state.</param>
    /// <param name="left">Left indent value.</param>
    /// <param name="list">List.</param>
    /// <param name="index">Specified item index in collection.</param>
    /// <param name="indent">Paragraph indent.</param>
    /// <param name="parents">Stack of parent lists.</param>
    /// <param name="item">List item.</param>
    /// <param name="height">Calculated item height.</param>
    /// <param name="top">Calculated item top position.</param>
    private void LayoutItem(ref LayoutState state, float left, LanvoDex.Lists.PdfListBase list, int index, float indent,
                 System.Collections.Generic.Stack<SavedListState> parents, LanvoDex.Lists.PdfListItem item,
                 ref float height, ref float top)
    {
        LanvoDex.Graphics.PdfStringLayouter strLouter = new LanvoDex.Graphics.PdfStringLayouter();
        LanvoDex.Graphics.PdfStringLayoutResult resultMarker = null;
        LanvoDex.Graphics.PdfStringLayoutResult resultText = null;
        bool drawnCompletely = false;

        // The list's TextIndent applies to an item only when the item's own TextIndent is 0.
        float scopeText = list.TextIndent;
        // The item's y is the previous item's top plus its height, as supplied by LayoutItems.
        float y = height + top;
        float x = indent + left;
        float textHeight = 0;
        float listItemHeight = 0;
        System.Drawing.SizeF tempTextSize = vgg;
        string text = item.Text;
        string remainder = null;

        LanvoDex.Graphics.PdfBrush brush = vgi;

        if (item.Brush != null)
        {
            brush = item.Brush;
        }

        LanvoDex.Graphics.PdfPen pen = vgj;

        if (item.Pen != null)
        {
            pen = item.Pen;
        }

        LanvoDex.Graphics.PdfFontBase font = vgk;

        if (item.Font != null)
        {
            font = item.Font;
        }

        LanvoDex.Graphics.PdfStringFormat strFormat = vgl;

        if (item.StringFormat != null)
        {
            strFormat = item.StringFormat;
        }

        // Layout on a page throws when the remaining width is not positive or is narrower than the
        // font size.
        if ((vgg.Width <= 0 || vgg.Width < font.Size) && vgf != null)
        {
            throw new System.Exception(LanvoDex.Actions.PdfNamedAction.b("", 8));
        }

        // The space left shrinks by the previous item's height before this item is measured.
        vgg.Height -= height;

        LanvoDex.Lists.PdfMarkerBase marker = null;
        if (list is LanvoDex.Lists.PdfList)
        {
            marker = (list as LanvoDex.Lists.PdfList).Marker;
        }
        else
        {
            marker = (list as LanvoDex.Lists.PdfSortedList).Marker;
        }

        // When resuming a split item, the unfinished text and marker saved in the state replace
        // the item's own text.
        if (state.vhg == true)
        {
            text = state.vhi;
            remainder = state.vhj;
        }

        bool tempDrawnCompletely = true;

        // A custom-string marker with leftover text is laid out from that remainder, and the item
        // text is placed after it.
        if (remainder != null && marker is LanvoDex.Lists.PdfMarker
            && (marker as LanvoDex.Lists.PdfMarker).Style == LanvoDex.Lists.PdfUnorderedMarkerStyle.CustomString)
        {
            resultMarker = strLouter.Layout(remainder, GetMarkerFont(marker, item), GetMarkerFormat(marker, item), vgg);
            x += resultMarker.ActualSize.Width;
            state.vhl = resultMarker.ActualSize.Width;
            listItemHeight = resultMarker.ActualSize.Height;
            tempDrawnCompletely = true;
        }
        else
        {
            resultMarker = CreateMarkerResult(index, list, parents, item);

            if (resultMarker != null)
            {
                // In sorted lists, text starts after the shared column width vgm rather than after
                // this marker's own width, so texts line up.
                if (list is LanvoDex.Lists.PdfSortedList)
                {
                    x += vgm;
                    state.vhl = vgm;
                }
                else
                {
                    x += resultMarker.ActualSize.Width;
                    state.vhl = resultMarker.ActualSize.Width;
                }

                listItemHeight = resultMarker.ActualSize.Height;

                // On a page, the marker fits only if its height is strictly less than the
                // remaining height.
                if (vgf != null)
                {
                    tempDrawnCompletely = listItemHeight < vgg.Height;
                }

                // An empty layout result means nothing of the marker fitted.
                if (resultMarker.Empty)
                {
                    tempDrawnCompletely = false;
                }
            }
            else
            {
                // A null result comes from custom image or template markers, whose Size
                // CreateUnorderedMarkerResult has set to a square of the font size.
                LanvoDex.Lists.PdfMarker unorderedMarker = marker as LanvoDex.Lists.PdfMarker;
                x += unorderedMarker.Size.Width;
                state.vhl = unorderedMarker.Size.Width;
                listItemHeight = unorderedMarker.Size.Height;

                if (vgf != null)
                {
                    tempDrawnCompletely = listItemHeight < vgg.Height;
                }
            }
        }

        // For an item that is not being resumed, remainder is null, so this sets
        // tempDrawnCompletely back to true. The marker fit checks above only take effect when
        // resuming with a non-empty marker remainder.
        if (IsNullOrEmpty(remainder))
        {
            tempDrawnCompletely = true;
        }

        if (text != null && tempDrawnCompletely == true)
        {
            // The text width is the space left minus the marker width and the text indent. For
            // example, 400 - 12 - 5 = 383.
            tempTextSize = vgg;
            tempTextSize.Width -= state.vhl;

            if (item.TextIndent != 0)
            {
                tempTextSize.Width -= item.TextIndent;
            }
            else
            {
                tempTextSize.Width -= scopeText;
            }

            if ((tempTextSize.Width <= 0 || tempTextSize.Width < font.Size) && vgf != null)
            {
                throw new System.Exception(LanvoDex.Actions.PdfNamedAction.b("", 8));
            }

            float textX = x;

            // Right to left, the text is moved back over the marker width. Right or center
            // alignment also moves it back by the indent.
            if (marker.RightToLeft)
            {
                textX -= state.vhl;

                if (strFormat != null
                    && (strFormat.Alignment == LanvoDex.Graphics.PdfTextAlignment.Right
                        || strFormat.Alignment == LanvoDex.Graphics.PdfTextAlignment.Center))
                {
                    textX -= indent;
                }
            }
            else
            {
                // Left to right, the text starts after the marker plus the item's or the list's
                // text indent.
                if (item.TextIndent != 0)
                {
                    textX += item.TextIndent;
                }
                else
                {
                    textX += scopeText;
                }
            }

            // On a bare canvas the format is cloned before forcing left alignment, so the shared
            // format object is not changed.
            if (vgf == null && strFormat != null)
            {
                strFormat = (LanvoDex.Graphics.PdfStringFormat)strFormat.Clone();
                strFormat.Alignment = LanvoDex.Graphics.PdfTextAlignment.Left;
            }

            resultText = strLouter.Layout(text, font, strFormat, tempTextSize);
            // The measured result is handed to the canvas's bui with the text rectangle at (textX,
            // y).
            vfw.bui(resultText, font, pen, brush,
                new System.Drawing.RectangleF(textX, y, tempTextSize.Width, tempTextSize.Height), strFormat);
            // Recording y as the top lets the next item's y be this top plus this item's height.
            top = y;
            textHeight = resultText.ActualSize.Height;
        }

        // The item's height is the larger of its text height and its marker height.
        if (textHeight < listItemHeight)
        {
            height = listItemHeight;
        }
        else
        {
            height = textHeight;
        }

        // The item is complete only when neither text nor marker left a remainder and the marker
        // fitted.
        if ((resultText == null || IsNullOrEmpty(resultText.Remainder))
            && (resultMarker == null || IsNullOrEmpty(resultMarker.Remainder))
            && tempDrawnCompletely == true)
        {
            state.vhg = false;
        }
        else
        {
            // On a split, top and height are zeroed and vge.Y is set to 0, so the continuation
            // starts at the top of the next page. vhi keeps the unfinished text, or the whole text
            // when the marker did not fit and no text was laid out.
            top = 0;
            height = 0;

            if (resultText != null)
            {
                state.vhi = resultText.Remainder;

                // If none of the text fitted, the marker is not drawn on this page unless it is a
                // custom string.
                if (resultText.Remainder == item.Text)
                {
                    tempDrawnCompletely = false;
                }
            }
            else if (tempDrawnCompletely == true)
            {
                state.vhi = null;
            }
            else
            {
                state.vhi = item.Text;
            }

            if (resultMarker != null)
            {
                state.vhj = resultMarker.Remainder;
            }
            else
            {
                state.vhj = null;
            }

            state.vhg = true;
            state.vhh = 0;
            vge.Y = 0;
        }

        // vhm is the marker's anchor: the left edge of the text, shifted by alignment. For
        // example, centered text 80 wide in a 200 wide area at x=50 gives 50 + 100 - 40 = 110.
        if (resultText != null)
        {
            state.vhm = x;

            if (strFormat != null)
            {
                switch (strFormat.Alignment)
                {
                    case LanvoDex.Graphics.PdfTextAlignment.Center:
                        state.vhm = x + tempTextSize.Width / 2f - resultText.ActualSize.Width / 2f;
                        break;
                    case LanvoDex.Graphics.PdfTextAlignment.Right:
                        state.vhm = x + tempTextSize.Width - resultText.ActualSize.Width;
                        break;
                }
            }

            // Right to left, the anchor moves to the right end of the text plus its indent, and is
            // pulled back by the indent for right or center alignment.
            if (marker.RightToLeft)
            {
                state.vhm += resultText.ActualSize.Width;

                if (item.TextIndent != 0)
                {
                    state.vhm += item.TextIndent;
                }
                else
                {
                    state.vhm += scopeText;
                }

                if (strFormat != null
                    && (strFormat.Alignment == LanvoDex.Graphics.PdfTextAlignment.Right
                        || strFormat.Alignment == LanvoDex.Graphics.PdfTextAlignment.Center))
                {
                    state.vhm -= indent;
                }
            }
        }

        // A custom-string marker is drawn whenever it has a layout result, even when the text is
        // split, and the method then returns.
        if (marker is LanvoDex.Lists.PdfMarker
            && (marker as LanvoDex.Lists.PdfMarker).Style == LanvoDex.Lists.PdfUnorderedMarkerStyle.CustomString)
        {
            if (resultMarker != null)
            {
                DrawMarker(list, item, resultMarker, y, state.vhm);
                state.vhk = true;
                state.vhl = resultMarker.ActualSize.Width;
            }

            return;
        }

        // The marker is skipped when the item did not fit, or when vhk shows it was already drawn
        // on an earlier page of this split item.
        if (tempDrawnCompletely == false || state.vhk == true)
        {
            return;
        }

        drawnCompletely = DrawMarker(list, item, resultMarker, y, state.vhm);
        state.vhk = drawnCompletely;

        // After drawing, vhl holds the marker's own width: the measured string width for sorted
        // lists, or the marker's Size for unordered lists.
        if (list is LanvoDex.Lists.PdfSortedList)
        {
            state.vhl = resultMarker.ActualSize.Width;
        }
        else
        {
            state.vhl = (marker as LanvoDex.Lists.PdfMarker).Size.Width;
        }
    }
    /// <summary>
    /// Determines whether the specified string is null, an empty string ("").
    /// </summary>
    /// <param name="value">The string to test.</param>
    /// <returns>true if s is null or an empty string (""); otherwise, false</returns>
    private static bool IsNullOrEmpty(string value)
    {
        // A null string counts as empty, the same as string.IsNullOrEmpty.
        if (value != null)
            return value == string.Empty;

        return true;
    }
    private void RaiseEndItemLayout(LanvoDex.Lists.PdfListItem item, LanvoDex.PdfPageBase page)
    {
        LanvoDex.Lists.EndItemLayoutEventArgs args = new LanvoDex.Lists.EndItemLayoutEventArgs(item, page);
        // Item events always go to the root list from CurrentList, even for items of nested
        // sub-lists.
        this.CurrentList().atwu(args);
    }
    private void RaiseBeginItemLayout(LanvoDex.Lists.PdfListItem item, LanvoDex.PdfPageBase page)
    {
        LanvoDex.Lists.BeginItemLayoutEventArgs args = new LanvoDex.Lists.BeginItemLayoutEventArgs(item, page);
        this.CurrentList().atwu(args);
    }
    private LanvoDex.Lists.ListEndPageLayoutEventArgs RaiseEndPageLayout(System.Drawing.RectangleF bounds, LanvoDex.PdfPageBase page, LanvoDex.Lists.PdfListBase list)
    {
        LanvoDex.Lists.ListEndPageLayoutEventArgs args = null;
        // Args are built only when the list asks for the event and a page exists. Otherwise null
        // is returned, which LayoutPages treats as not cancelled.
        if (this.CurrentList().RaiseEndPageLayout && page != null)
        {
            LanvoDex.Graphics.PdfLayoutResult result = new LanvoDex.Graphics.PdfLayoutResult(page, bounds);
            args = new LanvoDex.Lists.ListEndPageLayoutEventArgs(result, list);
            this.CurrentList().biw(args);
        }

        return args;
    }
    private bool RaiseBeginPageLayout(System.Drawing.RectangleF bounds, LanvoDex.PdfPageBase page, LanvoDex.Lists.PdfListBase list)
    {
        bool cancel = false;

        if (this.CurrentList().RaiseBeginPageLayout && page != null)
        {
            LanvoDex.Lists.ListBeginPageLayoutEventArgs args = new LanvoDex.Lists.ListBeginPageLayoutEventArgs(bounds, page, list);
            this.CurrentList().biw(args);
            cancel = args.Cancel;
            // The handler may replace the bounds. Clearing vgh stops PaginateBounds from
            // overriding them on later pages.
            vge = args.Bounds;
            vgh = false;
        }

        return cancel;
    }
    private LanvoDex.Graphics.PdfStringLayoutResult CreateMarkerResult(int index, LanvoDex.Lists.PdfListBase list, System.Collections.Generic.Stack<SavedListState> parents, LanvoDex.Lists.PdfListItem item)
    {
        LanvoDex.Graphics.PdfStringLayoutResult result = null;
        if (list is LanvoDex.Lists.PdfSortedList)
        {
            // Sorted markers are built for drawing (measureOnly false). For unordered markers the
            // size output is discarded, since the marker's Size property carries it.
            result = CreateOrderedMarkerResult(list, item, index, parents, false);
        }
        else
        {
            System.Drawing.SizeF markerSize = System.Drawing.SizeF.Empty;
            result = CreateUnorderedMarkerResult(list, item, ref markerSize);
        }
        return result;
    }
    /// <summary>
    /// Lays out the marker of an unordered list.
    /// </summary>
    /// <param name="list">List.</param>
    /// <param name="item">List item.</param>
    /// <param name="markerSize">Calculated marker size.</param>
    private LanvoDex.Graphics.PdfStringLayoutResult CreateUnorderedMarkerResult(LanvoDex.Lists.PdfListBase list, LanvoDex.Lists.PdfListItem item, ref System.Drawing.SizeF markerSize)
    {
        LanvoDex.Lists.PdfMarker marker = (list as LanvoDex.Lists.PdfList).Marker;
        LanvoDex.Graphics.PdfStringLayoutResult layoutResult = null;
        LanvoDex.Graphics.PdfFontBase font = GetMarkerFont(marker, item);
        LanvoDex.Graphics.PdfStringFormat strFormat = GetMarkerFormat(marker, item);
        LanvoDex.Graphics.PdfStringLayouter stringLayouter = new LanvoDex.Graphics.PdfStringLayouter();
        switch (marker.Style)
        {
            // A custom string is laid out in the remaining space. Image and template markers
            // return null and instead set Size to a square of the font size.
            case LanvoDex.Lists.PdfUnorderedMarkerStyle.CustomString:
                layoutResult = stringLayouter.Layout(marker.Text, font, strFormat, vgg);
                break;
            case LanvoDex.Lists.PdfUnorderedMarkerStyle.CustomImage:
                markerSize = new System.Drawing.SizeF(font.Size, font.Size);
                marker.Size = markerSize;
                break;
            case LanvoDex.Lists.PdfUnorderedMarkerStyle.CustomTemplate:
                markerSize = new System.Drawing.SizeF(font.Size, font.Size);
                marker.Size = markerSize;
                break;

            default:
                // Built-in bullet styles are laid out as the glyph from atyq in a ZapfDingbats
                // font of the resolved font size.
                LanvoDex.Graphics.PdfFont pdfFont = new LanvoDex.Graphics.PdfFont(LanvoDex.Graphics.PdfFontFamily.ZapfDingbats, font.Size);
                layoutResult = stringLayouter.Layout(marker.atyq(), pdfFont, null, vgg);
                marker.Size = layoutResult.ActualSize;

                // With a pen, cbh is enlarged by two pen widths in each direction. For example, a
                // 10x10 glyph with a pen width of 1 gives 12x12.
                if (marker.Pen != null)
                {
                    layoutResult.cbh = new System.Drawing.SizeF(layoutResult.ActualSize.Width + (2 * marker.Pen.Width), layoutResult.ActualSize.Height + (2 * marker.Pen.Width));
                }
                break;
        }

        return layoutResult;
    }
    /// <summary>
    /// Lays out the marker of an ordered list item.
    /// </summary>
    /// <param name="list">List.</param>
    /// <param name="item">List item.</param>
    /// <param name="index">Item index.</param>
    /// <param name="parents">Stack of parent lists markers.</param>
    /// <param name="measureOnly">A value indicating whether the marker is only measured.</param>
    private LanvoDex.Graphics.PdfStringLayoutResult CreateOrderedMarkerResult(LanvoDex.Lists.PdfListBase list, LanvoDex.Lists.PdfListItem item,
                                 int index, System.Collections.Generic.Stack<SavedListState> parents, bool measureOnly)
    {
        LanvoDex.Lists.PdfSortedList sortedList = list as LanvoDex.Lists.PdfSortedList;
        LanvoDex.Lists.PdfOrderedMarker marker = sortedList.Marker;
        // Setting CurrentIndex makes atwi produce this item's text. The None style leaves the
        // marker text empty.
        marker.CurrentIndex = index;
        string markerText = string.Empty;
        if (sortedList.Marker.Style != LanvoDex.Lists.PdfOrderedMarkerStyle.None)
        {
            markerText = sortedList.Marker.atwi() + sortedList.Marker.Suffix;
        }

        // Stack<T>.ToArray lists the innermost parent first, so each parent prepends its text and
        // delimiter. For example, parent text 2, delimiter '.', and own text 3. give 2.3. The walk
        // stops at a parent that is not sorted, has the None style, or has MarkerHierarchy off.
        if (sortedList.MarkerHierarchy)
        {
            SavedListState[] arr = parents.ToArray();
            for (int i = 0; i < arr.Length; i++)
            {
                SavedListState parent = arr[i];
                sortedList = parent.vhb() as LanvoDex.Lists.PdfSortedList;

                if (sortedList == null || sortedList.Marker.Style == LanvoDex.Lists.PdfOrderedMarkerStyle.None)
                    break;

                marker = sortedList.Marker;
                markerText = parent.vhc() + marker.Delimiter + markerText;

                if (!sortedList.MarkerHierarchy)
                    break;
            }
        }

        LanvoDex.Graphics.PdfStringLayouter layouter = new LanvoDex.Graphics.PdfStringLayouter();

        // sortedList and marker are reassigned from list because the hierarchy loop replaced them
        // with a parent's.
        sortedList = list as LanvoDex.Lists.PdfSortedList;
        marker = sortedList.Marker;
        LanvoDex.Graphics.PdfFontBase font = GetMarkerFont(marker, item);
        LanvoDex.Graphics.PdfStringFormat strFormat = GetMarkerFormat(marker, item);

        // Measuring uses the full space left. Drawing narrows the width to vgm and applies the
        // marker alignment.
        System.Drawing.SizeF tempSize = new System.Drawing.SizeF(vgg.Width, vgg.Height);
        if (measureOnly == false)
        {
            tempSize.Width = vgm;
            strFormat = SetMarkerAlignment(marker, strFormat);
        }

        return layouter.Layout(markerText, font, strFormat, tempSize);
    }
    /// <summary>
    /// Makes modified string format object for supportive alphabetical marker list if needed.
    /// </summary>
    /// <param name="marker">List marker.</param>
    /// <param name="format">Initial string format object.</param>
    /// <returns>Modified string format object.</returns>
    private LanvoDex.Graphics.PdfStringFormat SetMarkerAlignment(LanvoDex.Lists.PdfOrderedMarker marker, LanvoDex.Graphics.PdfStringFormat format)
    {
        // The format is cloned or created anew, so the alignment change never alters a format
        // shared with items or lists.
        if (format != null)
            format = (LanvoDex.Graphics.PdfStringFormat)format.Clone();
        else
            format = new LanvoDex.Graphics.PdfStringFormat();

        // Without an explicit marker format, markers are right-aligned inside the vgm column so
        // they end against the text, or left-aligned for right-to-left lists.
        if (marker.StringFormat == null)
        {
            format.Alignment = LanvoDex.Graphics.PdfTextAlignment.Right;

            if (marker.RightToLeft)
                format.Alignment = LanvoDex.Graphics.PdfTextAlignment.Left;
        }

        // On a bare canvas, left alignment is forced just as for item text.
        if (vgf == null)
        {
            format = (LanvoDex.Graphics.PdfStringFormat)format.Clone();
            format.Alignment = LanvoDex.Graphics.PdfTextAlignment.Left;
        }

        return format;
    }
    /// <summary>
    /// Draws specified marker.
    /// </summary>
    /// <param name="list">List.</param>
    /// <param name="item">List item.</param>
    /// <param name="markerResult">Layout result.</param>
    /// <param name="top">Offset from the top.</param>
    /// <param name="left">Offset from the left.</param>
    private bool DrawMarker(LanvoDex.Lists.PdfListBase list, LanvoDex.Lists.PdfListItem item, LanvoDex.Graphics.PdfStringLayoutResult markerResult, float top, float left)
    {
        if (list.Font != null && markerResult != null)
        {
            // A marker shorter than the list font is moved down to be vertically centered. For
            // example, font size 12 and marker height 8 add 2 to top. The marker's cbh height is
            // then increased by the new top.
            if (list.Font.Size > markerResult.cbh.Height)
            {
                top += (list.Font.Size / 2 - markerResult.cbh.Height / 2);
                markerResult.cbh.Height += top;
            }
        }

        if (list is LanvoDex.Lists.PdfSortedList)
            DrawOrderedMarker(list, markerResult, item, left, top);
        else
            DrawUnorderedMarker(list, markerResult, item, left, top);

        // The method returns true whenever it is reached.
        return true;
    }
    /// <summary>
    /// Draws specified item marker.
    /// </summary>
    /// <param name="list">List.</param>
    /// <param name="markerResult">Layout result.</param>
    /// <param name="item">List item.</param>
    /// <param name="left">Offset from the left.</param>
    /// <param name="top">Offset from the top.</param>
    private LanvoDex.Graphics.PdfStringLayoutResult DrawUnorderedMarker(LanvoDex.Lists.PdfListBase list, LanvoDex.Graphics.PdfStringLayoutResult markerResult,
                                 LanvoDex.Lists.PdfListItem item, float left, float top)
    {
        LanvoDex.Lists.PdfList unorderedList = list as LanvoDex.Lists.PdfList;
        LanvoDex.Lists.PdfMarker marker = unorderedList.Marker;

        LanvoDex.Graphics.PdfFontBase font = GetMarkerFont(marker, item);
        LanvoDex.Graphics.PdfPen pen = GetMarkerPen(marker, item);
        LanvoDex.Graphics.PdfBrush brush = GetMarkerBrush(marker, item);
        LanvoDex.Graphics.PdfStringFormat strFormat = GetMarkerFormat(marker, item);

        System.Drawing.PointF location = new System.Drawing.PointF();

        if (markerResult != null)
        {
            // The marker is placed to the left of the anchor by its own width, and that width is
            // copied into the marker's Size.
            location = new System.Drawing.PointF(left - markerResult.ActualSize.Width, top);
            marker.Size = markerResult.ActualSize;

            if (marker.Style == LanvoDex.Lists.PdfUnorderedMarkerStyle.CustomString)
            {
                System.Drawing.RectangleF bounds = new System.Drawing.RectangleF(location, markerResult.ActualSize);
                vfw.bui(markerResult, font, pen, brush, bounds, strFormat);
            }
            else
            {
                marker.UnicodeFont = new LanvoDex.Graphics.PdfFont(LanvoDex.Graphics.PdfFontFamily.ZapfDingbats, font.Size);
                marker.atyq(vfw, location, brush, pen);
            }
        }
        else
        {
            // A marker without a layout result (image or template) is drawn as a square of the
            // font size, ending at the anchor.
            marker.Size = new System.Drawing.SizeF(font.Size, font.Size);
            location = new System.Drawing.PointF(left - font.Size, top);
            marker.atyq(vfw, location, brush, pen);
        }

        return null;
    }
    private LanvoDex.Graphics.PdfStringLayoutResult DrawOrderedMarker(LanvoDex.Lists.PdfListBase list, LanvoDex.Graphics.PdfStringLayoutResult markerResult, LanvoDex.Lists.PdfListItem item, float left, float top)
    {
        LanvoDex.Lists.PdfSortedList sortedList = list as LanvoDex.Lists.PdfSortedList;
        LanvoDex.Lists.PdfOrderedMarker marker = sortedList.Marker;
        LanvoDex.Graphics.PdfFontBase font = GetMarkerFont(marker, item);
        LanvoDex.Graphics.PdfStringFormat strFormat = GetMarkerFormat(marker, item);

        LanvoDex.Graphics.PdfPen pen = GetMarkerPen(marker, item);
        LanvoDex.Graphics.PdfBrush brush = GetMarkerBrush(marker, item);

        // Ordered markers occupy a box of width vgm ending at the anchor, so every number in the
        // list shares one column.
        System.Drawing.PointF location = new System.Drawing.PointF(left - vgm, top);
        System.Drawing.RectangleF bounds = new System.Drawing.RectangleF(location, markerResult.ActualSize);
        bounds.Width = vgm;

        strFormat = SetMarkerAlignment(marker, strFormat);

        vfw.bui(markerResult, font, pen, brush, bounds, strFormat);

        return markerResult;
    }
    /// <summary>
    /// Gets font to use when draw marker.
    /// </summary>
    /// <param name="marker">The PdfMarkerBase.</param>
    /// <param name="item">Current list item.</param>
    /// <returns>Font object.</returns>
    private LanvoDex.Graphics.PdfFontBase GetMarkerFont(LanvoDex.Lists.PdfMarkerBase marker, LanvoDex.Lists.PdfListItem item)
    {
        // The font is taken from the marker first, then the item, then the current list font vgk.
        LanvoDex.Graphics.PdfFontBase font = marker.Font;
        if (font == null)
        {
            font = item.Font;
            if (font == null)
            {
                font = vgk;
            }
            else
            {
                font = item.Font;
            }
        }
        else
        {
            font = marker.Font;
        }
        // The resolved font is written back to the marker, so later items with no font of their
        // own reuse the font first resolved for this marker.
        marker.Font = font;

        return font;
    }
    /// <summary>
    /// Gets string format to use when draw marker.
    /// </summary>
    /// <param name="marker">The PdfMarkerBase.</param>
    /// <param name="item">Current list item.</param>
    /// <returns>String format object.</returns>
    private LanvoDex.Graphics.PdfStringFormat GetMarkerFormat(LanvoDex.Lists.PdfMarkerBase marker, LanvoDex.Lists.PdfListItem item)
    {
        // The format follows the same precedence as the font (marker, then item, then vgl), but is
        // not written back.
        LanvoDex.Graphics.PdfStringFormat strFormat = marker.StringFormat;
        if (strFormat == null)
        {
            strFormat = item.StringFormat;
            if (strFormat == null)
            {
                strFormat = vgl;
            }
            else
            {
                strFormat = item.StringFormat;
            }
        }
        else
        {
            strFormat = marker.StringFormat;
        }

        return strFormat;
    }
    /// <summary>
    /// Gets pen to use when draw marker.
    /// </summary>
    /// <param name="marker">The PdfMarkerBase.</param>
    /// <param name="item">Current list item.</param>
    /// <returns>Pen object.</returns>
    private LanvoDex.Graphics.PdfPen GetMarkerPen(LanvoDex.Lists.PdfMarkerBase marker, LanvoDex.Lists.PdfListItem item)
    {
        // The pen follows the same marker, item, then current pen (vgj) precedence.
        LanvoDex.Graphics.PdfPen pen = marker.Pen;
        if (pen == null)
        {
            pen = item.Pen;
            if (pen == null)
            {
                pen = vgj;
            }
            else
            {
                pen = item.Pen;
            }
        }
        else
        {
            pen = marker.Pen;
        }

        return pen;
    }
    /// <summary>
    /// Gets brush to use when draw marker.
    /// </summary>
    /// <param name="marker">The PdfMarkerBase.</param>
    /// <param name="item">Current list item.</param>
    /// <returns>Brush object.</returns>
    private LanvoDex.Graphics.PdfBrush GetMarkerBrush(LanvoDex.Lists.PdfMarkerBase marker, LanvoDex.Lists.PdfListItem item)
    {
        // The brush follows the same marker, item, then current brush (vgi) precedence.
        LanvoDex.Graphics.PdfBrush brush = marker.Brush;
        if (brush == null)
        {
            brush = item.Brush;
            if (brush != null)
            {
                brush = item.Brush;
            }
            else
            {
                brush = vgi;
            }
        }
        else
        {
            brush = marker.Brush;
        }

        return brush;
    }
}
