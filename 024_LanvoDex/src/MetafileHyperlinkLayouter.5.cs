/*
 * Splits a metafile across pages while laying it out, working in points but querying the
 * metafile's text and image region objects in pixels through a PdfUnitConvertor built from the
 * metafile's VerticalResolution. LayoutBounds first gets the base bounds, then moves the slice's
 * bottom to positions returned by TextRegions() and ImageRegions() when the layout format forbids
 * splitting text lines or images. After the height is settled, it turns the hyperlinks above the
 * cut into URI annotations on the page and calls ShiftHyperlinks so the remaining links move up
 * for the next slice. GetFittedHeight separately scans downward for a break position.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using System.Runtime.CompilerServices;
using LanvoDex;
using LanvoDex.Annotations;
using LanvoDex.Graphics;
using System.Collections.Generic;

/// <summary>
/// The laid-out widget must be a PdfMetafile, because every helper reads it through
/// CurrentMetafile().
/// </summary>
internal class MetafileHyperlinkLayouter : ShapeWidgetLayouter
{
  public MetafileHyperlinkLayouter(PdfMetafile metafile)
    : base(metafile)
  {
  }

  [SpecialName]
  public PdfMetafile CurrentMetafile()
  {
    // The as-cast yields null for any other widget type, and the helpers dereference it without
    // checking.
    return Widget() as PdfMetafile;
  }

  [SpecialName]
  private GraphicsState2 TextRegions()
  {
    return CurrentMetafile().TextRegions;
  }

  [SpecialName]
  private ContextHandle ImageRegions()
  {
    return CurrentMetafile().ImageRegions;
  }

  /// <summary>
  /// Expects links to hold the hyperlinks already placed on the current page; the caller's list is
  /// cleared.
  /// </summary>
  internal void ShiftHyperlinks(ArrayList links, float offset)
  {
    // Removes the placed links first, so only links still waiting for a later page get shifted.
    foreach (HtmlHyperlink link in links)
    {
      CurrentMetafile().HtmlHyperlinksCollection.Remove((object)link);
    }
    links.Clear();
    // The reassignment only changes the local reference; the snapshot lets the collection be
    // cleared and refilled while the loop runs.
    links = CurrentMetafile().HtmlHyperlinksCollection.Clone() as ArrayList;
    CurrentMetafile().HtmlHyperlinksCollection.Clear();
    foreach (HtmlHyperlink link in links)
    {
      RectangleF bounds = link.ela();
      // Moves each link up by the height already used, so its Y becomes relative to the top of the
      // next slice.
      float top = bounds.Y - offset;
      link.elb(new RectangleF(link.ela().X, top, link.ela().Width, link.ela().Height));
      CurrentMetafile().HtmlHyperlinksCollection.Add((object)link);
    }
  }

  protected override RectangleF LayoutBounds(PdfPageBase page, RectangleF shapeBounds, RectangleF currentBounds, PdfLayoutParams param)
  {
    if (param == null)
      throw new ArgumentNullException("");

    // The base bounds are the starting point that the region checks below can shorten or replace.
    RectangleF rectangle = base.PrepareBounds(page, shapeBounds, currentBounds, param);
    PdfMetafileLayoutFormat metafileLayoutFormat = param.Format as PdfMetafileLayoutFormat;
    // With no PdfMetafileLayoutFormat, text lines may be split and images may not, so only the
    // image block below runs.
    bool splitTextLines = metafileLayoutFormat != null ? metafileLayoutFormat.SplitTextLines : true;
    bool splitImages = metafileLayoutFormat != null ? metafileLayoutFormat.SplitImages : false;

    if (TextRegions() != null && !splitTextLines)
    {
      float position = currentBounds.Y + rectangle.Height;
      PdfUnitConvertor pdfUnitConvertor = new PdfUnitConvertor(CurrentMetafile().VerticalResolution);
      // The region objects work in pixels, so the point position is converted before each query
      // and back after it.
      position = pdfUnitConvertor.ConvertToPixels(position, PdfGraphicsUnit.Point);
      position = TextRegions().spq(position);
      // When the slice is taller than the page's client area, the position is queried again from 2
      // pixels higher.
      if (rectangle.Height > page.GetClientSize().Height)
      {
        position -= 2f;
        position = TextRegions().spq(position);
      }
      position = pdfUnitConvertor.ConvertFromPixels(position, PdfGraphicsUnit.Point);
      float height = position - currentBounds.Y;
      // The height is capped at the page's client height.
      rectangle.Height = page != null && page.GetClientSize().Height < height ? page.GetClientSize().Height : height;

      // A slice that does not start at the top can still run past the page. For example, Y 100
      // with height 800 on a client height of 842 gives a bottom of 900 and an overflow of 58. The
      // height becomes 742 and is then snapped to the text regions again.
      if (rectangle.Y != 0f)
      {
        float bottom = rectangle.Y + height;
        if (bottom > page.GetClientSize().Height)
        {
          float clientHeight = page.GetClientSize().Height;
          float overflow = bottom - clientHeight;
          rectangle.Height = height - overflow;
          position = currentBounds.Y + rectangle.Height;
          position = pdfUnitConvertor.ConvertToPixels(position, PdfGraphicsUnit.Point);
          position = TextRegions().spq(position);
          position = pdfUnitConvertor.ConvertFromPixels(position, PdfGraphicsUnit.Point);
          height = position - currentBounds.Y;
          rectangle.Height = page != null && page.GetClientSize().Height < height ? page.GetClientSize().Height : height;
        }
      }
    }

    if (ImageRegions() != null && !splitImages)
    {
      // Kept so the earlier height can be restored when the image query gives no usable break.
      float previousHeight = rectangle.Height;
      float position = currentBounds.Y + rectangle.Height;
      PdfUnitConvertor pdfUnitConvertor = new PdfUnitConvertor(CurrentMetafile().VerticalResolution);
      position = pdfUnitConvertor.ConvertToPixels(position, PdfGraphicsUnit.Point);
      position = ImageRegions().mtw(position);
      position = pdfUnitConvertor.ConvertFromPixels(position, PdfGraphicsUnit.Point);
      // When the snapped position differs from the original after rounding, it is floored to a
      // whole point.
      if (Math.Round((double)position) != Math.Round((double)(currentBounds.Y + rectangle.Height)))
        position = (float)Math.Floor((double)position);
      float height = position - currentBounds.Y;

      // A zero height, or a zero result from TextRegions().spq(), leaves the earlier height in
      // place.
      if (height == 0f || TextRegions().spq() == 0)
      {
        rectangle.Height = previousHeight;
      }
      else
      {
        PdfPageBase targetPage = param.Page;
        // The image-based height replaces the current one only when the current bounds are taller
        // than the target page.
        if (currentBounds.Height > targetPage.Size.Height)
          rectangle.Height = height;

        // After moving for images, the bottom is snapped to text again when text lines may not be
        // split.
        if (TextRegions() != null && !splitTextLines)
        {
          position = currentBounds.Y + rectangle.Height;
          position = pdfUnitConvertor.ConvertToPixels(position, PdfGraphicsUnit.Point);
          position = TextRegions().spq(position);
          position = pdfUnitConvertor.ConvertFromPixels(position, PdfGraphicsUnit.Point);
          height = position - currentBounds.Y;
          rectangle.Height = page != null && page.GetClientSize().Height < height ? page.GetClientSize().Height : height;
        }
        else
        {
          rectangle.Height = height;
        }
      }
    }

    ArrayList arrayList = new ArrayList();
    foreach (HtmlHyperlink link in CurrentMetafile().HtmlHyperlinksCollection)
    {
      float limit = rectangle.Height;
      // A link goes on this page only when its top lies above the slice height.
      if (limit > link.ela().Y)
      {
        PdfUriAnnotation pdfUriAnnotation = new PdfUriAnnotation(link.ela(), link.elb());
        // The zero border width keeps the annotation from drawing a visible frame.
        pdfUriAnnotation.Border.Width = 0f;
        page.AnnotationsWidget.Add(pdfUriAnnotation);
        arrayList.Add((object)link);
      }
    }
    ShiftHyperlinks(arrayList, rectangle.Height);
    return rectangle;
  }

  /// <summary>
  /// Tries heights from the integer part of bounds.Height down to 1 point. At each step it passes
  /// the position through TextRegions().sps and then through ImageRegions().mtx. A nonzero result
  /// from either query counts as a break. The height is then set to 1 point above that break, and
  /// the scan runs again from that height. The scan stops after two breaks, or after a pass that
  /// finds none; in that last case the height from the previous pass is returned.
  /// </summary>
  protected override float GetFittedHeight(RectangleF bounds, RectangleF currentBounds, PdfPageBase page)
  {
    RectangleF rectangle = bounds;
    int attempts = 0;
    bool found = false;
    float position = 0f;
    while (true)
    {
      int offset = (int)rectangle.Height;
      while (offset > 0)
      {
        position = currentBounds.Y + offset;
        PdfUnitConvertor pdfUnitConvertor = new PdfUnitConvertor(CurrentMetafile().VerticalResolution);
        position = pdfUnitConvertor.ConvertToPixels(position, PdfGraphicsUnit.Point);
        position = TextRegions().sps(position);
        position = pdfUnitConvertor.ConvertFromPixels(position, PdfGraphicsUnit.Point);
        bool textBreak = position != 0f;
        position = pdfUnitConvertor.ConvertToPixels(position, PdfGraphicsUnit.Point);
        // The image query receives the output of the text query, not the original position.
        position = ImageRegions().mtx(position);
        position = pdfUnitConvertor.ConvertFromPixels(position, PdfGraphicsUnit.Point);
        bool imageBreak = position != 0f;
        found = textBreak ? true : imageBreak;
        if (found)
        {
          position -= currentBounds.Y;
          rectangle.Height = position - 1f;
          attempts++;
          break;
        }
        offset--;
      }
      if (!found || attempts >= 2)
        break;
    }
    return rectangle.Height;
  }
}
