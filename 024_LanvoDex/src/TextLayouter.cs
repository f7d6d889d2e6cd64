internal partial class TextLayouter : LayoutBase
{
   public TextLayouter(LanvoDex.Graphics.PdfTextWidget widget) : base(widget)
   { }

   /// <summary>
   /// Casts the element held by the base, read through jhq, to PdfTextWidget; any other type yields
   /// null.
   /// </summary>
   [System.Runtime.CompilerServices.SpecialName]
   public LanvoDex.Graphics.PdfTextWidget TextWidget()
   {
      return (jhq() as LanvoDex.Graphics.PdfTextWidget);
   }

   /// <summary>
   /// Lays the widget's text out page by page: each pass raises the begin event, places what fits
   /// on the current page, raises the end event, then carries the leftover text to the next page
   /// until the text is used up or the layout is cancelled.
   /// </summary>
   protected override LanvoDex.Graphics.PdfLayoutResult Layout(LanvoDex.Graphics.PdfLayoutParams param)
   {
      if (param == null) { throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("dĺhĝi^xÁ_t`pcţ|bëôÑę·õ/ôŭZţ¸.Ķ Ž¯ŉ¦¿ťį·Ľ£½²Å«¼±Ô÷×ÍËÜðÙå¼ÆÏ¹ĀĄľĒøË ¾³ĳ΀ĸĆĵî,ČŊÒĭàġ", 7)); }
      TextLayouter layouter = this;
      // The format is cloned because ResetFirstLineIndent changes jmg's FirstLineIndent between
      // pages, and this keeps the widget's own format unchanged.
      layouter.jmg = TextWidget().StringFormat != null ? ((LanvoDex.Graphics.PdfStringFormat)TextWidget().StringFormat.Clone()) : null;
      LanvoDex.PdfPageBase page = param.Page;
      System.Drawing.RectangleF bounds = param.Bounds;
      string text = TextWidget().Value;
      LanvoDex.Graphics.PdfTextLayoutResult result = null;
      // State is preset so that a cancel on the very first begin event still gives a result with
      // the original page and the full text.
      LayoutState state = default(LayoutState);
      state.Page2 = page;
      state.Text2 = text;
      while (true)
      {
         // The begin handler may change bounds and may cancel; a cancel skips layout, so the state
         // from the previous page is returned.
         bool cancel = RaiseBeginPageLayout(page, ref bounds);
         LanvoDex.Graphics.EndTextPageLayoutEventArgs endArgs = null;
         if (!cancel)
         {
            state = LayoutOnPage(text, page, bounds, param);
            endArgs = RaiseEndPageLayout(state);
            cancel = (endArgs != null) && endArgs.Cancel;
         }
         // Stops when all text fitted, nothing could be placed, the layout is one-page, or a
         // handler cancelled.
         if (state.IsOnePage || cancel)
         {
            break;
         }
         // Pages after the first take their bounds from jhq(param), not from the bounds the caller
         // passed.
         bounds = jhq(param);
         text = state.Text2;
         // A next page chosen by the end handler takes priority over the page from jht.
         if ((endArgs != null) && (endArgs.NextPage != null))
         {
            page = endArgs.NextPage;
         }
         else
         {
            page = jht(page);
         }
      }
      result = GetLayoutResult(state);
      return result;
   }

   private LanvoDex.Graphics.PdfTextLayoutResult GetLayoutResult(LayoutState state)
   {
      return new LanvoDex.Graphics.PdfTextLayoutResult(state.Page2, state.Bounds2, state.Text2, state.LineBounds);
   }

   /// <summary>
   /// Sets up bounds, runs the string layouter, draws the lines that fit, and sets IsOnePage to
   /// tell Layout whether another page is needed.
   /// </summary>
   private LayoutState LayoutOnPage(string text, LanvoDex.PdfPageBase page, System.Drawing.RectangleF bounds, LanvoDex.Graphics.PdfLayoutParams param)
   {
      if (text == null) { throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("dĺhĝi^xÁ_t`pcţ|bëôÑę·õ/ôŭZţ¸.Ķ Ž¯ŉ¦¿ťį·Ľ£½²Å«¼±Ô÷×ÍËÜðÙå¼ÆÏ¹ĀĄľĒøË ¾³ĳ΀ĸĆĵî,ČŊÒĭàġ", 15)); }
      if (page == null) { throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("dĺhĝi^xÁ_t`pcţ|bëôÑę·õ/ôŭZţ¸.Ķ Ž¯ŉ¦¿ťį·Ľ£½²Å«¼±Ô÷×ÍËÜðÙå¼ÆÏ¹ĀĄľĒøË ¾³ĳ΀ĸĆĵî,ČŊÒĭàġ", 15)); }
      if (param == null) { throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("dĺhĝi^xÁ_t`pcţ|bëôÑę·õ/ôŭZţ¸.Ķ Ž¯ŉ¦¿ťį·Ľ£½²Å«¼±Ô÷×ÍËÜðÙå¼ÆÏ¹ĀĄľĒøË ¾³ĳ΀ĸĆĵî,ČŊÒĭàġ", 15)); }
      LayoutState result = default(LayoutState);
      result.Text2 = text;
      result.Page2 = page;
      bounds = AdjustBounds(page, bounds);
      // A negative height after AdjustBounds means Y lies below the client area, for example Y 850
      // on a client height of 800; the text then moves to a page from jht with Y set to its top
      // margin, except on pages converted from XPS.
      if ((bounds.Height < 0f) && (!page.IsConvertFromXps))
      {
         LanvoDex.PdfNewPage newPage = jht(page);
         LanvoDex.Graphics.PdfMargins margins = newPage.Section.PageSettings.Margins;
         page = newPage;
         result.Page2 = page;
         bounds = new System.Drawing.RectangleF(bounds.X, margins.Top, bounds.Width, bounds.Height);
      }
      LanvoDex.Graphics.PdfStringLayouter stringLayouter = new LanvoDex.Graphics.PdfStringLayouter();
      LanvoDex.Graphics.PdfStringLayoutResult layoutResult = stringLayouter.cbh(text, TextWidget().Font, jmg, bounds, page.GetClientSize().Height);
      bool allFitted = (layoutResult.Remainder == null) || (layoutResult.Remainder.Length == 0);
      // Under FitElement, text that does not fit completely on the first page is not drawn there,
      // so all of it moves on to the next page.
      bool notFitted = (param.Format.Break == LanvoDex.Graphics.PdfLayoutBreakType.FitElement) && ((object)page == (object)param.Page) && (!allFitted);
      bool draw = (!notFitted) && (!layoutResult.Empty);
      if (draw)
      {
         LanvoDex.Graphics.PdfCanvas canvas = page.Canvas;
         canvas.bth(layoutResult, TextWidget().Font,
         TextWidget().Pen,
         TextWidget().aqc(),
         bounds,
         jmg);
         // The last drawn line supplies the returned line bounds and decides the indent used on
         // the next page.
         LanvoDex.Graphics.LineInfo lastLine = layoutResult.Lines[layoutResult.LineCount - 1];
         result.LineBounds = canvas.bth(layoutResult.LineCount - 1, layoutResult, TextWidget().Font, bounds, jmg);
         result.Bounds2 = GetTextBounds(page, bounds, layoutResult);
         // The undrawn remainder becomes the text for the next page.
         result.Text2 = layoutResult.Remainder;
         ResetFirstLineIndent(lastLine);
      }
      // An empty result ends the loop, except on the first page under FitElement, where the loop
      // goes on and tries again on the next page.
      bool nothingFits = layoutResult.Empty && ((param.Format.Break != LanvoDex.Graphics.PdfLayoutBreakType.FitElement) || ((object)page != (object)param.Page));
      result.IsOnePage = allFitted || nothingFits || (param.Format.Layout == LanvoDex.Graphics.PdfLayoutType.OnePage);
      return result;
   }

   /// <summary>
   /// A height of zero or less means the text runs to the bottom of the client area: with client
   /// height 800 and Y 100, the height becomes 700.
   /// </summary>
   private System.Drawing.RectangleF AdjustBounds(LanvoDex.PdfPageBase page, System.Drawing.RectangleF bounds)
   {
      if (page == null) { throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("dĺhĝi^xÁ_t`pcţ|bëôÑę·õ/ôŭZţ¸.Ķ Ž¯ŉ¦¿ťį·Ľ£½²Å«¼±Ô÷×ÍËÜðÙå¼ÆÏ¹ĀĄľĒøË ¾³ĳ΀ĸĆĵî,ČŊÒĭàġ", 16)); }
      System.Drawing.SizeF clientSize = page.Canvas.ClientSize;
      bounds.Height = bounds.Height > 0f ? bounds.Height : clientSize.Height - bounds.Y;
      return bounds;
   }

   /// <summary>
   /// Width stays at the given value when it is positive and otherwise uses the measured width,
   /// while height always uses the measured height; X or Y is taken from the canvas-aligned
   /// rectangle when the matching size is not positive, and the btm offset is then added to Y.
   /// </summary>
   private System.Drawing.RectangleF GetTextBounds(LanvoDex.PdfPageBase page, System.Drawing.RectangleF bounds, LanvoDex.Graphics.PdfStringLayoutResult layoutResult)
   {
      if (page == null) { throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("dĺhĝi^xÁ_t`pcţ|bëôÑę·õ/ôŭZţ¸.Ķ Ž¯ŉ¦¿ťį·Ľ£½²Å«¼±Ô÷×ÍËÜðÙå¼ÆÏ¹ĀĄľĒøË ¾³ĳ΀ĸĆĵî,ČŊÒĭàġ", 17)); }
      if (layoutResult == null) { throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("dĺhĝi^xÁ_t`pcţ|bëôÑę·õ/ôŭZţ¸.Ķ Ž¯ŉ¦¿ťį·Ľ£½²Å«¼±Ô÷×ÍËÜðÙå¼ÆÏ¹ĀĄľĒøË ¾³ĳ΀ĸĆĵî,ČŊÒĭàġ", 17)); }
      System.Drawing.SizeF size = layoutResult.ActualSize;
      float x = bounds.X;
      float y = bounds.Y;
      float width = (bounds.Width > 0f) ? bounds.Width : size.Width;
      float height = size.Height;
      System.Drawing.RectangleF aligned = page.Canvas.bth(size, bounds.X, bounds.Y, jmg);
      if (bounds.Width <= 0f)
      {
         x = aligned.X;
      }
      if (bounds.Height <= 0f)
      {
         y = aligned.Y;
      }
      float offset = page.Canvas.btm(size.Height, bounds.Height, jmg);
      y += offset;
      return new System.Drawing.RectangleF(x, y, width, height);
   }

   /// <summary>
   /// Returns null when the widget does not raise the event; Layout then treats the page as not
   /// cancelled, with no chosen next page.
   /// </summary>
   private LanvoDex.Graphics.EndTextPageLayoutEventArgs RaiseEndPageLayout(LayoutState state)
   {
      LanvoDex.Graphics.EndTextPageLayoutEventArgs result = null;
      if (TextWidget().RaiseEndPageLayout)
      {
         LanvoDex.Graphics.PdfTextLayoutResult layoutResult = GetLayoutResult(state);
         LanvoDex.Graphics.EndTextPageLayoutEventArgs args = new LanvoDex.Graphics.EndTextPageLayoutEventArgs(layoutResult);
         TextWidget().bhn(args);
         result = args;
      }
      return result;
   }

   /// <summary>
   /// When the event is disabled, this returns false and leaves bounds untouched; otherwise the
   /// handler's bounds replace the caller's through ref.
   /// </summary>
   private bool RaiseBeginPageLayout(LanvoDex.PdfPageBase page, ref System.Drawing.RectangleF bounds)
   {
      bool result = false;
      if (TextWidget().RaiseBeginPageLayout)
      {
         LanvoDex.Graphics.BeginPageLayoutEventArgs args = new LanvoDex.Graphics.BeginPageLayoutEventArgs(bounds, page);
         TextWidget().bhn(args);
         result = args.Cancel;
         bounds = args.Bounds;
      }
      return result;
   }

   private void ResetFirstLineIndent(LanvoDex.Graphics.LineInfo line)
   {
      if (jmg != null)
      {
         // If bit 0 of the last line's LineType is set, the next page starts with the widget's
         // original first-line indent; otherwise it starts with no indent. Nothing changes when
         // the widget has no format.
         jmg.FirstLineIndent = (((int)line.LineType) & 1) > 0 ? TextWidget().StringFormat.FirstLineIndent : 0f;
      }
   }
}
