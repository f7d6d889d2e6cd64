/*
 * Lays out a PdfShapeWidget across one or more PDF pages, continuing the shape on new pages until
 * all of its height is drawn. LayoutPage and LayoutHtml2 both run a page loop: raise the begin
 * event, call DrawPage, raise the end event, then move to the next page and shift the shape's
 * source rectangle down by the height just drawn. DrawPage completes the target bounds with
 * ComputeBounds and draws through DrawShape with a clip and an offset, so each page shows only its
 * own slice of the shape. LayoutHtml2 also splits the shape at the given vertical offsets, and
 * keeps its position in the fields offsetIndex, offsetsExhausted and remainingHeight between
 * calls.
 */
using System;
using System.Drawing;

using LanvoDex;
using LanvoDex.Graphics;
using LanvoDex.HtmlToPdf;

internal partial class PageLayouter : LayoutEngine3
{
  public PageLayouter( PdfShapeWidget widget ) : base( widget ) { }

  public PdfShapeWidget GetShapeWidget()
  {
    // The "as" cast returns null if the base widget is not a PdfShapeWidget.
    return Widget() as PdfShapeWidget;
  }

  protected override PdfLayoutResult LayoutPage( PdfLayoutParams param )
  {
    PdfPageBase page;
    RectangleF bounds;
    RectangleF temp_bounds;
    PdfTemplate wmf_template;
    LayoutState canvas_previous_result;
    bool is_break;
    EndPageLayoutEventArgs e;

    if( param == null ) throw new ArgumentNullException( "param" );

    page = param.Page;
    bounds = param.Bounds;

    // temp_bounds is the part of the shape still to be drawn, in the shape's own coordinates, not
    // a place on the page.
    temp_bounds = GetShapeWidget().GetBounds();

    if( GetShapeWidget() is PdfTemplate )
    {
      wmf_template = GetShapeWidget() as PdfTemplate;

      // A template turned by 90 or 270 degrees takes up its size with width and height swapped, so
      // the swap is made before any height is measured.
      if( wmf_template != null
        && ( wmf_template.Rotation == PdfPageRotateAngle.RotateAngle270 || wmf_template.Rotation == PdfPageRotateAngle.RotateAngle90 )
        && wmf_template.templateSize.Width > 0 )
      {
        temp_bounds = new RectangleF( temp_bounds.X, temp_bounds.Y, wmf_template.templateSize.Height, wmf_template.templateSize.Width );
      }
    }

    // The location is set to zero so that Y counts how much of the shape is already drawn,
    // starting from the top.
    temp_bounds.Location = PointF.Empty;

    canvas_previous_result = new LayoutState();
    canvas_previous_result.Page = page;

    while( true )
    {
      is_break = OnBeginPageLayout( page, ref bounds );
      e = null;

      if( !is_break )
      {
        canvas_previous_result = DrawPage( page, bounds, temp_bounds, param );
        e = OnEndPageLayout( canvas_previous_result );
        is_break = e != null && e.Cancel;
      }

      // If the begin event cancels, the result from the previous pass is the one returned.
      if( canvas_previous_result.Finished || is_break )
        break;

      bounds = GetPageBounds( param );
      // The source rectangle moves down by the height drawn. For example, a 1000-high shape with
      // 700 drawn becomes Y=700, Height=300.
      temp_bounds = AdvanceBounds( temp_bounds, canvas_previous_result );

      if( e != null && e.NextPage != null )
        page = e.NextPage;
      else
        page = CreatePages( page );
    }

    return GetLayoutResult( canvas_previous_result );
  }

