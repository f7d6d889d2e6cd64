/*
 * Lays out a PdfMetafile shape across pages, trimming the height chosen by the base layouter so
 * that text lines or images are not cut through unless the layout format allows it. ResolveBounds
 * converts the candidate bottom edge from points to pixels at the metafile's vertical resolution,
 * passes it through the text region collection's zjq or the image region collection's ryg, and
 * converts it back. It then turns each hyperlink above the resolved height into a page annotation
 * and, through OffsetHyperlinks, shifts the remaining links up by that height. MeasureHeight
 * searches downward for a cut point that the text or image regions report as nonzero.
 */
using System;
using LanvoDex;
using LanvoDex.Graphics;
using LanvoDex.Widget;
using LanvoDex.Annotations;
using System.Collections;
using System.Drawing;

internal class MetafileLayouter : ShapeLayouter
{
  public MetafileLayouter(PdfMetafile metafile)
   : base(metafile)
  {
  }

  /// <summary>
  /// Returns null when the widget given to the base is not a PdfMetafile; the region getters and
  /// hyperlink code dereference the result without a check.
  /// </summary>
  public PdfMetafile GetMetafile()
  {

    return ShapeWidget() as PdfMetafile;
  }

  private TextRegionCollection GetTextRegions()
  {

    return GetMetafile().TextRegions;
  }


  private ImageRegionCollection GetImageRegions()
  {

    return GetMetafile().ImageRegions;
  }

  /// <summary>
  /// Removes the given links from the metafile's collection, then rewrites each remaining link with
  /// its Y reduced by offset, e.g. a link at Y 900 with offset 600 moves to Y 300. The caller's
  /// list is cleared and stays empty, because the parameter is then reassigned to a local clone.
  /// </summary>
  internal void OffsetHyperlinks(ArrayList hyperlinks, float offset)
  {
    IEnumerator enumerator4 = hyperlinks.GetEnumerator();
    try
    {
        while ((enumerator4.MoveNext()))
        {
            HtmlHyperlink hyperlink = (HtmlHyperlink) enumerator4.Current;
            GetMetafile().HtmlHyperlinksCollection.Remove(hyperlink);
        }
    }
    finally
    {
        if ((enumerator4 is IDisposable) == true)
        {
            (enumerator4 as IDisposable).Dispose();
        }
    }
    hyperlinks.Clear();
    // The clone is iterated because the live collection is cleared and refilled in the loop below,
    // which would invalidate an enumerator over it.
    hyperlinks = GetMetafile().HtmlHyperlinksCollection.Clone() as ArrayList;
    GetMetafile().HtmlHyperlinksCollection.Clear();

    IEnumerator enumerator2 = hyperlinks.GetEnumerator();
    try
    {
        while (enumerator2.MoveNext())
        {
            HtmlHyperlink hyperlink = (HtmlHyperlink)enumerator2.Current;
            float num = hyperlink.guf().Y - offset;
            hyperlink.gug(
                new RectangleF(hyperlink.guf().X, num, hyperlink.guf().Width, hyperlink.guf().Height));
            GetMetafile().HtmlHyperlinksCollection.Add(hyperlink);
        }
    }
    finally
    {
        if (enumerator2 is IDisposable)
        {
            (enumerator2 as IDisposable).Dispose();
        }
    }
  }

