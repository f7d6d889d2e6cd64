/*
 * Lays out a text widget's string over one or more PDF pages, carrying the text that does not fit
 * onto the next page. Layout runs a loop for each page: it raises the begin-page event, calls
 * LayoutOnPage to measure and draw what fits, and raises the end-page event. It then takes the
 * next page from the event args or from jix. LayoutOnPage returns a LayoutState whose jnq holds
 * the remaining text and whose jnp ends the loop. The field jnk holds a clone of the widget's
 * string format, and its first-line indent is updated after each page.
 */
using System;
using System.Drawing;
using LanvoDex;
using LanvoDex.Graphics;

internal partial class TextWidgetLayouter : ElementLayouter
{
 public TextWidgetLayouter(PdfTextWidget widget) : base(widget)
 {
 }

 public PdfTextWidget Widget()
 {
  return jiu() as PdfTextWidget;
 }

 protected override PdfLayoutResult Layout(PdfLayoutParams params1)
 {
  PdfPageBase page;
  RectangleF bounds;
  string text;
  LayoutState context;
  bool cancel;
  EndTextPageLayoutEventArgs args = null;
  PdfTextLayoutResult result = null;

  if (params1 == null)
   throw new ArgumentNullException("params1");

  // The clone lets UpdateFirstLineIndent change the indent per page without touching the widget's
  // own format; it is null when the widget has no format.
  jnk = Widget().StringFormat != null ? (PdfStringFormat)Widget().StringFormat.Clone() : null;

  page = params1.Page;
  bounds = params1.Bounds;
  text = Widget().Value;

  // This seed state means that if the first begin-page event cancels, CreateResult still reports
  // the starting page and the full text.
  context = default(LayoutState);
  context.jnn = page;
  context.jnq = text;

  while (true)
  {
   cancel = OnBeginPageLayout(page, ref bounds);
   args = null;

   if (!cancel)
   {
    context = LayoutOnPage(text, page, bounds, params1);
    args = OnEndPageLayout(context);
    // A handler can stop layout after this page by setting Cancel on the end-page args.
    cancel = args != null && args.Cancel;
   }

   // The loop ends when LayoutOnPage reports it is done, or when either event was cancelled.
   if (context.jnp || cancel)
    break;

   // Layout continues from the remainder text, and a NextPage supplied by a handler takes priority
   // over jix.
   bounds = jiu(params1);
   text = context.jnq;
   page = (args != null && args.NextPage != null) ? args.NextPage : jix(page);
  }

  result = CreateResult(context);
  return result;
 }

 private PdfTextLayoutResult CreateResult(LayoutState context)
 {
  PdfTextLayoutResult result = new PdfTextLayoutResult(context.jnn,
   context.jno, context.jnq, context.jnr);
  return result;
 }

 private LayoutState LayoutOnPage(string text, PdfPageBase page, RectangleF bounds, PdfLayoutParams params1)
 {
  LayoutState context;
  PdfStringLayoutResult result;
  bool atBottom;
  bool skip;
  bool draw;
  bool stop;
  PdfMargins margins;
  PdfStringLayouter layouter;
  PdfCanvas canvas;
  LineInfo lastLine;

  if (text == null)
   throw new ArgumentNullException("text", "Value must be set before layouting the text widget.");
  if (page == null)
   throw new ArgumentNullException("page");
  if (params1 == null)
   throw new ArgumentNullException("params1");

  context = default(LayoutState);
  context.jnq = text;
  context.jnn = page;
  // A non-positive height is widened to the rest of the canvas before the bounds are checked.
  bounds = AdjustBounds(page, bounds);

  // A negative height here means Y lies below the client area; for example, client height 800 with
  // Y 850 gives -50. Layout then moves to the next page and starts at its top margin.
  if (bounds.Height < 0 && !page.IsConvertFromXps)
  {
   page = jix(page);
   margins = page.Section.PageSettings.Margins;
   context.jnn = page;
   bounds = new RectangleF(bounds.X, margins.Top, bounds.Width, bounds.Height);
  }

  layouter = new PdfStringLayouter();
  result = layouter.cbf(text, Widget().Font, jnk, bounds, page.GetClientSize().Height);

  // All the text fit when the remainder is null or empty.
  atBottom = result.Remainder == null || result.Remainder.Length == 0;
  // With FitElement on the starting page, text that does not fully fit is not drawn there, so it
  // can move whole to a later page.
  skip = params1.Format.Break == PdfLayoutBreakType.FitElement && page == params1.Page && !atBottom;
  draw = !skip && !result.Empty;

  if (draw)
  {
   canvas = page.Canvas;
   canvas.bun(result, Widget().Font, Widget().Pen, Widget().aqg(), bounds, jnk);
   // The last drawn line decides the first-line indent on the next page.
   lastLine = result.Lines[result.LineCount - 1];
   context.jnr = canvas.bun(result.LineCount - 1, result, Widget().Font, bounds, jnk);
   context.jno = CalculateBounds(page, bounds, result);
   context.jnq = result.Remainder;
   UpdateFirstLineIndent(lastLine);
  }

  // An empty result ends layout unless FitElement is set and this is still the starting page,
  // where one more page is tried.
  if (result.Empty)
   stop = params1.Format.Break != PdfLayoutBreakType.FitElement || page != params1.Page;
  else
   stop = false;

  // OnePage layout always stops after a single page.
  context.jnp = atBottom || stop || params1.Format.Layout == PdfLayoutType.OnePage;
  return context;
 }

