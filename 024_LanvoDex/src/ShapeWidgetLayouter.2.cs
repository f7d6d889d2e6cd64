/*
 * Lays out a shape widget on one or more PDF pages, cutting it into vertical slices when it is
 * taller than the space it is given. LayoutPage and LayoutHtml each run a page loop. Each pass
 * raises the begin event and calls LayoutOnPage, which draws the next slice through a clipped and
 * optionally scaled canvas. It then raises the end event, shifts shapeBounds down by the height
 * just laid out and moves to the next page. shapeBounds.Y records how much of the shape is already
 * drawn, and LayoutHtml also carries leftover height between segments and calls in the fields
 * anch, ancf and ancg.
 */
using System;
using System.Drawing;
using LanvoDex;
using LanvoDex.Graphics;
using LanvoDex.HtmlToPdf;

internal partial class ShapeWidgetLayouter : LayouterBase
{
   public ShapeWidgetLayouter( PdfShapeWidget widget) : base(widget)
   {
   }

   /// <summary>
   /// Uses an "as" cast, so the result is null when the object from jpa() is not a PdfShapeWidget.
   /// </summary>
   public PdfShapeWidget GetShapeWidget( )
   {
      return (object)this.jpa() as PdfShapeWidget;
   }

   protected override PdfLayoutResult LayoutPage( PdfLayoutParams param)
   {
      PdfPageBase page;
      RectangleF bounds; RectangleF shapeBounds;
      PdfTemplate template;
      ShapeWidgetLayouter.LayoutState state;
      bool cancel;
      EndPageLayoutEventArgs endArgs;
      if ( param == null)
      {
         throw new ArgumentNullException("args");
      }
      page = param.Page;
      bounds = param.Bounds;
      shapeBounds = this.GetShapeWidget().GetBounds();
      // For a template rotated by 90 or 270 degrees, width and height are swapped, so the page
      // space is measured against the turned shape. For example, a buy size of 200x100 gives
      // shapeBounds 100 wide and 200 tall.
      if ( (object)(this.GetShapeWidget()) is PdfTemplate )
      {
         template = (object)(this.GetShapeWidget()) as PdfTemplate;
         if ( template != null && ( template.Rotation == PdfPageRotateAngle.RotateAngle270 || template.Rotation == PdfPageRotateAngle.RotateAngle90 ) )
         {
            if ( template.buy.Width > 0 )
            {
               shapeBounds = new RectangleF(shapeBounds.X, shapeBounds.Y, template.buy.Height, template.buy.Width);
            }
         }
      }
      // The location is zeroed so that Y starts at 0 and then counts how much of the shape has
      // been laid out. ShiftBounds and GetDrawBounds depend on this.
      shapeBounds.Location = PointF.Empty;
      state = new ShapeWidgetLayouter.LayoutState();
      state.anck = page;
      while ( true )
      {
         // A begin handler may replace bounds or cancel. If it cancels on the first pass, state
         // keeps only the page, and the result reports that page.
         cancel = this.OnBeginPageLayout(page, ref bounds);
         endArgs = null;
         if ( !cancel )
         {
            state = this.LayoutOnPage(page, bounds, shapeBounds, param);
            endArgs = this.OnEndPageLayout(state);
            cancel = endArgs != null && endArgs.Cancel;
         }
         // The loop ends when the shape is finished, when layout is OnePage, or when a handler
         // cancels. Otherwise the unused part of the shape moves on to the next page.
         if ( state.ancm || cancel )
         {
            break;
         }
         bounds = this.jpa(param);
         shapeBounds = this.ShiftBounds(shapeBounds, state);
         // An end handler's NextPage takes priority over the page that jpd gives.
         page = ( endArgs != null && endArgs.NextPage != null ) ? endArgs.NextPage : this.jpd(page);
      }
      return this.GetLayoutResult(state);
   }

