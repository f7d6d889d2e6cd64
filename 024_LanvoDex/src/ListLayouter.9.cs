/// <summary>
/// Lays out a possibly nested PDF list one page at a time, drawing each item's marker and text onto
/// a canvas. The public entry points wrap a point or rectangle in layout parameters for a single
/// page and pass them to bmt. Layout sets up the fields shared across the whole run: page, bounds,
/// canvas, brush, font, pen, format, indent and ordered-marker width. It then repeats LayoutItems
/// once per page. LayoutItems walks items depth-first, pushing a ListStateEntry onto vjr before
/// entering a sublist and popping it to restore the parent's list, index and style. LayoutItem
/// places one item; when the item overflows the page, it stores the leftover text in LayoutState so
/// the next page resumes that item.
/// </summary>
class ListLayouter : GridLayouterBase {
    /// <summary>
    /// Uses an "as" cast, so this yields null when bmq() returns something that is not a
    /// PdfListBase.
    /// </summary>
    public LanvoDex.Lists.PdfListBase CurrentList() {
        return bmq() as LanvoDex.Lists.PdfListBase;
    }
    /// <summary>
    /// vjr starts empty and holds one entry per open parent list. vjy starts true and is cleared
    /// only by RaiseBeginPageLayout; it decides whether paginate bounds may replace the page
    /// bounds.
    /// </summary>
    public ListLayouter(LanvoDex.Lists.PdfListBase list)
        : base(list) {
        vjr = new System.Collections.Generic.Stack<ListStateEntry>();
        vjy = true;
    }
    /// <summary>
    /// The zero size makes Layout fill the rest of the page's client area when a page is present.
    /// </summary>
    public void LayoutAtCoordinates(LanvoDex.Graphics.PdfCanvas canvas, float x, float y) {
        System.Drawing.PointF point = new System.Drawing.PointF(x, y);
        System.Drawing.RectangleF bounds = new System.Drawing.RectangleF(point, System.Drawing.SizeF.Empty);
        this.LayoutInBounds(canvas, bounds);
    }
    public void LayoutAtPoint(LanvoDex.Graphics.PdfCanvas canvas, System.Drawing.PointF point) {
        System.Drawing.RectangleF bounds = new System.Drawing.RectangleF(point, System.Drawing.SizeF.Empty);
        this.LayoutInBounds(canvas, bounds);
    }

    /// <summary>
    /// The canvas is stored in vjo so drawing has a target even without a page. The OnePage layout
    /// type makes the page loop in Layout run once.
    /// </summary>
    public void LayoutInBounds(LanvoDex.Graphics.PdfCanvas canvas, System.Drawing.RectangleF bounds) {
        if (canvas == null)
        {
            throw new System.ArgumentNullException(nameof(canvas));
        }

        vjo = canvas;
        LanvoDex.Graphics.PdfLayoutParams param = new LanvoDex.Graphics.PdfLayoutParams();
        param.Bounds = bounds;
        param.Format = new LanvoDex.Graphics.PdfTextLayout();
        param.Format.Layout = LanvoDex.Graphics.PdfLayoutType.OnePage;
        bmt(param);
    }
    /// <summary>
    /// The result rectangle takes X and width from the final bounds, Y from state.vky, and height
    /// from vju, which is the item height summed by the last LayoutItems pass.
    /// </summary>
    protected override LanvoDex.Graphics.PdfLayoutResult Layout(LanvoDex.Graphics.PdfLayoutParams param) {
        LayoutState state = null;
        vjw = param.Page;
        vjv = param.Bounds;
        System.Drawing.RectangleF bounds = param.Bounds;
        // A zero size with a page means "use the rest of the page". For a 595x842 client area with
        // bounds at (50,100), the bounds become 545 by 742.
        if (bounds.Size == System.Drawing.SizeF.Empty && vjw != null) {
            vjv.Size = vjw.GetClientSize();
            vjv.Width -= vjv.X;
            vjv.Height -= vjv.Y;
        }

        // A page's canvas takes precedence over the canvas given to LayoutInBounds.
        if (vjw != null) {
            vjo = vjw.Canvas;
        }

        state = new LayoutState();
        // vkx false means no split item is waiting to be continued.
        state.vkx = false;
        state.vky = vjv.Y;
        vjq = this.CurrentList();
        vjt = this.CurrentList().Indent;
        this.ApplyListStyle(this.CurrentList());
        // ApplyListStyle has already copied the list's brush and font if they are set, so these
        // defaults apply only when the list leaves them null.
        if (this.CurrentList().Brush == null) {
            vjz = LanvoDex.Graphics.PdfBrushes.Black;
        }

        if (this.CurrentList().Font == null) {
            // Sets the PdfNewDocument.DefaultFont;
            vkb = LanvoDex.PdfNewDocument.DefaultFont;
        }

        // For a numbered root list, the widest marker is measured once into vkd, so every number
        // in the list shares one marker column.
        if (vjq is LanvoDex.Lists.PdfSortedList) {
            vkd = this.MeasureMarkerWidth(vjq as LanvoDex.Lists.PdfSortedList, vjr);
        }

        bool onePage = param.Format.Layout == LanvoDex.Graphics.PdfLayoutType.OnePage;
        // vjp becomes true only when LayoutItems has placed every item at every nesting level.
        while (!vjp) {
            // A begin-page handler can cancel the page or replace the bounds. A cancel skips the
            // items and ends the loop at the next check.
            bool cancel = this.RaiseBeginPageLayout(vjv, vjw, vjq);
            state.vky = vjv.Y;
            LanvoDex.Lists.ListEndPageLayoutEventArgs endArgs = null;
            if (!cancel) {
                state = this.LayoutItems(state);
                endArgs = this.RaiseEndPageLayout(vjv, vjw, vjq);
                cancel = endArgs != null && endArgs.Cancel;
            }

            // Single-page layout stops after the first pass even if items remain.
            if (onePage || cancel) {
                break;
            }

            if (vjw != null && !vjp) {
                // The end-page handler's NextPage wins; otherwise the next page comes from
                // bmt(vjw).
                if (endArgs != null && endArgs.NextPage != null) {
                    vjw = endArgs.NextPage;
                } else {
                    vjw = bmt(vjw);
                }

                vjo = vjw.Canvas;
                System.Drawing.RectangleF pageBounds = param.Bounds;
                // Same client-area fill as above, repeated for the new page when the caller passed
                // a zero size.
                if (pageBounds.Size == System.Drawing.SizeF.Empty) {
                    vjv.Size = vjw.GetClientSize();
                    vjv.Width -= vjv.X;
                    vjv.Height -= vjv.Y;
                }

                // Paginate bounds apply only while no begin-page handler has run, because that
                // handler clears vjy.
                if (param.Format != null && param.Format.UsePaginateBounds && vjy) {
                    vjv = param.Format.PaginateBounds;
                }
            }
        }

        // Clearing the stack keeps entries left by a cancelled or single-page run from leaking
        // into a later Layout call.
        vjr.Clear();
        System.Drawing.RectangleF resultBounds = new System.Drawing.RectangleF(vjv.X, state.vky, vjv.Width, vju);
        LanvoDex.Graphics.PdfLayoutResult result = new LanvoDex.Graphics.PdfLayoutResult(vjw, resultBounds);
        return result;
    }

