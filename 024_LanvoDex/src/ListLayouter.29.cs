internal partial class ListLayouter : LayoutBase {
    /// <summary>
    /// Casts whatever gfn returns to the list base type with 'as', so a value of any other type
    /// comes back as null.
    /// </summary>
    public LanvoDex.Lists.PdfListBase CurrentList()
    {
        return gfn() as LanvoDex.Lists.PdfListBase;
    }
    
    /// <summary>
    /// Passes the list to the base layout and creates the nesting stack that LayoutOnPage pushes
    /// parent lists onto when it descends into a sublist. isFirstPage starts true and is cleared
    /// only by RaiseBeginPageLayout, after a begin-page handler has run.
    /// </summary>
    public ListLayouter(LanvoDex.Lists.PdfListBase A_0)
        : base(A_0)
    {
        nestingStack = new System.Collections.Generic.Stack<ListNestingState>();
        isFirstPage = true;
    }
    
    /// <summary>
    /// Uses a zero-size rectangle at the point. When a page is present, LayoutPage treats an empty
    /// size as "fill the rest of the page".
    /// </summary>
    public void Draw(LanvoDex.Graphics.PdfCanvas A_0, float A_1, float A_2)
    {
        System.Drawing.PointF location = new System.Drawing.PointF(A_1, A_2);
        System.Drawing.RectangleF bounds = new System.Drawing.RectangleF(location, System.Drawing.SizeF.Empty);
        this.Draw(A_0, bounds);
    }
    
    /// <summary>
    /// Same as the coordinate overload: the point becomes a rectangle with empty size.
    /// </summary>
    public void Draw(LanvoDex.Graphics.PdfCanvas A_0, System.Drawing.PointF A_1)
    {
        System.Drawing.RectangleF bounds = new System.Drawing.RectangleF(A_1, System.Drawing.SizeF.Empty);
        this.Draw(A_0, bounds);
    }
    
    /// <summary>
    /// Prepares a single-page layout onto the given canvas and hands it to gfq. The canvas field is
    /// stored before the call so the drawing methods have a target. No page is set on these
    /// parameters here. A null canvas throws ArgumentNullException before any state changes.
    /// </summary>
    public void Draw(LanvoDex.Graphics.PdfCanvas A_0, System.Drawing.RectangleF A_1)
    {
        LanvoDex.Graphics.PdfLayoutParams layoutParams;
        int key = 11;
        if (A_0 == null) {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", key));
        }
        canvas = A_0;
        layoutParams = new LanvoDex.Graphics.PdfLayoutParams();
        layoutParams.Bounds = A_1;
        layoutParams.Format = new LanvoDex.Graphics.PdfTextLayout();
        // OnePage makes the loop in LayoutPage end after the first pass, even if items remain.
        layoutParams.Format.Layout = LanvoDex.Graphics.PdfLayoutType.OnePage;
        gfq(layoutParams);
    }
    
    /// <summary>
    /// Lays out items page by page through LayoutOnPage and raises the list's begin-page and
    /// end-page events around each pass. It moves to a next page until LayoutOnPage sets overflowed
    /// (all items done), a handler cancels, or the format is OnePage. The result carries the last
    /// page and a rectangle that starts at state.ppd, which LayoutItem resets to 0 on a page spill,
    /// with height resultHeight.
    /// </summary>
    protected override LanvoDex.Graphics.PdfLayoutResult LayoutPage(LanvoDex.Graphics.PdfLayoutParams A_0)
    {
        page = A_0.Page;
        layoutBounds = A_0.Bounds;
        // An empty size means "use the rest of the page". For example, a client size of 500x700
        // with origin (20,30) gives 480x670.
        if ((A_0.Bounds.Size == System.Drawing.SizeF.Empty)
                    && (page != null))
        {
            layoutBounds.Size = page.GetClientSize();
            layoutBounds.Width -= layoutBounds.X;
            layoutBounds.Height -= layoutBounds.Y;
        }
        
        if ((page != null))
        {
            // With a page, drawing goes to that page's canvas, replacing any canvas set by Draw.
            canvas = page.Canvas;
        }
        
        // Fresh per-call state: ppc false means no item is carried over yet, and ppd starts at the
        // top of the bounds.
        ItemLayoutState state = new ItemLayoutState();
        state.ppc = false;
        state.ppd = layoutBounds.Y;
        currentList = this.CurrentList();
        // indentOffset starts at the root list's indent. It grows by each sublist's indent on the
        // way down and shrinks again when LayoutOnPage pops back out.
        indentOffset = this.CurrentList().Indent;
        // SetListStyle copies only the styles the list sets. Only brush and font get fallbacks
        // (black and the document default font); pen and format keep whatever the fields already
        // hold.
        this.SetListStyle(this.CurrentList());
        if ((this.CurrentList().Brush == null))
        {
            markerBrush = LanvoDex.Graphics.PdfBrushes.Black;
        }
        
        if ((this.CurrentList().Font == null))
        {
            markerFont = LanvoDex.PdfNewDocument.DefaultFont;
        }
        
        // Numbered lists measure every marker up front, so all numbers share one column as wide as
        // the widest marker. For example, "9." and "10." both get the width of "10.".
        if ((currentList is LanvoDex.Lists.PdfSortedList))
        {
            markerWidth = this.GetMarkerMaxWidth(currentList as LanvoDex.Lists.PdfSortedList, nestingStack);
        }
        
        bool onePage = A_0.Format.Layout == LanvoDex.Graphics.PdfLayoutType.OnePage;
        while (!overflowed)
        {
            // A begin-page handler may replace layoutBounds, so the start Y is read again after
            // the event.
            bool cancel = this.RaiseBeginPageLayout(layoutBounds, page, currentList);
            state.ppd = layoutBounds.Y;
            LanvoDex.Lists.ListEndPageLayoutEventArgs endArgs = null;
            if (!cancel)
            {
                // LayoutOnPage returns in one of two cases. Either every item is done (overflowed
                // is set), or an item did not fit (state.ppc is set) and its remainder waits in
                // state for the next page.
                state = this.LayoutOnPage(state);
                endArgs = RaiseEndPageLayout(layoutBounds, page, currentList);
                cancel = (endArgs != null) && endArgs.Cancel;
            }
            
            if (onePage || cancel)
            {
                break;
            }
            
            // Once overflowed is set, continue re-tests the loop condition, which then ends the
            // loop without fetching another page.
            if ((page == null) || overflowed)
            {
                continue;
            }
            
            // An end-page handler can name the next page; otherwise gfq is called with the current
            // page.
            if ((endArgs != null) && (endArgs.NextPage != null))
            {
                page = endArgs.NextPage;
            }
            else
            {
                page = gfq(page);
            }
            
            canvas = page.Canvas;
            // Only caller bounds with an empty size are recomputed from the new page. Otherwise
            // the size is kept, and Y has already been set to 0 by LayoutItem when the item
            // spilled.
            if ((A_0.Bounds.Size == System.Drawing.SizeF.Empty))
            {
                layoutBounds.Size = page.GetClientSize();
                layoutBounds.Width -= layoutBounds.X;
                layoutBounds.Height -= layoutBounds.Y;
            }
            
            // PaginateBounds replace the bounds on following pages only while isFirstPage is still
            // true, that is, while no begin-page handler has supplied bounds.
            if ((A_0.Format != null)
                        && A_0.Format.UsePaginateBounds
                        && isFirstPage)
            {
                layoutBounds = A_0.Format.PaginateBounds;
            }
        }
        
        // Empties the stack so no parent lists from this run remain on it.
        nestingStack.Clear();
        System.Drawing.RectangleF resultBounds = new System.Drawing.RectangleF(layoutBounds.X, state.ppd, layoutBounds.Width, resultHeight);
        return new LanvoDex.Graphics.PdfLayoutResult(page, resultBounds);
    }
    
    /// <summary>
    /// Measures the ordered marker of each item with the final argument true, so the available
    /// width and the unaligned format are used, and returns the largest width. Numbers start at the
    /// marker's StartNumber; with StartNumber 1 and three items, the texts for 1, 2 and 3 are
    /// measured. An empty list returns -1. Each measurement sets marker.CurrentIndex, so afterwards
    /// it holds the last item's number.
    /// </summary>
    private float GetMarkerMaxWidth(LanvoDex.Lists.PdfSortedList A_0, System.Collections.Generic.Stack<ListNestingState> A_1)
    {
        float maxWidth = -1f;
        for (int index = 0; index < A_0.Items.Count; index++)
        {
            LanvoDex.Graphics.PdfStringLayoutResult result = this.CreateOrderedMarkerResult(A_0, A_0.Items[index], index + A_0.Marker.StartNumber, A_1, true);
            if (maxWidth < result.ActualSize.Width)
            {
                maxWidth = result.ActualSize.Width;
            }
        }
        
        return maxWidth;
    }
    
    /// <summary>
    /// Overwrites the shared marker style fields only with the brush, pen, font and format the list
    /// actually sets. Unset ones keep the values inherited from the parent list or the LayoutPage
    /// defaults.
    /// </summary>
    private void SetListStyle(LanvoDex.Lists.PdfListBase A_0)
    {
        if (A_0.Brush != null)
        {
            markerBrush = A_0.Brush;
        }
        
        if (A_0.Pen != null)
        {
            markerPen = A_0.Pen;
        }
        
        if (A_0.Font != null)
        {
            markerFont = A_0.Font;
        }
        
        if (A_0.StringFormat != null)
        {
            markerFormat = A_0.StringFormat;
        }
    }
    
    /// <summary>
    /// Works like SetListStyle but takes the styles from an item. LayoutOnPage calls it with the
    /// parent item before the sublist's own styles, so the sublist wins where both set a value.
    /// </summary>
    private void SetItemStyle(LanvoDex.Lists.PdfListItem A_0)
    {
        if (A_0.Brush != null)
        {
            markerBrush = A_0.Brush;
        }
        
        if (A_0.Pen != null)
        {
            markerPen = A_0.Pen;
        }
        
        if (A_0.Font != null)
        {
            markerFont = A_0.Font;
        }
        
        if (A_0.StringFormat != null)
        {
            markerFormat = A_0.StringFormat;
        }
    }
    
    /// <summary>
    /// Walks the list tree depth-first. itemIndex, currentList and nestingStack are fields, so a
    /// call made after a page break resumes at the same item. Each item goes through LayoutItem,
    /// which reports its height and top. An item with a non-empty sublist pushes the parent
    /// position and styles and descends; reaching the end of a sublist pops them back.
    /// </summary>
    private ItemLayoutState LayoutOnPage(ItemLayoutState A_0)
    {
        LanvoDex.Lists.PdfListItem item;
        float itemHeight = 0f;
        float totalHeight = 0f;
        float y = layoutBounds.Y;
        float x = layoutBounds.X;
        // availableSize is shared with LayoutItem and the marker methods. Its width is narrowed
        // here by the total indent and per nesting level below, and LayoutItem reduces its height
        // as items are placed.
        availableSize = layoutBounds.Size;
        availableSize.Width -= indentOffset;
        while (true)
        {
            // At the end of the current list with no parent left, the whole tree is done. The
            // summed height is published, and overflowed stops the page loop.
            if (itemIndex >= currentList.Items.Count)
            {
                if (nestingStack.Count == 0)
                {
                    resultHeight = totalHeight;
                    overflowed = true;
                    return A_0;
                }
                
                // Moves back to the parent and resumes after the item that owned the sublist. The
                // indent is subtracted before currentList is reassigned, so it is the sublist's
                // indent that is removed. The parent's marker width and styles are then restored.
                ListNestingState parent = nestingStack.Pop();
                itemIndex = parent.pov() + 1;
                indentOffset -= currentList.Indent;
                availableSize.Width += currentList.Indent;
                markerWidth = parent.pou;
                markerBrush = parent.poz();
                markerPen = parent.pow();
                markerFont = parent.ppa();
                markerFormat = parent.ppb();
                currentList = parent.pox();
                continue;
            }
            
            item = currentList.Items[itemIndex];
            // The begin-item event is skipped for an item carried over from the previous page (ppc
            // set), so it fires once per item.
            if ((page != null) && !A_0.ppc)
            {
                this.RaiseBeginItemLayout(item, page);
            }
            
            // LayoutItem sets itemHeight to the taller of text and marker, and y to the item's
            // top. The next item's top is their sum.
            this.LayoutItem(ref A_0, x, currentList, itemIndex, indentOffset, nestingStack, item, ref itemHeight, ref y);
            totalHeight += itemHeight;
            // The item spilled: return with its remainder stored in the state. itemIndex is not
            // advanced, so the next page continues this same item.
            if (A_0.ppc)
            {
                return A_0;
            }
            
            if (page != null)
            {
                RaiseEndItemLayout(item, page);
            }
            
            // ppg records that the current item's marker has been drawn, which stops a continued
            // item from drawing it again. It is cleared only once the item is finished.
            A_0.ppg = false;
            // Sublists with no items are skipped entirely.
            if ((item.SubList != null) && (item.SubList.Items.Count > 0))
            {
                if ((currentList is LanvoDex.Lists.PdfSortedList))
                {
                    LanvoDex.Lists.PdfSortedList sortedList = currentList as LanvoDex.Lists.PdfSortedList;
                    // For a numbered parent, CurrentIndex is set to this item before bvw is
                    // called. This makes the value stored in the nesting state belong to this
                    // item.
                    sortedList.Marker.CurrentIndex = itemIndex;
                    ListNestingState sortedState = new ListNestingState(currentList, itemIndex, sortedList.Marker.bvw());
                    sortedState.pow(markerBrush);
                    sortedState.pow(markerFont);
                    sortedState.pow(markerFormat);
                    sortedState.pow(markerPen);
                    // markerWidth is saved because GetMarkerMaxWidth below overwrites it for a
                    // numbered sublist. It is restored on the way back up.
                    sortedState.pou = markerWidth;
                    nestingStack.Push(sortedState);
                }
                else
                {
                    ListNestingState nestedState = new ListNestingState(currentList, itemIndex);
                    nestedState.pow(markerBrush);
                    nestedState.pow(markerFont);
                    nestedState.pow(markerFormat);
                    nestedState.pow(markerPen);
                    nestingStack.Push(nestedState);
                }
                
                currentList = item.SubList;
                if ((currentList is LanvoDex.Lists.PdfSortedList))
                {
                    markerWidth = this.GetMarkerMaxWidth(currentList as LanvoDex.Lists.PdfSortedList, nestingStack);
                }
                
                // Set to -1 because the increment at the end of the loop body turns it into 0, the
                // sublist's first item.
                itemIndex = -1;
                indentOffset += currentList.Indent;
                availableSize.Width -= currentList.Indent;
                this.SetItemStyle(item);
                this.SetListStyle(currentList);
            }
            
            itemIndex++;
        }
    }
    
    /// <summary>
    /// Lays out one item. Its left edge is the list indent plus A_1, and its top is the previous
    /// height plus previous top (A_7 + A_8). The marker is measured first and pushes the text right
    /// by its width; the text is then measured in what remains and drawn through canvas.aluj. On
    /// return, A_7 holds the item height and A_8 its top. If text or marker did not finish, both
    /// are zeroed, the remainders go into the state with ppc set, and layoutBounds.Y becomes 0.
    /// </summary>
    private void LayoutItem(ref ItemLayoutState A_0, float A_1, LanvoDex.Lists.PdfListBase A_2, int A_3, float A_4, System.Collections.Generic.Stack<ListNestingState> A_5, LanvoDex.Lists.PdfListItem A_6, ref float A_7, ref float A_8)
    {
        LanvoDex.Graphics.PdfStringLayouter layouter = new LanvoDex.Graphics.PdfStringLayouter();
        LanvoDex.Graphics.PdfStringLayoutResult markerResult = null;
        LanvoDex.Graphics.PdfStringLayoutResult textResult = null;
        float textIndent = A_2.TextIndent;
        float top = A_7 + A_8;
        float left = A_4 + A_1;
        float textHeight = 0f;
        float markerHeight = 0f;
        System.Drawing.SizeF textSize = availableSize;
        string text = A_6.Text;
        string markerText = null;
        // The item's own brush, pen, font and format override the inherited ones for its text
        // only. The shared fields are not changed.
        LanvoDex.Graphics.PdfBrush brush = markerBrush;
        if (A_6.Brush != null)
        {
            brush = A_6.Brush;
        }
        
        LanvoDex.Graphics.PdfPen pen = markerPen;
        if (A_6.Pen != null)
        {
            pen = A_6.Pen;
        }
        
        LanvoDex.Graphics.PdfFontBase font = markerFont;
        if (A_6.Font != null)
        {
            font = A_6.Font;
        }
        
        LanvoDex.Graphics.PdfStringFormat format = markerFormat;
        if (A_6.StringFormat != null)
        {
            format = A_6.StringFormat;
        }
        
        // When laying out on a page, this throws if the width left after the indents is zero or
        // less, or narrower than one font size.
        if (((availableSize.Width <= 0f) || (availableSize.Width < font.Size))
                    && (page != null))
        {
            throw new System.Exception(LanvoDex.Actions.PdfNamedAction.b("", 5));
        }
        
        // A_7 is the previous item's height, so the remaining height shrinks by it. For example,
        // 700 available and a previous item 14 high leave 686.
        availableSize.Height -= A_7;
        LanvoDex.Lists.PdfMarkerBase marker;
        // Any list that is not a PdfList goes through the PdfSortedList cast.
        if ((A_2 is LanvoDex.Lists.PdfList))
        {
            marker = (A_2 as LanvoDex.Lists.PdfList).Marker;
        }
        else
        {
            marker = (A_2 as LanvoDex.Lists.PdfSortedList).Marker;
        }
        
        // For an item continued from the previous page, the text and marker text come from the
        // stored remainders instead of the item.
        if (A_0.ppc)
        {
            text = A_0.ppe;
            markerText = A_0.ppf;
        }
        
        bool fits = true;
        // A continued custom-string marker is laid out again from its remainder, and its measured
        // width is used rather than markerWidth.
        if ((markerText != null)
                    && (marker is LanvoDex.Lists.PdfMarker)
                    && ((marker as LanvoDex.Lists.PdfMarker).Style == LanvoDex.Lists.PdfUnorderedMarkerStyle.CustomString))
        {
            markerResult = layouter.Layout(markerText, GetMarkerFont(marker, A_6), GetMarkerFormat(marker, A_6), availableSize);
            left += markerResult.ActualSize.Width;
            A_0.ppi = markerResult.ActualSize.Width;
            markerHeight = markerResult.ActualSize.Height;
            fits = true;
        }
        else
        {
            markerResult = this.CreateMarkerResult(A_3, A_2, A_5, A_6);
            if (markerResult != null)
            {
                // Numbered markers take the shared column width from GetMarkerMaxWidth so that
                // texts line up. Other markers use their own measured width.
                if ((A_2 is LanvoDex.Lists.PdfSortedList))
                {
                    left += markerWidth;
                    A_0.ppi = markerWidth;
                }
                else
                {
                    left += markerResult.ActualSize.Width;
                    A_0.ppi = markerResult.ActualSize.Width;
                }
                
                markerHeight = markerResult.ActualSize.Height;
                if (page != null)
                {
                    // The marker fits only if it is strictly shorter than the remaining height.
                    fits = markerHeight < availableSize.Height;
                }
                
                if (markerResult.Empty)
                {
                    fits = false;
                }
            }
            else
            {
                // A null result comes from CreateUnorderedMarkerResult for image and template
                // markers. It sizes them as a square of the font size, which then serves as the
                // marker width and height.
                LanvoDex.Lists.PdfMarker unorderedMarker = marker as LanvoDex.Lists.PdfMarker;
                left += unorderedMarker.Size.Width;
                A_0.ppi = unorderedMarker.Size.Width;
                markerHeight = unorderedMarker.Size.Height;
                if (page != null)
                {
                    fits = markerHeight < availableSize.Height;
                }
            }
        }
        
        // markerText is set only when resuming an item. For a fresh item, fits is therefore forced
        // true here, and the marker height checks above do not stop the text.
        if ((markerText == null) || (markerText == string.Empty))
        {
            fits = true;
        }
        
        // Text width is the available width minus the marker width minus an indent: the item's own
        // TextIndent if non-zero, else the list's. For example, 400 available, a 20 marker and
        // list indent 10 leave 370.
        if ((text != null) && fits)
        {
            textSize = availableSize;
            textSize.Width -= A_0.ppi;
            if (A_6.TextIndent != 0f)
            {
                textSize.Width -= A_6.TextIndent;
            }
            else
            {
                textSize.Width -= textIndent;
            }
            
            if (((textSize.Width <= 0f) || (textSize.Width < font.Size))
                        && (page != null))
            {
                throw new System.Exception(LanvoDex.Actions.PdfNamedAction.b("", 5));
            }
            
            // left already includes the marker width. Left-to-right adds the text indent.
            // Right-to-left moves back by the marker width, and for right or center alignment also
            // by the list indent.
            float textLeft = left;
            if (marker.RightToLeft)
            {
                textLeft -= A_0.ppi;
                if ((format != null)
                            && ((format.Alignment == LanvoDex.Graphics.PdfTextAlignment.Right)
                            || (format.Alignment == LanvoDex.Graphics.PdfTextAlignment.Center)))
                {
                    textLeft -= A_4;
                }
            }
            else if (A_6.TextIndent != 0f)
            {
                textLeft += A_6.TextIndent;
            }
            else
            {
                textLeft += textIndent;
            }
            
            // Without a page, the format is cloned before being forced to left alignment, so the
            // object shared with the item or list is not altered.
            if ((page == null) && (format != null))
            {
                format = (LanvoDex.Graphics.PdfStringFormat)format.Clone();
                format.Alignment = LanvoDex.Graphics.PdfTextAlignment.Left;
            }
            
            textResult = layouter.Layout(text, font, format, textSize);
            System.Drawing.RectangleF textBounds = new System.Drawing.RectangleF(textLeft, top, textSize.Width, textSize.Height);
            canvas.aluj(textResult, font, pen, brush, textBounds, format);
            A_8 = top;
            textHeight = textResult.ActualSize.Height;
        }
        
        // Item height is the taller of the text and the marker.
        A_7 = (textHeight < markerHeight) ? markerHeight : textHeight;
        bool textDone = (textResult == null) || IsNullOrEmpty(textResult.Remainder);
        bool markerDone = (markerResult == null) || IsNullOrEmpty(markerResult.Remainder);
        if (textDone && markerDone && fits)
        {
            A_0.ppc = false;
        }
        else
        {
            // On a spill, the top and height are zeroed, so the continued item starts at the top
            // of the next page.
            A_8 = 0f;
            A_7 = 0f;
            if (textResult != null)
            {
                A_0.ppe = textResult.Remainder;
                // If the remainder equals the whole item text, nothing was placed. Clearing fits
                // then also stops the marker from being drawn on this page.
                if (textResult.Remainder == A_6.Text)
                {
                    fits = false;
                }
            }
            else if (fits)
            {
                A_0.ppe = null;
            }
            else
            {
                A_0.ppe = A_6.Text;
            }
            
            if (markerResult != null)
            {
                A_0.ppf = markerResult.Remainder;
            }
            else
            {
                A_0.ppf = null;
            }
            
            // ppc makes LayoutOnPage return at once and makes the next call resume this item.
            A_0.ppc = true;
            A_0.ppd = 0f;
            layoutBounds.Y = 0f;
        }
        
        // ppj is the x the marker is drawn against; the draw methods place the marker just left of
        // it. Center and right alignment move it with the text. For example, left 50, text area
        // 300 and text width 100 centered give 50+150-50=150.
        if (textResult != null)
        {
            A_0.ppj = left;
            if (format != null)
            {
                switch (format.Alignment)
                {
                    case LanvoDex.Graphics.PdfTextAlignment.Center:
                        A_0.ppj = left + textSize.Width / 2f - textResult.ActualSize.Width / 2f;
                        break;
                    case LanvoDex.Graphics.PdfTextAlignment.Right:
                        A_0.ppj = left + textSize.Width - textResult.ActualSize.Width;
                        break;
                }
            }
            
            // Right-to-left puts the marker after the text. This shifts ppj by the text width and
            // the indent, then pulls it back by the list indent for right or center alignment.
            if (marker.RightToLeft)
            {
                A_0.ppj += textResult.ActualSize.Width;
                if (A_6.TextIndent != 0f)
                {
                    A_0.ppj += A_6.TextIndent;
                }
                else
                {
                    A_0.ppj += textIndent;
                }
                
                if ((format != null)
                            && ((format.Alignment == LanvoDex.Graphics.PdfTextAlignment.Right)
                            || (format.Alignment == LanvoDex.Graphics.PdfTextAlignment.Center)))
                {
                    A_0.ppj -= A_4;
                }
            }
        }
        
        // A custom-string marker is drawn whenever it has a result, whether or not the item fits.
        // The method then returns and skips the general marker path.
        if ((marker is LanvoDex.Lists.PdfMarker)
                    && ((marker as LanvoDex.Lists.PdfMarker).Style == LanvoDex.Lists.PdfUnorderedMarkerStyle.CustomString))
        {
            if (markerResult != null)
            {
                this.DrawMarker(A_2, A_6, markerResult, top, A_0.ppj);
                A_0.ppg = true;
                A_0.ppi = markerResult.ActualSize.Width;
            }
            
            return;
        }
        
        // Other markers are drawn once per item and only when it fits. ppi then takes the drawn
        // marker's real width.
        if (fits && !A_0.ppg)
        {
            A_0.ppg = this.DrawMarker(A_2, A_6, markerResult, top, A_0.ppj);
            if ((A_2 is LanvoDex.Lists.PdfSortedList))
            {
                A_0.ppi = markerResult.ActualSize.Width;
            }
            else
            {
                A_0.ppi = (marker as LanvoDex.Lists.PdfMarker).Size.Width;
            }
        }
    }
    
    /// <summary>
    /// Treats null and "" alike; used to tell whether a layout left any remainder.
    /// </summary>
    private static bool IsNullOrEmpty(string A_0)
    {
        if (A_0 != null)
        {
            return A_0 == string.Empty;
        }
        
        return true;
    }
    
    /// <summary>
    /// Item events go through CurrentList(), not currentList, even when the item belongs to a
    /// nested sublist.
    /// </summary>
    private void RaiseEndItemLayout(LanvoDex.Lists.PdfListItem A_0, LanvoDex.PdfPageBase A_1)
    {
        LanvoDex.Lists.EndItemLayoutEventArgs args = new LanvoDex.Lists.EndItemLayoutEventArgs(A_0, A_1);
        this.CurrentList().bwm(args);
    }
    
    private void RaiseBeginItemLayout(LanvoDex.Lists.PdfListItem A_0, LanvoDex.PdfPageBase A_1)
    {
        LanvoDex.Lists.BeginItemLayoutEventArgs args = new LanvoDex.Lists.BeginItemLayoutEventArgs(A_0, A_1);
        this.CurrentList().bwm(args);
    }
    
    /// <summary>
    /// Raised only when the list enables it and a page exists. Otherwise null is returned, which
    /// LayoutPage reads as no cancel and no chosen next page.
    /// </summary>
    private LanvoDex.Lists.ListEndPageLayoutEventArgs RaiseEndPageLayout(System.Drawing.RectangleF A_0, LanvoDex.PdfPageBase A_1, LanvoDex.Lists.PdfListBase A_2)
    {
        LanvoDex.Lists.ListEndPageLayoutEventArgs args = null;
        if (this.CurrentList().RaiseEndPageLayout && (A_1 != null))
        {
            LanvoDex.Graphics.PdfLayoutResult result = new LanvoDex.Graphics.PdfLayoutResult(A_1, A_0);
            args = new LanvoDex.Lists.ListEndPageLayoutEventArgs(result, A_2);
            this.CurrentList().btw(args);
        }
        
        return args;
    }
    
    /// <summary>
    /// Raised only when the list enables it and a page exists. The handler's bounds replace
    /// layoutBounds, and clearing isFirstPage stops PaginateBounds from overriding them later.
    /// </summary>
    private bool RaiseBeginPageLayout(System.Drawing.RectangleF A_0, LanvoDex.PdfPageBase A_1, LanvoDex.Lists.PdfListBase A_2)
    {
        bool cancel = false;
        if (this.CurrentList().RaiseBeginPageLayout && (A_1 != null))
        {
            LanvoDex.Lists.ListBeginPageLayoutEventArgs args = new LanvoDex.Lists.ListBeginPageLayoutEventArgs(A_0, A_1, A_2);
            this.CurrentList().btw(args);
            cancel = args.Cancel;
            layoutBounds = args.Bounds;
            isFirstPage = false;
        }
        
        return cancel;
    }
    
    /// <summary>
    /// Picks numbered or bullet marker measurement by the list's type. Numbered markers are
    /// measured in the fixed marker column (last argument false).
    /// </summary>
    private LanvoDex.Graphics.PdfStringLayoutResult CreateMarkerResult(int A_0, LanvoDex.Lists.PdfListBase A_1, System.Collections.Generic.Stack<ListNestingState> A_2, LanvoDex.Lists.PdfListItem A_3)
    {
        LanvoDex.Graphics.PdfStringLayoutResult result = null;
        if ((A_1 is LanvoDex.Lists.PdfSortedList))
        {
            result = this.CreateOrderedMarkerResult(A_1, A_3, A_0, A_2, false);
        }
        else
        {
            System.Drawing.SizeF size = System.Drawing.SizeF.Empty;
            result = this.CreateUnorderedMarkerResult(A_1, A_3, ref size);
        }
        
        return result;
    }
    
    /// <summary>
    /// Measures a bullet marker. A custom string is laid out with the resolved marker font and
    /// format. Image and template markers get a square size of the font size and no result. Other
    /// styles lay out the text from byn in a ZapfDingbats font of the same size and record the
    /// measured size on the marker. With a pen, amaf grows by twice the pen width; for example,
    /// 10x12 with pen width 1 becomes 12x14.
    /// </summary>
    private LanvoDex.Graphics.PdfStringLayoutResult CreateUnorderedMarkerResult(LanvoDex.Lists.PdfListBase A_0, LanvoDex.Lists.PdfListItem A_1, ref System.Drawing.SizeF A_2)
    {
        LanvoDex.Lists.PdfMarker marker = (A_0 as LanvoDex.Lists.PdfList).Marker;
        LanvoDex.Graphics.PdfStringLayoutResult result = null;
        LanvoDex.Graphics.PdfFontBase font = GetMarkerFont(marker, A_1);
        LanvoDex.Graphics.PdfStringFormat format = GetMarkerFormat(marker, A_1);
        LanvoDex.Graphics.PdfStringLayouter layouter = new LanvoDex.Graphics.PdfStringLayouter();
        switch (marker.Style)
        {
            case LanvoDex.Lists.PdfUnorderedMarkerStyle.CustomString:
                result = layouter.Layout(marker.Text, font, format, availableSize);
                break;
            case LanvoDex.Lists.PdfUnorderedMarkerStyle.CustomImage:
            case LanvoDex.Lists.PdfUnorderedMarkerStyle.CustomTemplate:
                A_2 = new System.Drawing.SizeF(font.Size, font.Size);
                marker.Size = A_2;
                break;
            default:
                LanvoDex.Graphics.PdfFont symbolFont = new LanvoDex.Graphics.PdfFont(LanvoDex.Graphics.PdfFontFamily.ZapfDingbats, font.Size);
                result = layouter.Layout(marker.byn(), symbolFont, null, availableSize);
                marker.Size = result.ActualSize;
                if (marker.Pen != null)
                {
                    float width = result.ActualSize.Width + 2f * marker.Pen.Width;
                    result.amaf = new System.Drawing.SizeF(width, result.ActualSize.Height + 2f * marker.Pen.Width);
                }
                
                break;
        }
        
        return result;
    }
    
    /// <summary>
    /// Builds a numbered marker's text from bvw plus the suffix; with style None the text is empty.
    /// With MarkerHierarchy on, it walks the open parents from innermost outward, since
    /// Stack.ToArray lists the top first. Each parent's stored value and the marker delimiter are
    /// put in front. The walk stops at a parent that is not numbered, has style None, or does not
    /// itself use MarkerHierarchy, so two numbered ancestors yield outer, delimiter, inner,
    /// delimiter, own text. With A_4 false, the width is the shared markerWidth and the format is
    /// aligned.
    /// </summary>
    private LanvoDex.Graphics.PdfStringLayoutResult CreateOrderedMarkerResult(LanvoDex.Lists.PdfListBase A_0, LanvoDex.Lists.PdfListItem A_1, int A_2, System.Collections.Generic.Stack<ListNestingState> A_3, bool A_4)
    {
        LanvoDex.Lists.PdfSortedList sortedList = A_0 as LanvoDex.Lists.PdfSortedList;
        LanvoDex.Lists.PdfOrderedMarker marker = sortedList.Marker;
        marker.CurrentIndex = A_2;
        string text = string.Empty;
        if (sortedList.Marker.Style != LanvoDex.PdfNumberStyle.None)
        {
            text = string.Concat(sortedList.Marker.bvw(), sortedList.Marker.Suffix);
        }
        
        if (sortedList.MarkerHierarchy)
        {
            ListNestingState[] parents = A_3.ToArray();
            for (int index = 0; index < parents.Length; index++)
            {
                ListNestingState parent = parents[index];
                sortedList = parent.pox() as LanvoDex.Lists.PdfSortedList;
                if ((sortedList == null) || (sortedList.Marker.Style == LanvoDex.PdfNumberStyle.None))
                {
                    break;
                }
                
                marker = sortedList.Marker;
                text = string.Concat(parent.poy(), marker.Delimiter, text);
                if (!sortedList.MarkerHierarchy)
                {
                    break;
                }
            }
        }
        
        LanvoDex.Graphics.PdfStringLayouter layouter = new LanvoDex.Graphics.PdfStringLayouter();
        // The hierarchy loop reassigned sortedList and marker to parents, so they are reset to
        // this list before measuring.
        sortedList = A_0 as LanvoDex.Lists.PdfSortedList;
        marker = sortedList.Marker;
        LanvoDex.Graphics.PdfFontBase font = GetMarkerFont(marker, A_1);
        LanvoDex.Graphics.PdfStringFormat format = GetMarkerFormat(marker, A_1);
        System.Drawing.SizeF size = new System.Drawing.SizeF(availableSize.Width, availableSize.Height);
        if (!A_4)
        {
            size.Width = markerWidth;
            format = this.SetMarkerAlignment(marker, format);
        }
        
        return layouter.Layout(text, font, format, size);
    }
    
    /// <summary>
    /// Returns a copy of the format, or a new one if none is given, so the shared format object is
    /// not changed. If the marker sets no format of its own, numbers are right-aligned against the
    /// text, or left-aligned for right-to-left. Without a page, alignment is always forced to left.
    /// </summary>
    private LanvoDex.Graphics.PdfStringFormat SetMarkerAlignment(LanvoDex.Lists.PdfOrderedMarker A_0, LanvoDex.Graphics.PdfStringFormat A_1)
    {
        if (A_1 != null)
        {
            A_1 = (LanvoDex.Graphics.PdfStringFormat)A_1.Clone();
        }
        else
        {
            A_1 = new LanvoDex.Graphics.PdfStringFormat();
        }
        
        if (A_0.StringFormat == null)
        {
            A_1.Alignment = LanvoDex.Graphics.PdfTextAlignment.Right;
            if (A_0.RightToLeft)
            {
                A_1.Alignment = LanvoDex.Graphics.PdfTextAlignment.Left;
            }
        }
        
        if ((page == null) && (A_1 != null))
        {
            A_1 = (LanvoDex.Graphics.PdfStringFormat)A_1.Clone();
            A_1.Alignment = LanvoDex.Graphics.PdfTextAlignment.Left;
        }
        
        return A_1;
    }
    
    /// <summary>
    /// If the list font is taller than the marker, the marker is moved down to center it. For
    /// example, font 20 and marker height 12 move the top down by 4. amaf.Height is then increased
    /// by the adjusted top. The method always returns true, which LayoutItem stores in ppg.
    /// </summary>
    private bool DrawMarker(LanvoDex.Lists.PdfListBase A_0, LanvoDex.Lists.PdfListItem A_1, LanvoDex.Graphics.PdfStringLayoutResult A_2, float A_3, float A_4)
    {
        if ((A_0.Font != null)
                    && (A_2 != null)
                    && (A_0.Font.Size > A_2.amaf.Height))
        {
            A_3 += A_0.Font.Size / 2f - A_2.amaf.Height / 2f;
            A_2.amaf.Height += A_3;
        }
        
        if ((A_0 is LanvoDex.Lists.PdfSortedList))
        {
            this.DrawOrderedMarker(A_0, A_2, A_1, A_4, A_3);
        }
        else
        {
            DrawUnorderedMarker(A_0, A_2, A_1, A_4, A_3);
        }
        
        return true;
    }
    
    /// <summary>
    /// Draws a bullet so that it ends at A_3, starting at A_3 minus its width. A custom string is
    /// drawn as text through canvas.aluj; other styles go through the marker's byn drawing with a
    /// ZapfDingbats font of the marker font size. With no layout result, a font-size square is
    /// used. The method always returns null.
    /// </summary>
    private LanvoDex.Graphics.PdfStringLayoutResult DrawUnorderedMarker(LanvoDex.Lists.PdfListBase A_0, LanvoDex.Graphics.PdfStringLayoutResult A_1, LanvoDex.Lists.PdfListItem A_2, float A_3, float A_4)
    {
        LanvoDex.Lists.PdfList list = A_0 as LanvoDex.Lists.PdfList;
        LanvoDex.Lists.PdfMarker marker = list.Marker;
        LanvoDex.Graphics.PdfFontBase font = GetMarkerFont(marker, A_2);
        LanvoDex.Graphics.PdfPen pen = GetMarkerPen(marker, A_2);
        LanvoDex.Graphics.PdfBrush brush = this.GetMarkerBrush(marker, A_2);
        LanvoDex.Graphics.PdfStringFormat format = GetMarkerFormat(marker, A_2);
        if (A_1 != null)
        {
            System.Drawing.PointF location = new System.Drawing.PointF(A_3 - A_1.ActualSize.Width, A_4);
            marker.Size = A_1.ActualSize;
            if (marker.Style == LanvoDex.Lists.PdfUnorderedMarkerStyle.CustomString)
            {
                System.Drawing.RectangleF bounds = new System.Drawing.RectangleF(location, A_1.ActualSize);
                canvas.aluj(A_1, font, pen, brush, bounds, format);
            }
            else
            {
                marker.UnicodeFont = new LanvoDex.Graphics.PdfFont(LanvoDex.Graphics.PdfFontFamily.ZapfDingbats, font.Size);
                marker.byn(canvas, location, brush, pen);
            }
        }
        else
        {
            marker.Size = new System.Drawing.SizeF(font.Size, font.Size);
            System.Drawing.PointF location = new System.Drawing.PointF(A_3 - font.Size, A_4);
            marker.byn(canvas, location, brush, pen);
        }
        
        return null;
    }
    
    /// <summary>
    /// Draws the number in a box exactly markerWidth wide that ends at A_3. Together with the
    /// alignment from SetMarkerAlignment, this lines up the numbers of different widths.
    /// </summary>
    private LanvoDex.Graphics.PdfStringLayoutResult DrawOrderedMarker(LanvoDex.Lists.PdfListBase A_0, LanvoDex.Graphics.PdfStringLayoutResult A_1, LanvoDex.Lists.PdfListItem A_2, float A_3, float A_4)
    {
        LanvoDex.Lists.PdfSortedList list = A_0 as LanvoDex.Lists.PdfSortedList;
        LanvoDex.Lists.PdfOrderedMarker marker = list.Marker;
        LanvoDex.Graphics.PdfFontBase font = GetMarkerFont(marker, A_2);
        LanvoDex.Graphics.PdfStringFormat format = GetMarkerFormat(marker, A_2);
        LanvoDex.Graphics.PdfPen pen = GetMarkerPen(marker, A_2);
        LanvoDex.Graphics.PdfBrush brush = this.GetMarkerBrush(marker, A_2);
        System.Drawing.PointF location = new System.Drawing.PointF(A_3 - markerWidth, A_4);
        System.Drawing.RectangleF bounds = new System.Drawing.RectangleF(location, A_1.ActualSize);
        bounds.Width = markerWidth;
        format = this.SetMarkerAlignment(marker, format);
        canvas.aluj(A_1, font, pen, brush, bounds, format);
        return A_1;
    }
    
    /// <summary>
    /// Precedence is marker font, then item font, then the inherited markerFont. The chosen font is
    /// written back to the marker, so later items of the same list get it from the marker directly.
    /// </summary>
    private LanvoDex.Graphics.PdfFontBase GetMarkerFont(LanvoDex.Lists.PdfMarkerBase A_0, LanvoDex.Lists.PdfListItem A_1)
    {
        LanvoDex.Graphics.PdfFontBase font = A_0.Font;
        if (A_0.Font == null)
        {
            font = A_1.Font;
            if (A_1.Font == null)
            {
                font = markerFont;
            }
        }
        
        A_0.Font = font;
        return font;
    }
    
    /// <summary>
    /// Same precedence as GetMarkerFont (marker, item, inherited field), but nothing is written
    /// back to the marker.
    /// </summary>
    private LanvoDex.Graphics.PdfStringFormat GetMarkerFormat(LanvoDex.Lists.PdfMarkerBase A_0, LanvoDex.Lists.PdfListItem A_1)
    {
        LanvoDex.Graphics.PdfStringFormat format = A_0.StringFormat;
        if (A_0.StringFormat == null)
        {
            format = A_1.StringFormat;
            if (A_1.StringFormat == null)
            {
                format = markerFormat;
            }
        }
        
        return format;
    }
    
    /// <summary>
    /// Marker pen, then item pen, then the inherited markerPen; the result may still be null.
    /// </summary>
    private LanvoDex.Graphics.PdfPen GetMarkerPen(LanvoDex.Lists.PdfMarkerBase A_0, LanvoDex.Lists.PdfListItem A_1)
    {
        LanvoDex.Graphics.PdfPen pen = A_0.Pen;
        if (A_0.Pen == null)
        {
            pen = A_1.Pen;
            if (A_1.Pen == null)
            {
                pen = markerPen;
            }
        }
        
        return pen;
    }
    
    /// <summary>
    /// Marker brush, then item brush, then the inherited markerBrush, which LayoutPage defaults to
    /// black when the list sets none.
    /// </summary>
    private LanvoDex.Graphics.PdfBrush GetMarkerBrush(LanvoDex.Lists.PdfMarkerBase A_0, LanvoDex.Lists.PdfListItem A_1)
    {
        LanvoDex.Graphics.PdfBrush brush = A_0.Brush;
        if (A_0.Brush == null)
        {
            brush = A_1.Brush;
            if (A_1.Brush == null)
            {
                brush = markerBrush;
            }
        }
        
        return brush;
    }
}