   protected override PdfLayoutResult LayoutHtml( HtmlToPdfLayoutParams param)
   {
      PdfLayoutParams pageParams;
      PdfPageBase page;
      RectangleF bounds, shapeBounds;
      PdfLayoutResult result;
      ShapeWidgetLayouter.LayoutState state;
      int layoutCount;
      float overflow, layoutHeight, contentHeight;
      int offsetCount;
      float offset;
      bool cancel;
      EndPageLayoutEventArgs endArgs;
      float[] offsets;
      int index;
      if ( param == null )
         throw new ArgumentNullException("args");
      pageParams = new PdfLayoutParams();
      pageParams.Bounds = param.Bounds;
      pageParams.Format = param.Format;
      pageParams.Page = param.Page;
      // A single vertical offset needs no splitting, so pageParams is handed to jpd and its result
      // is returned.
      if ( param.VerticalOffsets.Length == 1 )
      {
         return this.jpd(pageParams);
      }
      page = param.Page;
      bounds = param.Bounds;
      shapeBounds = this.GetShapeWidget().GetBounds();
      shapeBounds.Location = PointF.Empty;
      result = null;
      state = new ShapeWidgetLayouter.LayoutState();
      state.anck = page;
      // When the section holds only one page, the carry-over fields are reset. Otherwise they keep
      // their values from an earlier call.
      if ( param.Page.Section.Count == 1 )
      {
         anch = false;
         ancf = 0;
         ancg = 0f;
      }
      layoutCount = 0;
      overflow = 0f;
      layoutHeight = 0f;
      contentHeight = 0f;
      offsetCount = param.VerticalOffsets.Length;
      offsets = param.VerticalOffsets;
      for ( index = 0; index < offsets.Length; index++ )
      {
         offset = offsets[index];
         // ancf advances once per pass. When it reaches the last offset it is clamped, and this
         // loop can then revisit that entry page after page until LayoutOnPage reports ancm or a
         // handler cancels.
         while ( param.VerticalOffsets[ancf] == offset )
         {
            // After the first segment, bounds are either empty, which FitBounds widens to the full
            // client area, or run from the page top down to the offset.
            if ( layoutCount != 0 )
            {
               if ( anch )
               {
                  bounds = RectangleF.Empty;
               }
               else
               {
                  bounds = new RectangleF(0f, 0f, 0f, offset);
               }
            }
            else
            {
               // The first segment runs from param.Bounds.Y down to the offset. For example, Y=50
               // and offset 700 give a height of 650, and ancg is reduced by that same 650.
               bounds = new RectangleF(0f, param.Bounds.Y, 0f, offset - param.Bounds.Y);
               ancg = ancg - (offset - param.Bounds.Y);
            }
            if ( ancg > 0f )
            {
               bounds.Height += ancg;
            }
            // A segment taller than the client area is clamped to it, and the excess is kept in
            // overflow. For example, a height of 800 on a client height of 750 gives 750 with an
            // overflow of 50.
            if ( bounds.Height > page.GetClientSize().Height )
            {
               overflow = bounds.Height - page.GetClientSize().Height;
               bounds.Height = page.GetClientSize().Height;
            }
            else
            {
               overflow = 0f;
            }
            layoutHeight = bounds.Height;
            cancel = this.OnBeginPageLayout(page, ref bounds);
            endArgs = null;
            if ( offset < page.GetClientSize().Height && layoutHeight + overflow > page.GetClientSize().Height )
            {
               contentHeight = this.GetContentHeight(bounds, shapeBounds, page);
               // This sets bounds.Height to contentHeight, since h minus (h minus c) equals c.
               bounds.Height -= bounds.Height - contentHeight;
            }
            if ( !cancel )
            {
               state = this.LayoutOnPage(page, bounds, shapeBounds, pageParams);
               endArgs = this.OnEndPageLayout(state);
               cancel = endArgs != null && endArgs.Cancel;
            }
            // Whatever part of the segment was not used, plus any clamped overflow, is carried
            // into the next segment. For example, 750 available with 700 laid out and an overflow
            // of 50 gives ancg = 100.
            ancg = bounds.Height - state.ancl.Height;
            ancg += overflow;
            if ( state.ancm || cancel )
            {
               result = this.GetLayoutResult(state);
               break;
            }
            bounds = this.jpa(pageParams);
            shapeBounds = this.ShiftBounds(shapeBounds, state);
            page = ( endArgs != null && endArgs.NextPage != null ) ? endArgs.NextPage : this.jpd(page);
            if ( offset < page.GetClientSize().Height && layoutHeight + ancg > page.GetClientSize().Height )
            {
               ancg += layoutHeight - contentHeight;
               // The spill is laid out in chunks of at most one client height on following pages.
               // For example, ancg 1000 on a client height of 750 gives a chunk of 750 and then
               // one of 250.
               while ( ancg > 0f )
               {
                  if ( ancg > page.GetClientSize().Height )
                  {
                     bounds = new RectangleF(0f, 0f, 0f, page.GetClientSize().Height);
                  }
                  else
                  {
                     bounds = new RectangleF(0f, 0f, 0f, ancg);
                  }
                  state = this.LayoutOnPage(page, bounds, shapeBounds, pageParams);
                  shapeBounds.Y += state.ancl.Height;
                  shapeBounds.Height -= state.ancl.Height;
                  ancg -= state.ancl.Height;
                  // Rounding to whole units stops a tiny float remainder, such as 0.3, from
                  // keeping the loop alive.
                  ancg = (float)Math.Round((double)ancg);
                  page = ( endArgs != null && endArgs.NextPage != null ) ? endArgs.NextPage : this.jpd(page);
               }
               ancg = 0f;
               overflow = 0f;
            }
            ancf++;
            layoutCount++;
            // Keeps ancf inside the array, and marks with anch that all offsets have been used.
            if ( ancf == offsetCount )
            {
               ancf--;
               anch = true;
               ancg = 0f;
            }
         }
         if ( state.ancm )
         {
            return result;
         }
      }
      return result;
   }