    /// <summary>
    /// Lays out the marker of every item in measure mode, numbering from Marker.StartNumber, and
    /// returns the widest width. For an empty list it returns -1. As a side effect,
    /// Marker.CurrentIndex is left at the last number measured.
    /// </summary>
    private float MeasureMarkerWidth(LanvoDex.Lists.PdfSortedList list, System.Collections.Generic.Stack<ListStateEntry> stack) {
        float maxWidth = -1;
        int index = 0;
        LanvoDex.Graphics.PdfStringLayoutResult result;
        while (index < list.Items.Count) {
            // The measure flag makes LayoutOrderedMarker use the full available size and the
            // item's own format, not the narrow right-aligned column.
            result = this.LayoutOrderedMarker(list, list.Items[index], index + list.Marker.StartNumber, stack, true);
            if (maxWidth < result.ActualSize.Width) {
                maxWidth = result.ActualSize.Width;
            }

            index++;
        }

        return maxWidth;
    }

    /// <summary>
    /// Copies only the style values the list sets. Null values keep what was inherited from the
    /// parent list or item, which is how styles cascade into sublists.
    /// </summary>
    private void ApplyListStyle(LanvoDex.Lists.PdfListBase list) {
        if (list.Brush != null) {
            vjz = list.Brush;
        }

        if (list.Font != null) {
            vkb = list.Font;
        }

        if (list.Pen != null) {
            vka = list.Pen;
        }

        if (list.StringFormat != null) {
            vkc = list.StringFormat;
        }
    }

    /// <summary>
    /// Same cascade for an item. At the sublist step it runs before ApplyListStyle, so the
    /// sublist's own values override its parent item's.
    /// </summary>
    private void ApplyItemStyle(LanvoDex.Lists.PdfListItem item) {
        if (item.Brush != null) {
            vjz = item.Brush;
        }

        if (item.Font != null) {
            vkb = item.Font;
        }

        if (item.Pen != null) {
            vka = item.Pen;
        }

        if (item.StringFormat != null) {
            vkc = item.StringFormat;
        }
    }

