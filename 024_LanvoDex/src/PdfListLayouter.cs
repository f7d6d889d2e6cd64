/*
 * Lays out a list with ordered or unordered markers and nested sublists, drawing each item's
 * marker and text onto a PDF canvas and splitting items across pages when they do not fit. The
 * Draw methods build one-page layout parameters and reach Layout through PerformLayout. Layout
 * loops page by page, calling ProcessList until it sets the finished flag. ProcessList walks the
 * items without recursion, using levelStack to enter sublists and to restore indent and style on
 * the way back. ProcessItem measures and draws one item and stores any leftover text or marker in
 * ItemLayoutState so the next page resumes it. Instance fields carry the current list, item index,
 * indent, size, style, marker width and canvas from one call to the next.
 */
using LanvoDex;
using LanvoDex.Graphics;
using LanvoDex.Lists;
using System;
using System.Collections.Generic;
using System.Drawing;

internal partial class PdfListLayouter : GridLayoutBase
{
    /// <summary>
    /// Starts with an empty level stack and with paginate bounds allowed; RaiseBeginPageLayout
    /// clears that flag so bounds set by a page handler are not later replaced by PaginateBounds.
    /// </summary>
    public PdfListLayouter(PdfListBase list) :
      base(list)
    {
      this.levelStack = new Stack<ListLevelState>();
      this.usePaginateBounds = true;
    }

    public PdfListBase OwnerList
    {
      // Yields null when the element is not a PdfListBase; Layout dereferences it without a check.
      get { return this.Element as PdfListBase; }
    }

    /// <summary>
    /// Zero-size bounds mean no width or height limit is passed in; Layout fills the size from the
    /// page's client area only when a page is present.
    /// </summary>
    public void DrawAtPoint(PdfCanvas graphics, float x, float y)
    {
      PointF location = new PointF(x, y);
      RectangleF bounds = new RectangleF(location, SizeF.Empty);
      this.DrawInBounds(graphics, bounds);
    }

    public void DrawAt(PdfCanvas graphics, PointF location)
    {
      RectangleF bounds = new RectangleF(location, SizeF.Empty);
      this.DrawInBounds(graphics, bounds);
    }

    /// <summary>
    /// No Page is set on the parameters here, so the canvas must be stored first; Layout only
    /// replaces it when a page exists.
    /// </summary>
    public void DrawInBounds(PdfCanvas graphics, RectangleF bounds)
    {
      if (graphics == null)
        throw new ArgumentNullException("graphics");
      this.canvas = graphics;
      PdfLayoutParams layoutParams = new PdfLayoutParams();
      layoutParams.Bounds = bounds;
      layoutParams.Format = new PdfTextLayout();
      // OnePage makes the loop in Layout stop after its first pass, whether or not items remain.
      layoutParams.Format.Layout = PdfLayoutType.OnePage;
      this.PerformLayout(layoutParams);
    }

