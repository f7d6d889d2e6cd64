/*
 * Lays out a bulleted or numbered list, including nested sublists, onto one or more PDF pages or
 * onto a bare canvas. LayoutPage runs one pass per page: it raises the begin-page event, lets
 * LayoutItems walk the items, then raises the end-page event and moves to the next page unless the
 * layout is one-page or cancelled. LayoutItems descends into sublists by pushing ListLevel entries
 * onto utt and resumes the parent after popping them. DrawItem measures and draws each marker and
 * text. When something does not fit, DrawItem stores the leftover text and marker in LayoutState,
 * and the next page resumes that same item. The current brush, pen, font and format live in uub,
 * uuc, uud and uue; list and item styles overwrite them, and each ListLevel is given them on push
 * and read back on pop.
 */
using System;
using System.Drawing;
using LanvoDex.Graphics;
using LanvoDex.Lists;
using LanvoDex;
using System.Collections.Generic;

internal partial class PdfListLayouter : LayoutElementBase
{
    /// <summary>
    /// Returns the result of jdg() as a list, or null when that result is not a PdfListBase.
    /// </summary>
    public PdfListBase CurrentList()
    {
        return jdg() as PdfListBase;
    }

    /// <summary>
    /// Starts with an empty level stack and uua set to true, which lets PaginateBounds replace the
    /// bounds on later pages until a begin-page handler supplies bounds itself.
    /// </summary>
    public PdfListLayouter(PdfListBase list)
        : base(list)
    {
        utt = new Stack<ListLevel>();
        uua = true;
    }

    /// <summary>
    /// An empty size makes LayoutPage use the rest of the page client area from this point when a
    /// page exists.
    /// </summary>
    public void LayoutAt(PdfCanvas canvas, float x, float y)
    {
        PointF point = new PointF(x, y);
        RectangleF rect = new RectangleF(point, SizeF.Empty);
        this.LayoutInBounds(canvas, rect);
    }

    public void LayoutAt(PdfCanvas canvas, PointF location)
    {
        RectangleF rect = new RectangleF(location, SizeF.Empty);
        this.LayoutInBounds(canvas, rect);
    }

    /// <summary>
    /// Uses OnePage layout, so LayoutPage stops after its first pass. utq is set before jdj is
    /// called because every drawing call in this class writes to utq, and LayoutPage only replaces
    /// it when a page is present.
    /// </summary>
    public void LayoutInBounds(PdfCanvas canvas, RectangleF bounds)
    {
        if (canvas == null)
        {
            throw new ArgumentNullException("ArgumentNull_Canvas");
        }
        utq = canvas;
        PdfLayoutParams param = new PdfLayoutParams();
        param.Bounds = bounds;
        param.Format = new PdfTextLayout();
        param.Format.Layout = PdfLayoutType.OnePage;
        jdj(param);
    }