   protected virtual RectangleF FitBounds( PdfPageBase page, RectangleF bounds, RectangleF shapeBounds, PdfLayoutParams param)
   {
      SizeF clientSize;
      if ( page == null )
      {
         throw new ArgumentNullException();
      }
      clientSize = page.Canvas.ClientSize;
      // A width or height that is zero or negative is filled with the rest of the client area. For
      // example, a client area of 600x800 and bounds (50, 100, 0, 0) give 550x700.
      bounds.Width = bounds.Width > 0 ? bounds.Width : clientSize.Width - bounds.X;
      bounds.Height = bounds.Height > 0 ? bounds.Height : clientSize.Height - bounds.Y;
      return bounds;
   }

   private PdfLayoutResult GetLayoutResult( ShapeWidgetLayouter.LayoutState state)
   {
      return new PdfLayoutResult(state.anck, state.ancl);
   }

   private ShapeWidgetLayouter.LayoutState LayoutOnPage( PdfPageBase page, RectangleF bounds, RectangleF shapeBounds, PdfLayoutParams param)
   {
      ShapeWidgetLayouter.LayoutState state;
      float scaleX, scaleY;
      float availableWidth, availableHeight;
      bool fits, draw, finished;
      if ( page == null )
      {
         throw new ArgumentNullException();
      }
      if ( param == null )
      {
         throw new ArgumentNullException();
      }
      state = new ShapeWidgetLayouter.LayoutState();
      bounds = this.FitBounds(page, bounds, shapeBounds, param);
      scaleX = scaleY = 1;
      fits = this.FitsIn(bounds, shapeBounds);
      // For OnePage layout, the shape is scaled to fit the page inside its margins, and each axis
      // is scaled on its own. For example, a 612x792 page with 36 margins leaves 540x720, so a
      // 1080x720 shape gets scaleX 0.5 and scaleY 1.
      if ( param.Format.Layout == PdfLayoutType.OnePage
         && page.Section != null
         && page.Section.PageSettings != null
         && page.Section.PageSettings.Margins != null
         && shapeBounds.Width > 0
         && shapeBounds.Height > 0 )
      {
         fits = true;
         availableWidth = page.ActualSize.Width - page.Section.PageSettings.Margins.Left - page.Section.PageSettings.Margins.Right;
         availableHeight = page.ActualSize.Height - page.Section.PageSettings.Margins.Top - page.Section.PageSettings.Margins.Bottom;
         scaleX = availableWidth / shapeBounds.Width;
         scaleY = availableHeight / shapeBounds.Height;
      }
      if ( param.Format.Break != PdfLayoutBreakType.FitElement || fits )
      {
         draw = true;
      }
      else
      {
         // With FitElement and a shape that does not fit, drawing is skipped on the first page.
         // ancl keeps its default height of 0 there, so the whole shape moves to the next page.
         draw = !((object)page == (object)param.Page);
      }
      finished = false;
      if ( draw )
      {
         this.DrawShape(page.Canvas, bounds, this.GetDrawBounds(bounds, shapeBounds), scaleX, scaleY);
         state.ancl = this.ClipHeight(bounds, shapeBounds);
         // A tolerance of 0.01 lets rounding error count as a complete fit. FitsIn uses the same
         // tolerance.
         finished = bounds.Height + 1e-002F >= shapeBounds.Height;
      }
      // OnePage layout always stops after this page, whether or not the shape was finished.
      state.ancm = finished ? true : param.Format.Layout == PdfLayoutType.OnePage;
      state.anck = page;
      return state;
   }