    /// <summary>
    /// Drives page-by-page layout: each pass raises the begin-page event, lays out as much as fits,
    /// raises the end-page event, then moves to the next page unless the list is finished, one-page
    /// mode is set or a handler cancelled.
    /// </summary>
    protected override PdfLayoutResult Layout(PdfLayoutParams param)
    {
      this.currentPage = param.Page;
      this.currentBounds = param.Bounds;
      RectangleF initialBounds = param.Bounds;
      // An empty size means the box runs from the start point to the page edge. For example, with
      // a 595 by 842 client area and a start of (50, 100), the box is 545 by 742.
      if (initialBounds.Size == SizeF.Empty && this.currentPage != null)
      {
        this.currentBounds.Size = this.currentPage.GetClientSize();
        this.currentBounds.Width -= this.currentBounds.X;
        this.currentBounds.Height -= this.currentBounds.Y;
      }
      if (this.currentPage != null)
        this.canvas = this.currentPage.Canvas;

      ItemLayoutState state = new ItemLayoutState();
      state.IsContinued = false;
      state.Y = this.currentBounds.Y;
      this.currentList = this.OwnerList;
      this.currentIndent = this.OwnerList.Indent;
      this.ApplyListStyle(this.OwnerList);
      // ApplyListStyle only copies non-null values, so the brush and font fall back to black and
      // the document default only when the list sets none.
      if (this.OwnerList.Brush == null)
        this.currentBrush = PdfBrushes.Black;
      if (this.OwnerList.Font == null)
        this.currentFont = PdfNewDocument.DefaultFont;
      // The widest number is measured before anything is drawn so every ordered marker on this
      // level is right-aligned in one column and all text starts at the same x.
      if (this.currentList is PdfSortedList)
        this.markerMaxWidth = this.GetMarkerMaxWidth(this.currentList as PdfSortedList, this.levelStack);

      bool onePage = param.Format.Layout == PdfLayoutType.OnePage;
      while (!this.finished)
      {
        // A begin-page handler may cancel the page and may replace currentBounds, so Y is re-read
        // from the bounds after the call.
        bool cancel = this.RaiseBeginPageLayout(this.currentBounds, this.currentPage, this.currentList);
        state.Y = this.currentBounds.Y;
        ListEndPageLayoutEventArgs endArgs = null;
        if (!cancel)
        {
          state = this.ProcessList(state);
          endArgs = this.RaiseEndPageLayout(this.currentBounds, this.currentPage, this.currentList);
          cancel = endArgs != null && endArgs.Cancel;
        }
        if (onePage || cancel)
          break;
        // Without a page there is nothing to paginate to, so the loop only re-tests finished
        // without changing pages.
        if (this.currentPage == null || this.finished)
          continue;
        // A next page supplied by the end-page handler takes precedence over the one GetNextPage
        // returns.
        if (endArgs != null && endArgs.NextPage != null)
          this.currentPage = endArgs.NextPage;
        else
          this.currentPage = this.GetNextPage(this.currentPage);
        this.canvas = this.currentPage.Canvas;
        RectangleF pageBounds = param.Bounds;
        // ProcessItem zeroes currentBounds.Y when it splits an item, so the recomputed size here
        // covers the new page from its top.
        if (pageBounds.Size == SizeF.Empty)
        {
          this.currentBounds.Size = this.currentPage.GetClientSize();
          this.currentBounds.Width -= this.currentBounds.X;
          this.currentBounds.Height -= this.currentBounds.Y;
        }
        // PaginateBounds are used only if no begin-page handler has run, because that handler
        // clears usePaginateBounds.
        if (param.Format != null && param.Format.UsePaginateBounds && this.usePaginateBounds)
          this.currentBounds = param.Format.PaginateBounds;
      }

      // Clearing the stack lets a later layout of this layouter start again at the top level.
      this.levelStack.Clear();
      // resultHeight is only set by ProcessList once every item is done, so a cancelled or
      // one-page run reports the last value it held.
      RectangleF resultBounds = new RectangleF(this.currentBounds.X, state.Y, this.currentBounds.Width, this.resultHeight);
      return new PdfLayoutResult(this.currentPage, resultBounds);
    }

    /// <summary>
    /// Measures every item's marker text in measure-only mode, numbering from StartNumber and
    /// including hierarchical prefixes from the stack, and returns the widest. For an empty list it
    /// returns -1.
    /// </summary>
    private float GetMarkerMaxWidth(PdfSortedList list, Stack<ListLevelState> levels)
    {
      float maxWidth = -1f;
      for (int i = 0; i < list.Items.Count; i++)
      {
        PdfStringLayoutResult result = this.CreateOrderedMarkerResult(list, list.Items[i], i + list.Marker.StartNumber, levels, true);
        if (maxWidth < result.ActualSize.Width)
          maxWidth = result.ActualSize.Width;
      }
      return maxWidth;
    }

    /// <summary>
    /// Overrides only the values the list sets, so a sublist inherits anything it leaves null from
    /// its parent level.
    /// </summary>
    private void ApplyListStyle(PdfListBase list)
    {
      if (list.Brush != null)
        this.currentBrush = list.Brush;
      if (list.Pen != null)
        this.currentPen = list.Pen;
      if (list.Font != null)
        this.currentFont = list.Font;
      if (list.StringFormat == null)
        return;
      this.currentFormat = list.StringFormat;
    }