    protected override PdfLayoutResult LayoutPage(PdfLayoutParams param)
    {
        uty = param.Page;
        utx = param.Bounds;
        RectangleF rectangleF = param.Bounds;
        // With an empty size, the bounds stretch to the page client area less the offset. For
        // example, a 595x842 client size with bounds at (50,100) gives 545x742.
        if (rectangleF.Size == SizeF.Empty && uty != null)
        {
            utx.Size = uty.GetClientSize();
            utx.Width -= utx.X;
            utx.Height -= utx.Y;
        }
        if (uty != null)
        {
            utq = uty.Canvas;
        }
        // uuz false means no item is carried over from a previous page; uva tracks the vertical
        // position reported in the result.
        LayoutState state = new LayoutState();
        state.uuz = false;
        state.uva = utx.Y;
        uts = CurrentList();
        utv = CurrentList().Indent;
        ApplyListStyle(CurrentList());
        // Brush and font are the only styles given defaults here; pen and format may stay null.
        if (CurrentList().Brush == null)
        {
            uub = PdfBrushes.Black;
        }
        if (CurrentList().Font == null)
        {
            uud = PdfNewDocument.DefaultFont;
        }
        // Numbered markers share one column width, uuf, so the item texts line up whatever the
        // width of each number.
        if (uts is PdfSortedList)
        {
            uuf = this.GetMaxMarkerWidth(uts as PdfSortedList, utt);
        }
        bool onePage = param.Format.Layout == PdfLayoutType.OnePage;
        // utr is set by LayoutItems once the last item of the outermost list is done; breaks below
        // end the loop early.
        while (!utr)
        {
            bool cancel = this.RaiseBeginPageLayout(utx, uty, uts);
            state.uva = utx.Y;
            ListEndPageLayoutEventArgs endArgs = null;
            if (!cancel)
            {
                state = this.LayoutItems(state);
                endArgs = RaiseEndPageLayout(utx, uty, uts);
                cancel = endArgs != null && endArgs.Cancel;
            }
            // A one-page layout or a cancel from either page event stops after this pass, even if
            // items remain.
            if (onePage || cancel)
            {
                break;
            }
            // Without a page there is nothing to switch to, so control goes back to the loop
            // condition.
            if (uty == null || utr)
            {
                continue;
            }
            // A next page supplied by the end-page handler takes priority over the one obtained
            // from jdj(uty).
            if (endArgs != null && endArgs.NextPage != null)
            {
                uty = endArgs.NextPage;
            }
            else
            {
                uty = jdj(uty);
            }
            utq = uty.Canvas;
            RectangleF pageBounds = param.Bounds;
            // Recomputes the size for the new page the same way as for the first page; utx.Y may
            // already be 0 here because DrawItem resets it when an item overflows.
            if (pageBounds.Size == SizeF.Empty)
            {
                utx.Size = uty.GetClientSize();
                utx.Width -= utx.X;
                utx.Height -= utx.Y;
            }
            // PaginateBounds apply to following pages only while uua is true, that is, while no
            // begin-page handler has taken over the bounds.
            if (param.Format != null && param.Format.UsePaginateBounds && uua)
            {
                utx = param.Format.PaginateBounds;
            }
        }
        utt.Clear();
        // The height is utw, the sum of item heights from the last LayoutItems pass, measured from
        // the final vertical position in state.uva.
        RectangleF rect = new RectangleF(utx.X, state.uva, utx.Width, utw);
        PdfLayoutResult pdfLayoutResult = new PdfLayoutResult(uty, rect);
        return pdfLayoutResult;
    }

    /// <summary>
    /// Measures every item's numbered marker in measure-only mode and keeps the widest width, which
    /// is -1 for an empty list. Numbering starts at Marker.StartNumber, so with StartNumber 1 and
    /// three items the markers for 1, 2 and 3 are measured.
    /// </summary>
    private float GetMaxMarkerWidth(PdfSortedList list, Stack<ListLevel> levels)
    {
        float result = -1f;
        for (int index = 0; index < list.Items.Count; index++)
        {
            PdfStringLayoutResult layoutResult = this.LayoutOrderedMarker(list, list.Items[index], index + list.Marker.StartNumber, levels, true);
            SizeF actualSize = layoutResult.ActualSize;
            if (result < actualSize.Width)
            {
                actualSize = layoutResult.ActualSize;
                result = actualSize.Width;
            }
        }
        return result;
    }

    /// <summary>
    /// Only non-null settings overwrite the current style, so anything the list leaves unset is
    /// inherited from the outer level or the defaults.
    /// </summary>
    private void ApplyListStyle(PdfListBase list)
    {
        if (list.Brush != null)
        {
            uub = list.Brush;
        }
        if (list.Pen != null)
        {
            uuc = list.Pen;
        }
        if (list.Font != null)
        {
            uud = list.Font;
        }
        if (list.StringFormat != null)
        {
            uue = list.StringFormat;
        }
    }

    /// <summary>
    /// Used just before entering a sublist, so the sublist inherits the parent item's settings
    /// before its own list settings are applied on top.
    /// </summary>
    private void ApplyItemStyle(PdfListItem item)
    {
        if (item.Brush != null)
        {
            uub = item.Brush;
        }
        if (item.Pen != null)
        {
            uuc = item.Pen;
        }
        if (item.Font != null)
        {
            uud = item.Font;
        }
        if (item.StringFormat != null)
        {
            uue = item.StringFormat;
        }
    }

