/// <summary>
/// Lays out a list and its nested sub-lists onto one or more PDF pages, drawing a marker (bullet,
/// image, template, custom text or number) and the text for each item. DrawInBounds builds one-page
/// layout parameters and passes them to fud. LayoutContent runs one pass per page: it raises the
/// begin-page event, calls LayoutItems, raises the end-page event and moves to the next page.
/// LayoutItems walks the items depth first, pushing a ListNestingState on nestingStack when it
/// enters a sub-list and popping it at the sub-list's end to restore the parent list, its position,
/// styles and marker width. LayoutItem places and draws one item and, when it runs out of room,
/// stores the unplaced text in the LayoutCursor so the next page resumes that item. The fields hold
/// traversal position and inherited style between these calls, so layout can continue across pages.
/// </summary>
internal class PdfListLayouter : GridLayouterBase {
    /// <summary>
    /// Drawing target. DrawInBounds sets it, and LayoutContent replaces it with the canvas of each
    /// page it lays out on.
    /// </summary>
    private LanvoDex.Graphics.PdfCanvas canvas;
    /// <summary>
    /// Set to true by LayoutItems only when the last item of the outermost list has been laid out;
    /// it ends the page loop in LayoutContent.
    /// </summary>
    private bool finished;
    /// <summary>
    /// List whose items are being walked. It becomes a sub-list when an item has one and is
    /// restored from nestingStack when that sub-list ends.
    /// </summary>
    private LanvoDex.Lists.PdfListBase activeList;
    /// <summary>
    /// One entry per open ancestor list, with the direct parent on top. LayoutOrderedMarker reads
    /// it to build hierarchical numbers, and LayoutContent clears it when layout ends.
    /// </summary>
    private System.Collections.Generic.Stack<ListNestingState> nestingStack;
    /// <summary>
    /// Position of the next item in activeList. It persists between passes so the next page resumes
    /// where the previous page stopped.
    /// </summary>
    private int itemIndex;
    /// <summary>
    /// Sum of the Indent values of activeList and all its open ancestors; each sub-list adds its
    /// Indent on entry and removes it on exit.
    /// </summary>
    private float currentIndent;
    /// <summary>
    /// Height reported in the layout result. It is set once, when traversal finishes, to the height
    /// laid out during that final LayoutItems call.
    /// </summary>
    private float totalHeight;
    /// <summary>
    /// Layout rectangle of the current page. Begin-page handlers may replace it, and an overflowing
    /// item sets its Y to 0 so the continuation starts at the page top.
    /// </summary>
    private System.Drawing.RectangleF bounds;
    private LanvoDex.PdfPageBase currentPage;
    /// <summary>
    /// Room left for items: the bounds size minus the current indent in width. LayoutItem lowers
    /// its height by each previous item's height.
    /// </summary>
    private System.Drawing.SizeF availableSize;
    /// <summary>
    /// Starts true and is cleared once a begin-page handler has run, so bounds given by the handler
    /// are not replaced by PaginateBounds.
    /// </summary>
    private bool usePaginateBounds;
    /// <summary>
    /// The four style fields hold the inherited style. They are overridden by a list's own values,
    /// then by an item's, and restored from nestingStack when a sub-list ends.
    /// </summary>
    private LanvoDex.Graphics.PdfBrush brush;
    private LanvoDex.Graphics.PdfPen pen;
    private LanvoDex.Graphics.PdfFontBase font;
    private LanvoDex.Graphics.PdfStringFormat stringFormat;
    /// <summary>
    /// Width of the widest number in the current sorted list, so every number in it gets the same
    /// column and all item texts start at the same x.
    /// </summary>
    private float markerWidth;

    public LanvoDex.Lists.PdfListBase CurrentList {
        get {
            // Casts the result of fua() with as, so this yields null when that object is not a
            // list. Events and root styling go through this list even while activeList is a
            // sub-list.
            return fua() as LanvoDex.Lists.PdfListBase;
        }
    }

    public PdfListLayouter(LanvoDex.Lists.PdfListBase list) : base(list) {
        nestingStack = new System.Collections.Generic.Stack<ListNestingState>();
        usePaginateBounds    = true;
    }

    /// <summary>
    /// An empty size makes LayoutContent fill in the page's client size when a page is present.
    /// With no page, the size stays empty.
    /// </summary>
    public void DrawAtCoordinates(LanvoDex.Graphics.PdfCanvas graphics, float x, float y) {
        System.Drawing.PointF location    = new System.Drawing.PointF(x, y);
        System.Drawing.RectangleF       area = new System.Drawing.RectangleF(location, System.Drawing.SizeF.Empty);
        this.DrawInBounds(graphics, area);
    }

    public void DrawAtPoint(LanvoDex.Graphics.PdfCanvas graphics, System.Drawing.PointF location) {
        System.Drawing.RectangleF area = new System.Drawing.RectangleF(location, System.Drawing.SizeF.Empty);
        this.DrawInBounds(graphics, area);
    }