    /// <summary>
    /// Walks the items depth-first, using vjr in place of recursion. When an item overflows, it
    /// returns at once with vjq, vjs, vjt and the stack untouched, so the next call resumes that
    /// same item on the next page.
    /// </summary>
    private LayoutState LayoutItems(LayoutState state) {
        float itemHeight = 0;
        float totalHeight = 0;
        float y = vjv.Y;
        float x = vjv.X;
        // The available size is recomputed from the current bounds on each page, minus the
        // accumulated indent.
        vjx = vjv.Size;
        vjx.Width -= vjt;
        LanvoDex.Lists.PdfListItem item;
        while (true) {
            while (vjs < vjq.Items.Count) {
                item = vjq.Items[vjs];
                // While a split item is being continued, the begin-item event is not raised again.
                // The end-item event fires only on the page where the item finishes, because of
                // the early return below.
                if (vjw != null && !state.vkx) {
                    this.RaiseBeginItemLayout(item, vjw);
                }

                // y and itemHeight are passed by reference: LayoutItem computes each top as the
                // previous top plus the previous height. For example, y=100 and height 14 give a
                // next top of 114.
                this.LayoutItem(ref state, x, vjq, vjs, vjt, vjr, item, ref itemHeight, ref y);
                totalHeight += itemHeight;
                if (state.vkx) {
                    return state;
                }

                if (vjw != null) {
                    this.RaiseEndItemLayout(item, vjw);
                }

                // Clears the marker-drawn flag so the next item gets its own marker.
                state.vlb = false;
                if (item.SubList != null && item.SubList.Items.Count > 0) {
                    // For a numbered list, CurrentIndex is set to this item's index before bey()
                    // is read into the entry, together with the current style and vkd.
                    // LayoutOrderedMarker later reads those stored values for hierarchical
                    // numbers.
                    if (vjq is LanvoDex.Lists.PdfSortedList) {
                        LanvoDex.Lists.PdfSortedList sortedList = vjq as LanvoDex.Lists.PdfSortedList;
                        sortedList.Marker.CurrentIndex = vjs;
                        ListStateEntry numberedEntry = new ListStateEntry(vjq, vjs, sortedList.Marker.bey());
                        numberedEntry.vkq(vjz);
                        numberedEntry.vkq(vkb);
                        numberedEntry.vkq(vkc);
                        numberedEntry.vkq(vka);
                        numberedEntry.vkp = vkd;
                        vjr.Push(numberedEntry);
                    } else {
                        ListStateEntry entry = new ListStateEntry(vjq, vjs);
                        entry.vkq(vjz);
                        entry.vkq(vkb);
                        entry.vkq(vkc);
                        entry.vkq(vka);
                        vjr.Push(entry);
                    }

                    vjq = item.SubList;
                    if (vjq is LanvoDex.Lists.PdfSortedList) {
                        vkd = this.MeasureMarkerWidth(vjq as LanvoDex.Lists.PdfSortedList, vjr);
                    }

                    // Set to -1 so the vjs++ below starts the sublist at index 0.
                    vjs = -1;
                    // Indents accumulate by depth. With a root indent of 10 and a sublist indent
                    // of 10, text starts at 20 and the available width shrinks by 10 more.
                    vjt += vjq.Indent;
                    vjx.Width -= vjq.Indent;
                    this.ApplyItemStyle(item);
                    this.ApplyListStyle(vjq);
                }

                vjs++;
            }

            // An empty stack means the root list is finished.
            if (vjr.Count == 0) {
                break;
            }

            // Resumes the parent at the item after the one that owned the sublist. The child's
            // indent is subtracted while vjq still points at the child, so this must happen before
            // vjq is restored.
            ListStateEntry parent = vjr.Pop();
            vjs = parent.vkq() + 1;
            vjt -= vjq.Indent;
            vjx.Width += vjq.Indent;
            vkd = parent.vkp;
            vjz = parent.vkt();
            vka = parent.vku();
            vkb = parent.vkv();
            vkc = parent.vkw();
            vjq = parent.vkr();
        }

        // totalHeight is local to this call, so vju holds only the height placed during the last
        // page's pass.
        vju = totalHeight;
        vjp = true;
        return state;
    }
    /// <summary>
    /// Resolves the item's style (item values override the inherited fields) and lays out the
    /// marker, then the text. It draws the text, sets height to the taller of the two, records any
    /// remainder in state on overflow, and finally draws the marker.
    /// </summary>
    private void LayoutItem(ref LayoutState state, float x, LanvoDex.Lists.PdfListBase list, int index, float indent, System.Collections.Generic.Stack<ListStateEntry> stack, LanvoDex.Lists.PdfListItem item, ref float height, ref float y) {
        LanvoDex.Graphics.PdfStringLayouter layouter = new LanvoDex.Graphics.PdfStringLayouter();
        LanvoDex.Graphics.PdfStringLayoutResult markerResult = null;
        LanvoDex.Graphics.PdfStringLayoutResult textResult = null;
        bool markerDrawn = false;
        float textIndent = list.TextIndent;
        float top = height + y;
        // markerX starts at the indent, moves right by the marker width, and then becomes the
        // text's left edge before the text indent is added.
        float markerX = indent + x;
        float textHeight = 0;
        float markerHeight = 0;
        System.Drawing.SizeF textSize = vjx;
        string text = item.Text;
        string markerText = null;
        LanvoDex.Graphics.PdfBrush brush = vjz;
        if (item.Brush != null) {
            brush = item.Brush;
        }

        LanvoDex.Graphics.PdfPen pen = null;
        if (item.Pen != null) {
            pen = item.Pen;
        } else {
            pen = vka;
        }

        LanvoDex.Graphics.PdfFontBase font = null;
        if (item.Font != null) {
            font = item.Font;
        } else {
            font = vkb;
        }

        LanvoDex.Graphics.PdfStringFormat format = null;
        if (item.StringFormat != null) {
            format = item.StringFormat;
        } else {
            format = vkc;
        }

        // With a page, the available width must be positive and at least the font size; otherwise
        // an exception is thrown.
        if ((vjx.Width <= 0 || vjx.Width < font.Size) && vjw != null) {
            throw new System.Exception("Invalid list");
        }

        // Each call removes the previous item's height, so the remaining height shrinks down the
        // page. For example, 700 less three items of 14 leaves 658.
        vjx.Height -= height;
        LanvoDex.Lists.PdfMarkerBase marker = null;
        if (list is LanvoDex.Lists.PdfList) {
            marker = (list as LanvoDex.Lists.PdfList).Marker;
        } else {
            marker = (list as LanvoDex.Lists.PdfSortedList).Marker;
        }

        // When continuing a split item, the text and marker text come from the remainders saved on
        // the previous page.
        if (state.vkx) {
            text = state.vkz;
            markerText = state.vla;
        }

        bool fits = true;
        // A custom-string marker with leftover marker text is laid out again from that text and
        // always counts as fitting.
        if (markerText != null && marker is LanvoDex.Lists.PdfMarker
            && (marker as LanvoDex.Lists.PdfMarker).Style == LanvoDex.Lists.PdfUnorderedMarkerStyle.CustomString) {
            markerResult = layouter.Layout(markerText, this.GetMarkerFont(marker, item), this.GetMarkerFormat(marker, item), vjx);
            markerX += markerResult.ActualSize.Width;
            state.vlc = markerResult.ActualSize.Width;
            markerHeight = markerResult.ActualSize.Height;
            fits = true;
        } else {
            markerResult = this.LayoutMarker(index, list, stack, item);
            if (markerResult != null) {
                if (list is LanvoDex.Lists.PdfSortedList) {
                    // Numbered lists advance by the shared width vkd so that all item texts line
                    // up. Bullets advance by their own width.
                    markerX += vkd;
                    state.vlc = vkd;
                } else {
                    markerX += markerResult.ActualSize.Width;
                    state.vlc = markerResult.ActualSize.Width;
                }

                markerHeight = markerResult.ActualSize.Height;
                if (vjw != null) {
                    // The marker fits only if it is strictly shorter than the remaining height.
                    // This is checked only when a page is present.
                    fits = markerHeight < vjx.Height;
                }

                if (markerResult.Empty) {
                    fits = false;
                }
            } else {
                // A null result means a template or image marker, whose Size was just set to a
                // font-size square by LayoutUnorderedMarker.
                markerX += (marker as LanvoDex.Lists.PdfMarker).Size.Width;
                state.vlc = (marker as LanvoDex.Lists.PdfMarker).Size.Width;
                markerHeight = (marker as LanvoDex.Lists.PdfMarker).Size.Height;
                if (vjw != null) {
                    fits = markerHeight < vjx.Height;
                }
            }
        }

        // markerText is null unless an item is being continued, so on an item's first pass the
        // marker-height checks above never block the text.
        if (IsNullOrEmpty(markerText)) {
            fits = true;
        }

        if (text != null && fits) {
            // Text width is the available width minus the marker width and the text indent (the
            // item's indent if non-zero, else the list's). For example, 500 - 20 - 5 = 475.
            textSize = vjx;
            textSize.Width -= state.vlc;
            if (item.TextIndent != 0) {
                textSize.Width -= item.TextIndent;
            } else {
                textSize.Width -= textIndent;
            }

            if ((textSize.Width <= 0 || textSize.Width < font.Size) && vjw != null) {
                throw new System.Exception("Invalid list");
            }

            float textX = markerX;
            // Right-to-left text moves back over the marker width, and also back over the indent
            // when the text is right-aligned or centered.
            if (marker.RightToLeft) {
                textX -= state.vlc;
                if (format != null && (format.Alignment == LanvoDex.Graphics.PdfTextAlignment.Right
                    || format.Alignment == LanvoDex.Graphics.PdfTextAlignment.Center)) {
                    textX -= indent;
                }
            } else if (item.TextIndent != 0) {
                textX += item.TextIndent;
            } else {
                textX += textIndent;
            }

            // Without a page, a clone is forced to left alignment so the shared format object
            // stays unchanged.
            if (vjw == null && format != null) {
                format = (LanvoDex.Graphics.PdfStringFormat)format.Clone();
                format.Alignment = LanvoDex.Graphics.PdfTextAlignment.Left;
            }

            // The text is laid out in the computed size and passed to vjo.akkc with bounds
            // starting at (textX, top).
            textResult = layouter.Layout(text, font, format, textSize);
            System.Drawing.RectangleF textBounds = new System.Drawing.RectangleF(textX, top, textSize.Width, textSize.Height);
            vjo.akkc(textResult, font, pen, brush, textBounds, format);
            y = top;
            textHeight = textResult.ActualSize.Height;
        }

        // The item takes the height of whichever is taller, the text or the marker.
        if (textHeight < markerHeight) {
            height = markerHeight;
        } else {
            height = textHeight;
        }

        // The item is complete only when neither layout left a remainder and the marker fit.
        if ((textResult == null || IsNullOrEmpty(textResult.Remainder))
            && (markerResult == null || IsNullOrEmpty(markerResult.Remainder))
            && fits) {
            state.vkx = false;
        } else {
            // Overflow: zeroing y, height and vjv.Y makes the next page start at its top. vkx true
            // tells the next pass to resume this item.
            y = 0;
            height = 0;
            if (textResult != null) {
                state.vkz = textResult.Remainder;
                // If the whole text came back as the remainder, nothing was placed, so the marker
                // is not drawn on this page.
                if (textResult.Remainder == item.Text) {
                    fits = false;
                }
            } else if (fits) {
                state.vkz = null;
            } else {
                state.vkz = item.Text;
            }

            if (markerResult != null) {
                state.vla = markerResult.Remainder;
            } else {
                state.vla = null;
            }

            state.vkx = true;
            state.vky = 0;
            vjv.Y = 0;
        }

        // vld becomes the x passed to DrawMarker, which treats it as the marker's right edge. For
        // centered text 400 wide holding a 100-wide line, it is markerX + 150, placing the marker
        // just left of that text.
        if (textResult != null) {
            state.vld = markerX;
            if (format != null) {
                switch (format.Alignment) {
                    case LanvoDex.Graphics.PdfTextAlignment.Center:
                        state.vld = markerX + textSize.Width / 2 - textResult.ActualSize.Width / 2;
                        break;
                    case LanvoDex.Graphics.PdfTextAlignment.Right:
                        state.vld = markerX + textSize.Width - textResult.ActualSize.Width;
                        break;
                }
            }

            // For right-to-left text, the marker moves to the far side of the text, past the text
            // and its indent.
            if (marker.RightToLeft) {
                state.vld += textResult.ActualSize.Width;
                if (item.TextIndent != 0) {
                    state.vld += item.TextIndent;
                } else {
                    state.vld += textIndent;
                }

                if (format != null && (format.Alignment == LanvoDex.Graphics.PdfTextAlignment.Right
                    || format.Alignment == LanvoDex.Graphics.PdfTextAlignment.Center)) {
                    state.vld -= indent;
                }
            }
        }

        // Custom-string markers are drawn whenever a result exists, including partial marker text
        // on continuation pages, and the method returns early.
        if (marker is LanvoDex.Lists.PdfMarker
            && (marker as LanvoDex.Lists.PdfMarker).Style == LanvoDex.Lists.PdfUnorderedMarkerStyle.CustomString) {
            if (markerResult != null) {
                markerDrawn = this.DrawMarker(list, item, markerResult, top, state.vld);
                state.vlb = true;
                state.vlc = markerResult.ActualSize.Width;
            }

            return;
        }

        // Other markers are drawn at most once per item, and only when the item fits.
        if (fits && !state.vlb) {
            markerDrawn = this.DrawMarker(list, item, markerResult, top, state.vld);
            state.vlb = markerDrawn;
            if (list is LanvoDex.Lists.PdfSortedList) {
                state.vlc = markerResult.ActualSize.Width;
            } else {
                state.vlc = (marker as LanvoDex.Lists.PdfMarker).Size.Width;
            }
        }
    }
    private static bool IsNullOrEmpty(string value) {
        return (value == null || value == string.Empty);
    }