    /// <summary>
    /// Walks items depth first without recursion. utu is the index in the current list uts, utt
    /// holds the parent levels, and utv is the accumulated indent. It returns early when an item
    /// overflows the page, and it sets utr when every item has been drawn.
    /// </summary>
    private LayoutState LayoutItems(LayoutState state)
    {
        float itemHeight = 0f;
        float totalHeight = 0f;
        float y = utx.Y;
        float x = utx.X;
        utz = utx.Size;
        // Available width is the bounds width less the indent of the current nesting depth.
        utz.Width -= utv;
        while (true)
        {
            if (utu < uts.Items.Count)
            {
                PdfListItem pdfListItem = uts.Items[utu];
                // The begin-item event is skipped when the item is being resumed from a previous
                // page, so it fires once per item.
                if (uty != null && !state.uuz)
                {
                    this.RaiseBeginItemLayout(pdfListItem, uty);
                }
                this.DrawItem(ref state, x, uts, utu, utv, utt, pdfListItem, ref itemHeight, ref y);
                totalHeight += itemHeight;
                // utu is left on the overflowing item, so the next page's pass draws its remaining
                // text.
                if (state.uuz)
                {
                    return state;
                }
                if (uty != null)
                {
                    RaiseEndItemLayout(pdfListItem, uty);
                }
                // Clearing uvd lets the next item draw its marker; it stays set while an item
                // continues across pages, so the marker is not drawn twice.
                state.uvd = false;
                if (pdfListItem.SubList != null && pdfListItem.SubList.Items.Count > 0)
                {
                    if (uts is PdfSortedList)
                    {
                        PdfSortedList pdfSortedList = uts as PdfSortedList;
                        // CurrentIndex is set to the parent item's index before astd() is read
                        // into the new level.
                        pdfSortedList.Marker.CurrentIndex = utu;
                        ListLevel level = new ListLevel(uts, utu, pdfSortedList.Marker.astd());
                        level.uut(uub);
                        level.uut(uud);
                        level.uut(uue);
                        level.uut(uuc);
                        // The parent's marker column width is kept in the level, so it can be
                        // restored after the sublist.
                        level.uur = uuf;
                        utt.Push(level);
                    }
                    else
                    {
                        ListLevel level = new ListLevel(uts, utu);
                        level.uut(uub);
                        level.uut(uud);
                        level.uut(uue);
                        level.uut(uuc);
                        utt.Push(level);
                    }
                    uts = pdfListItem.SubList;
                    if (uts is PdfSortedList)
                    {
                        uuf = this.GetMaxMarkerWidth(uts as PdfSortedList, utt);
                    }
                    // Set to -1 because the increment below makes the first sublist item index 0.
                    utu = -1;
                    utv += uts.Indent;
                    utz.Width -= uts.Indent;
                    // Item style is applied before list style, so the sublist's own settings win
                    // over the parent item's.
                    this.ApplyItemStyle(pdfListItem);
                    this.ApplyListStyle(uts);
                }
                utu++;
            }
            else if (utt.Count != 0)
            {
                ListLevel level = utt.Pop();
                utu = level.uus() + 1;
                // The indent is removed using the sublist's Indent before uts is restored to the
                // parent list; swapping these steps would subtract the wrong amount.
                utv -= uts.Indent;
                utz.Width += uts.Indent;
                uuf = level.uur;
                uub = level.uuw();
                uuc = level.uut();
                uud = level.uux();
                uue = level.uuy();
                uts = level.uuu();
            }
            else
            {
                // Every level is finished; the stored height feeds the result rectangle in
                // LayoutPage.
                utw = totalHeight;
                utr = true;
                return state;
            }
        }
    }

