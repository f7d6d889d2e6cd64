using System;
using LanvoDex;
using LanvoDex.Graphics;
using System.Collections;
using System.Drawing;
using LanvoDex.Annotations;

/// <summary>
/// Lays out the content of a Windows metafile on pages.
/// </summary>
internal class MetafileLayouter : ShapeWidgetLayouter
{
  /// <summary>
  /// Initializes a new instance of the
  /// <see cref="MetafileLayouter"/> class with the specified metafile.
  /// </summary>
  public MetafileLayouter(PdfMetafile metafile) : base(metafile)
  {
  }

  /// <summary>
  /// Gets the metafile that is associated with the layouter.
  /// </summary>
  public PdfMetafile Metafile
  {
    get
    {
      return ShapeWidget as PdfMetafile;
    }
  }

  /// <summary>
  /// Gets the internal text regions collection.
  /// </summary>
  private ObjectTable TextRegions
  {
    get { return Metafile.TextRegions; }
  }

  /// <summary>
  /// Gets the internal image regions collection.
  /// </summary>
  private ImageRegionCollection ImageRegions
  {
    get { return Metafile.ImageRegions; }
  }

  internal void ShiftHyperlinks(ArrayList removhypelinks, float shift)
  {
    foreach (HyperlinkItem link in removhypelinks)
    {
      this.Metafile.HtmlHyperlinksCollection.Remove(link);
    }
    removhypelinks.Clear();
    removhypelinks = this.Metafile.HtmlHyperlinksCollection.Clone() as ArrayList;

    this.Metafile.HtmlHyperlinksCollection.Clear();
    foreach (HyperlinkItem item in removhypelinks)
    {
      RectangleF bounds = item.Bounds;
      item.Bounds = new RectangleF(bounds.X, bounds.Y - shift, bounds.Width, bounds.Height);
      this.Metafile.HtmlHyperlinksCollection.Add(item);
    }
  }

  /// <summary>
  /// Draws the metafile content on the specified page.
  /// </summary>
  /// <param name="page">The page to be drawn on.</param>
  /// <param name="layoutArea">The layout area for the metafile.</param>
  /// <param name="cropArea">Area of the metafile to draw on the page.</param>
  /// <param name="layoutParameters">Specifies the layout requirements 
  /// for the metafile and specifies which page to begin drawing from.</param>
  /// <returns>A <see cref="RectangleF"/> whose height is the part of the
  /// metafile content that has been drawn on the page.</returns>
  protected override RectangleF LayoutContent(PdfPageBase page,
                                              RectangleF layoutArea,
                                              RectangleF cropArea,
                                              PdfLayoutParams layoutParameters)
  {
    if (null == layoutParameters)
    {
      throw new ArgumentNullException("RecordLayoutParams");
    }

    // Set-up the result rectangle.
    RectangleF result = base.LayoutContent(page,
                                           layoutArea,
                                           cropArea,
                                           layoutParameters);

    PdfLayoutFormat gfxLayoutFormat = layoutParameters.Format;
    PdfMetafileLayoutFormat layoutFormat = gfxLayoutFormat as
      PdfMetafileLayoutFormat;
    bool splitTextLines = (null != layoutFormat) ?
      layoutFormat.SplitTextLines : true;
    bool splitImages = (null != layoutFormat) ?
      layoutFormat.SplitImages : false;

    if (null != TextRegions && splitTextLines == false)
    {
      // Move the clip point back to the top of a text line that
      // would otherwise be split.
      float clipypoints;
      clipypoints = cropArea.Y + result.Height;

      //convert to pixels
      PdfUnitConvertor unitCvtr = new
        PdfUnitConvertor(Metafile.VerticalResolution);
      clipypoints = unitCvtr.ConvertToPixels(clipypoints,
        PdfGraphicsUnit.Point);
      clipypoints = TextRegions.GetClipPointShiftUp(clipypoints);
      if (result.Height > page.GetClientSize().Height)
      {
        clipypoints -= 2f;
        clipypoints = TextRegions.GetClipPointShiftUp(clipypoints);
      }
      clipypoints = unitCvtr.ConvertFromPixels(clipypoints,
        PdfGraphicsUnit.Point);
      float height = clipypoints - cropArea.Y;
      result.Height = (page != null && page.GetClientSize().Height < height) ?
        page.GetClientSize().Height : height;

      if (result.Y != 0)
      {
        float bottom = result.Y + height;
        if (bottom > page.GetClientSize().Height)
        {
          float diff = bottom - page.GetClientSize().Height;
          result.Height = height - diff;
          clipypoints = cropArea.Y + result.Height;
          clipypoints = unitCvtr.ConvertToPixels(clipypoints,
            PdfGraphicsUnit.Point);
          clipypoints = TextRegions.GetClipPointShiftUp(clipypoints);
          clipypoints = unitCvtr.ConvertFromPixels(clipypoints,
            PdfGraphicsUnit.Point);
          height = clipypoints - cropArea.Y;
          result.Height = (page != null && page.GetClientSize().Height < height) ?
            page.GetClientSize().Height : height;
        }
      }
    }

    if (null != ImageRegions && splitImages == false)
    {
      float tmpresult = result.Height;
      float clipypoints = cropArea.Y + result.Height;
      PdfUnitConvertor unitCvtr = new PdfUnitConvertor(
        Metafile.VerticalResolution);
      clipypoints = unitCvtr.ConvertToPixels(clipypoints,
        PdfGraphicsUnit.Point);
      clipypoints = ImageRegions.GetClipPointShiftUp(clipypoints);
      clipypoints = unitCvtr.ConvertFromPixels(clipypoints,
        PdfGraphicsUnit.Point);
      if (System.Math.Round(clipypoints) !=
        System.Math.Round(cropArea.Y + result.Height))
      {
        clipypoints = (float)System.Math.Floor(clipypoints);
      }
      float height = clipypoints - cropArea.Y;
      if (height == 0 || TextRegions.Count == 0)
      {
        result.Height = tmpresult;
      }
      else
      {
        if (cropArea.Height > layoutParameters.Page.Size.Height)
        {
          result.Height = height;
        }
        if (null != TextRegions && splitTextLines == false)
        {
          clipypoints = cropArea.Y + result.Height;
          clipypoints = unitCvtr.ConvertToPixels(clipypoints,
            PdfGraphicsUnit.Point);
          clipypoints = TextRegions.GetClipPointShiftUp(clipypoints);
          clipypoints = unitCvtr.ConvertFromPixels(clipypoints,
            PdfGraphicsUnit.Point);
          height = clipypoints - cropArea.Y;
          result.Height = (page != null && page.GetClientSize().Height < height) ?
            page.GetClientSize().Height : height;
        }
        else
        {
          result.Height = height;
        }
      }
    }

    ArrayList removhypelinks = new ArrayList();
    foreach (HyperlinkItem item in this.Metafile.HtmlHyperlinksCollection)
    {
      if (result.Height > item.Bounds.Y)
      {
        PdfUriAnnotation annotation = new PdfUriAnnotation(item.Bounds, item.Uri);
        annotation.Border.Width = 0;
        page.AnnotationsWidget.Add(annotation);
        removhypelinks.Add(item);
      }
    }
    ShiftHyperlinks(removhypelinks, result.Height);
    return result;
  }

