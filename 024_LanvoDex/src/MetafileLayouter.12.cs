/*
 * Lays a metafile out across pages while keeping text lines and images whole unless the layout
 * format allows splitting. GetPageBounds starts from the base bounds and moves the bottom edge to
 * a boundary found by the text and image region caches. It does this in pixels at the metafile's
 * vertical resolution, then converts back to points. It then turns the hyperlinks above the cut
 * into link annotations on the page and shifts the rest up for the next page. GetElementHeight
 * runs a separate downward search for a content boundary.
 */
using System;
using System.Collections;
using System.Drawing;
using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.Annotations;
using LanvoDex.Graphics;

internal class MetafileLayouter : ShapeWidgetLayout
{
  public MetafileLayouter(PdfMetafile metafile)
    : base(metafile)
  {
  }

  public PdfMetafile Metafile
  {
    get
    {
      return Widget as PdfMetafile;
    }
  }

  private ObjectCache TextRegions
  {
    get
    {
      return Metafile.TextRegions;
    }
  }

  private BrushCache ImageRegions
  {
    get
    {
      return Metafile.ImageRegions;
    }
  }

  /// <summary>
  /// Removes the already placed links from the collection and clears the caller's list. It then
  /// rebuilds the collection from a copy, with each remaining link moved up by offset; a link at Y
  /// 900 with offset 700 ends at Y 200. Reassigning links changes only the local variable.
  /// </summary>
  internal void RepositionHyperlinks(ArrayList links, float offset)
  {
    foreach (HtmlHyperlink link in links)
    {
      Metafile.HtmlHyperlinksCollection.Remove(link);
    }
    links.Clear();
    links = Metafile.HtmlHyperlinksCollection.Clone() as ArrayList;
    Metafile.HtmlHyperlinksCollection.Clear();
    foreach (HtmlHyperlink link in links)
    {
      float top = link.gua().Y - offset;
      link.gub(new RectangleF(link.gua().X, top, link.gua().Width, link.gua().Height));
      Metafile.HtmlHyperlinksCollection.Add(link);
    }
  }