    /// <summary>
    /// Lays out and draws one item at x plus indent, below the previous item (y plus height). Item
    /// styles override the current ones only for this call. On return, height holds the taller of
    /// marker and text, or 0 after an overflow. state records the marker width (uve), the marker's
    /// right edge (uvf) and any carried-over text (uvb) and marker (uvc).
    /// </summary>
    private void DrawItem(ref LayoutState state, float x, PdfListBase list, int index, float indent, Stack<ListLevel> levels, PdfListItem item, ref float height, ref float y)
    {
        PdfStringLayouter layouter = new PdfStringLayouter();
        PdfStringLayoutResult markerResult = null;
        PdfStringLayoutResult textResult = null;
        float textIndent = list.TextIndent;
        float posY = height + y;
        float posX = indent + x;
        float textHeight = 0f;
        float markerHeight = 0f;
        SizeF textSize = utz;
        string text = item.Text;
        string markerText = null;
        PdfBrush brush = uub;
        if (item.Brush != null)
        {
            brush = item.Brush;
        }
        PdfPen pen = uuc;
        if (item.Pen != null)
        {
            pen = item.Pen;
        }
        PdfFontBase font = uud;
        if (item.Font != null)
        {
            font = item.Font;
        }
        PdfStringFormat format = uue;
        if (item.StringFormat != null)
        {
            format = item.StringFormat;
        }
        // With a page, the available width must be positive and at least the font size, or the
        // item cannot be laid out.
        if ((utz.Width <= 0f || utz.Width < font.Size) && uty != null)
        {
            throw new Exception("");
        }
        // Remaining height shrinks by the previous item's height; utz is shared, so this reduction
        // carries over to later items and to LayoutOrderedMarker.
        utz.Height -= height;
        PdfMarkerBase marker;
        if (list is PdfList)
        {
            marker = (list as PdfList).Marker;
        }
        else
        {
            marker = (list as PdfSortedList).Marker;
        }
        // A resumed item draws only what was left over from the previous page.
        if (state.uuz)
        {
            text = state.uvb;
            markerText = state.uvc;
        }
        bool canDraw = true;
        // A carried-over custom-string marker is laid out again from its leftover text rather than
        // from the marker itself.
        if (markerText != null && marker is PdfMarker && (marker as PdfMarker).Style == PdfUnorderedMarkerStyle.CustomString)
        {
            markerResult = layouter.Layout(markerText, GetMarkerFont(marker, item), GetMarkerFormat(marker, item), utz);
            posX += markerResult.ActualSize.Width;
            state.uve = markerResult.ActualSize.Width;
            markerHeight = markerResult.ActualSize.Height;
            canDraw = true;
        }
        else
        {
            markerResult = this.LayoutMarker(index, list, levels, item);
            if (markerResult != null)
            {
                // Numbered lists advance by the shared column width uuf instead of this marker's
                // own width.
                if (list is PdfSortedList)
                {
                    posX += uuf;
                    state.uve = uuf;
                }
                else
                {
                    posX += markerResult.ActualSize.Width;
                    state.uve = markerResult.ActualSize.Width;
                }
                markerHeight = markerResult.ActualSize.Height;
                if (uty != null)
                {
                    // On a page, the marker must fit in the remaining height for the item to be
                    // drawn.
                    canDraw = markerHeight < utz.Height;
                }
                if (markerResult.Empty)
                {
                    canDraw = false;
                }
            }
            else
            {
                // A null result comes from image and template markers, whose Size
                // LayoutUnorderedMarker has already set to a square of the font size.
                PdfMarker unorderedMarker = marker as PdfMarker;
                posX += unorderedMarker.Size.Width;
                state.uve = unorderedMarker.Size.Width;
                markerHeight = unorderedMarker.Size.Height;
                if (uty != null)
                {
                    canDraw = markerHeight < utz.Height;
                }
            }
        }
        // Overrides the fit checks above whenever no marker text was carried over, so canDraw
        // stays false only when non-empty marker text is being resumed.
        if (markerText == null || markerText == string.Empty)
        {
            canDraw = true;
        }
        if (text != null && canDraw)
        {
            // Text width is the remaining width less the marker width and the text indent; a
            // non-zero item TextIndent replaces the list's. For example, 500 wide with a 20 marker
            // and indent 5 leaves 475.
            textSize = utz;
            textSize.Width -= state.uve;
            if (item.TextIndent != 0f)
            {
                textSize.Width -= item.TextIndent;
            }
            else
            {
                textSize.Width -= textIndent;
            }
            if ((textSize.Width <= 0f || textSize.Width < font.Size) && uty != null)
            {
                throw new Exception("");
            }
            float textX = posX;
            if (marker.RightToLeft)
            {
                textX -= state.uve;
                if (format != null && (format.Alignment == PdfTextAlignment.Right || format.Alignment == PdfTextAlignment.Center))
                {
                    textX -= indent;
                }
            }
            else if (item.TextIndent != 0f)
            {
                textX += item.TextIndent;
            }
            else
            {
                textX += textIndent;
            }
            // Without a page, alignment is forced to left on a copy, so the shared format object
            // is left unchanged.
            if (uty == null && format != null)
            {
                format = (PdfStringFormat)format.Clone();
                format.Alignment = PdfTextAlignment.Left;
            }
            textResult = layouter.Layout(text, font, format, textSize);
            RectangleF textBounds = new RectangleF(textX, posY, textSize.Width, textSize.Height);
            utq.btb(textResult, font, pen, brush, textBounds, format);
            y = posY;
            textHeight = textResult.ActualSize.Height;
        }
        height = textHeight < markerHeight ? markerHeight : textHeight;
        bool textLeft = textResult != null && !IsEmptyText(textResult.Remainder);
        bool markerLeft = markerResult != null && !IsEmptyText(markerResult.Remainder);
        // On overflow, the leftovers are stored, uuz is set, and y, state.uva and utx.Y are reset
        // to 0 so the next page starts at its top.
        if (textLeft || markerLeft || !canDraw)
        {
            y = 0f;
            height = 0f;
            if (textResult != null)
            {
                state.uvb = textResult.Remainder;
                // If none of the text fit, the remainder equals the whole text and the marker is
                // not drawn on this page.
                if (textResult.Remainder == item.Text)
                {
                    canDraw = false;
                }
            }
            else if (canDraw)
            {
                state.uvb = null;
            }
            else
            {
                state.uvb = item.Text;
            }
            if (markerResult != null)
            {
                state.uvc = markerResult.Remainder;
            }
            else
            {
                state.uvc = null;
            }
            state.uuz = true;
            state.uva = 0f;
            utx.Y = 0f;
        }
        else
        {
            state.uuz = false;
        }
        // uvf is the x where the marker ends, just left of the text. With center alignment, posX
        // 70, width 400 and text width 100, it is 70 + 200 - 50 = 220.
        if (textResult != null)
        {
            state.uvf = posX;
            if (format != null)
            {
                switch (format.Alignment)
                {
                    case PdfTextAlignment.Center:
                        state.uvf = posX + textSize.Width / 2f - textResult.ActualSize.Width / 2f;
                        break;
                    case PdfTextAlignment.Right:
                        state.uvf = posX + textSize.Width - textResult.ActualSize.Width;
                        break;
                }
            }
            if (marker.RightToLeft)
            {
                state.uvf += textResult.ActualSize.Width;
                if (item.TextIndent != 0f)
                {
                    state.uvf += item.TextIndent;
                }
                else
                {
                    state.uvf += textIndent;
                }
                if (format != null && (format.Alignment == PdfTextAlignment.Right || format.Alignment == PdfTextAlignment.Center))
                {
                    state.uvf -= indent;
                }
            }
        }
        // Custom-string markers are drawn on every pass that has a result, regardless of canDraw
        // or uvd.
        if (marker is PdfMarker && (marker as PdfMarker).Style == PdfUnorderedMarkerStyle.CustomString)
        {
            if (markerResult != null)
            {
                this.DrawMarker(list, item, markerResult, posY, state.uvf);
                state.uvd = true;
                state.uve = markerResult.ActualSize.Width;
            }
            return;
        }
        // The marker is drawn once per item; uvd stays true while the item continues on later
        // pages.
        if (canDraw && !state.uvd)
        {
            state.uvd = this.DrawMarker(list, item, markerResult, posY, state.uvf);
            if (list is PdfSortedList)
            {
                state.uve = markerResult.ActualSize.Width;
            }
            else
            {
                state.uve = (marker as PdfMarker).Size.Width;
            }
        }
    }