  /// <summary>
  /// Finds the height of the metafile content that can be laid out
  /// without clipping text lines or images.
  /// </summary>
  /// <param name="clipArea">A rectangle that specifies the area that should 
  /// be laid out with the metafile content.</param>
  /// <param name="crop">A rectangle that specifies the area to draw.</param>
  /// <param name="container">The container on which to draw.</param>
  /// <returns>The height that can be used.</returns>
  protected override float FitHeight(RectangleF clipArea,
                                     RectangleF crop,
                                     PdfPageBase container)
  {
    RectangleF retval = clipArea;
    int lineCount = 0;
    bool shiftUp = false;
    float clipypoints = 0f;

    do
    {
      shiftUp = false;
      int shiftUpPoints = (int)retval.Height;
      // shift up by 1 point until a clip point is found
      while (shiftUpPoints > 0)
      {
        clipypoints = crop.Y + shiftUpPoints;
        PdfUnitConvertor unitCvtr = new PdfUnitConvertor(Metafile.VerticalResolution);
        clipypoints = unitCvtr.ConvertToPixels(clipypoints, PdfGraphicsUnit.Point);
        clipypoints = TextRegions.FindClipPoint(clipypoints);
        clipypoints = unitCvtr.ConvertFromPixels(clipypoints, PdfGraphicsUnit.Point);
        bool skiplines = (clipypoints != 0);
        clipypoints = unitCvtr.ConvertToPixels(clipypoints, PdfGraphicsUnit.Point);
        clipypoints = ImageRegions.FindClipPoint(clipypoints);
        clipypoints = unitCvtr.ConvertFromPixels(clipypoints, PdfGraphicsUnit.Point);
        bool skipimages = (clipypoints != 0);

        shiftUp = skiplines || skipimages;
        if (shiftUp)
        {
          clipypoints -= crop.Y;
          retval.Height = clipypoints - 1f;
          lineCount++;
          break;
        }
        shiftUpPoints--;
      }
    } while (shiftUp && lineCount < 2);

    return retval.Height;
  }
}