  /// <summary>
  /// Starts from the base bounds and, per format, pulls the bottom edge to a value returned by the
  /// region collections. Without a PdfMetafileLayoutFormat, text lines may be split and images are
  /// kept whole.
  /// </summary>
  protected override RectangleF ResolveBounds(PdfPageBase page, RectangleF currentBounds, RectangleF shapeBounds, PdfLayoutParams param)
  {
    if (param == null) throw new ArgumentNullException("param");

    RectangleF ret = base.ResolveBounds(page, currentBounds, shapeBounds, param);

    PdfMetafileLayoutFormat format = param.Format as PdfMetafileLayoutFormat;
    bool splitTextLines = (format != null) ? format.SplitTextLines : true;
    bool splitImages = (format != null) ? format.SplitImages : false;

    if (GetTextRegions() != null && !splitTextLines)
    {

      // The bottom edge is converted to pixels at VerticalResolution before zjq and back to points
      // afterwards, so the result is measured in points again.
      float y = shapeBounds.Y + ret.Height;
      PdfUnitConvertor convertor = new PdfUnitConvertor(GetMetafile().VerticalResolution);

      y = convertor.ConvertToPixels(y, PdfGraphicsUnit.Point);
      y = GetTextRegions().zjq(y);
      // When the base height already exceeds the page client height, the edge is moved 2 pixels up
      // and passed through zjq a second time.
      if (ret.Height > page.GetClientSize().Height)
      {
        y = y - 2;
        y = GetTextRegions().zjq(y);
      }
      y = convertor.ConvertFromPixels(y, PdfGraphicsUnit.Point);
      float dif = y - shapeBounds.Y;
      ret.Height = (page != null && page.GetClientSize().Height < dif) ? page.GetClientSize().Height : dif;
      // For a shape not at Y 0 the cap alone can leave the bottom past the page: e.g. Y 100, dif
      // 750, client height 700 gives bottom 850, overflow 150 and height 600, which is then
      // snapped through zjq again and capped.
      if (ret.Y != 0)
      {
        float bottom = ret.Y + dif;
        if (bottom > page.GetClientSize().Height)
        {
          float clientHeight = page.GetClientSize().Height;
          float overflow = bottom - clientHeight;
          ret.Height = dif - overflow;
          y = shapeBounds.Y + ret.Height;
          y = convertor.ConvertToPixels(y, PdfGraphicsUnit.Point);
          y = GetTextRegions().zjq(y);
          y = convertor.ConvertFromPixels(y, PdfGraphicsUnit.Point);
          dif = y - shapeBounds.Y;
          ret.Height = (page != null && page.GetClientSize().Height < dif) ? page.GetClientSize().Height : dif;
        }
      }
    }
    if (GetImageRegions() != null && !splitImages)
    {
      // holder keeps the text-adjusted height so it can be restored when the image step finds no
      // change.
      float holder = ret.Height;
      float y = shapeBounds.Y + ret.Height;
      PdfUnitConvertor convertor = new PdfUnitConvertor(GetMetafile().VerticalResolution);

      y = convertor.ConvertToPixels(y, PdfGraphicsUnit.Point);
      y = GetImageRegions().ryg(y);
      y = convertor.ConvertFromPixels(y, PdfGraphicsUnit.Point);
      // Flooring applies only when ryg's result rounds to a different whole point than the
      // original edge, so an unchanged edge keeps its fraction.
      if (Math.Round(y) != Math.Round(shapeBounds.Y + ret.Height))
      {
        y = (float)Math.Floor(y);
      }
      float inc = y - shapeBounds.Y;
      // A zero increment, or a zero from the parameterless zjq, restores the height from before
      // the image step.
      if (inc == 0 || GetTextRegions().zjq() == 0)
      {
        ret.Height = holder;
      }
      else
      {
        PdfPageBase layoutPage = param.Page;
        if (shapeBounds.Height > layoutPage.Size.Height)
        {
          ret.Height = inc;
        }
        // When text lines may be split or there are no text regions, the image-based increment is
        // used; otherwise the edge from the current height is snapped through zjq again and capped
        // at the client height.
        if (GetTextRegions() == null || splitTextLines)
        {
          ret.Height = inc;
        }
        else
        {
          y = shapeBounds.Y + ret.Height;
          y = convertor.ConvertToPixels(y, PdfGraphicsUnit.Point);
          y = GetTextRegions().zjq(y);
          y = convertor.ConvertFromPixels(y, PdfGraphicsUnit.Point);
          inc = y - shapeBounds.Y;
          ret.Height = (page != null && page.GetClientSize().Height < inc) ? page.GetClientSize().Height : inc;
        }
      }
    }

    // Links are gathered first and removed afterwards, since OffsetHyperlinks rewrites the
    // collection being enumerated here.
    ArrayList toDelete = new ArrayList();
    IEnumerator enumerator3 = GetMetafile().HtmlHyperlinksCollection.GetEnumerator();
    try
    {
      while ((enumerator3.MoveNext()))
      {
        HtmlHyperlink link = (HtmlHyperlink)enumerator3.Current;
        // A link whose top Y is less than the resolved height becomes an annotation on this page
        // with border width 0, built from guf's rectangle and gug's value unchanged.
        if (ret.Height > link.guf().Y)
        {
          PdfUriAnnotation uriAnnotation = new PdfUriAnnotation(link.guf(), link.gug());
          uriAnnotation.Border.Width = 0;
          page.AnnotationsWidget.Add(uriAnnotation);
          toDelete.Add(link);
        }
      }
    }
    finally
    {
      if ((enumerator3 is IDisposable) == true)
      {
        (enumerator3 as IDisposable).Dispose();
      }
    }
    // The remaining links are moved up by the consumed height, so their Y is measured from the new
    // top.
    OffsetHyperlinks(toDelete, ret.Height);
    return ret;
  }

  /// <summary>
  /// Scans candidate heights from (int)rect.Height down to 1, e.g. 500.7 starts at 500, and stops
  /// at the first whose bottom edge gives a nonzero result from zjs or ryh. That edge minus
  /// shapeBounds.Y minus 1 becomes the new height, and a second pass starts from it; at most two
  /// passes run, and if the first pass finds nothing the input height is returned.
  /// </summary>
  protected override float MeasureHeight(RectangleF bounds, RectangleF shapeBounds, PdfPageBase page)
  {
    RectangleF rect = bounds;
    int passCount = 0;
    bool found = false;
    float retVal = 0;
    do
    {
      for (int answer = (int)rect.Height; answer > 0; answer--)
      {
        retVal = shapeBounds.Y + answer;
        PdfUnitConvertor convertor = new PdfUnitConvertor(GetMetafile().VerticalResolution);
        retVal = convertor.ConvertToPixels(retVal, PdfGraphicsUnit.Point);
        retVal = GetTextRegions().zjs(retVal);
        retVal = convertor.ConvertFromPixels(retVal, PdfGraphicsUnit.Point);
        bool validText = (retVal == 0) ? false : true;
        // ryh receives the zjs result rather than the candidate edge, so when zjs yields 0 the
        // image check starts from 0.
        retVal = convertor.ConvertToPixels(retVal, PdfGraphicsUnit.Point);
        retVal = GetImageRegions().ryh(retVal);
        retVal = convertor.ConvertFromPixels(retVal, PdfGraphicsUnit.Point);
        bool validImage = (retVal == 0) ? false : true;
        found = validText || validImage;
        if (found)
        {
          retVal -= shapeBounds.Y;
          rect.Height = retVal - 1;
          passCount++;
          break;
        }
      }
    } while (found && passCount < 2);
    return rect.Height;
  }
}