    /// <summary>
    /// Null counts as empty, so a missing remainder means everything fit.
    /// </summary>
    private static bool IsEmptyText(string text)
    {
        if (text != null)
        {
            return text == string.Empty;
        }
        return true;
    }

    private void RaiseEndItemLayout(PdfListItem item, PdfPageBase page)
    {
        EndItemLayoutEventArgs endItemLayoutEventArgs = new EndItemLayoutEventArgs(item, page);
        // The event object is passed to astp on the current list.
        this.CurrentList().astp(endItemLayoutEventArgs);
    }

    private void RaiseBeginItemLayout(PdfListItem item, PdfPageBase page)
    {
        BeginItemLayoutEventArgs beginItemLayoutEventArgs = new BeginItemLayoutEventArgs(item, page);
        this.CurrentList().astp(beginItemLayoutEventArgs);
    }

    /// <summary>
    /// Returns null when the event is off or there is no page; LayoutPage treats that as no cancel
    /// and no next page.
    /// </summary>
    private ListEndPageLayoutEventArgs RaiseEndPageLayout(RectangleF bounds, PdfPageBase page, PdfListBase list)
    {
        ListEndPageLayoutEventArgs listEndPageLayoutEventArgs = null;
        if (this.CurrentList().RaiseEndPageLayout && page != null)
        {
            PdfLayoutResult layoutResult = new PdfLayoutResult(page, bounds);
            listEndPageLayoutEventArgs = new ListEndPageLayoutEventArgs(layoutResult, list);
            this.CurrentList().bhk((EndPageLayoutEventArgs)listEndPageLayoutEventArgs);
        }
        return listEndPageLayoutEventArgs;
    }