    /// <summary>
    /// Lays out in a single pass. With OnePage set, LayoutContent stops after the first pass even
    /// when items remain.
    /// </summary>
    public void DrawInBounds(LanvoDex.Graphics.PdfCanvas graphics, System.Drawing.RectangleF area) {
        if (graphics == null) {
            // A null canvas is rejected before any state is changed.
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("",
                                                                                       19));
        }
        canvas               = graphics;
        LanvoDex.Graphics.PdfLayoutParams layoutParams = new LanvoDex.Graphics.PdfLayoutParams();
        layoutParams.Bounds = area;
        layoutParams.Format = new LanvoDex.Graphics.PdfTextLayout();
        layoutParams.Format.Layout = LanvoDex.Graphics.PdfLayoutType.OnePage;
        fud(layoutParams);
    }

    /// <summary>
    /// Page loop. Each pass lays out as many items as fit on currentPage, then picks the next page
    /// from the end-page event or from fud(currentPage), until traversal finishes, the format is
    /// OnePage, or an event cancels.
    /// </summary>
    protected override LanvoDex.Graphics.PdfLayoutResult LayoutContent(LanvoDex.Graphics.PdfLayoutParams param)
    {
        LayoutCursor cursor;
        LanvoDex.Lists.ListEndPageLayoutEventArgs endArgs = null;
        currentPage = param.Page;
        bounds  = param.Bounds;
        System.Drawing.RectangleF initialBounds = param.Bounds;
        // An empty size means "use the rest of the page": for a client size of 500x700 and bounds
        // at (50, 20), the width becomes 450 and the height 680.
        if (initialBounds.Size == System.Drawing.SizeF.Empty && currentPage != null) {
            bounds.Size = currentPage.GetClientSize();
            bounds.Width -= bounds.X;
            bounds.Height -= bounds.Y;
        }
        // A page's canvas overrides the one set by DrawInBounds.
        if (currentPage != null) {
            canvas = currentPage.Canvas;
        }
        // A fresh cursor has no pending continuation, so the first item starts normally at the top
        // of the bounds.
        cursor      = new LayoutCursor();
        cursor.nyw   = false;
        cursor.nyx = bounds.Y;
        activeList       = CurrentList;
        currentIndent      = CurrentList.Indent;
        this.ApplyListStyle(CurrentList);
        // Defaults apply only when the root list sets no brush or font. ApplyListStyle has already
        // copied any values the list does set.
        if (CurrentList.Brush == null) {
            brush = LanvoDex.Graphics.PdfBrushes.Black;
        }
        if (CurrentList.Font == null) {
            font = LanvoDex.PdfNewDocument.DefaultFont;
        }
        // Measured before the first item is drawn, so the first number is already aligned with the
        // widest one.
        if (activeList is LanvoDex.Lists.PdfSortedList) {
            markerWidth = this.MeasureMarkerWidth(activeList as LanvoDex.Lists.PdfSortedList,
                                                  nestingStack);
        }
        bool onePage = param.Format.Layout == LanvoDex.Graphics.PdfLayoutType.OnePage;
        while (!finished) {
            bool cancel = this.RaiseBeginPageLayout(bounds, currentPage, activeList);
            // Re-read after the begin-page handler, which may have moved bounds.
            cursor.nyx = bounds.Y;
            endArgs = null;
            // When the begin-page event cancels, nothing is laid out and endArgs stays null, so
            // the loop breaks on that page.
            if (!cancel) {
                cursor = this.LayoutItems(cursor);
                endArgs = RaiseEndPageLayout(bounds, currentPage, activeList);
                if (endArgs != null) {
                    // A null endArgs (event disabled or no page) counts as not cancelled.
                    cancel = endArgs.Cancel;
                } else {
                    cancel = false;
                }
            }
            // OnePage ends after this pass even with items left. A cancel from either page event
            // also ends the loop.
            if (onePage || cancel) {
                break;
            }
            // Without a page there is nothing to move to, so the loop goes straight back to its
            // test and lays out again in the same bounds.
            if (currentPage == null || finished) {
                continue;
            }
            // A page supplied by the end-page handler takes priority over the one from fud.
            if (endArgs != null && endArgs.NextPage != null) {
                currentPage = endArgs.NextPage;
            } else {
                currentPage = fud(currentPage);
            }
            canvas = currentPage.Canvas;
            // The size is recomputed from the new page only when the caller gave an empty size;
            // bounds.X and bounds.Y carry over from the previous page.
            System.Drawing.RectangleF pageBounds = param.Bounds;
            if (pageBounds.Size == System.Drawing.SizeF.Empty) {
                bounds.Size = currentPage.GetClientSize();
                bounds.Width -= bounds.X;
                bounds.Height -= bounds.Y;
            }
            // PaginateBounds applies only when the format asks for it and no begin-page handler
            // has provided bounds.
            if (param.Format != null && param.Format.UsePaginateBounds && usePaginateBounds) {
                bounds = param.Format.PaginateBounds;
            }
        }
        // Clearing the stack leaves no ancestor state behind after this layout ends.
        nestingStack.Clear();
        // X and width come from the last page's bounds, Y from the cursor and the height from
        // totalHeight.
        System.Drawing.RectangleF resultBounds = new System.Drawing.RectangleF(bounds.X, cursor.nyx, bounds.Width, totalHeight);
        LanvoDex.Graphics.PdfLayoutResult result = new LanvoDex.Graphics.PdfLayoutResult(currentPage, resultBounds);
        return result;
    }

    /// <summary>
    /// Lays out the number text of each item in measure mode, numbering from Marker.StartNumber,
    /// and returns the widest width. For example, with twelve items starting at 1, one of the
    /// two-digit numbers sets the width. An empty list returns -1.
    /// </summary>
    private float MeasureMarkerWidth(LanvoDex.Lists.PdfSortedList list, System.Collections.Generic.Stack<ListNestingState>       stack) {
        float maxWidth = -1;
        // As a side effect, each call to LayoutOrderedMarker sets marker.CurrentIndex, so
        // afterwards it holds the last item's number.
        for (int i = 0; i < list.Items.Count; i++) {
            LanvoDex.Graphics.PdfStringLayoutResult
                result = this.LayoutOrderedMarker(list,
                                   list.Items[i],
                                   i + list.Marker.StartNumber,
                                   stack,
                                   true);
            if (maxWidth < result.ActualSize.Width) {
                maxWidth = result.ActualSize.Width;
            }
        }
        return maxWidth;
    }

    /// <summary>
    /// Only non-null values replace the current style, so anything the list leaves unset is
    /// inherited from the parent level.
    /// </summary>
    private void ApplyListStyle(LanvoDex.Lists.PdfListBase list) {
        if (list.Font != null) {
            font = list.Font;
        }
        if (list.Brush != null) {
            brush = list.Brush;
        }
        if (list.Pen != null) {
            pen = list.Pen;
        }
        if (list.StringFormat != null) {
            stringFormat = list.StringFormat;
        }
    }

    /// <summary>
    /// Used when entering a sub-list, so the sub-list inherits its parent item's style before its
    /// own values are applied.
    /// </summary>
    private void ApplyItemStyle(LanvoDex.Lists.PdfListItem item) {
        if (item.Font != null) {
            font = item.Font;
        }
        if (item.Brush != null) {
            brush = item.Brush;
        }
        if (item.Pen != null) {
            pen = item.Pen;
        }
        if (item.StringFormat != null) {
            stringFormat = item.StringFormat;
        }
    }

    /// <summary>
    /// Walks items from itemIndex until traversal finishes or an item overflows the page, and
    /// returns the cursor for LayoutContent. Sub-lists are entered right after their parent item
    /// and left by popping nestingStack.
    /// </summary>
    private LayoutCursor LayoutItems(LayoutCursor cursor) {
        float itemHeight    = 0f;
        float layoutHeight = 0f;
        // LayoutItem moves y and itemHeight forward through ref, so each item is placed below the
        // previous one.
        float y   = bounds.Y;
        float x   = bounds.X;
        availableSize = bounds.Size;
        availableSize.Width -= currentIndent;
        LanvoDex.Lists.PdfListItem item = null;
        for (;;) {
            // End of the active list: the outermost list ends traversal, and a sub-list hands
            // control back to its parent.
            if (itemIndex >= activeList.Items.Count) {
                if (nestingStack.Count == 0) {
                    // Only the height laid out on this last page is recorded.
                    totalHeight = layoutHeight;
                    finished = true;
                    return cursor;
                }
                ListNestingState state =
                    nestingStack.Pop();
                // Resumes one past the index returned by nyp(), so the parent item is not laid out
                // again.
                itemIndex  =
                    state.nyp() + 1;
                // Must run before activeList is restored at the end of this block, so the Indent
                // removed is the one of the sub-list being left.
                currentIndent -= activeList.Indent;
                availableSize.Width += activeList.Indent;
                markerWidth        = state.nyo;
                brush       = state.nyt();
                pen       = state.nyq();
                font        = state.nyu();
                stringFormat     = state.nyv();
                activeList         = state.nyr();
                continue;
            }
            item = activeList.Items[itemIndex];
            // When resuming an overflowed item (cursor.nyw true), the begin-item event is not
            // raised again.
            if (currentPage != null && !cursor.nyw) {
                this.RaiseBeginItemLayout(item,
                                    currentPage);
            }
            this.LayoutItem(ref cursor, x, activeList, itemIndex, currentIndent, nestingStack, item, ref itemHeight, ref y);
            // After an overflow LayoutItem sets itemHeight to 0, so the unplaced part adds no
            // height.
            layoutHeight += itemHeight;
            // On overflow this returns before the end-item event and before itemIndex advances, so
            // the next page resumes this same item.
            if (cursor.nyw) {
                return cursor;
            }
            if (currentPage != null) {
                RaiseEndItemLayout(item,
                                    currentPage);
            }
            // Reset only after an item completes. After an overflow it stays as LayoutItem left
            // it, which keeps a marker already drawn from being drawn again on the continuation
            // page.
            cursor.nza = false;
            if (item.SubList != null && item.SubList.Items.Count > 0) {
                if (activeList is LanvoDex.Lists.PdfSortedList) {
                    LanvoDex.Lists.PdfSortedList sortedList =
                        activeList as LanvoDex.Lists.PdfSortedList;
                    // Set before brl() is called, so the state saved for a sorted parent reflects
                    // this item.
                    sortedList.Marker.CurrentIndex = itemIndex;
                    ListNestingState orderedState =
                        new ListNestingState(activeList,
                                          itemIndex,
                                          sortedList.Marker.brl());
                    // The nyq overloads store the current style in the state, so the pop at the
                    // end of the sub-list can restore it.
                    orderedState.nyq(brush);
                    orderedState.nyq(font);
                    orderedState.nyq(stringFormat);
                    orderedState.nyq(pen);
                    // A sorted parent's marker width is saved because entering the sub-list
                    // replaces markerWidth with the sub-list's own width.
                    orderedState.nyo = markerWidth;
                    nestingStack.Push(orderedState);
                } else {
                    ListNestingState state =
                        new ListNestingState(activeList,
                                          itemIndex);
                    state.nyq(brush);
                    state.nyq(font);
                    state.nyq(stringFormat);
                    state.nyq(pen);
                    nestingStack.Push(state);
                }
                activeList = item.SubList;
                if (activeList is LanvoDex.Lists.PdfSortedList) {
                    // The parent state is already on nestingStack, so the measured width includes
                    // any hierarchical prefix.
                    markerWidth = this.MeasureMarkerWidth(activeList as LanvoDex.Lists.PdfSortedList,
                                                          nestingStack);
                }
                // Set to -1 because the increment at the end of the loop moves it to 0, the
                // sub-list's first item.
                itemIndex  =  -1;
                currentIndent += activeList.Indent;
                availableSize.Width -= activeList.Indent;
                // Item style first, then list style, so the sub-list's own settings win over those
                // of the item that owns it.
                this.ApplyItemStyle(item);
                this.ApplyListStyle(activeList);
            }
            itemIndex++;
        }
    }

    /// <summary>
    /// Lays out one item: first the marker, which shifts left by its width, then the text to its
    /// right. It draws the text, then the marker, and returns through height the taller of the two.
    /// On overflow it stores the unplaced text and marker text in the cursor.
    /// </summary>
    private void LayoutItem(ref LayoutCursor cursor, float x, LanvoDex.Lists.PdfListBase list,
                          int           index, float indent, System.Collections.Generic.Stack<ListNestingState> stack,
                          LanvoDex.Lists.PdfListItem item, ref float height,
                          ref float                     y) {
        LanvoDex.Graphics.PdfStringLayouter      layouter          = new LanvoDex.Graphics.PdfStringLayouter();
        LanvoDex.Graphics.PdfStringLayoutResult markerResult      = null;
        LanvoDex.Graphics.PdfStringLayoutResult textResult      = null;
        bool            drawn  = false;
        float textIndent      = list.TextIndent;
        // On entry, height and y hold the previous item's height and top. For example, top 100 and
        // height 14 give 114.
        float top = height + y;
        float left   = indent + x;
        float                  textHeight   = 0f;
        float                  markerHeight  = 0f;
        System.Drawing.SizeF             textSize     = availableSize;
        string          text    = item.Text;
        string          markerText     = null;
        // Item overrides are applied only to these locals and are not kept for later items.
        LanvoDex.Graphics.PdfBrush     itemBrush        = brush;
        if (item.Brush != null) {
            itemBrush = item.Brush;
        }
        LanvoDex.Graphics.PdfPen       itemPen       = pen;
        if (item.Pen != null) {
            itemPen = item.Pen;
        }
        LanvoDex.Graphics.PdfFontBase itemFont       = font;
        if (item.Font != null) {
            itemFont = item.Font;
        }
        LanvoDex.Graphics.PdfStringFormat       itemFormat    = stringFormat;
        if (item.StringFormat != null) {
            itemFormat = item.StringFormat;
        }
        float textX = 0f;
        // Too little width for even one character is an error only when drawing onto a page.
        if (availableSize.Width <= 0f || availableSize.Width < itemFont.Size) {
            if (currentPage != null) {
                throw new System.Exception(LanvoDex.Actions.PdfNamedAction.b("", 10));
            }
        }
        // availableSize is a field, so it shrinks by each item's height in turn across the page.
        availableSize.Height -= height;
        LanvoDex.Lists.PdfMarkerBase marker = null;
        if (list is LanvoDex.Lists.PdfList) {
            marker = (list as LanvoDex.Lists.PdfList).Marker;
        } else {
            marker = (list as LanvoDex.Lists.PdfSortedList).Marker;
        }
        // When continuing an overflowed item, only its remaining text and marker text are laid
        // out.
        if (cursor.nyw) {
            text = cursor.nyy;
            markerText = cursor.nyz;
        }
        bool fits = true;
        // A custom-string marker with leftover text from the previous page lays out that remainder
        // instead of the full marker text.
        if (markerText != null && marker is LanvoDex.Lists.PdfMarker &&
            (marker as LanvoDex.Lists.PdfMarker).Style ==
            LanvoDex.Lists.PdfUnorderedMarkerStyle.CustomString) {
            markerResult    = layouter.Layout(markerText,
                               GetMarkerFont(
                                   marker, item),
                               GetMarkerFormat(
                                   marker, item),
                               availableSize);
            left  +=
                markerResult.ActualSize.Width;
            cursor.nzb = markerResult.ActualSize.Width;
            markerHeight      = markerResult.ActualSize.Height;
            fits = true;
        } else {
            markerResult   = this.LayoutMarker(index,
                                     list,
                                     stack,
                                     item);
            // A null result comes from image and template markers, which lay out no text; their
            // size is the square that LayoutUnorderedMarker stored in marker.Size.
            if (markerResult == null) {
                left       += (marker as LanvoDex.Lists.PdfMarker).Size.Width;
                cursor.nzb  =
                    (marker as LanvoDex.Lists.PdfMarker).Size.Width;
                markerHeight      =
                    (marker as LanvoDex.Lists.PdfMarker).Size.Height;
                if (currentPage != null) {
                    // The marker fits only if it is strictly shorter than the remaining page
                    // height.
                    fits = markerHeight < availableSize.Height;
                }
            } else {
                // Sorted lists advance by the shared markerWidth, not by this number's own width,
                // so texts line up.
                if (list is LanvoDex.Lists.PdfSortedList) {
                    left += markerWidth;
                    cursor.nzb = markerWidth;
                } else {
                    left += markerResult.ActualSize.Width;
                    cursor.nzb = markerResult.ActualSize.Width;
                }
                markerHeight = markerResult.ActualSize.Height;
                if (currentPage != null) {
                    fits = markerHeight < availableSize.Height;
                }
                if (markerResult.Empty) {
                    fits = false;
                }
            }
        }
        // markerText is set only when resuming from the cursor, so on a fresh item this resets
        // fits to true whatever the marker checks above found.
        if (markerText == null || markerText == string.Empty) {
            fits = true;
        }
        if (text != null && fits) {
            // Text width is the available width minus the marker width and the text indent, where
            // a non-zero item TextIndent replaces the list's. For example, 400 - 20 - 10 = 370.
            textSize   = availableSize;
            textSize.Width -= cursor.nzb;
            if (item.TextIndent != 0f) {
                textSize.Width -= item.TextIndent;
            } else {
                textSize.Width -= textIndent;
            }
            if (textSize.Width <= 0f || textSize.Width < itemFont.Size) {
                if (currentPage != null) {
                    throw new System.Exception(LanvoDex.Actions.PdfNamedAction.b("", 10));
                }
            }
            textX = left;
            // Right to left, the text starts at the marker's position instead, and right or center
            // alignment also pulls it back by the indent.
            if (marker.RightToLeft) {
                textX -= cursor.nzb;
                if (itemFormat != null &&
                    (itemFormat.Alignment == LanvoDex.Graphics.PdfTextAlignment.Right ||
                     itemFormat.Alignment == LanvoDex.Graphics.PdfTextAlignment.Center)) {
                    textX -= indent;
                }
            } else if (item.TextIndent != 0f) {
                textX += item.TextIndent;
            } else {
                textX += textIndent;
            }
            // Without a page the format is cloned before forcing left alignment, so the caller's
            // format object is left unchanged.
            if (currentPage == null && itemFormat != null) {
                itemFormat = (LanvoDex.Graphics.PdfStringFormat)itemFormat.Clone();
                itemFormat.Alignment = LanvoDex.Graphics.PdfTextAlignment.Left;
            }
            textResult = layouter.Layout(text,
                               itemFont,
                               itemFormat,
                               textSize);
            System.Drawing.RectangleF textBounds = new System.Drawing.RectangleF(textX,
                                                                           top,
                                                                           textSize.Width,
                                                                           textSize.Height);
            canvas.ajov(textResult,
                               itemFont,
                               itemPen,
                               itemBrush,
                               textBounds,
                               itemFormat);
            // This item's top becomes the y that the next item adds its height to.
            y = top;
            textHeight = textResult.ActualSize.Height;
        }
        if (textHeight < markerHeight) {
            height = markerHeight;
        } else {
            height = textHeight;
        }
        // Any text or marker remainder, or a marker that does not fit, sends the item to the next
        // page.
        bool overflow = (textResult != null && !IsNullOrEmpty(textResult.Remainder)) ||
                        (markerResult != null && !IsNullOrEmpty(markerResult.Remainder)) ||
                        !fits;
        if (!overflow) {
            cursor.nyw = false;
        } else {
            // The continuation starts at the top of the next page, so the y offsets and bounds.Y
            // are zeroed.
            y = 0f;
            height = 0f;
            if (textResult != null) {
                cursor.nyy = textResult.Remainder;
                // A remainder equal to the whole text means nothing fitted, so fits is cleared and
                // the marker is not drawn on this page.
                if (textResult.Remainder == item.Text) {
                    fits = false;
                }
            } else if (fits) {
                cursor.nyy = null;
            } else {
                cursor.nyy = item.Text;
            }
            if (markerResult == null) {
                cursor.nyz = null;
            } else {
                cursor.nyz = markerResult.Remainder;
            }
            cursor.nyw = true;
            cursor.nyx  = 0f;
            bounds.Y    = 0f;
        }
        if (textResult != null) {
            // cursor.nzc is the x the marker is drawn against: the text's left edge, or the
            // visible start of centered or right-aligned text. For example, left 50, box 300 and
            // text 100 centered give 50 + 150 - 50 = 150.
            cursor.nzc = left;
            if (itemFormat != null) {
                LanvoDex.Graphics.PdfTextAlignment alignment = itemFormat.Alignment;
                switch (alignment) {
                    case LanvoDex.Graphics.PdfTextAlignment.Center:
                        cursor.nzc = left + textSize.Width / 2f - textResult.ActualSize.Width / 2f;
                        break;
                    case LanvoDex.Graphics.PdfTextAlignment.Right:
                        cursor.nzc = left + textSize.Width - textResult.ActualSize.Width;
                        break;
                }
            }
            // Right to left, the marker goes past the end of the text plus the indent.
            if (marker.RightToLeft) {
                cursor.nzc += textResult.ActualSize.Width;
                if (item.TextIndent != 0f) {
                    cursor.nzc += item.TextIndent;
                } else {
                    cursor.nzc += textIndent;
                }
                if (itemFormat != null &&
                    (itemFormat.Alignment == LanvoDex.Graphics.PdfTextAlignment.Right ||
                     itemFormat.Alignment == LanvoDex.Graphics.PdfTextAlignment.Center)) {
                    cursor.nzc -= indent;
                }
            }
        }
        // Custom-string markers are drawn whenever a layout result exists and then return,
        // skipping the fits and nza checks below.
        if (marker is LanvoDex.Lists.PdfMarker &&
            (marker as LanvoDex.Lists.PdfMarker).Style ==
            LanvoDex.Lists.PdfUnorderedMarkerStyle.CustomString) {
            if (markerResult != null) {
                drawn = this.DrawMarker(list,
                                   item,
                                   markerResult,
                                   top,
                                   cursor.nzc);
                cursor.nza = true;
                cursor.nzb = markerResult.ActualSize.Width;
            }
            return;
        }
        // Skips the marker when it does not fit or was already drawn for this item on an earlier
        // page.
        if (!fits || cursor.nza) {
            return;
        }
        drawn = this.DrawMarker(list,
                           item,
                           markerResult,
                           top,
                           cursor.nzc);
        cursor.nza = drawn;
        // Records the width actually used: the laid-out number for sorted lists, the marker's
        // stored size otherwise.
        if (list is LanvoDex.Lists.PdfSortedList) {
            cursor.nzb = markerResult.ActualSize.Width;
        } else {
            cursor.nzb = (marker as LanvoDex.Lists.PdfMarker).Size.Width;
        }
    }

    /// <summary>
    /// Same test as string.IsNullOrEmpty.
    /// </summary>
    private static bool IsNullOrEmpty(string value) {
        return value == null ||
               value == string.Empty;
    }

    /// <summary>
    /// Item events of nested lists are also raised through the root list's bsc.
    /// </summary>
    private void RaiseEndItemLayout(LanvoDex.Lists.PdfListItem item,
                               LanvoDex.PdfPageBase              page) {
        LanvoDex.Lists.EndItemLayoutEventArgs
            args = new LanvoDex.Lists.EndItemLayoutEventArgs(item, page);
        CurrentList.bsc(args);
    }

    private void RaiseBeginItemLayout(LanvoDex.Lists.PdfListItem item,
                               LanvoDex.PdfPageBase            page) {
        LanvoDex.Lists.BeginItemLayoutEventArgs
            args = new LanvoDex.Lists.BeginItemLayoutEventArgs(item, page);
        CurrentList.bsc(args);
    }

    /// <summary>
    /// Returns null when the event is disabled or there is no page. LayoutContent treats null as
    /// "not cancelled, no next page given".
    /// </summary>
    private LanvoDex.Lists.ListEndPageLayoutEventArgs RaiseEndPageLayout(System.Drawing.RectangleF area,
                                                   LanvoDex.PdfPageBase             page,
                                                   LanvoDex.Lists.PdfListBase       list) {
        LanvoDex.Lists.ListEndPageLayoutEventArgs args = null;
        if (CurrentList.RaiseEndPageLayout) {
            if (page != null) {
                LanvoDex.Graphics.PdfLayoutResult
                    result = new LanvoDex.Graphics.PdfLayoutResult(page, area);
                args = new LanvoDex.Lists.ListEndPageLayoutEventArgs(result, list);
                CurrentList.bpg(args);
            }
        }
        return args;
    }

    /// <summary>
    /// A handler can replace bounds for this page. Clearing usePaginateBounds keeps LayoutContent
    /// from overwriting them with PaginateBounds on later pages.
    /// </summary>
    private bool RaiseBeginPageLayout(System.Drawing.RectangleF area, LanvoDex.PdfPageBase page,
                              LanvoDex.Lists.PdfListBase              list)
    {
        if (CurrentList.RaiseBeginPageLayout) {
            if (page != null) {
                LanvoDex.Lists.ListBeginPageLayoutEventArgs
                    args = new LanvoDex.Lists.ListBeginPageLayoutEventArgs(area,
                                                                                page, list);
                CurrentList.bpg(args);
                bounds  = args.Bounds;
                usePaginateBounds = false;
                return args.Cancel;
            }
        }
        return false;
    }

    /// <summary>
    /// Picks numbered or unordered marker layout from the list type; the size passed to the
    /// unordered path is not read back here.
    /// </summary>
    private LanvoDex.Graphics.PdfStringLayoutResult LayoutMarker(
        int index, LanvoDex.Lists.PdfListBase list,
        System.Collections.Generic.Stack<ListNestingState> stack, LanvoDex.Lists.PdfListItem item)
    {
        if (list is LanvoDex.Lists.PdfSortedList) {
            return this.LayoutOrderedMarker(list, item, index, stack, false);
        }
        System.Drawing.SizeF size = System.Drawing.SizeF.Empty;
        return this.LayoutUnorderedMarker(list, item, ref size);
    }

    /// <summary>
    /// Custom-string markers lay out marker.Text. Image and template markers get a square the size
    /// of the font and return null. Other styles lay out the glyph from marker.buk() in
    /// ZapfDingbats at the marker font size.
    /// </summary>
    private LanvoDex.Graphics.PdfStringLayoutResult LayoutUnorderedMarker(
        LanvoDex.Lists.PdfListBase list, LanvoDex.Lists.PdfListItem item,
        ref System.Drawing.SizeF                                     size)
    {
        LanvoDex.Lists.PdfMarker marker = (list as LanvoDex.Lists.PdfList).Marker;
        LanvoDex.Graphics.PdfStringLayoutResult    result     = null;
        LanvoDex.Graphics.PdfFontBase    markerFont     = GetMarkerFont(marker,
                                                                               item);
        LanvoDex.Graphics.PdfStringFormat markerFormat
            = GetMarkerFormat(marker,          item);
        LanvoDex.Graphics.PdfStringLayouter      layouter = new LanvoDex.Graphics.PdfStringLayouter();
        switch (marker.Style) {
            case LanvoDex.Lists.PdfUnorderedMarkerStyle.CustomString:
                result = layouter.Layout(marker.Text,
                                   markerFont,
                                   markerFormat,
                                   availableSize);
                break;
            case LanvoDex.Lists.PdfUnorderedMarkerStyle.CustomImage:
            case LanvoDex.Lists.PdfUnorderedMarkerStyle.CustomTemplate:
                size  =
                    new System.Drawing.SizeF(markerFont.Size, markerFont.Size);
                // DrawUnorderedMarker and LayoutItem read this size for markers that produce no
                // text layout.
                marker.Size = size;
                break;
            default:
                LanvoDex.Graphics.PdfFont symbolFont = new LanvoDex.Graphics.PdfFont(
                    LanvoDex.Graphics.PdfFontFamily.ZapfDingbats,
                    markerFont.Size);
                result = layouter.Layout(
                    marker.buk(), symbolFont, null,
                    availableSize);
                // Stored before the pen growth below, so marker.Size excludes the outline.
                marker.Size = result.ActualSize;
                if (marker.Pen != null) {
                    // The pen width is added on both sides: an 8x10 glyph with a pen width of 1
                    // becomes 10x12.
                    float width       =      result.ActualSize.Width + 2 * marker.Pen.Width;
                    System.Drawing.SizeF actualSize = result.ActualSize;
                    result.ajuy = new
                        System.Drawing.SizeF(width, actualSize.Height + 2 * marker.Pen.Width);
                }
                break;
        }
        return result;
    }

    /// <summary>
    /// Builds the number text for one item, with the suffix and, for hierarchical lists, the
    /// numbers of the enclosing sorted levels, and lays it out. measureOnly selects full-width,
    /// unaligned layout for MeasureMarkerWidth.
    /// </summary>
    private LanvoDex.Graphics.PdfStringLayoutResult LayoutOrderedMarker(
        LanvoDex.Lists.PdfListBase list, LanvoDex.Lists.PdfListItem item,
        int                                                          index, System.Collections.Generic.Stack<ListNestingState> stack,
        bool                                                         measureOnly)
    {
        LanvoDex.Lists.PdfSortedList sortedList =
            list as LanvoDex.Lists.PdfSortedList;
        LanvoDex.Lists.PdfOrderedMarker marker      = sortedList.Marker;
        marker.CurrentIndex = index;
        string      markerText    = string.Empty;
        // A None number style leaves the own part empty.
        if (sortedList.Marker.Style != LanvoDex.PdfNumberStyle.None) {
            markerText = sortedList.Marker.brl() + sortedList.Marker.Suffix;
        }
        if (sortedList.MarkerHierarchy) {
            // ToArray lists the stack from the top, so the parent is prepended first and the
            // outermost level ends up leftmost, each part followed by that ancestor's Delimiter.
            ListNestingState[] states =
                stack.ToArray();
            for (int i = 0; i < states.Length; i++) {
                ListNestingState
                    state = states[i];
                sortedList = state.nyr() as LanvoDex.Lists.PdfSortedList;
                // Stops at the first ancestor that is not a sorted list, or whose numbering is
                // None.
                if (sortedList == null || sortedList.Marker.Style == LanvoDex.PdfNumberStyle.None) {
                    break;
                }
                marker = sortedList.Marker;
                markerText      =
                    state.nys() + marker.Delimiter + markerText;
                // An ancestor without MarkerHierarchy contributes its own part but none of its
                // ancestors.
                if (!sortedList.MarkerHierarchy) {
                    break;
                }
            }
        }
        LanvoDex.Graphics.PdfStringLayouter    layouter = new LanvoDex.Graphics.PdfStringLayouter();
        // Re-fetched because the loop reassigned sortedList and marker to ancestors.
        sortedList = list as LanvoDex.Lists.PdfSortedList;
        marker = sortedList.Marker;
        LanvoDex.Graphics.PdfFontBase markerFont = GetMarkerFont(
            marker, item);
        LanvoDex.Graphics.PdfStringFormat markerFormat
            = GetMarkerFormat(marker, item);
        System.Drawing.SizeF size = new System.Drawing.SizeF(availableSize.Width,
                                                              availableSize.Height);
        // For drawing, the text is laid out within the shared column width using the aligned
        // ordered format.
        if (!measureOnly) {
            size.Width = markerWidth;
            markerFormat      = this.GetOrderedMarkerFormat(marker, markerFormat);
        }
        LanvoDex.Graphics.PdfStringLayoutResult result =
            layouter.Layout(markerText, markerFont, markerFormat, size);
        return result;
    }

    /// <summary>
    /// Works on a clone so shared formats stay unchanged. When the marker has no format of its own,
    /// numbers are right-aligned (left-aligned for right to left) so numbers of different widths
    /// end flush at the text.
    /// </summary>
    private LanvoDex.Graphics.PdfStringFormat GetOrderedMarkerFormat(
        LanvoDex.Lists.PdfOrderedMarker marker, LanvoDex.Graphics.PdfStringFormat format)
    {
        if (format == null) {
            format = new LanvoDex.Graphics.PdfStringFormat();
        } else {
            format = (LanvoDex.Graphics.PdfStringFormat)format.Clone();
        }
        if (marker.StringFormat == null) {
            format.Alignment = LanvoDex.Graphics.PdfTextAlignment.Right;
            if (marker.RightToLeft) {
                format.Alignment = LanvoDex.Graphics.PdfTextAlignment.Left;
            }
        }
        // Without a page, left alignment is forced on a further clone.
        if (currentPage == null) {
            format = (LanvoDex.Graphics.PdfStringFormat)format.Clone();
            format.Alignment = LanvoDex.Graphics.PdfTextAlignment.Left;
        }
        return format;
    }

    private bool DrawMarker(LanvoDex.Lists.PdfListBase     list,
                                   LanvoDex.Lists.PdfListItem     item,
                                   LanvoDex.Graphics.PdfStringLayoutResult markerResult,
                                   float                            top,
                                   float                            x) {
        // When the list font is taller than the marker, the marker is shifted down to center it:
        // font 12 and marker 8 move it down by 2. This always returns true.
        if (list is LanvoDex.Lists.PdfSortedList) {
            if (list.Font != null) {
                if (markerResult != null) {
                    if (list.Font.Size > markerResult.ajuy.Height) {
                        top += list.Font.Size / 2 -
                               markerResult.ajuy.Height / 2;
                        markerResult.ajuy.Height += top;
                    }
                }
            }
            this.DrawOrderedMarker(list,
                                   markerResult,
                                   item,
                                   x,
                                   top);
        } else {
            if (list.Font != null) {
                if (markerResult != null) {
                    if (list.Font.Size > markerResult.ajuy.Height) {
                        top += list.Font.Size / 2 -
                               markerResult.ajuy.Height / 2;
                        markerResult.ajuy.Height += top;
                    }
                }
            }
            DrawUnorderedMarker(list,
                                   markerResult,
                                   item,
                                   x,
                                   top);
        }
        return true;
    }

    /// <summary>
    /// Draws an unordered marker to the left of x. Image and template markers (null result) use a
    /// square the size of the font, other non-custom styles are drawn through marker.buk in
    /// ZapfDingbats, and custom strings are drawn as laid-out text. It always returns null.
    /// </summary>
    private LanvoDex.Graphics.PdfStringLayoutResult DrawUnorderedMarker(LanvoDex.Lists.PdfListBase     list,
                                                 LanvoDex.Graphics.PdfStringLayoutResult markerResult,
                                                 LanvoDex.Lists.PdfListItem     item,
                                                 float                            x,
                                                 float y)
    {
        LanvoDex.Lists.PdfList unorderedList =
            list as LanvoDex.Lists.PdfList;
        LanvoDex.Lists.PdfMarker marker      = unorderedList.Marker;
        LanvoDex.Graphics.PdfFontBase markerFont      = GetMarkerFont(
            marker, item);
        LanvoDex.Graphics.PdfPen markerPen      = GetMarkerPen(
            marker, item);
        LanvoDex.Graphics.PdfBrush markerBrush       = this.GetMarkerBrush(
            marker, item);
        LanvoDex.Graphics.PdfStringFormat markerFormat     =
            GetMarkerFormat(marker,           item);
        if (markerResult == null) {
            marker.Size = new System.Drawing.SizeF(markerFont.Size, markerFont.Size);
            // Placed one font size to the left of x, matching the square size set above.
            System.Drawing.PointF imageLocation = new System.Drawing.PointF(x - markerFont.Size, y);
            marker.buk(canvas,
                                   imageLocation,
                                   markerBrush,
                                   markerPen);
            return null;
        }
        System.Drawing.PointF location = new System.Drawing.PointF(x -
                                   markerResult.ActualSize.Width,
                                   y);
        marker.Size = markerResult.ActualSize;
        if (marker.Style != LanvoDex.Lists.PdfUnorderedMarkerStyle.CustomString)
        {
            marker.UnicodeFont = new LanvoDex.Graphics.PdfFont(
                LanvoDex.Graphics.PdfFontFamily.ZapfDingbats, markerFont.Size);
            marker.buk(canvas,
                                   location,
                                   markerBrush,
                                   markerPen);
            return null;
        }
        System.Drawing.RectangleF markerBounds = new System.Drawing.RectangleF(
            location,
            markerResult.ActualSize);
        canvas.ajov(markerResult,
                               markerFont,
                               markerPen,
                               markerBrush,
                               markerBounds,
                               markerFormat);
        return null;
    }

    /// <summary>
    /// Draws the number into a box markerWidth wide ending at x, so with right alignment every
    /// number ends at the same x.
    /// </summary>
    private LanvoDex.Graphics.PdfStringLayoutResult DrawOrderedMarker(LanvoDex.Lists.PdfListBase     list,
                                                 LanvoDex.Graphics.PdfStringLayoutResult markerResult,
                                                 LanvoDex.Lists.PdfListItem     item,
                                                 float                            x,
                                                 float                            y) {
        LanvoDex.Lists.PdfSortedList      sortedList = list as LanvoDex.Lists.PdfSortedList;
        LanvoDex.Lists.PdfOrderedMarker     marker             = sortedList.Marker;
        LanvoDex.Graphics.PdfFontBase    markerFont             = GetMarkerFont(marker,
                                                                               item);
        LanvoDex.Graphics.PdfStringFormat markerFormat         = GetMarkerFormat(marker,
                                                                               item);
        LanvoDex.Graphics.PdfPen         markerPen                = GetMarkerPen(marker,
                                                                               item);
        LanvoDex.Graphics.PdfBrush       markerBrush         = this.GetMarkerBrush(marker,
                                                                               item);
        System.Drawing.PointF             location = new System.Drawing.PointF(x -
                                                                  markerWidth,
                                                                  y);
        System.Drawing.RectangleF         markerBounds     = new System.Drawing.RectangleF(location,
                                                                        markerResult.ActualSize);
        markerBounds.Width = markerWidth;
        markerFormat   =
            this.GetOrderedMarkerFormat(marker,
                       markerFormat);
        canvas.ajov(markerResult,
                               markerFont,
                               markerPen,
                               markerBrush,
                               markerBounds,
                               markerFormat);
        return markerResult;
    }

    /// <summary>
    /// Resolves the marker font from the marker, then the item, then the current font. Writing the
    /// choice back to marker.Font makes later calls for any item take the first branch.
    /// </summary>
    private LanvoDex.Graphics.PdfFontBase GetMarkerFont(
        LanvoDex.Lists.PdfMarkerBase marker, LanvoDex.Lists.PdfListItem item)
    {
        LanvoDex.Graphics.PdfFontBase result = marker.Font;
        if (marker.Font == null) {
            result = item.Font;
            if (item.Font == null) {
                result = font;
            }
        }
        marker.Font = result;
        return result;
    }

    /// <summary>
    /// Same fallback order as the font, without writing the result back.
    /// </summary>
    private LanvoDex.Graphics.PdfStringFormat GetMarkerFormat(
        LanvoDex.Lists.PdfMarkerBase marker, LanvoDex.Lists.PdfListItem item)
    {
        LanvoDex.Graphics.PdfStringFormat result = marker.StringFormat;
        if (marker.StringFormat == null) {
            result = item.StringFormat;
            if (item.StringFormat == null) {
                result = stringFormat;
            }
        }
        return result;
    }

    /// <summary>
    /// Marker pen, then item pen, then the current pen; the result can still be null.
    /// </summary>
    private LanvoDex.Graphics.PdfPen GetMarkerPen(LanvoDex.Lists.PdfMarkerBase marker,
                                      LanvoDex.Lists.PdfListItem    item)
    {
        LanvoDex.Graphics.PdfPen result = marker.Pen;
        if (marker.Pen == null) {
            result = item.Pen;
            if (item.Pen == null) {
                result = pen;
            }
        }
        return result;
    }

    /// <summary>
    /// Marker brush, then item brush, then the current brush, which LayoutContent defaults to
    /// black.
    /// </summary>
    private LanvoDex.Graphics.PdfBrush GetMarkerBrush(LanvoDex.Lists.PdfMarkerBase marker,
                                        LanvoDex.Lists.PdfListItem    item)
    {
        LanvoDex.Graphics.PdfBrush result = marker.Brush;
        if (marker.Brush == null) {
            result = item.Brush;
            if (item.Brush == null) {
                result = brush;
            }
        }
        return result;
    }
}