  protected override PdfLayoutResult LayoutHtml2( HtmlToPdfLayoutParams layoutParams )
  {
    PdfLayoutParams par = null;
    PdfPageBase page = null;
    RectangleF temp_bounds = RectangleF.Empty;
    RectangleF shape_bounds = RectangleF.Empty;

    PdfLayoutResult layout_result = null;

    LayoutState result = default( LayoutState );

    EndPageLayoutEventArgs e = null;
    bool is_break = false;
    int step = 0;
    float fv = 0;
    float overflow = 0;
    float requested_height = 0;
    float measured_height = 0;
    int vlen;
    float[] vertical_offsets;

    if( layoutParams == null ) throw new ArgumentNullException( "layoutParams" );

    par = new PdfLayoutParams();
    par.Bounds = layoutParams.Bounds;
    par.Format = layoutParams.Format;
    par.Page = layoutParams.Page;

    // With a single offset there is nothing to split, so the plain layout is used.
    if( layoutParams.VerticalOffsets.Length == 1 )
      return LayoutCore( par );

    page = layoutParams.Page;
    temp_bounds = layoutParams.Bounds;
    shape_bounds = GetShapeWidget().GetBounds();
    shape_bounds.Location = PointF.Empty;

    layout_result = null;
    result = new LayoutState();
    result.Page = page;

    // These fields keep their values between calls. They are reset only while the section still
    // has one page.
    if( layoutParams.Page.Section.Count == 1 )
    {
      offsetsExhausted = false;
      offsetIndex = 0;
      remainingHeight = 0f;
    }

    vlen = layoutParams.VerticalOffsets.Length;
    vertical_offsets = layoutParams.VerticalOffsets;

    for( int i = 0; i < vertical_offsets.Length; i++ )
    {
      fv = ( float )vertical_offsets[i];

      // The inner loop runs again when the next offset has the same value. After the offsets run
      // out, the index stays on the last one.
      while( layoutParams.VerticalOffsets[offsetIndex] == fv )
      {
        if( step == 0 )
        {
          // The first slice runs from the top of the bounds down to the offset. With Bounds.Y=50
          // and fv=300, the height is 250 and remainingHeight drops by 250.
          temp_bounds = new RectangleF( 0f, layoutParams.Bounds.Y, 0f, fv - layoutParams.Bounds.Y );
          remainingHeight -= fv - layoutParams.Bounds.Y;
        }
        else if( offsetsExhausted )
        {
          temp_bounds = RectangleF.Empty;
        }
        else
        {
          temp_bounds = new RectangleF( 0f, 0f, 0f, fv );
        }

        if( remainingHeight > 0 )
          temp_bounds.Height += remainingHeight;

        // The slice is capped at the page's client height, and the part cut off is kept in
        // overflow for the next page.
        if( temp_bounds.Height > page.GetClientSize().Height )
        {
          overflow = temp_bounds.Height - page.GetClientSize().Height;
          temp_bounds.Height = page.GetClientSize().Height;
        }
        else
          overflow = 0f;

        requested_height = temp_bounds.Height;
        is_break = OnBeginPageLayout( page, ref temp_bounds );
        e = null;

        if( fv < page.GetClientSize().Height && requested_height + overflow > page.GetClientSize().Height )
        {
          measured_height = MeasureHeight( temp_bounds, shape_bounds, page );
          // This sets the height to measured_height. The base MeasureHeight returns the height
          // unchanged, so the step only has an effect in an override.
          temp_bounds.Height -= temp_bounds.Height - measured_height;
        }

        if( !is_break )
        {
          result = DrawPage( page, temp_bounds, shape_bounds, par );
          e = OnEndPageLayout( result );
          is_break = e != null && e.Cancel;
        }

        // Whatever part of the slice was not drawn, plus the overflow, is carried over to the next
        // slice.
        remainingHeight = temp_bounds.Height - result.Bounds.Height;
        remainingHeight += overflow;

        if( result.Finished || is_break )
        {
          layout_result = GetLayoutResult( result );
          break;
        }

        temp_bounds = GetPageBounds( par );
        shape_bounds = AdvanceBounds( shape_bounds, result );

        if( e != null && e.NextPage != null )
          page = e.NextPage;
        else
          page = CreatePages( page );

        // If the slice ran past a page, its rest is drawn now, one page at a time. The sum is
        // rounded after each page so that fractions left over do not start one more page.
        if( fv < page.GetClientSize().Height && requested_height + remainingHeight > page.GetClientSize().Height )
        {
          remainingHeight += requested_height - measured_height;

          while( remainingHeight > 0 )
          {
            if( remainingHeight > page.GetClientSize().Height )
              temp_bounds = new RectangleF( 0f, 0f, 0f, page.GetClientSize().Height );
            else
              temp_bounds = new RectangleF( 0f, 0f, 0f, remainingHeight );

            result = DrawPage( page, temp_bounds, shape_bounds, par );

            shape_bounds.Y += result.Bounds.Height;
            shape_bounds.Height -= result.Bounds.Height;

            remainingHeight -= result.Bounds.Height;
            remainingHeight = ( float )Math.Round( remainingHeight );

            if( e != null && e.NextPage != null )
              page = e.NextPage;
            else
              page = CreatePages( page );
          }

          remainingHeight = 0f;
          overflow = 0f;
        }

        offsetIndex++;
        step++;

        // Once every offset has been used, the index is kept in range and later passes get an
        // empty slice.
        if( offsetIndex == vlen )
        {
          offsetIndex--;
          offsetsExhausted = true;
          remainingHeight = 0f;
        }
      }

      if( result.Finished )
        break;
    }

    // This is null if no pass finished or was cancelled.
    return layout_result;
  }