    /// <summary>
    /// Same rule as ApplyListStyle; it is applied before entering a sublist so the parent item's
    /// style cascades into it and the sublist's own settings then win.
    /// </summary>
    private void ApplyItemStyle(PdfListItem item)
    {
      if (item.Brush != null)
        this.currentBrush = item.Brush;
      if (item.Pen != null)
        this.currentPen = item.Pen;
      if (item.Font != null)
        this.currentFont = item.Font;
      if (item.StringFormat == null)
        return;
      this.currentFormat = item.StringFormat;
    }

    /// <summary>
    /// Lays out items until the list ends or an item must continue on another page. itemIndex and
    /// the level stack persist between calls, so the next page picks up where this one stopped.
    /// </summary>
    private ItemLayoutState ProcessList(ItemLayoutState state)
    {
      // height and y are passed by reference to ProcessItem, which combines them so each item
      // starts below the previous one.
      float height = 0.0f;
      float totalHeight = 0.0f;
      float y = this.currentBounds.Y;
      float x = this.currentBounds.X;
      this.currentSize = this.currentBounds.Size;
      // Available width shrinks by the accumulated indent of every open level.
      this.currentSize.Width -= this.currentIndent;
      while (true)
      {
        if (this.itemIndex < this.currentList.Items.Count)
        {
          PdfListItem item = this.currentList.Items[this.itemIndex];
          // The begin-item event fires only once for an item, not again when its remainder resumes
          // on a later page.
          if (this.currentPage != null && !state.IsContinued)
            this.RaiseBeginItemLayout(item, this.currentPage);
          this.ProcessItem(ref state, x, this.currentList, this.itemIndex, this.currentIndent, this.levelStack, item, ref height, ref y);
          totalHeight += height;
          // itemIndex is left unchanged so the next call resumes this same item from its
          // remainder.
          if (state.IsContinued)
            return state;
          if (this.currentPage != null)
            this.RaiseEndItemLayout(item, this.currentPage);
          // Reset here, not inside ProcessItem, so a marker already drawn for a split item is not
          // drawn again on the following page.
          state.MarkerDrawn = false;
          if (item.SubList != null && item.SubList.Items.Count > 0)
          {
            // The parent's number text and its marker column width are saved so nested ordered
            // markers can prefix it and the width can be restored on return.
            if (this.currentList is PdfSortedList)
            {
              PdfSortedList sortedList = this.currentList as PdfSortedList;
              sortedList.Marker.CurrentIndex = this.itemIndex;
              ListLevelState level = new ListLevelState(this.currentList, this.itemIndex, sortedList.Marker.GetNumber());
              level.Brush = this.currentBrush;
              level.Font = this.currentFont;
              level.StringFormat = this.currentFormat;
              level.Pen = this.currentPen;
              level.MarkerWidth = this.markerMaxWidth;
              this.levelStack.Push(level);
            }
            else
            {
              ListLevelState level = new ListLevelState(this.currentList, this.itemIndex);
              level.Brush = this.currentBrush;
              level.Font = this.currentFont;
              level.StringFormat = this.currentFormat;
              level.Pen = this.currentPen;
              this.levelStack.Push(level);
            }
            this.currentList = item.SubList;
            if (this.currentList is PdfSortedList)
              this.markerMaxWidth = this.GetMarkerMaxWidth(this.currentList as PdfSortedList, this.levelStack);
            // Set to -1 because the increment below moves it to the sublist's first item, 0.
            this.itemIndex = -1;
            // Indents add up per level; with an outer indent of 10 and a sublist indent of 15,
            // items of the sublist start 25 in.
            this.currentIndent += this.currentList.Indent;
            this.currentSize.Width -= this.currentList.Indent;
            this.ApplyItemStyle(item);
            this.ApplyListStyle(this.currentList);
          }
          ++this.itemIndex;
        }
        else if (this.levelStack.Count == 0)
        {
          this.resultHeight = totalHeight;
          this.finished = true;
          return state;
        }
        else
        {
          // Resumes at the item after the parent. The child's indent is undone before currentList
          // is switched back, since it is read from currentList.
          ListLevelState level = this.levelStack.Pop();
          this.itemIndex = level.Index + 1;
          this.currentIndent -= this.currentList.Indent;
          this.currentSize.Width += this.currentList.Indent;
          this.markerMaxWidth = level.MarkerWidth;
          this.currentBrush = level.Brush;
          this.currentPen = level.Pen;
          this.currentFont = level.Font;
          this.currentFormat = level.StringFormat;
          this.currentList = level.List;
        }
      }
    }