   private RectangleF ShiftBounds( RectangleF bounds, ShapeWidgetLayouter.LayoutState state)
   {
      RectangleF laidOut = state.ancl;
      bounds.Y += laidOut.Height;
      bounds.Height -= laidOut.Height;
      return bounds;
   }

   private bool FitsIn( RectangleF bounds, RectangleF shapeBounds)
   {
      return shapeBounds.Height <= bounds.Height + 1e-002F;
   }

   /// <summary>
   /// The drawing position moves up by the height already drawn, so the clip shows only the next
   /// slice. For example, with bounds Y=0 and shapeBounds.Y=300, the shape is drawn at Y=-300.
   /// </summary>
   private RectangleF GetDrawBounds( RectangleF bounds, RectangleF shapeBounds)
   {
      RectangleF drawBounds = bounds;
      drawBounds.Y -= shapeBounds.Y;
      drawBounds.Height += shapeBounds.Y;
      return drawBounds;
   }

   private RectangleF ClipHeight( RectangleF bounds, RectangleF shapeBounds)
   {
      RectangleF clipped = bounds;
      clipped.Height = System.Math.Min(clipped.Height, shapeBounds.Height);
      return clipped;
   }

   private void DrawShape( PdfCanvas canvas, RectangleF clip, RectangleF drawBounds, float scaleX, float scaleY)
   {
      PdfGraphicsState graphicsState;
      if ( canvas == null )
      {
         throw new ArgumentNullException("canvas");
      }
      // The graphics state is restored in finally, so the clip and the scale do not carry over to
      // later drawing on the canvas, even if Draw throws.
      graphicsState = canvas.Save();
      try
      {
         canvas.SetClip(clip);
         if ( scaleX != 1f || scaleY != 1f )
         {
            canvas.ScaleTransform(scaleX, scaleY);
         }
         this.GetShapeWidget().Draw(canvas, drawBounds.Location);
      }
      finally
      {
         canvas.Restore(graphicsState);
      }
   }

   /// <summary>
   /// Returns null when end events are not raised. Callers treat null as meaning no cancel and no
   /// NextPage.
   /// </summary>
   private EndPageLayoutEventArgs OnEndPageLayout( ShapeWidgetLayouter.LayoutState state)
   {
      EndPageLayoutEventArgs endArgs;
      PdfLayoutResult result;
      endArgs = null;
      if ( this.GetShapeWidget().RaiseEndPageLayout )
      {
         result = this.GetLayoutResult(state);
         endArgs = new EndPageLayoutEventArgs(result);
         this.GetShapeWidget().bsb(endArgs);
      }
      return endArgs;
   }

   private bool OnBeginPageLayout( PdfPageBase page, ref RectangleF bounds)
   {
      bool cancel;
      BeginPageLayoutEventArgs beginArgs;
      cancel = false;
      if ( this.GetShapeWidget().RaiseBeginPageLayout )
      {
         beginArgs = new BeginPageLayoutEventArgs(bounds, page);
         this.GetShapeWidget().bsb(beginArgs);
         cancel = beginArgs.Cancel;
         // Bounds are passed by ref, so a begin handler can change the area the caller will use.
         bounds = beginArgs.Bounds;
      }
      return cancel;
   }

   /// <summary>
   /// By default this returns the bounds height unchanged. A subclass can override it to shorten
   /// the split segment in LayoutHtml.
   /// </summary>
   protected virtual float GetContentHeight( RectangleF bounds, RectangleF shapeBounds, PdfPageBase page)
   {
      float height = bounds.Height;
      return height;
   }
}