    /// <summary>
    /// The begin-item and end-item events are both handed to CurrentList().bbz and differ only in
    /// the argument type.
    /// </summary>
    private void RaiseEndItemLayout(LanvoDex.Lists.PdfListItem item, LanvoDex.PdfPageBase page) {
        LanvoDex.Lists.EndItemLayoutEventArgs args = new LanvoDex.Lists.EndItemLayoutEventArgs(item, page);
        this.CurrentList().bbz(args);
    }

    private void RaiseBeginItemLayout(LanvoDex.Lists.PdfListItem item, LanvoDex.PdfPageBase page) {
        LanvoDex.Lists.BeginItemLayoutEventArgs args = new LanvoDex.Lists.BeginItemLayoutEventArgs(item, page);
        this.CurrentList().bbz(args);
    }

    /// <summary>
    /// Returns null when raising is off or there is no page. Layout then treats the page as not
    /// cancelled and gets the next page from bmt.
    /// </summary>
    private LanvoDex.Lists.ListEndPageLayoutEventArgs RaiseEndPageLayout(System.Drawing.RectangleF bounds, LanvoDex.PdfPageBase page, LanvoDex.Lists.PdfListBase list) {
        LanvoDex.Lists.ListEndPageLayoutEventArgs args = null;
        if (this.CurrentList().RaiseEndPageLayout) {
            if (page != null) {
                LanvoDex.Graphics.PdfLayoutResult result = new LanvoDex.Graphics.PdfLayoutResult(page, bounds);
                args = new LanvoDex.Lists.ListEndPageLayoutEventArgs(result, list);
                this.CurrentList().bct((LanvoDex.Graphics.EndPageLayoutEventArgs)args);
            }
        }

        return args;
    }