    /// <summary>
    /// Lays out and draws one item: measures the marker, fits the text beside it, records any
    /// remainder in state, computes where the text actually sits and draws the marker against that.
    /// height and y return this item's row height and top for the next call.
    /// </summary>
    private void ProcessItem(ref ItemLayoutState state, float x, PdfListBase list, int index, float levelIndent, Stack<ListLevelState> levels, PdfListItem item, ref float height, ref float y)
    {
      PdfStringLayouter layouter = new PdfStringLayouter();
      PdfStringLayoutResult markerResult = null;
      PdfStringLayoutResult textResult = null;
      float textIndent = list.TextIndent;
      // height and y still hold the previous item's row height and top, so their sum is this
      // item's top.
      float posY = height + y;
      float posX = levelIndent + x;
      float textHeight = 0.0f;
      float markerHeight = 0.0f;
      SizeF textSize = this.currentSize;
      string text = item.Text;
      string markerText = null;
      PdfBrush itemBrush = item.Brush ?? this.currentBrush;
      PdfPen itemPen = item.Pen ?? this.currentPen;
      PdfFontBase itemFont = item.Font ?? this.currentFont;
      PdfStringFormat itemFormat = item.StringFormat ?? this.currentFormat;

      // Only thrown when drawing to a page; without one the layout proceeds even at zero width.
      if ((this.currentSize.Width <= 0f || this.currentSize.Width < itemFont.Size) && this.currentPage != null)
        throw new Exception("There is not enough space to lay out the list item.");

      // Removes the previous item's height from the vertical space still available.
      this.currentSize.Height -= height;
      PdfMarkerBase marker;
      if (list is PdfList)
        marker = (list as PdfList).Marker;
      else
        marker = (list as PdfSortedList).Marker;

      // A resumed item draws only what did not fit last time, for both the text and the marker.
      if (state.IsContinued)
      {
        text = state.TextRemainder;
        markerText = state.MarkerRemainder;
      }

      bool fits = true;
      // Only a custom-string marker can carry a remainder, so its leftover text is laid out again
      // here.
      if (markerText != null && marker is PdfMarker && (marker as PdfMarker).Style == PdfUnorderedMarkerStyle.CustomString)
      {
        markerResult = layouter.Layout(markerText, this.GetMarkerFont(marker, item), this.GetMarkerFormat(marker, item), this.currentSize);
        posX += markerResult.ActualSize.Width;
        state.MarkerWidth = markerResult.ActualSize.Width;
        markerHeight = markerResult.ActualSize.Height;
        fits = true;
      }
      else
      {
        markerResult = this.CreateMarkerResult(index, list, levels, item);
        if (markerResult != null)
        {
          if (list is PdfSortedList)
          {
            // Ordered items use the shared widest-marker width, not their own, so text columns
            // line up across items.
            posX += this.markerMaxWidth;
            state.MarkerWidth = this.markerMaxWidth;
          }
          else
          {
            posX += markerResult.ActualSize.Width;
            state.MarkerWidth = markerResult.ActualSize.Width;
          }
          markerHeight = markerResult.ActualSize.Height;
          if (this.currentPage != null)
            fits = markerHeight < this.currentSize.Height;
          if (markerResult.Empty)
            fits = false;
        }
        else
        {
          // A null result comes from image or template markers, whose size
          // CreateUnorderedMarkerResult set to a square of the font size.
          PdfMarker unorderedMarker = marker as PdfMarker;
          posX += unorderedMarker.Size.Width;
          state.MarkerWidth = unorderedMarker.Size.Width;
          markerHeight = unorderedMarker.Size.Height;
          if (this.currentPage != null)
            fits = markerHeight < this.currentSize.Height;
        }
      }

      // With no marker remainder, which includes every item that is not resuming, fits becomes
      // true and the height tests above do not stop the text.
      if (markerText == null || markerText == string.Empty)
        fits = true;

      if (text != null && fits)
      {
        // Text width is the available width minus the marker and the indent; an item TextIndent of
        // 0 falls back to the list's. For example, 500 minus a 20 marker minus 10 leaves 470.
        textSize = this.currentSize;
        textSize.Width -= state.MarkerWidth;
        if (item.TextIndent == 0f)
          textSize.Width -= textIndent;
        else
          textSize.Width -= item.TextIndent;

        if ((textSize.Width <= 0f || textSize.Width < itemFont.Size) && this.currentPage != null)
          throw new Exception("There is not enough space to lay out the list item.");

        float textX = posX;
        // Right to left, the text moves back by the marker width so the marker can sit on its
        // right.
        if (marker.RightToLeft)
        {
          textX -= state.MarkerWidth;
          if (itemFormat != null && (itemFormat.Alignment == PdfTextAlignment.Right || itemFormat.Alignment == PdfTextAlignment.Center))
            textX -= levelIndent;
        }
        else if (item.TextIndent == 0f)
          textX += textIndent;
        else
          textX += item.TextIndent;

        if (this.currentPage == null && itemFormat != null)
        {
          // The format is cloned before forcing left alignment so the shared format of the item or
          // list is not altered.
          itemFormat = (PdfStringFormat) itemFormat.Clone();
          itemFormat.Alignment = PdfTextAlignment.Left;
        }

        textResult = layouter.Layout(text, itemFont, itemFormat, textSize);
        RectangleF textBounds = new RectangleF(textX, posY, textSize.Width, textSize.Height);
        this.canvas.DrawStringLayoutResult(textResult, itemFont, itemPen, itemBrush, textBounds, itemFormat);
        // Stores this item's top; the caller adds height to it for the next item.
        y = posY;
        textHeight = textResult.ActualSize.Height;
      }

      // The row height is the taller of the text and the marker.
      height = textHeight < markerHeight ? markerHeight : textHeight;

      bool textDone = textResult == null || IsNullOrEmpty(textResult.Remainder);
      bool markerDone = markerResult == null || IsNullOrEmpty(markerResult.Remainder);
      if (textDone && markerDone && fits)
      {
        state.IsContinued = false;
      }
      else
      {
        // On a split, position and height restart at zero so the remainder begins at the top of
        // the next page's bounds.
        y = 0.0f;
        height = 0.0f;
        if (textResult != null)
        {
          state.TextRemainder = textResult.Remainder;
          // When nothing of the text fit, the marker is withheld on this page and drawn with the
          // text on the next.
          if (textResult.Remainder == item.Text)
            fits = false;
        }
        else if (fits)
          state.TextRemainder = null;
        else
          state.TextRemainder = item.Text;
        // MarkerDrawn stays as it is, so a marker already drawn here is skipped on the
        // continuation page.
        state.MarkerRemainder = markerResult != null ? markerResult.Remainder : null;
        state.IsContinued = true;
        state.Y = 0.0f;
        this.currentBounds.Y = 0.0f;
      }

      if (textResult != null)
      {
        // TextX becomes the point the marker is drawn against. For centered text with posX 40,
        // width 400 and a 100-wide result, it is 40 + 200 - 50 = 190.
        state.TextX = posX;
        if (itemFormat != null)
        {
          switch (itemFormat.Alignment)
          {
            case PdfTextAlignment.Center:
              state.TextX = posX + textSize.Width / 2f - textResult.ActualSize.Width / 2f;
              break;
            case PdfTextAlignment.Right:
              state.TextX = posX + textSize.Width - textResult.ActualSize.Width;
              break;
          }
        }
        // Right to left, the anchor moves past the end of the text and its indent so the marker is
        // drawn on the right-hand side.
        if (marker.RightToLeft)
        {
          state.TextX += textResult.ActualSize.Width;
          if (item.TextIndent == 0f)
            state.TextX += textIndent;
          else
            state.TextX += item.TextIndent;
          if (itemFormat != null && (itemFormat.Alignment == PdfTextAlignment.Right || itemFormat.Alignment == PdfTextAlignment.Center))
            state.TextX -= levelIndent;
        }
      }

      // Custom-string markers are drawn whenever a result exists, even if the text did not fit,
      // and end the method here.
      if (marker is PdfMarker && (marker as PdfMarker).Style == PdfUnorderedMarkerStyle.CustomString)
      {
        if (markerResult != null)
        {
          this.DrawMarker(list, item, markerResult, posY, state.TextX);
          state.MarkerDrawn = true;
          state.MarkerWidth = markerResult.ActualSize.Width;
        }
        return;
      }

      // Other markers are drawn once per item and only when the item fits on this page.
      if (fits && !state.MarkerDrawn)
      {
        state.MarkerDrawn = this.DrawMarker(list, item, markerResult, posY, state.TextX);
        if (list is PdfSortedList)
          state.MarkerWidth = markerResult.ActualSize.Width;
        else
          state.MarkerWidth = (marker as PdfMarker).Size.Width;
      }
    }