    /// <summary>
    /// A handler may change Bounds, which are taken back into utx; uua is then cleared so
    /// PaginateBounds no longer replace them on later pages.
    /// </summary>
    private bool RaiseBeginPageLayout(RectangleF bounds, PdfPageBase page, PdfListBase list)
    {
        bool cancel = false;
        if (this.CurrentList().RaiseBeginPageLayout && page != null)
        {
            ListBeginPageLayoutEventArgs listBeginPageLayoutEventArgs = new ListBeginPageLayoutEventArgs(bounds, page, list);
            this.CurrentList().bhk((BeginPageLayoutEventArgs)listBeginPageLayoutEventArgs);
            cancel = listBeginPageLayoutEventArgs.Cancel;
            utx = listBeginPageLayoutEventArgs.Bounds;
            uua = false;
        }
        return cancel;
    }

    /// <summary>
    /// Numbered lists get the full marker text; for other lists the size written by
    /// LayoutUnorderedMarker is discarded here.
    /// </summary>
    private PdfStringLayoutResult LayoutMarker(int index, PdfListBase list, Stack<ListLevel> levels, PdfListItem item)
    {
        if (list is PdfSortedList)
        {
            return this.LayoutOrderedMarker(list, item, index, levels, false);
        }
        SizeF markerSize = SizeF.Empty;
        return this.LayoutUnorderedMarker(list, item, ref markerSize);
    }

    /// <summary>
    /// Image and template markers return null and get a square size equal to the font size. Custom
    /// strings are laid out from Marker.Text. Other styles lay out the asvn() glyph in
    /// ZapfDingbats.
    /// </summary>
    private PdfStringLayoutResult LayoutUnorderedMarker(PdfListBase list, PdfListItem item, ref SizeF markerSize)
    {
        PdfMarker pdfMarker = (list as PdfList).Marker;
        PdfStringLayoutResult result = null;
        PdfFontBase font = GetMarkerFont(pdfMarker, item);
        PdfStringFormat format = GetMarkerFormat(pdfMarker, item);
        PdfStringLayouter layouter = new PdfStringLayouter();
        switch (pdfMarker.Style)
        {
            case PdfUnorderedMarkerStyle.CustomString:
                result = layouter.Layout(pdfMarker.Text, font, format, utz);
                break;
            case PdfUnorderedMarkerStyle.CustomImage:
                markerSize = new SizeF(font.Size, font.Size);
                pdfMarker.Size = markerSize;
                break;
            case PdfUnorderedMarkerStyle.CustomTemplate:
                markerSize = new SizeF(font.Size, font.Size);
                pdfMarker.Size = markerSize;
                break;
            default:
                PdfFont pdfFont = new PdfFont(PdfFontFamily.ZapfDingbats, font.Size);
                result = layouter.Layout(pdfMarker.asvn(), pdfFont, null, utz);
                pdfMarker.Size = result.ActualSize;
                if (pdfMarker.Pen != null)
                {
                    // A pen widens the result on both sides. A pen width of 1 on an 8x10 glyph
                    // gives 10x12.
                    float width = result.ActualSize.Width + 2f * pdfMarker.Pen.Width;
                    result.cco = new SizeF(width, result.ActualSize.Height + 2f * pdfMarker.Pen.Width);
                }
                break;
        }
        return result;
    }

