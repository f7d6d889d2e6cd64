internal partial class ListTextLayouter : LayouterBase {
    /// <summary>
    /// Gets the list on which drawing is performed.
    /// </summary>
    public LanvoDex.Lists.PdfListBase OwnerList {
        // The `as` cast yields null when the laid-out element is not a `PdfListBase`.
        get {
            return GetElement() as LanvoDex.Lists.PdfListBase;
        }
    }
    /// <summary>
    /// `levelStack` holds one saved `ListLevelState` per parent list while a nested sublist is laid
    /// out. `isFirstPage` stays true until `RaiseBeginPageLayout` runs a handler, and only while it
    /// is true does `Layout` apply the format's paginate bounds.
    /// </summary>
    public ListTextLayouter(LanvoDex.Lists.PdfListBase list) : base(list) {
        levelStack = new System.Collections.Generic.Stack<ListLevelState>();
        isFirstPage = true;
    }
    /// <summary>
    /// Draws the list on the PDF page with the specified location.
    /// </summary>
    /// <param name="canvas">The canvas to draw on.</param>
    /// <param name="x">The x-coordinate of the upper-left corner of the drawn 
    /// list.</param>
    /// <param name="y">The y-coordinate of the upper-left corner of the drawn 
    /// list.</param>
    /// <exception cref="T:System.ArgumentNullException">canvas is null.</exception>
    public void Draw(LanvoDex.Graphics.PdfCanvas canvas, float x, float y) {
        // A zero-size rectangle at the point is forwarded to the rectangle overload, where
        // `Layout` fills in the size only if a page is present.
        System.Drawing.PointF location = new System.Drawing.PointF(x, y);
        System.Drawing.RectangleF bounds = new System.Drawing.RectangleF(location, System.Drawing.SizeF.Empty);
        this.Draw(canvas, bounds);
    }
    /// <summary>
    /// Draws the list on the PDF page with the specified location.
    /// </summary>
    /// <param name="canvas">The canvas to draw on.</param>
    /// <param name="location">The location of the drawn list.</param>
    /// <exception cref="T:System.ArgumentNullException">canvas is null.</exception>
    public void Draw(LanvoDex.Graphics.PdfCanvas canvas, System.Drawing.PointF location) {
        // Same as the coordinate overload: a zero-size rectangle at the point, so only the
        // location constrains the layout.
        System.Drawing.RectangleF bounds = new System.Drawing.RectangleF(location, System.Drawing.SizeF.Empty);
        this.Draw(canvas, bounds);
    }
    /// <summary>
    /// Draws the list on the PDF page within the specified rectangle.
    /// </summary>
    /// <param name="canvas">The canvas to draw on.</param>
    /// <param name="layoutRectangle">The rectangle which bounds the drawn list.</param>
    /// <exception cref="T:System.ArgumentNullException">canvas is null.</exception>
    public void Draw(LanvoDex.Graphics.PdfCanvas canvas, System.Drawing.RectangleF layoutRectangle) {
        // The canvas is checked before it is stored, because every string and marker drawn later
        // goes through `currentCanvas`.
        if (canvas == null) {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 13));
        }
        // `Layout` replaces `currentCanvas` only when `param.Page` is non-null. No page is
        // assigned here, so drawing goes to this canvas, and the page-only checks and events in
        // `LayoutItem` and the raise methods are skipped.
        currentCanvas = canvas;
        LanvoDex.Graphics.PdfLayoutParams param = new LanvoDex.Graphics.PdfLayoutParams();
        param.Bounds = layoutRectangle;
        param.Format = new LanvoDex.Graphics.PdfTextLayout();
        // `OnePage` makes the loop in `Layout` stop after its first pass, even if items are left
        // over.
        param.Format.Layout = LanvoDex.Graphics.PdfLayoutType.OnePage;
        LayoutElement(param);
    }
    /// <summary>
    /// Performs layouting with the specific parameters.
    /// </summary>
    /// <param name="param">The layout parameters.</param>
    /// <returns>The layout result.</returns>
    protected override LanvoDex.Graphics.PdfLayoutResult Layout(LanvoDex.Graphics.PdfLayoutParams param) {
        LayoutState state;
        bool isOnePage;
        bool cancel;
        LanvoDex.Lists.ListEndPageLayoutEventArgs endArgs;
        System.Drawing.RectangleF resultBounds;
        LanvoDex.Graphics.PdfLayoutResult result;
        System.Drawing.RectangleF bounds;
        // Page, bounds and canvas are kept in fields rather than passed around, because
        // `LayoutOnPage`, `LayoutItem` and the marker helpers all read and change them.
        currentPage = param.Page;
        currentBounds = param.Bounds;
        bounds = param.Bounds;
        // A zero-size rectangle with a page means "use the rest of the page". For example, a
        // client size of 500x700 with X=40 and Y=50 gives bounds 460 wide and 650 high.
        if (bounds.Size == System.Drawing.SizeF.Empty && currentPage != null) {
            currentBounds.Size = currentPage.GetClientSize();
            currentBounds.Width -= currentBounds.X;
            currentBounds.Height -= currentBounds.Y;
        }
        if (currentPage != null) {
            currentCanvas = currentPage.Canvas;
        }
        // `state` carries what `LayoutItem` needs to continue an item cut off at a page end:
        // `IsBroken`, the remaining text and marker text, the marker x and width, and whether the
        // marker was already drawn.
        state = new LayoutState();
        state.IsBroken = false;
        state.Y = currentBounds.Y;
        // Traversal starts at the owner list with its indent. `SetCurrentStyle` only overwrites
        // style fields whose list property is non-null.
        currentList = this.OwnerList;
        currentIndent = this.OwnerList.Indent;
        this.SetCurrentStyle(this.OwnerList);
        // These fallbacks give the top level a black brush and the document default font when the
        // list sets none. Nested levels inherit from whatever is current.
        if (this.OwnerList.Brush == null) {
            currentBrush = LanvoDex.Graphics.PdfBrushes.Black;
        }
        if (this.OwnerList.Font == null) {
            currentFont = LanvoDex.PdfNewDocument.DefaultFont;
        }
        // For numbered lists, the widest marker of all items is measured up front so every marker
        // at this level shares one column width and the item texts line up.
        if (currentList is LanvoDex.Lists.PdfSortedList) {
            markerMaxWidth = this.GetMarkerMaxWidth(currentList as LanvoDex.Lists.PdfSortedList, levelStack);
        }
        isOnePage = param.Format.Layout == LanvoDex.Graphics.PdfLayoutType.OnePage;
        // `isFinished` becomes true only when `LayoutOnPage` has consumed every item of every
        // level. A broken item returns early and the loop moves on to another page.
        while (!isFinished) {
            // A begin-page handler can cancel the page and can replace `currentBounds`, which is
            // why `state.Y` is re-read from the bounds right after.
            cancel = this.RaiseBeginPageLayout(currentBounds, currentPage, currentList);
            state.Y = currentBounds.Y;
            endArgs = null;
            if (!cancel) {
                // On return, `state.IsBroken` tells whether an item overflowed. `currentList`,
                // `currentIndex` and `levelStack` are left pointing at that item so the next pass
                // resumes it.
                state = this.LayoutOnPage(state);
                endArgs = RaiseEndPageLayout(currentBounds, currentPage, currentList);
                cancel = endArgs != null && endArgs.Cancel;
            }
            // One-page layouts stop after the first pass. A cancel from either page event also
            // ends layout, leaving the remaining items undrawn.
            if (isOnePage || cancel) {
                break;
            }
            // A next page set on the end-page event arguments takes precedence over the page that
            // `GetNextPage` supplies. The canvas then switches to that page.
            if (currentPage != null && !isFinished) {
                if (endArgs != null && endArgs.NextPage != null) {
                    currentPage = endArgs.NextPage;
                } else {
                    currentPage = GetNextPage(currentPage);
                }
                currentCanvas = currentPage.Canvas;
                System.Drawing.RectangleF pageBounds = param.Bounds;
                // Only when the caller's bounds had no size is the size recomputed from the new
                // page. `LayoutItem` sets `currentBounds.Y` to 0 when an item breaks, so the
                // height here is usually the full client height.
                if (pageBounds.Size == System.Drawing.SizeF.Empty) {
                    currentBounds.Size = currentPage.GetClientSize();
                    currentBounds.Width -= currentBounds.X;
                    currentBounds.Height -= currentBounds.Y;
                }
                // Paginate bounds replace the bounds for following pages only while no begin-page
                // handler has run, because `RaiseBeginPageLayout` clears `isFirstPage`.
                if (param.Format != null && param.Format.UsePaginateBounds && isFirstPage) {
                    currentBounds = param.Format.PaginateBounds;
                }
            }
        }
        // The stack is cleared so a later `Layout` call starts at the top level even if this one
        // stopped inside a sublist.
        levelStack.Clear();
        // The height is `resultHeight`, which `LayoutOnPage` assigns only when it finishes all
        // items. If layout stopped early, the value from an earlier pass or zero remains.
        resultBounds = new System.Drawing.RectangleF(currentBounds.X, state.Y, currentBounds.Width, resultHeight);
        result = new LanvoDex.Graphics.PdfLayoutResult(currentPage, resultBounds);
        return result;
    }
    /// <summary>
    /// Each item's marker is laid out with `fullWidth` true, numbered from `Marker.StartNumber`,
    /// and the widest `ActualSize.Width` is kept. For markers "9." and "10.", the width of "10."
    /// wins. An empty list returns -1. As a side effect, `marker.CurrentIndex` ends at the last
    /// number measured.
    /// </summary>
    private float GetMarkerMaxWidth(LanvoDex.Lists.PdfSortedList list, System.Collections.Generic.Stack<ListLevelState> levels) {
        float maxWidth = -1f;
        for (int itemIndex = 0; itemIndex < list.Items.Count; itemIndex++) {
            LanvoDex.Graphics.PdfStringLayoutResult markerResult = this.LayoutSortedMarker(list, list.Items[itemIndex], itemIndex + list.Marker.StartNumber, levels, true);
            if (maxWidth < markerResult.ActualSize.Width) {
                maxWidth = markerResult.ActualSize.Width;
            }
        }
        return maxWidth;
    }
    /// <summary>
    /// Only non-null list properties replace the current font, brush, pen and format, so a nested
    /// list inherits any property it leaves unset.
    /// </summary>
    private void SetCurrentStyle(LanvoDex.Lists.PdfListBase list) {
        if (list.Font != null) {
            currentFont = list.Font;
        }
        if (list.Brush != null) {
            currentBrush = list.Brush;
        }
        if (list.Pen != null) {
            currentPen = list.Pen;
        }
        if (list.StringFormat != null) {
            currentFormat = list.StringFormat;
        }
    }
    /// <summary>
    /// Same inheritance rule for an item. `LayoutOnPage` calls this for the parent item before the
    /// sublist's own overload, so sublist values win.
    /// </summary>
    private void SetCurrentStyle(LanvoDex.Lists.PdfListItem item) {
        if (item.Font != null) {
            currentFont = item.Font;
        }
        if (item.Brush != null) {
            currentBrush = item.Brush;
        }
        if (item.Pen != null) {
            currentPen = item.Pen;
        }
        if (item.StringFormat != null) {
            currentFormat = item.StringFormat;
        }
    }
    /// <summary>
    /// Walks the list tree depth first without recursion. On a non-empty sublist it pushes the
    /// parent's index and style and descends. When a list runs out it pops and resumes at the
    /// parent's next item. It returns early when an item breaks, with all traversal fields kept for
    /// the next page, and finishes only when the top list is exhausted and the stack is empty.
    /// </summary>
    private LayoutState LayoutOnPage(LayoutState state) {
        float itemHeight = 0f;
        float totalHeight = 0f;
        float y = currentBounds.Y;
        float x = currentBounds.X;
        // Available width is the bounds width less the accumulated indent. `LayoutItem` also
        // shrinks the height by each placed item's height.
        availableSize = currentBounds.Size;
        availableSize.Width -= currentIndent;
        while (true) {
            while (currentIndex < currentList.Items.Count) {
                LanvoDex.Lists.PdfListItem item = currentList.Items[currentIndex];
                // The begin-item event is skipped when resuming a broken item, so an item split
                // across pages raises it once. The end-item event fires only after the item
                // completes.
                if (currentPage != null && !state.IsBroken) {
                    this.RaiseBeginItemLayout(item, currentPage);
                }
                // `itemHeight` and `y` are passed by reference. `LayoutItem` reads the previous
                // item's top and height to place this item, then stores this item's values. For
                // example, top 100 and height 14 put the next item at 114.
                this.LayoutItem(ref state, x, currentList, currentIndex, currentIndent, levelStack, item, ref itemHeight, ref y);
                totalHeight += itemHeight;
                // The index is not advanced, so the same item, with its remaining text in `state`,
                // is laid out first on the next page.
                if (state.IsBroken) {
                    return state;
                }
                if (currentPage != null) {
                    RaiseEndItemLayout(item, currentPage);
                }
                // Resetting `MarkerDrawn` lets the next item draw its marker. A broken item
                // returns before this line, so its continuation does not redraw the marker.
                state.MarkerDrawn = false;
                if (item.SubList != null && item.SubList.Items.Count > 0) {
                    // The saved level restores the parent's style when the sublist ends. For
                    // numbered parents it also stores the item's number, for hierarchical markers
                    // such as "2.1", and the parent's marker column width.
                    if (!(currentList is LanvoDex.Lists.PdfSortedList)) {
                        ListLevelState level = new ListLevelState(currentList, currentIndex);
                        level.SetBrush(currentBrush);
                        level.SetFont(currentFont);
                        level.SetFormat(currentFormat);
                        level.SetPen(currentPen);
                        levelStack.Push(level);
                    } else {
                        LanvoDex.Lists.PdfSortedList sortedList = currentList as LanvoDex.Lists.PdfSortedList;
                        // `CurrentIndex` is set before `GetNumber` is read, so the level stores
                        // the number of this item rather than one left from an earlier
                        // measurement.
                        sortedList.Marker.CurrentIndex = currentIndex;
                        ListLevelState level = new ListLevelState(currentList, currentIndex, sortedList.Marker.GetNumber());
                        level.SetBrush(currentBrush);
                        level.SetFont(currentFont);
                        level.SetFormat(currentFormat);
                        level.SetPen(currentPen);
                        level.MarkerWidth = markerMaxWidth;
                        levelStack.Push(level);
                    }
                    currentList = item.SubList;
                    if (currentList is LanvoDex.Lists.PdfSortedList) {
                        markerMaxWidth = this.GetMarkerMaxWidth(currentList as LanvoDex.Lists.PdfSortedList, levelStack);
                    }
                    // -1 so the increment at the end of this loop body starts the sublist at item
                    // 0.
                    currentIndex = -1;
                    // Indents accumulate per level. A top indent of 10 and a sublist indent of 15
                    // place sublist items at 25, with 15 less width available.
                    currentIndent += currentList.Indent;
                    availableSize.Width -= currentList.Indent;
                    this.SetCurrentStyle(item);
                    this.SetCurrentStyle(currentList);
                }
                currentIndex++;
            }
            // An empty stack at the end of a list means the top-level list is done.
            if (levelStack.Count == 0) {
                break;
            }
            ListLevelState parentLevel = levelStack.Pop();
            currentIndex = parentLevel.GetIndex() + 1;
            // The child's indent is removed while `currentList` still refers to the child, before
            // the parent list is restored below.
            currentIndent -= currentList.Indent;
            availableSize.Width += currentList.Indent;
            markerMaxWidth = parentLevel.MarkerWidth;
            currentBrush = parentLevel.GetBrush();
            currentPen = parentLevel.GetPen();
            currentFont = parentLevel.GetFont();
            currentFormat = parentLevel.GetFormat();
            currentList = parentLevel.GetList();
        }
        // `totalHeight` is the sum of item heights laid out in this final pass only.
        resultHeight = totalHeight;
        isFinished = true;
        return state;
    }
    /// <summary>
    /// Resolves the item's style over the current one, then lays out the marker and the text in the
    /// width left beside it. It draws the text, takes the taller of text and marker as the item
    /// height, and records any overflow in `state`. Finally it draws the marker at a position that
    /// follows the text's alignment.
    /// </summary>
    private void LayoutItem(ref LayoutState state, float x, LanvoDex.Lists.PdfListBase list, int index, float indent, System.Collections.Generic.Stack<ListLevelState> levels, LanvoDex.Lists.PdfListItem item, ref float itemHeight, ref float y) {
        LanvoDex.Graphics.PdfStringLayouter layouter = new LanvoDex.Graphics.PdfStringLayouter();
        LanvoDex.Graphics.PdfStringLayoutResult markerResult = null;
        LanvoDex.Graphics.PdfStringLayoutResult textResult = null;
        float textIndent = list.TextIndent;
        // The top edge is the previous item's top plus its height, both passed in by reference
        // from `LayoutOnPage`.
        float top = itemHeight + y;
        // `markerRight` starts at the indented left edge. Adding the marker width makes it the
        // marker's right edge, where the text column begins.
        float markerRight = indent + x;
        float textHeight = 0f;
        float markerHeight = 0f;
        System.Drawing.SizeF size = availableSize;
        string text = item.Text;
        string markerText = null;
        LanvoDex.Graphics.PdfBrush brush = currentBrush;
        LanvoDex.Graphics.PdfPen pen;
        LanvoDex.Graphics.PdfFontBase font;
        LanvoDex.Graphics.PdfStringFormat format;
        LanvoDex.Lists.PdfMarkerBase marker;
        bool canDraw;
        if (item.Brush != null) {
            brush = item.Brush;
        }
        pen = currentPen;
        if (item.Pen != null) {
            pen = item.Pen;
        }
        font = currentFont;
        if (item.Font != null) {
            font = item.Font;
        }
        format = currentFormat;
        if (item.StringFormat != null) {
            format = item.StringFormat;
        }
        // The width check applies only when laying out on a page. Direct canvas drawing can
        // proceed with zero-size bounds.
        if ((availableSize.Width <= 0f || availableSize.Width < font.Size) && currentPage != null) {
            throw new System.Exception(LanvoDex.Actions.PdfNamedAction.b("", 8));
        }
        // The height shrinks by the previous item's height, so it tracks the space left on the
        // current page.
        availableSize.Height -= itemHeight;
        if (list is LanvoDex.Lists.PdfList) {
            marker = (list as LanvoDex.Lists.PdfList).Marker;
        } else {
            marker = (list as LanvoDex.Lists.PdfSortedList).Marker;
        }
        // The result is null for numbered lists. It is used only for the custom-string, image and
        // template cases of bulleted lists.
        LanvoDex.Lists.PdfMarker unorderedMarker = marker as LanvoDex.Lists.PdfMarker;
        // When continuing a broken item, only the remaining text and marker text from the previous
        // page are laid out.
        if (state.IsBroken) {
            text = state.ItemText;
            markerText = state.MarkerText;
        }
        canDraw = true;
        // A custom-string marker with leftover text is laid out again at full available size and
        // measured by its actual width.
        if (markerText != null && unorderedMarker != null && unorderedMarker.Style == LanvoDex.Lists.PdfUnorderedMarkerStyle.CustomString) {
            markerResult = layouter.Layout(markerText, GetMarkerFont(marker, item), GetMarkerFormat(marker, item), availableSize);
            markerRight += markerResult.ActualSize.Width;
            state.MarkerWidth = markerResult.ActualSize.Width;
            markerHeight = markerResult.ActualSize.Height;
            canDraw = true;
        } else {
            markerResult = this.LayoutMarker(index, list, levels, item);
            if (markerResult != null) {
                // Numbered lists use the shared column width so all numbers end at the same x.
                // Bullets use their own measured width.
                if (list is LanvoDex.Lists.PdfSortedList) {
                    markerRight += markerMaxWidth;
                    state.MarkerWidth = markerMaxWidth;
                } else {
                    markerRight += markerResult.ActualSize.Width;
                    state.MarkerWidth = markerResult.ActualSize.Width;
                }
                markerHeight = markerResult.ActualSize.Height;
                // A marker drawn on a page needs strictly less height than remains, and an empty
                // layout result is treated as not fitting.
                if (currentPage != null) {
                    canDraw = markerHeight < availableSize.Height;
                }
                if (markerResult.Empty) {
                    canDraw = false;
                }
            } else {
                markerRight += unorderedMarker.Size.Width;
                state.MarkerWidth = unorderedMarker.Size.Width;
                markerHeight = unorderedMarker.Size.Height;
                if (currentPage != null) {
                    canDraw = markerHeight < availableSize.Height;
                }
            }
        }
        // For a fresh item `markerText` is still null, so `canDraw` is reset to true. The height
        // checks above therefore matter only when resuming with a non-empty marker remainder.
        if (markerText == null || markerText == string.Empty) {
            canDraw = true;
        }
        // The text width is the available width less the marker width and the item's text indent,
        // or the list's when the item's is 0. For example, 400 - 20 - 5 = 375.
        if (text != null && canDraw) {
            size = availableSize;
            size.Width -= state.MarkerWidth;
            if (item.TextIndent != 0f) {
                size.Width -= item.TextIndent;
            } else {
                size.Width -= textIndent;
            }
            if ((size.Width <= 0f || size.Width < font.Size) && currentPage != null) {
                throw new System.Exception(LanvoDex.Actions.PdfNamedAction.b("", 8));
            }
            float textX = markerRight;
            // Right-to-left moves the text start back over the marker column. Right or center
            // alignment also moves it back by the indent.
            if (marker.RightToLeft) {
                textX -= state.MarkerWidth;
                if (format != null && (format.Alignment == LanvoDex.Graphics.PdfTextAlignment.Right || format.Alignment == LanvoDex.Graphics.PdfTextAlignment.Center)) {
                    textX -= indent;
                }
            } else {
                if (item.TextIndent != 0f) {
                    textX += item.TextIndent;
                } else {
                    textX += textIndent;
                }
            }
            // Without a page, a copy of the format is forced to left alignment, so the shared
            // format object keeps its own alignment.
            if (currentPage == null && format != null) {
                format = (LanvoDex.Graphics.PdfStringFormat)format.Clone();
                format.Alignment = LanvoDex.Graphics.PdfTextAlignment.Left;
            }
            textResult = layouter.Layout(text, font, format, size);
            System.Drawing.RectangleF textBounds = new System.Drawing.RectangleF(textX, top, size.Width, size.Height);
            currentCanvas.DrawStringLayoutResult(textResult, font, pen, brush, textBounds, format);
            // `y` becomes this item's top, which `LayoutOnPage` combines with `itemHeight` to
            // place the next item.
            y = top;
            textHeight = textResult.ActualSize.Height;
        }
        if (textHeight < markerHeight) {
            itemHeight = markerHeight;
        } else {
            itemHeight = textHeight;
        }
        // An item breaks when text or marker text is left over, or when the marker could not be
        // drawn.
        bool hasRemainder = (textResult != null && !IsEmptyText(textResult.Remainder))
            || (markerResult != null && !IsEmptyText(markerResult.Remainder))
            || !canDraw;
        if (hasRemainder) {
            // Zeroing `y`, `itemHeight` and the bounds top makes the continuation start at the top
            // of the next page.
            y = 0f;
            itemHeight = 0f;
            if (textResult != null) {
                state.ItemText = textResult.Remainder;
                // A remainder equal to the whole text means none of it fit, so the marker is held
                // back for the next page too.
                if (textResult.Remainder == item.Text) {
                    canDraw = false;
                }
            } else if (canDraw) {
                state.ItemText = null;
            } else {
                state.ItemText = item.Text;
            }
            if (markerResult != null) {
                state.MarkerText = markerResult.Remainder;
            } else {
                state.MarkerText = null;
            }
            state.IsBroken = true;
            state.Y = 0f;
            currentBounds.Y = 0f;
        } else {
            state.IsBroken = false;
        }
        // The marker x follows the text's visible start. Centered text uses half the spare width:
        // with `markerRight` 50, width 300 and text width 100, the marker sits at 50 + 150 - 50 =
        // 150.
        if (textResult != null) {
            state.MarkerX = markerRight;
            if (format != null) {
                if (format.Alignment == LanvoDex.Graphics.PdfTextAlignment.Center) {
                    state.MarkerX = markerRight + size.Width / 2f - textResult.ActualSize.Width / 2f;
                } else if (format.Alignment == LanvoDex.Graphics.PdfTextAlignment.Right) {
                    state.MarkerX = markerRight + size.Width - textResult.ActualSize.Width;
                }
            }
            // Right-to-left places the marker after the end of the text plus the text indent,
            // pulled back by the indent for right or center alignment.
            if (marker.RightToLeft) {
                state.MarkerX += textResult.ActualSize.Width;
                if (item.TextIndent != 0f) {
                    state.MarkerX += item.TextIndent;
                } else {
                    state.MarkerX += textIndent;
                }
                if (format != null && (format.Alignment == LanvoDex.Graphics.PdfTextAlignment.Right || format.Alignment == LanvoDex.Graphics.PdfTextAlignment.Center)) {
                    state.MarkerX -= indent;
                }
            }
        }
        // Custom-string markers are drawn whenever they have a layout result, including on
        // continuation pages, and skip the normal drawing path below.
        if (unorderedMarker != null && unorderedMarker.Style == LanvoDex.Lists.PdfUnorderedMarkerStyle.CustomString) {
            if (markerResult != null) {
                DrawMarker(list, item, markerResult, top, state.MarkerX);
                state.MarkerDrawn = true;
                state.MarkerWidth = markerResult.ActualSize.Width;
            }
            return;
        }
        // A marker that does not fit, or was already drawn on an earlier page of this item, is not
        // drawn.
        if (!canDraw || state.MarkerDrawn) {
            return;
        }
        state.MarkerDrawn = DrawMarker(list, item, markerResult, top, state.MarkerX);
        // After drawing, the marker width reflects the number's own text width, or the bullet size
        // stored on the marker.
        if (list is LanvoDex.Lists.PdfSortedList) {
            state.MarkerWidth = markerResult.ActualSize.Width;
        } else {
            state.MarkerWidth = unorderedMarker.Size.Width;
        }
    }
    /// <summary>
    /// Determines whether the specified text is null or empty.
    /// </summary>
    /// <param name="str">The text to check.</param>
    /// <returns><c>True</c> if the text is null or empty; otherwise, <c>false</c>.
    /// </returns>
    private static bool IsEmptyText(string str) {
        bool result;
        if (str != null) {
            result = str == string.Empty;
        } else {
            result = true;
        }
        return result;
    }
    /// <summary>
    /// Item events go to the top-level owner list even for sublist items, so its handlers see every
    /// nested item.
    /// </summary>
    private void RaiseEndItemLayout(LanvoDex.Lists.PdfListItem item, LanvoDex.PdfPageBase page) {
        LanvoDex.Lists.EndItemLayoutEventArgs args = new LanvoDex.Lists.EndItemLayoutEventArgs(item, page);
        this.OwnerList.OnEndItemLayout(args);
    }
    private void RaiseBeginItemLayout(LanvoDex.Lists.PdfListItem item, LanvoDex.PdfPageBase page) {
        LanvoDex.Lists.BeginItemLayoutEventArgs args = new LanvoDex.Lists.BeginItemLayoutEventArgs(item, page);
        this.OwnerList.OnBeginItemLayout(args);
    }
    /// <summary>
    /// Returns null when end-page events are disabled or there is no page. `Layout` then sees no
    /// cancel and no replacement page.
    /// </summary>
    private LanvoDex.Lists.ListEndPageLayoutEventArgs RaiseEndPageLayout(System.Drawing.RectangleF bounds, LanvoDex.PdfPageBase page, LanvoDex.Lists.PdfListBase list) {
        LanvoDex.Lists.ListEndPageLayoutEventArgs args = null;
        if (this.OwnerList.RaiseEndPageLayout) {
            if (page != null) {
                LanvoDex.Graphics.PdfLayoutResult result = new LanvoDex.Graphics.PdfLayoutResult(page, bounds);
                args = new LanvoDex.Lists.ListEndPageLayoutEventArgs(result, list);
                this.OwnerList.OnEndPageLayout(args);
            }
        }
        return args;
    }
    /// <summary>
    /// Only a page layout with begin-page events enabled can be cancelled or given new bounds.
    /// Running the handler also clears `isFirstPage`.
    /// </summary>
    private bool RaiseBeginPageLayout(System.Drawing.RectangleF bounds, LanvoDex.PdfPageBase page, LanvoDex.Lists.PdfListBase list) {
        bool cancel = false;
        if (page != null) {
            if (this.OwnerList.RaiseBeginPageLayout) {
                LanvoDex.Lists.ListBeginPageLayoutEventArgs args = new LanvoDex.Lists.ListBeginPageLayoutEventArgs(bounds, page, list);
                this.OwnerList.OnBeginPageLayout(args);
                cancel = args.Cancel;
                currentBounds = args.Bounds;
                isFirstPage = false;
            }
        }
        return cancel;
    }
    /// <summary>
    /// The size filled in for bullets is discarded here. Callers read the size stored on the marker
    /// instead.
    /// </summary>
    private LanvoDex.Graphics.PdfStringLayoutResult LayoutMarker(int index, LanvoDex.Lists.PdfListBase list, System.Collections.Generic.Stack<ListLevelState> levels, LanvoDex.Lists.PdfListItem item) {
        LanvoDex.Graphics.PdfStringLayoutResult result = null;
        if (list is LanvoDex.Lists.PdfSortedList) {
            result = this.LayoutSortedMarker(list, item, index, levels, false);
        } else {
            System.Drawing.SizeF markerSize = System.Drawing.SizeF.Empty;
            result = this.LayoutUnorderedMarker(list, item, ref markerSize);
        }
        return result;
    }
    /// <summary>
    /// Custom strings are laid out as text. Image and template bullets get a font-size square and a
    /// null result. Other styles lay out their symbol text in a ZapfDingbats font. The marker keeps
    /// the unpadded size, while the result grows by twice the pen width per axis: an 8x10 glyph
    /// with pen width 1 becomes 10x12.
    /// </summary>
    private LanvoDex.Graphics.PdfStringLayoutResult LayoutUnorderedMarker(LanvoDex.Lists.PdfListBase list, LanvoDex.Lists.PdfListItem item, ref System.Drawing.SizeF markerSize) {
        LanvoDex.Lists.PdfMarker marker = (list as LanvoDex.Lists.PdfList).Marker;
        LanvoDex.Graphics.PdfStringLayoutResult result = null;
        LanvoDex.Graphics.PdfFontBase font = GetMarkerFont(marker, item);
        LanvoDex.Graphics.PdfStringFormat format = GetMarkerFormat(marker, item);
        LanvoDex.Graphics.PdfStringLayouter layouter = new LanvoDex.Graphics.PdfStringLayouter();
        switch (marker.Style) {
            case LanvoDex.Lists.PdfUnorderedMarkerStyle.CustomString:
                result = layouter.Layout(marker.Text, font, format, availableSize);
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
                LanvoDex.Graphics.PdfFont symbolFont = new LanvoDex.Graphics.PdfFont(LanvoDex.Graphics.PdfFontFamily.ZapfDingbats, font.Size);
                result = layouter.Layout(marker.GetStyleText(), symbolFont, null, availableSize);
                marker.Size = result.ActualSize;
                if (marker.Pen != null) {
                    result.actualSize = new System.Drawing.SizeF(result.ActualSize.Width + 2f * marker.Pen.Width, result.ActualSize.Height + 2f * marker.Pen.Width);
                }
                break;
        }
        return result;
    }
    /// <summary>
    /// Builds the number plus suffix unless the style is `None`. With `MarkerHierarchy` it prepends
    /// parent numbers, innermost parent first, each followed by that parent's delimiter. A parent
    /// number "2", delimiter "." and own text "3." give "2.3.". The walk stops at a non-numbered
    /// parent, a `None` style, or a parent without hierarchy.
    /// </summary>
    private LanvoDex.Graphics.PdfStringLayoutResult LayoutSortedMarker(LanvoDex.Lists.PdfListBase list, LanvoDex.Lists.PdfListItem item, int index, System.Collections.Generic.Stack<ListLevelState> levels, bool fullWidth) {
        LanvoDex.Lists.PdfSortedList sortedList = list as LanvoDex.Lists.PdfSortedList;
        LanvoDex.Lists.PdfOrderedMarker marker = sortedList.Marker;
        marker.CurrentIndex = index;
        string text = string.Empty;
        if (sortedList.Marker.Style != LanvoDex.PdfNumberStyle.None) {
            text = string.Concat(sortedList.Marker.GetNumber(), sortedList.Marker.Suffix);
        }
        if (sortedList.MarkerHierarchy) {
            ListLevelState[] levelArray = levels.ToArray();
            for (int levelIndex = 0; levelIndex < levelArray.Length; ++levelIndex) {
                ListLevelState level = levelArray[levelIndex];
                sortedList = level.GetList() as LanvoDex.Lists.PdfSortedList;
                if (sortedList == null || sortedList.Marker.Style == LanvoDex.PdfNumberStyle.None) {
                    break;
                }
                marker = sortedList.Marker;
                text = string.Concat(level.GetNumber(), marker.Delimiter, text);
                if (!sortedList.MarkerHierarchy) {
                    break;
                }
            }
        }
        LanvoDex.Graphics.PdfStringLayouter layouter = new LanvoDex.Graphics.PdfStringLayouter();
        // The loop reused these variables for parent lists, so they are reset to this list's own
        // marker before choosing font and format.
        sortedList = list as LanvoDex.Lists.PdfSortedList;
        marker = sortedList.Marker;
        LanvoDex.Graphics.PdfFontBase font = GetMarkerFont(marker, item);
        LanvoDex.Graphics.PdfStringFormat format = GetMarkerFormat(marker, item);
        System.Drawing.SizeF size = new System.Drawing.SizeF(availableSize.Width, availableSize.Height);
        // Measuring (`fullWidth` true) uses the whole available width and the plain format.
        // Drawing layout is limited to the shared column width with the adjusted alignment.
        if (!fullWidth) {
            size.Width = markerMaxWidth;
            format = this.AdjustMarkerFormat(marker, format);
        }
        return layouter.Layout(text, font, format, size);
    }
    /// <summary>
    /// Works on a copy or a new format, so shared formats are not changed. Without a marker format,
    /// numbers align right, or left for right-to-left. Without a page, alignment is forced to left.
    /// </summary>
    private LanvoDex.Graphics.PdfStringFormat AdjustMarkerFormat(LanvoDex.Lists.PdfOrderedMarker marker, LanvoDex.Graphics.PdfStringFormat format) {
        if (format != null) {
            format = (LanvoDex.Graphics.PdfStringFormat)format.Clone();
        } else {
            format = new LanvoDex.Graphics.PdfStringFormat();
        }
        if (marker.StringFormat == null) {
            format.Alignment = LanvoDex.Graphics.PdfTextAlignment.Right;
            if (marker.RightToLeft) {
                format.Alignment = LanvoDex.Graphics.PdfTextAlignment.Left;
            }
        }
        if (currentPage == null) {
            format = (LanvoDex.Graphics.PdfStringFormat)format.Clone();
            format.Alignment = LanvoDex.Graphics.PdfTextAlignment.Left;
        }
        return format;
    }
    /// <summary>
    /// When the list font is taller than the marker, the marker moves down by half the difference
    /// to center it. A 12-point font and an 8-high marker move it down 2. This method always
    /// returns true.
    /// </summary>
    private bool DrawMarker(LanvoDex.Lists.PdfListBase list, LanvoDex.Lists.PdfListItem item, LanvoDex.Graphics.PdfStringLayoutResult markerResult, float y, float x) {
        if (list.Font != null && markerResult != null) {
            if (list.Font.Size > markerResult.actualSize.Height) {
                y += list.Font.Size / 2f - markerResult.actualSize.Height / 2f;
                markerResult.actualSize.Height += y;
            }
        }
        if (list is LanvoDex.Lists.PdfSortedList) {
            this.DrawSortedMarker(list, markerResult, item, x, y);
        } else {
            DrawUnorderedMarker(list, markerResult, item, x, y);
        }
        return true;
    }
    /// <summary>
    /// `x` is the marker's right edge, so the marker starts one marker width, or one font size for
    /// image and template bullets, to its left. Custom strings are drawn as text. Other styles draw
    /// through the marker using a ZapfDingbats font at the marker font's size. The return value is
    /// always null.
    /// </summary>
    private LanvoDex.Graphics.PdfStringLayoutResult DrawUnorderedMarker(LanvoDex.Lists.PdfListBase list, LanvoDex.Graphics.PdfStringLayoutResult markerResult, LanvoDex.Lists.PdfListItem item, float x, float y) {
        LanvoDex.Lists.PdfList unorderedList = list as LanvoDex.Lists.PdfList;
        LanvoDex.Lists.PdfMarker marker = unorderedList.Marker;
        LanvoDex.Graphics.PdfFontBase font = GetMarkerFont(marker, item);
        LanvoDex.Graphics.PdfPen pen = GetMarkerPen(marker, item);
        LanvoDex.Graphics.PdfBrush brush = this.GetMarkerBrush(marker, item);
        LanvoDex.Graphics.PdfStringFormat format = GetMarkerFormat(marker, item);
        if (markerResult != null) {
            System.Drawing.PointF location = new System.Drawing.PointF(x - markerResult.ActualSize.Width, y);
            marker.Size = markerResult.ActualSize;
            if (marker.Style == LanvoDex.Lists.PdfUnorderedMarkerStyle.CustomString) {
                System.Drawing.RectangleF markerBounds = new System.Drawing.RectangleF(location, markerResult.ActualSize);
                currentCanvas.DrawStringLayoutResult(markerResult, font, pen, brush, markerBounds, format);
            } else {
                marker.UnicodeFont = new LanvoDex.Graphics.PdfFont(LanvoDex.Graphics.PdfFontFamily.ZapfDingbats, font.Size);
                marker.Draw(currentCanvas, location, brush, pen);
            }
        } else {
            marker.Size = new System.Drawing.SizeF(font.Size, font.Size);
            System.Drawing.PointF location = new System.Drawing.PointF(x - font.Size, y);
            marker.Draw(currentCanvas, location, brush, pen);
        }
        return null;
    }
    /// <summary>
    /// The marker is drawn in a box exactly `markerMaxWidth` wide ending at `x`, with the adjusted
    /// alignment, so numbers of different lengths line up within the column.
    /// </summary>
    private LanvoDex.Graphics.PdfStringLayoutResult DrawSortedMarker(LanvoDex.Lists.PdfListBase list, LanvoDex.Graphics.PdfStringLayoutResult markerResult, LanvoDex.Lists.PdfListItem item, float x, float y) {
        LanvoDex.Lists.PdfSortedList sortedList = list as LanvoDex.Lists.PdfSortedList;
        LanvoDex.Lists.PdfOrderedMarker marker = sortedList.Marker;
        LanvoDex.Graphics.PdfFontBase font = GetMarkerFont(marker, item);
        LanvoDex.Graphics.PdfStringFormat format = GetMarkerFormat(marker, item);
        LanvoDex.Graphics.PdfPen pen = GetMarkerPen(marker, item);
        LanvoDex.Graphics.PdfBrush brush = this.GetMarkerBrush(marker, item);
        System.Drawing.PointF location = new System.Drawing.PointF(x - markerMaxWidth, y);
        System.Drawing.RectangleF markerBounds = new System.Drawing.RectangleF(location, markerResult.ActualSize);
        markerBounds.Width = markerMaxWidth;
        format = this.AdjustMarkerFormat(marker, format);
        currentCanvas.DrawStringLayoutResult(markerResult, font, pen, brush, markerBounds, format);
        return markerResult;
    }
    /// <summary>
    /// The font is taken from the marker, then the item, then the current style, and written back
    /// to the marker. Later calls therefore find it on the marker and no longer fall back to other
    /// items' fonts.
    /// </summary>
    private LanvoDex.Graphics.PdfFontBase GetMarkerFont(LanvoDex.Lists.PdfMarkerBase marker, LanvoDex.Lists.PdfListItem item) {
        LanvoDex.Graphics.PdfFontBase font = marker.Font;
        if (font == null) {
            font = item.Font;
            if (font == null) {
                font = currentFont;
            }
        }
        marker.Font = font;
        return font;
    }
    /// <summary>
    /// Same marker, item, current fallback as the font lookup, but nothing is written back to the
    /// marker.
    /// </summary>
    private LanvoDex.Graphics.PdfStringFormat GetMarkerFormat(LanvoDex.Lists.PdfMarkerBase marker, LanvoDex.Lists.PdfListItem item) {
        LanvoDex.Graphics.PdfStringFormat format = marker.StringFormat;
        if (format == null) {
            format = item.StringFormat;
            if (format == null) {
                format = currentFormat;
            }
        }
        return format;
    }
    /// <summary>
    /// Marker pen first, then the item's, then the current pen, which may be null if no level set
    /// one.
    /// </summary>
    private LanvoDex.Graphics.PdfPen GetMarkerPen(LanvoDex.Lists.PdfMarkerBase marker, LanvoDex.Lists.PdfListItem item) {
        LanvoDex.Graphics.PdfPen pen = marker.Pen;
        if (pen == null) {
            pen = item.Pen;
            if (pen == null) {
                pen = currentPen;
            }
        }
        return pen;
    }
    /// <summary>
    /// Marker brush first, then the item's, then the current brush, which `Layout` defaults to
    /// black.
    /// </summary>
    private LanvoDex.Graphics.PdfBrush GetMarkerBrush(LanvoDex.Lists.PdfMarkerBase marker, LanvoDex.Lists.PdfListItem item) {
        LanvoDex.Graphics.PdfBrush brush = marker.Brush;
        if (brush == null) {
            brush = item.Brush;
            if (brush == null) {
                brush = currentBrush;
            }
        }
        return brush;
    }
}