    /// <summary>
    /// Treats null and the empty string alike, matching string.IsNullOrEmpty.
    /// </summary>
    private static bool IsNullOrEmpty(string text)
    {
      if (text != null)
        return text == string.Empty;
      else
        return true;
    }

    private void RaiseEndItemLayout(PdfListItem item, PdfPageBase page)
    {
      EndItemLayoutEventArgs args = new EndItemLayoutEventArgs(item, page);
      this.OwnerList.OnEndItemLayout(args);
    }

    private void RaiseBeginItemLayout(PdfListItem item, PdfPageBase page)
    {
      BeginItemLayoutEventArgs args = new BeginItemLayoutEventArgs(item, page);
      this.OwnerList.OnBeginItemLayout(args);
    }

    /// <summary>
    /// Returns null when there is no page or the list does not raise the event; Layout treats null
    /// as not cancelled.
    /// </summary>
    private ListEndPageLayoutEventArgs RaiseEndPageLayout(RectangleF bounds, PdfPageBase page, PdfListBase list)
    {
      ListEndPageLayoutEventArgs layoutEventArgs = null;
      if (page != null && this.OwnerList.RaiseEndPageLayout)
      {
        PdfLayoutResult result = new PdfLayoutResult(page, bounds);
        layoutEventArgs = new ListEndPageLayoutEventArgs(result, list);
        this.OwnerList.OnEndPageLayout(layoutEventArgs);
      }
      return layoutEventArgs;
    }