    /// <summary>
    /// When a handler runs, its args' Bounds always replace vjv. vjy is then cleared, and only the
    /// constructor sets it back to true.
    /// </summary>
    private bool RaiseBeginPageLayout(System.Drawing.RectangleF bounds, LanvoDex.PdfPageBase page, LanvoDex.Lists.PdfListBase list) {
        bool cancel = false;
        if (this.CurrentList().RaiseBeginPageLayout) {
            if (page != null) {
                LanvoDex.Lists.ListBeginPageLayoutEventArgs args = new LanvoDex.Lists.ListBeginPageLayoutEventArgs(bounds, page, list);
                this.CurrentList().bct((LanvoDex.Graphics.BeginPageLayoutEventArgs)args);
                cancel = args.Cancel;
                vjv = args.Bounds;
                vjy = false;
            }
        }

        return cancel;
    }

    private LanvoDex.Graphics.PdfStringLayoutResult LayoutMarker(int index, LanvoDex.Lists.PdfListBase list, System.Collections.Generic.Stack<ListStateEntry> stack, LanvoDex.Lists.PdfListItem item) {
        LanvoDex.Graphics.PdfStringLayoutResult result = null;
        if (list is LanvoDex.Lists.PdfSortedList) {
            result = this.LayoutOrderedMarker(list, item, index, stack, false);
        } else {
            System.Drawing.SizeF size = System.Drawing.SizeF.Empty;
            result = this.LayoutUnorderedMarker(list, item, ref size);
        }

        return result;
    }