  /// <summary>
  /// Completes the bounds with the page's client size where width or height is not set.
  /// </summary>
  /// <param name="page">The page to draw on.</param>
  /// <param name="bounds">The bounds to complete.</param>
  /// <param name="size">Element's size.</param>
  /// <param name="layoutParameters">Drawing parameters.</param>
  protected virtual RectangleF ComputeBounds( PdfPageBase page, RectangleF bounds, RectangleF size, PdfLayoutParams layoutParameters )
  {
    if( page == null )
      throw new ArgumentNullException( "page" );

    // A width or height that is zero or less is filled in up to the edge of the client area. For
    // example, with a client width of 500 and X=20, the width becomes 480.
    SizeF clientSize = page.Canvas.ClientSize;
    bounds.Width = bounds.Width > 0 ? bounds.Width : clientSize.Width - bounds.X;
    bounds.Height = bounds.Height > 0 ? bounds.Height : clientSize.Height - bounds.Y;
    return bounds;
  }

  private PdfLayoutResult GetLayoutResult( LayoutState state )
  {
    return new PdfLayoutResult( state.Page, state.Bounds );
  }

  /// <summary>
  /// Draws element on a page and returns layout result.
  /// </summary>
  /// <param name="page">The page to draw on.</param>
  /// <param name="bounds">Element's bounds</param>
  /// <param name="size">Element's size.</param>
  /// <param name="layoutParameters">Drawing parameters.</param>
  private LayoutState DrawPage( PdfPageBase page, RectangleF bounds, RectangleF size, PdfLayoutParams layoutParameters )
  {
    if( page == null )
      throw new ArgumentNullException( "page" );

    if( layoutParameters == null )
      throw new ArgumentNullException( "page" );

    LayoutState result = new LayoutState();

    var newBounds = ComputeBounds( page, bounds, size, layoutParameters );

    float scaleX = 1f, scaleY = 1f;

    bool fits = Fits( newBounds, size );

    bool isOnePageLayout = layoutParameters.Format.Layout == PdfLayoutType.OnePage;

    // In one-page layout, the shape is scaled to fit the page area inside its margins. For
    // example, 612 wide minus two 36 margins leaves 540, so a shape 1080 wide gives scaleX = 0.5.
    if( isOnePageLayout && page.Section != null && page.Section.PageSettings != null
        && page.Section.PageSettings.Margins != null
        && size.Width > 0 && size.Height > 0 )
    {
      fits = true;

      SizeF pageSize = page.ActualSize;
      float pageWidth = pageSize.Width - page.Section.PageSettings.Margins.Left - page.Section.PageSettings.Margins.Right;
      pageSize = page.ActualSize;
      float pageHeight = pageSize.Height - page.Section.PageSettings.Margins.Top - page.Section.PageSettings.Margins.Bottom;

      scaleX = pageWidth / size.Width;
      scaleY = pageHeight / size.Height;
    }

    bool isFitElementPageBreak = layoutParameters.Format.Break == PdfLayoutBreakType.FitElement;

    bool isOtherPage = !ReferenceEquals( page, layoutParameters.Page );

    bool completed = false;

    // With the FitElement break, a shape that does not fit on the first page is not drawn there.
    // Its bounds stay unset and it is not finished, so the loop goes on to a new page, where it is
    // always drawn.
    if( !isFitElementPageBreak || fits || isOtherPage )
    {
      DrawShape( page.Canvas, newBounds, OffsetBounds( newBounds, size ), scaleX, scaleY );

      result.Bounds = LimitHeight( newBounds, size );
      // The 0.01 tolerance keeps float rounding from leaving a tiny piece that would start one
      // more page.
      completed = newBounds.Height + 0.01f >= size.Height;
    }

    // A one-page layout counts as finished after one pass, whether or not the shape was drawn in
    // full.
    result.Finished = completed || layoutParameters.Format.Layout == PdfLayoutType.OnePage;
    result.Page = page;

    return result;
  }