    /// <summary>
    /// The handler can cancel the page and replace its bounds. After it runs, paginate bounds are
    /// no longer applied on later pages.
    /// </summary>
    private bool RaiseBeginPageLayout(RectangleF bounds, PdfPageBase page, PdfListBase list)
    {
      bool cancel = false;
      if (page == null || !this.OwnerList.RaiseBeginPageLayout)
        return cancel;
      ListBeginPageLayoutEventArgs layoutEventArgs = new ListBeginPageLayoutEventArgs(bounds, page, list);
      this.OwnerList.OnBeginPageLayout(layoutEventArgs);
      cancel = layoutEventArgs.Cancel;
      this.currentBounds = layoutEventArgs.Bounds;
      this.usePaginateBounds = false;
      return cancel;
    }

    /// <summary>
    /// Ordered lists get a numbered result; unordered ones defer to the marker style. The size
    /// argument to the unordered path is discarded.
    /// </summary>
    private PdfStringLayoutResult CreateMarkerResult(
      int index,
      PdfListBase list,
      Stack<ListLevelState> levels,
      PdfListItem item)
    {
      if (list is PdfSortedList)
        return this.CreateOrderedMarkerResult(list, item, index, levels, false);
      SizeF markerSize = SizeF.Empty;
      return this.CreateUnorderedMarkerResult(list, item, ref markerSize);
    }

    /// <summary>
    /// Custom strings are laid out in the marker font. Image and template markers return null and
    /// take a square of the font size. Other styles lay out a symbol glyph.
    /// </summary>
    private PdfStringLayoutResult CreateUnorderedMarkerResult(PdfListBase list, PdfListItem item, ref SizeF markerSize)
    {
      PdfMarker marker = (list as PdfList).Marker;
      PdfStringLayoutResult result = null;
      PdfFontBase markerFont = this.GetMarkerFont(marker, item);
      PdfStringFormat markerFormat = this.GetMarkerFormat(marker, item);
      PdfStringLayouter layouter = new PdfStringLayouter();
      switch (marker.Style)
      {
        case PdfUnorderedMarkerStyle.CustomString:
          result = layouter.Layout(marker.Text, markerFont, markerFormat, this.currentSize);
          break;
        case PdfUnorderedMarkerStyle.CustomImage:
        case PdfUnorderedMarkerStyle.CustomTemplate:
          markerSize = new SizeF(markerFont.Size, markerFont.Size);
          marker.Size = markerSize;
          break;
        default:
          // Built-in symbol markers are glyphs, so they are measured in ZapfDingbats at the marker
          // font size.
          PdfFont symbolFont = new PdfFont(PdfFontFamily.ZapfDingbats, markerFont.Size);
          result = layouter.Layout(marker.GetMarkerText(), symbolFont, null, this.currentSize);
          marker.Size = result.ActualSize;
          // A pen grows the layout size by twice its width on each axis; a 1-wide pen turns an 8
          // by 10 glyph into 10 by 12.
          if (marker.Pen != null)
            result.LayoutSize = new SizeF(result.ActualSize.Width + 2f * marker.Pen.Width, result.ActualSize.Height + 2f * marker.Pen.Width);
          break;
      }
      return result;
    }