    /// <summary>
    /// Custom strings are laid out from marker.Text. Template and image styles return null after
    /// setting Size to a font-size square. Other styles lay out the bdr() symbol in ZapfDingbats at
    /// the item font size; with a pen, akqb grows by twice the pen width per axis, so 8x9 with a
    /// 1pt pen becomes 10x11.
    /// </summary>
    private LanvoDex.Graphics.PdfStringLayoutResult LayoutUnorderedMarker(LanvoDex.Lists.PdfListBase list, LanvoDex.Lists.PdfListItem item, ref System.Drawing.SizeF size) {
        LanvoDex.Lists.PdfMarker marker = (list as LanvoDex.Lists.PdfList).Marker;
        LanvoDex.Graphics.PdfStringLayoutResult result = null;
        LanvoDex.Graphics.PdfFontBase font = GetMarkerFont(marker, item);
        LanvoDex.Graphics.PdfStringFormat format = GetMarkerFormat(marker, item);
        LanvoDex.Graphics.PdfStringLayouter layouter = new LanvoDex.Graphics.PdfStringLayouter();
        switch (marker.Style) {
            case LanvoDex.Lists.PdfUnorderedMarkerStyle.CustomString:
                result = layouter.Layout(marker.Text, font, format, vjx);
                break;
            case LanvoDex.Lists.PdfUnorderedMarkerStyle.CustomTemplate:
                size = new System.Drawing.SizeF(font.Size, font.Size);
                marker.Size = size;
                break;
            case LanvoDex.Lists.PdfUnorderedMarkerStyle.CustomImage:
                size = new System.Drawing.SizeF(font.Size, font.Size);
                marker.Size = size;
                break;
            default:
                LanvoDex.Graphics.PdfFont symbolFont = new LanvoDex.Graphics.PdfFont(LanvoDex.Graphics.PdfFontFamily.ZapfDingbats, font.Size);
                result = layouter.Layout(marker.bdr(), symbolFont, null, vjx);
                marker.Size = result.ActualSize;
                if (marker.Pen != null) {
                    result.akqb = new System.Drawing.SizeF(result.ActualSize.Width + 2 * marker.Pen.Width, result.ActualSize.Height + 2 * marker.Pen.Width);
                }
                break;
        }

        return result;
    }