  protected override RectangleF GetPageBounds(PdfPageBase page, RectangleF currentBounds, RectangleF shapeLayoutBounds, PdfLayoutParams param)
  {
    if (param == null)
    {
      throw new ArgumentNullException(PdfNamedAction.b("", 13));
    }
    RectangleF bounds = base.GetPageBounds(page, currentBounds, shapeLayoutBounds, param);
    PdfTextLayout layout = param.Format;
    PdfMetafileLayoutFormat format = layout as PdfMetafileLayoutFormat;
    // Without a PdfMetafileLayoutFormat, text lines may split while images are kept whole.
    bool splitTextLines = format == null ? true : format.SplitTextLines;
    bool splitImages = format == null ? false : format.SplitImages;

    if (TextRegions != null && !splitTextLines)
    {
      // The proposed bottom is snapped by TextRegions.zjq in pixel space. When the content is
      // taller than the page client area, the snap is retried 2 pixels higher, and the result is
      // clamped to the client height.
      float textBottom = shapeLayoutBounds.Y + bounds.Height;
      PdfUnitConvertor textConvertor = new PdfUnitConvertor(Metafile.VerticalResolution);
      textBottom = textConvertor.ConvertToPixels(textBottom, PdfGraphicsUnit.Point);
      textBottom = TextRegions.zjq(textBottom);
      if (bounds.Height > page.GetClientSize().Height)
      {
        textBottom -= 2f;
        textBottom = TextRegions.zjq(textBottom);
      }
      textBottom = textConvertor.ConvertFromPixels(textBottom, PdfGraphicsUnit.Point);
      float textHeight = textBottom - shapeLayoutBounds.Y;
      bounds.Height = (page != null && page.GetClientSize().Height < textHeight) ? page.GetClientSize().Height : textHeight;
      // A block that does not start at the top can still overflow. With Y 100, text height 750 and
      // client height 792, the bottom at 850 overflows by 58, so the height becomes 692 and is
      // snapped and clamped again.
      if (bounds.Y != 0f)
      {
        float overallBottom = bounds.Y + textHeight;
        if (overallBottom > page.GetClientSize().Height)
        {
          float clientHeight = page.GetClientSize().Height;
          float overflow = overallBottom - clientHeight;
          bounds.Height = textHeight - overflow;
          textBottom = shapeLayoutBounds.Y + bounds.Height;
          textBottom = textConvertor.ConvertToPixels(textBottom, PdfGraphicsUnit.Point);
          textBottom = TextRegions.zjq(textBottom);
          textBottom = textConvertor.ConvertFromPixels(textBottom, PdfGraphicsUnit.Point);
          textHeight = textBottom - shapeLayoutBounds.Y;
          bounds.Height = (page != null && page.GetClientSize().Height < textHeight) ? page.GetClientSize().Height : textHeight;
        }
      }
    }

    if (ImageRegions != null && !splitImages)
    {
      float previousHeight = bounds.Height;
      float imageBottom = shapeLayoutBounds.Y + bounds.Height;
      PdfUnitConvertor imageConvertor = new PdfUnitConvertor(Metafile.VerticalResolution);
      imageBottom = imageConvertor.ConvertToPixels(imageBottom, PdfGraphicsUnit.Point);
      imageBottom = ImageRegions.ryj(imageBottom);
      imageBottom = imageConvertor.ConvertFromPixels(imageBottom, PdfGraphicsUnit.Point);
      // When the snapped bottom rounds to a different point than the unsnapped one, it is floored
      // to a whole point.
      if (Math.Round(imageBottom) != Math.Round(shapeLayoutBounds.Y + bounds.Height))
      {
        imageBottom = (float)Math.Floor(imageBottom);
      }
      float imageHeight = imageBottom - shapeLayoutBounds.Y;
      // A zero image height, or zjq() on the text cache returning 0, restores the height from
      // before the image step.
      if (imageHeight == 0f || TextRegions.zjq() == 0)
      {
        bounds.Height = previousHeight;
      }
      else
      {
        PdfPageBase layoutPage = param.Page;
        if (shapeLayoutBounds.Height > layoutPage.Size.Height)
        {
          bounds.Height = imageHeight;
        }
        // When text may split or there is no text cache, the image boundary decides the height.
        // Otherwise the current bottom is snapped to a text boundary once more and clamped, so the
        // cut suits both.
        if (TextRegions == null || splitTextLines)
        {
          bounds.Height = imageHeight;
        }
        else
        {
          imageBottom = shapeLayoutBounds.Y + bounds.Height;
          imageBottom = imageConvertor.ConvertToPixels(imageBottom, PdfGraphicsUnit.Point);
          imageBottom = TextRegions.zjq(imageBottom);
          imageBottom = imageConvertor.ConvertFromPixels(imageBottom, PdfGraphicsUnit.Point);
          imageHeight = imageBottom - shapeLayoutBounds.Y;
          bounds.Height = (page != null && page.GetClientSize().Height < imageHeight) ? page.GetClientSize().Height : imageHeight;
        }
      }
    }

    // A link goes on this page, as an annotation with a zero-width border, when its top lies above
    // the cut. Link positions are measured from the top of the remaining content, which
    // RepositionHyperlinks keeps true by shifting the other links up by the used height.
    ArrayList addedLinks = new ArrayList();
    foreach (HtmlHyperlink link in Metafile.HtmlHyperlinksCollection)
    {
      if (bounds.Height > link.gua().Y)
      {
        PdfUriAnnotation annotation = new PdfUriAnnotation(link.gua(), link.gub());
        annotation.Border.Width = 0f;
        page.AnnotationsWidget.Add(annotation);
        addedLinks.Add(link);
      }
    }
    RepositionHyperlinks(addedLinks, bounds.Height);
    return bounds;
  }

  /// <summary>
  /// Scans offsets from the current height down to 1 for a point where the text cache zjs, or the
  /// image cache ryk, returns a nonzero position; zero from both means no boundary there. A hit
  /// sets the height to one point above it, and the scan repeats at most twice. With Y 0 and height
  /// 500, hits at 480 and then 470 give 479 and 469. A scan with no hit returns the current height.
  /// </summary>
  protected override float GetElementHeight(RectangleF currentBounds, RectangleF shapeBounds, PdfPageBase page)
  {
    RectangleF bounds = currentBounds;
    int passes = 0;
    bool found = false;
    float position = 0f;
    while (true)
    {
      found = false;
      for (int offset = (int)bounds.Height; offset > 0; offset--)
      {
        position = shapeBounds.Y + offset;
        PdfUnitConvertor convertor = new PdfUnitConvertor(Metafile.VerticalResolution);
        position = convertor.ConvertToPixels(position, PdfGraphicsUnit.Point);
        position = TextRegions.zjs(position);
        position = convertor.ConvertFromPixels(position, PdfGraphicsUnit.Point);
        bool textFound = !(position == 0f);
        // The image lookup starts from the text result, not from the raw offset.
        position = convertor.ConvertToPixels(position, PdfGraphicsUnit.Point);
        position = ImageRegions.ryk(position);
        position = convertor.ConvertFromPixels(position, PdfGraphicsUnit.Point);
        bool imageFound = !(position == 0f);
        found = textFound || imageFound;
        if (found)
        {
          position -= shapeBounds.Y;
          bounds.Height = position - 1f;
          passes++;
          break;
        }
      }
      if (!found || passes >= 2)
      {
        return bounds.Height;
      }
    }
  }
}