    /// <summary>
    /// Builds the number text plus suffix. With MarkerHierarchy set it walks the stack from the
    /// nearest parent outward, prepending each parent's saved number and delimiter. It stops at a
    /// non-ordered parent, a None style, or a parent without MarkerHierarchy. With a parent number
    /// "2", delimiter "." and own text "3." the result is "2.3.".
    /// </summary>
    private PdfStringLayoutResult CreateOrderedMarkerResult(
      PdfListBase list,
      PdfListItem item,
      int index,
      Stack<ListLevelState> levels,
      bool measureOnly)
    {
      PdfSortedList sortedList = list as PdfSortedList;
      sortedList.Marker.CurrentIndex = index;
      string markerText = string.Empty;
      if (sortedList.Marker.Style != PdfNumberStyle.None)
        markerText = sortedList.Marker.GetNumber() + sortedList.Marker.Suffix;
      if (sortedList.MarkerHierarchy)
      {
        foreach (ListLevelState level in levels.ToArray())
        {
          PdfSortedList parentList = level.List as PdfSortedList;
          if (parentList == null || parentList.Marker.Style == PdfNumberStyle.None)
            break;
          markerText = level.Text + parentList.Marker.Delimiter + markerText;
          if (!parentList.MarkerHierarchy)
            break;
        }
      }
      PdfStringLayouter layouter = new PdfStringLayouter();
      PdfOrderedMarker marker = sortedList.Marker;
      PdfFontBase markerFont = this.GetMarkerFont(marker, item);
      PdfStringFormat markerFormat = this.GetMarkerFormat(marker, item);
      // Measuring uses the whole available size; drawing limits the width to the shared marker
      // column and applies the adjusted format.
      SizeF markerSize = new SizeF(this.currentSize.Width, this.currentSize.Height);
      if (!measureOnly)
      {
        markerSize.Width = this.markerMaxWidth;
        markerFormat = this.AdjustMarkerFormat(marker, markerFormat);
      }
      return layouter.Layout(markerText, markerFont, markerFormat, markerSize);
    }

    /// <summary>
    /// Returns a copy so the caller's format is never changed. Without a marker format, numbers are
    /// right-aligned (left for right-to-left). With no page, alignment is forced to left.
    /// </summary>
    private PdfStringFormat AdjustMarkerFormat(PdfOrderedMarker marker, PdfStringFormat format)
    {
      if (format != null)
        format = (PdfStringFormat) format.Clone();
      else
        format = new PdfStringFormat();
      if (marker.StringFormat == null)
      {
        format.Alignment = PdfTextAlignment.Right;
        if (marker.RightToLeft)
          format.Alignment = PdfTextAlignment.Left;
      }
      if (this.currentPage == null)
      {
        format = (PdfStringFormat) format.Clone();
        format.Alignment = PdfTextAlignment.Left;
      }
      return format;
    }

    /// <summary>
    /// Centers the marker vertically when the list font is taller than the marker; with a 12 font
    /// and an 8-high marker, y moves down by 2. It always returns true.
    /// </summary>
    private bool DrawMarker(
      PdfListBase list,
      PdfListItem item,
      PdfStringLayoutResult markerResult,
      float y,
      float x)
    {
      if (list.Font != null && markerResult != null && list.Font.Size > markerResult.LayoutSize.Height)
      {
        y += list.Font.Size / 2f - markerResult.LayoutSize.Height / 2f;
        markerResult.LayoutSize.Height += y;
      }
      if (!(list is PdfSortedList))
        this.DrawUnorderedMarker(list, markerResult, item, x, y);
      else
        this.DrawOrderedMarker(list, markerResult, item, x, y);
      return true;
    }