    /// <summary>
    /// The number text is bey() plus Suffix, or empty for style None. With MarkerHierarchy, stack
    /// entries are read innermost-first (Stack.ToArray order), and each entry's stored value and
    /// the delimiter are prepended. If a parent stores 2 and this item gives 3 with suffix ".", the
    /// text is "2.3.".
    /// </summary>
    private LanvoDex.Graphics.PdfStringLayoutResult LayoutOrderedMarker(LanvoDex.Lists.PdfListBase list, LanvoDex.Lists.PdfListItem item, int number, System.Collections.Generic.Stack<ListStateEntry> stack, bool measure) {
        LanvoDex.Lists.PdfSortedList sortedList = list as LanvoDex.Lists.PdfSortedList;
        LanvoDex.Lists.PdfOrderedMarker marker = sortedList.Marker;
        marker.CurrentIndex = number;
        string text = string.Empty;
        if (sortedList.Marker.Style != LanvoDex.PdfNumberStyle.None) {
            text = sortedList.Marker.bey() + sortedList.Marker.Suffix;
        }

        if (sortedList.MarkerHierarchy) {
            ListStateEntry[] entries = stack.ToArray();
            for (int i = 0; i < entries.Length; i++) {
                ListStateEntry entry = entries[i];
                sortedList = entry.vkr() as LanvoDex.Lists.PdfSortedList;
                // The chain stops at a parent that is not numbered, has style None, or does not
                // itself use MarkerHierarchy.
                if (sortedList == null || sortedList.Marker.Style == LanvoDex.PdfNumberStyle.None) {
                    break;
                }

                marker = sortedList.Marker;
                text = entry.vks() + marker.Delimiter + text;
                if (!sortedList.MarkerHierarchy) {
                    break;
                }
            }
        }

        LanvoDex.Graphics.PdfStringLayouter layouter = new LanvoDex.Graphics.PdfStringLayouter();
        // sortedList and marker were overwritten by the loop, so they are read again from this
        // list.
        sortedList = list as LanvoDex.Lists.PdfSortedList;
        marker = sortedList.Marker;
        LanvoDex.Graphics.PdfFontBase font = GetMarkerFont(marker, item);
        LanvoDex.Graphics.PdfStringFormat format = GetMarkerFormat(marker, item);
        System.Drawing.SizeF size = new System.Drawing.SizeF(vjx.Width, vjx.Height);
        // When drawing, the marker is laid out in the shared column width vkd using the ordered
        // format, which right-aligns by default.
        if (!measure) {
            size.Width = vkd;
            format = GetOrderedMarkerFormat(marker, format);
        }

        return layouter.Layout(text, font, format, size);
    }

    /// <summary>
    /// Works on a clone or a new format so the shared format is not changed. Without the marker's
    /// own format, numbers align right (left for right-to-left). Without a page, they always align
    /// left.
    /// </summary>
    private LanvoDex.Graphics.PdfStringFormat GetOrderedMarkerFormat(LanvoDex.Lists.PdfOrderedMarker marker, LanvoDex.Graphics.PdfStringFormat format) {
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

        if (vjw == null) {
            format = (LanvoDex.Graphics.PdfStringFormat)format.Clone();
            format.Alignment = LanvoDex.Graphics.PdfTextAlignment.Left;
        }

        return format;
    }

    /// <summary>
    /// When the list font is taller than akqb, y moves down by half the difference to center the
    /// marker vertically. For font 12 and akqb height 8, y rises by 2, and that new y is then added
    /// to akqb.Height. This method always returns true.
    /// </summary>
    private bool DrawMarker(LanvoDex.Lists.PdfListBase list, LanvoDex.Lists.PdfListItem item, LanvoDex.Graphics.PdfStringLayoutResult result, float y, float x) {
        if (list is LanvoDex.Lists.PdfSortedList) {
            if (list.Font != null && result != null) {
                if (list.Font.Size > result.akqb.Height) {
                    y += (list.Font.Size / 2) - (result.akqb.Height / 2);
                    result.akqb.Height += y;
                }
            }

            this.DrawOrderedMarker(list, result, item, x, y);
        }
        else {
            if (list.Font != null && result != null) {
                if (list.Font.Size > result.akqb.Height) {
                    y += (list.Font.Size / 2) - (result.akqb.Height / 2);
                    result.akqb.Height += y;
                }
            }

            this.DrawUnorderedMarker(list, result, item, x, y);
        }

        return true;
    }