 private RectangleF AdjustBounds(PdfPageBase page, RectangleF bounds)
 {
  if(page == null)
  {
   throw new ArgumentNullException("page");
  }
  var canvasSize = page.Canvas.ClientSize;
  // For example, a client height of 800 with Y at 100 gives a height of 700.
  bounds.Height = (0 < bounds.Height) ? bounds.Height : ((canvasSize.Height) - (bounds.Y));
  return bounds;
 }

 private RectangleF CalculateBounds(PdfPageBase page, RectangleF bounds, PdfStringLayoutResult result)
 {
  float width, height, x, y;
  RectangleF resultBounds;
  float precedingPageHeight;
  SizeF size;

  if(page == null)
  {
   throw new ArgumentNullException("page");
  }
  if(result == null)
  {
   throw new ArgumentNullException("result");
  }

  size = result.ActualSize;
  x = bounds.X;
  y = bounds.Y;
  // A width of zero or less falls back to the measured text width.
  width = bounds.Width > 0 ? bounds.Width : size.Width;
  height = size.Height;

  resultBounds = page.Canvas.bun(size, bounds.X, bounds.Y, jnk);
  // When the width or height was not set, X or Y is taken from the rectangle that page.Canvas.bun
  // returns for the measured size and format.
  if(bounds.Width <= 0)
  {
   x = resultBounds.X;
  }
  if(bounds.Height <= 0)
  {
   y = resultBounds.Y;
  }

  // The offset from bus is computed from the measured height, the available height and the format,
  // and it is added to Y.
  precedingPageHeight = page.Canvas.bus(size.Height, bounds.Height, jnk);
  y = y + precedingPageHeight;
  var result2 = new RectangleF(x, y, width, height);
  return result2;
 }

 private EndTextPageLayoutEventArgs OnEndPageLayout(LayoutState context)
 {
  EndTextPageLayoutEventArgs args = null;
  PdfTextLayoutResult result;

  // Without RaiseEndPageLayout no args are returned, so Layout treats the page as not cancelled
  // and uses jix for the next page.
  if(Widget().RaiseEndPageLayout)
  {
   result = CreateResult(context);
   args = new EndTextPageLayoutEventArgs(result);
   Widget().bih(args);
  }
  return args;
 }

 private bool OnBeginPageLayout(PdfPageBase page, ref RectangleF bounds)
 {
  bool flag = false;

  if (Widget().RaiseBeginPageLayout)
  {
   BeginPageLayoutEventArgs args = new BeginPageLayoutEventArgs(bounds, page);
   Widget().bih(args);
   flag = args.Cancel;
   // Handlers may replace the bounds, and the new bounds are passed to LayoutOnPage.
   bounds = args.Bounds;
  }
  return flag;
 }

 private void UpdateFirstLineIndent(LineInfo lastLine)
 {
  if(jnk != null)
  {
   // After a line that ends with a NewLineBreak, the next page's first line gets the widget's
   // original indent; otherwise the indent is 0.
   jnk.FirstLineIndent = ((lastLine.LineType & LineType.NewLineBreak) > 0) ?
    Widget().StringFormat.FirstLineIndent : 0;
  }
 }
}