    private PdfStringLayoutResult DrawUnorderedMarker(
      PdfListBase list,
      PdfStringLayoutResult markerResult,
      PdfListItem item,
      float x,
      float y)
    {
      PdfList unorderedList = list as PdfList;
      PdfMarker marker = unorderedList.Marker;
      PdfFontBase markerFont = this.GetMarkerFont(marker, item);
      PdfPen markerPen = this.GetMarkerPen(marker, item);
      PdfBrush markerBrush = this.GetMarkerBrush(marker, item);
      PdfStringFormat markerFormat = this.GetMarkerFormat(marker, item);
      if (markerResult != null)
      {
        // The marker is placed to the left of x by its own width, so x marks where the marker
        // ends.
        PointF location = new PointF(x - markerResult.ActualSize.Width, y);
        marker.Size = markerResult.ActualSize;
        if (marker.Style == PdfUnorderedMarkerStyle.CustomString)
        {
          RectangleF markerBounds = new RectangleF(location, markerResult.ActualSize);
          this.canvas.DrawStringLayoutResult(markerResult, markerFont, markerPen, markerBrush, markerBounds, markerFormat);
        }
        else
        {
          marker.UnicodeFont = new PdfFont(PdfFontFamily.ZapfDingbats, markerFont.Size);
          marker.Draw(this.canvas, location, markerBrush, markerPen);
        }
      }
      else
      {
        // A null result means an image or template marker, drawn as a square of the font size
        // ending at x.
        marker.Size = new SizeF(markerFont.Size, markerFont.Size);
        PointF location = new PointF(x - markerFont.Size, y);
        marker.Draw(this.canvas, location, markerBrush, markerPen);
      }
      return null;
    }

    /// <summary>
    /// Draws the number in a box as wide as the widest marker and ending at x, using the adjusted
    /// format so the numbers share one right-aligned column.
    /// </summary>
    private PdfStringLayoutResult DrawOrderedMarker(
      PdfListBase list,
      PdfStringLayoutResult markerResult,
      PdfListItem item,
      float x,
      float y)
    {
      PdfSortedList pdfSortedList = list as PdfSortedList;
      PdfOrderedMarker marker = pdfSortedList.Marker;
      PdfFontBase markerFont = this.GetMarkerFont(marker, item);
      PdfStringFormat markerFormat = this.GetMarkerFormat(marker, item);
      PdfPen markerPen = this.GetMarkerPen(marker, item);
      PdfBrush markerBrush = this.GetMarkerBrush(marker, item);
      PointF loc = new PointF(x - this.markerMaxWidth, y);
      RectangleF markerBounds = new RectangleF(loc, markerResult.ActualSize);
      markerBounds.Width = this.markerMaxWidth;
      PdfStringFormat pdfStringFormat = this.AdjustMarkerFormat(marker, markerFormat);
      this.canvas.DrawStringLayoutResult(markerResult, markerFont, markerPen, markerBrush, markerBounds, pdfStringFormat);
      return markerResult;
    }

    /// <summary>
    /// Precedence is marker, then item, then current font. The choice is written back to the
    /// marker, so later items on this marker reuse it even if their own fonts differ.
    /// </summary>
    private PdfFontBase GetMarkerFont(PdfMarkerBase marker, PdfListItem item)
    {
      PdfFontBase markerFont = marker.Font ?? item.Font ?? this.currentFont;
      marker.Font = markerFont;
      return markerFont;
    }

    private PdfStringFormat GetMarkerFormat(PdfMarkerBase marker, PdfListItem item)
    {
      // Same precedence as the font, but nothing is stored back on the marker.
      return marker.StringFormat ?? item.StringFormat ?? this.currentFormat;
    }

    private PdfPen GetMarkerPen(PdfMarkerBase marker, PdfListItem item)
    {
      return marker.Pen ?? item.Pen ?? this.currentPen;
    }

    private PdfBrush GetMarkerBrush(PdfMarkerBase marker, PdfListItem item)
    {
      return marker.Brush ?? item.Brush ?? this.currentBrush;
    }
}