  private RectangleF AdvanceBounds( RectangleF bounds, LayoutState state )
  {
    var pr = state.Bounds;

    bounds.Y += pr.Height;
    bounds.Height -= pr.Height;

    return bounds;
  }

  private bool Fits( RectangleF bounds, RectangleF size )
  {
    // This uses the same 0.01 tolerance as the completion check in DrawPage.
    return size.Height <= bounds.Height + 0.01f;
  }

  private RectangleF OffsetBounds( RectangleF bounds, RectangleF size )
  {
    RectangleF result = bounds;
    // The shape is moved up by the height already drawn, so that part falls above the clip. For
    // example, with size.Y=300 it is drawn at -300.
    result.Y -= size.Y;
    result.Height += size.Y;

    return result;
  }

  private RectangleF LimitHeight( RectangleF bounds, RectangleF size )
  {
    RectangleF result = bounds;
    // The reported height is never more than the height of the shape still to be drawn.
    result.Height = Math.Min( result.Height, size.Height );

    return result;
  }

  private void DrawShape( PdfCanvas canvas, RectangleF clip, RectangleF bounds, float scaleX, float scaleY )
  {
    if( canvas == null )
      throw new ArgumentNullException( "canvas" );

    // The canvas state is saved and then restored in finally, so the clip and scale do not carry
    // over to later drawing on the same canvas.
    PdfGraphicsState state = canvas.Save();

    try
    {
      // The clip is set before the scale, so it is in unscaled page units, while the draw location
      // is scaled.
      canvas.SetClip( clip );

      if( scaleX != 1 || scaleY != 1 )
      {
        canvas.ScaleTransform( scaleX, scaleY );
      }

      GetShapeWidget().Draw( canvas, bounds.Location );
    }
    finally
    {
      canvas.Restore( state );
    }
  }

  private EndPageLayoutEventArgs OnEndPageLayout( LayoutState state )
  {
    EndPageLayoutEventArgs e = null;

    // This returns null when the end event is off, so callers check for null before they read
    // Cancel or NextPage.
    if( GetShapeWidget().RaiseEndPageLayout )
    {
      PdfLayoutResult result = GetLayoutResult( state );
      e = new EndPageLayoutEventArgs( result );
      GetShapeWidget().OnPageLayout( e );
    }
    return e;
  }

  private bool OnBeginPageLayout( PdfPageBase page, ref RectangleF bounds )
  {
    bool is_break = false;

    if( GetShapeWidget().RaiseBeginPageLayout )
    {
      BeginPageLayoutEventArgs e = new BeginPageLayoutEventArgs( bounds, page );

      GetShapeWidget().OnPageLayout( e );

      is_break = e.Cancel;
      // A handler can replace the bounds for this page and can cancel the layout.
      bounds = e.Bounds;
    }
    return is_break;
  }

  protected virtual float MeasureHeight( RectangleF bounds, RectangleF shapeBounds, PdfPageBase page )
  {
    // The base version trims nothing. Subclasses can return a smaller height to end a slice at a
    // suitable break point.
    return bounds.Height;
  }
}