    /// <summary>
    /// x is the marker's right edge, so the marker starts at x minus its width. Custom strings are
    /// drawn through vjo.akkc; other styles get a ZapfDingbats UnicodeFont and are drawn by bdp. A
    /// null result uses a font-size square. This method always returns null.
    /// </summary>
    private LanvoDex.Graphics.PdfStringLayoutResult DrawUnorderedMarker(LanvoDex.Lists.PdfListBase list, LanvoDex.Graphics.PdfStringLayoutResult result, LanvoDex.Lists.PdfListItem item, float x, float y) {
        LanvoDex.Lists.PdfList unorderedList = list as LanvoDex.Lists.PdfList;
        LanvoDex.Lists.PdfMarker marker = unorderedList.Marker;
        LanvoDex.Graphics.PdfFontBase font = GetMarkerFont(marker, item);
        LanvoDex.Graphics.PdfPen pen = GetMarkerPen(marker, item);
        LanvoDex.Graphics.PdfBrush brush = GetMarkerBrush(marker, item);
        LanvoDex.Graphics.PdfStringFormat format = GetMarkerFormat(marker, item);
        System.Drawing.PointF location;
        if (result != null) {
            location = new System.Drawing.PointF(x - result.ActualSize.Width, y);
            marker.Size = result.ActualSize;
            if (marker.Style == LanvoDex.Lists.PdfUnorderedMarkerStyle.CustomString) {
                System.Drawing.RectangleF bounds = new System.Drawing.RectangleF(location, result.ActualSize);
                vjo.akkc(result, font, pen, brush, bounds, format);
            }
            else {
                marker.UnicodeFont = new LanvoDex.Graphics.PdfFont(LanvoDex.Graphics.PdfFontFamily.ZapfDingbats, font.Size);
                marker.bdp(vjo, location, brush, pen);
            }
        }
        else {
            marker.Size = new System.Drawing.SizeF(font.Size, font.Size);
            location = new System.Drawing.PointF(x - font.Size, y);
            marker.bdp(vjo, location, brush, pen);
        }

        return null;
    }

    /// <summary>
    /// Draws into a box of width vkd that ends at x, so numbers of different lengths align right
    /// within the shared column. result must not be null.
    /// </summary>
    private LanvoDex.Graphics.PdfStringLayoutResult DrawOrderedMarker(LanvoDex.Lists.PdfListBase list, LanvoDex.Graphics.PdfStringLayoutResult result, LanvoDex.Lists.PdfListItem item, float x, float y) {
        LanvoDex.Lists.PdfSortedList sortedList = list as LanvoDex.Lists.PdfSortedList;
        LanvoDex.Lists.PdfOrderedMarker marker = sortedList.Marker;
        LanvoDex.Graphics.PdfFontBase font = GetMarkerFont(marker, item);
        LanvoDex.Graphics.PdfStringFormat format = GetMarkerFormat(marker, item);
        LanvoDex.Graphics.PdfPen pen = GetMarkerPen((LanvoDex.Lists.PdfMarkerBase)marker, item);
        LanvoDex.Graphics.PdfBrush brush = this.GetMarkerBrush((LanvoDex.Lists.PdfMarkerBase)marker, item);
        System.Drawing.PointF location = new System.Drawing.PointF(x - vkd, y);
        System.Drawing.RectangleF bounds = new System.Drawing.RectangleF(location, result.ActualSize);
        bounds.Width = vkd;
        format = this.GetOrderedMarkerFormat(marker, format);
        vjo.akkc(result, font, pen, brush, bounds, format);
        return result;
    }

    /// <summary>
    /// Precedence is the marker's font, then the item's, then the current font. The chosen font is
    /// stored on the marker, so every later item in that list reuses the font chosen for the first
    /// one.
    /// </summary>
    private LanvoDex.Graphics.PdfFontBase GetMarkerFont(LanvoDex.Lists.PdfMarkerBase marker, LanvoDex.Lists.PdfListItem item) {
        LanvoDex.Graphics.PdfFontBase font = null;
        if (marker.Font == null) {
            if (item.Font != null) {
                font = item.Font;
            }
            else {
                font = vkb;
            }
            marker.Font = font;
        }
        else {
            font = marker.Font;
        }

        return font;
    }

    /// <summary>
    /// Same precedence as GetMarkerFont (marker, then item, then current value), but nothing is
    /// stored on the marker; GetMarkerPen and GetMarkerBrush below work the same way.
    /// </summary>
    private LanvoDex.Graphics.PdfStringFormat GetMarkerFormat(LanvoDex.Lists.PdfMarkerBase marker, LanvoDex.Lists.PdfListItem item) {
        LanvoDex.Graphics.PdfStringFormat format = null;
        if (marker.StringFormat == null) {
            if (item.StringFormat != null) {
                format = item.StringFormat;
            }
            else {
                format = vkc;
            }
        }
        else {
            format = marker.StringFormat;
        }

        return format;
    }

    private LanvoDex.Graphics.PdfPen GetMarkerPen(LanvoDex.Lists.PdfMarkerBase marker, LanvoDex.Lists.PdfListItem item) {
        LanvoDex.Graphics.PdfPen pen = null;
        if (marker.Pen == null) {
            if (item.Pen != null) {
                pen = item.Pen;
            }
            else {
                pen = vka;
            }
        }
        else {
            pen = marker.Pen;
        }

        return pen;
    }

    private LanvoDex.Graphics.PdfBrush GetMarkerBrush(LanvoDex.Lists.PdfMarkerBase marker, LanvoDex.Lists.PdfListItem item) {
        LanvoDex.Graphics.PdfBrush brush = null;
        if (marker.Brush == null) {
            if (item.Brush != null) {
                brush = item.Brush;
            }
            else {
                brush = vjz;
            }
        }
        else {
            brush = marker.Brush;
        }

        return brush;
    }
}