    /// <summary>
    /// Builds the number text from astd() plus Suffix, or an empty string for PdfNumberStyle.None.
    /// </summary>
    private PdfStringLayoutResult LayoutOrderedMarker(PdfListBase list, PdfListItem item, int index, Stack<ListLevel> levels, bool measureOnly)
    {
        PdfSortedList pdfSortedList = list as PdfSortedList;
        PdfOrderedMarker pdfOrderedMarker = pdfSortedList.Marker;
        pdfOrderedMarker.CurrentIndex = index;
        string text = string.Empty;
        if (pdfSortedList.Marker.Style != PdfNumberStyle.None)
        {
            text = string.Concat(pdfSortedList.Marker.astd(), pdfSortedList.Marker.Suffix);
        }
        // Stack.ToArray returns the innermost parent first, so each parent's value is prepended
        // outward. If uuv() gives "2", the Delimiter is "." and the text is "3.", the result is
        // "2.3.". The walk stops at a non-numbered or None-style parent, and after a parent
        // without MarkerHierarchy.
        if (pdfSortedList.MarkerHierarchy)
        {
            ListLevel[] levelArray = levels.ToArray();
            for (int i = 0; i < levelArray.Length; i++)
            {
                ListLevel level = levelArray[i];
                PdfSortedList parentList = level.uuu() as PdfSortedList;
                if (parentList == null || parentList.Marker.Style == PdfNumberStyle.None)
                {
                    break;
                }
                pdfOrderedMarker = parentList.Marker;
                text = string.Concat(level.uuv(), pdfOrderedMarker.Delimiter, text);
                if (!parentList.MarkerHierarchy)
                {
                    break;
                }
            }
        }
        PdfStringLayouter layouter = new PdfStringLayouter();
        pdfSortedList = list as PdfSortedList;
        pdfOrderedMarker = pdfSortedList.Marker;
        PdfFontBase font = GetMarkerFont(pdfOrderedMarker, item);
        PdfStringFormat format = GetMarkerFormat(pdfOrderedMarker, item);
        SizeF size = new SizeF(utz.Width, utz.Height);
        // Measuring uses the full available width and the unadjusted format. Drawing uses the
        // column width uuf and the adjusted alignment, so numbers line up inside the shared
        // column.
        if (!measureOnly)
        {
            size.Width = uuf;
            format = this.AdjustMarkerFormat(pdfOrderedMarker, format);
        }
        return layouter.Layout(text, font, format, size);
    }

    /// <summary>
    /// Clones or creates the format, so the caller's object is never modified. When the marker has
    /// no format of its own, it right-aligns numbers, or left-aligns them for right-to-left
    /// markers. Without a page it always forces left.
    /// </summary>
    private PdfStringFormat AdjustMarkerFormat(PdfOrderedMarker marker, PdfStringFormat format)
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
        if (uty == null && format != null)
        {
            format = (PdfStringFormat)format.Clone();
            format.Alignment = PdfTextAlignment.Left;
        }
        return format;
    }

    /// <summary>
    /// When the list font is taller than the marker, y moves down by half the difference to center
    /// the marker. A 12 font with an 8-high marker moves it by 2. Always returns true.
    /// </summary>
    private bool DrawMarker(PdfListBase list, PdfListItem item, PdfStringLayoutResult markerResult, float y, float x)
    {
        if (list is PdfSortedList)
        {
            if (list.Font != null && markerResult != null && list.Font.Size > markerResult.cco.Height)
            {
                y += list.Font.Size / 2f - markerResult.cco.Height / 2f;
                markerResult.cco.Height += y;
            }
            this.DrawOrderedMarker(list, markerResult, item, x, y);
        }
        else
        {
            if (list.Font != null && markerResult != null && list.Font.Size > markerResult.cco.Height)
            {
                y += list.Font.Size / 2f - markerResult.cco.Height / 2f;
                markerResult.cco.Height += y;
            }
            DrawUnorderedMarker(list, markerResult, item, x, y);
        }
        return true;
    }

    private PdfStringLayoutResult DrawUnorderedMarker(PdfListBase list, PdfStringLayoutResult markerResult, PdfListItem item, float x, float y)
    {
        PdfList pdfList = list as PdfList;
        PdfMarker pdfMarker = pdfList.Marker;
        PdfFontBase font = GetMarkerFont(pdfMarker, item);
        PdfPen pen = GetMarkerPen(pdfMarker, item);
        PdfBrush brush = this.GetMarkerBrush(pdfMarker, item);
        PdfStringFormat format = GetMarkerFormat(pdfMarker, item);
        if (markerResult != null)
        {
            // The marker is placed to the left of x by its own width, so it ends where the text
            // area begins.
            PointF location = new PointF(x - markerResult.ActualSize.Width, y);
            pdfMarker.Size = markerResult.ActualSize;
            if (pdfMarker.Style != PdfUnorderedMarkerStyle.CustomString)
            {
                pdfMarker.UnicodeFont = new PdfFont(PdfFontFamily.ZapfDingbats, font.Size);
                pdfMarker.asvn(utq, location, brush, pen);
            }
            else
            {
                RectangleF bounds = new RectangleF(location, markerResult.ActualSize);
                utq.btb(markerResult, font, pen, brush, bounds, format);
            }
        }
        else
        {
            // Image and template markers have no layout result and are drawn as a square of the
            // font size ending at x.
            pdfMarker.Size = new SizeF(font.Size, font.Size);
            PointF location = new PointF(x - font.Size, y);
            pdfMarker.asvn(utq, location, brush, pen);
        }
        return null;
    }

    private PdfStringLayoutResult DrawOrderedMarker(PdfListBase list, PdfStringLayoutResult markerResult, PdfListItem item, float x, float y)
    {
        PdfSortedList pdfSortedList = list as PdfSortedList;
        PdfOrderedMarker marker = pdfSortedList.Marker;
        PdfFontBase font = GetMarkerFont(marker, item);
        PdfStringFormat format = GetMarkerFormat(marker, item);
        PdfPen pen = GetMarkerPen(marker, item);
        PdfBrush brush = this.GetMarkerBrush(marker, item);
        // The marker box is uuf wide and ends at x; with the right alignment from
        // AdjustMarkerFormat, numbers of different widths share a right edge.
        PointF location = new PointF(x - uuf, y);
        RectangleF bounds = new RectangleF(location, markerResult.ActualSize);
        bounds.Width = uuf;
        format = this.AdjustMarkerFormat(marker, format);
        utq.btb(markerResult, font, pen, brush, bounds, format);
        return markerResult;
    }

    /// <summary>
    /// Falls back from the marker font to the item font to uud, and writes the choice back to
    /// marker.Font, so later calls for this marker keep it.
    /// </summary>
    private PdfFontBase GetMarkerFont(PdfMarkerBase marker, PdfListItem item)
    {
        PdfFontBase font = marker.Font;
        if (font == null)
        {
            font = item.Font;
            if (font == null)
            {
                font = uud;
            }
        }
        marker.Font = font;
        return font;
    }

    /// <summary>
    /// Same fallback order as GetMarkerFont, but nothing is written back to the marker.
    /// </summary>
    private PdfStringFormat GetMarkerFormat(PdfMarkerBase marker, PdfListItem item)
    {
        PdfStringFormat stringFormat = marker.StringFormat;
        if (stringFormat == null)
        {
            stringFormat = item.StringFormat;
            if (stringFormat == null)
            {
                stringFormat = uue;
            }
        }
        return stringFormat;
    }

    /// <summary>
    /// Same marker, item, then current fallback; a null result draws without a pen.
    /// </summary>
    private PdfPen GetMarkerPen(PdfMarkerBase marker, PdfListItem item)
    {
        PdfPen pen = marker.Pen;
        if (pen == null)
        {
            pen = item.Pen;
            if (pen == null)
            {
                pen = uuc;
            }
        }
        return pen;
    }

    /// <summary>
    /// Same marker, item, then current fallback; uub is always set during LayoutPage, so the
    /// current level's brush is the last resort.
    /// </summary>
    private PdfBrush GetMarkerBrush(PdfMarkerBase marker, PdfListItem item)
    {
        PdfBrush brush = marker.Brush;
        if (brush == null)
        {
            brush = item.Brush;
            if (brush == null)
            {
                brush = uub;
            }
        }
        return brush;
    }
}
