/*
 * Lays out a metafile widget across pages. It shortens each cut from the base layouter so that
 * text lines and images stay whole unless the layout format allows splitting them. Heights go to
 * pixels at the metafile's vertical resolution, are snapped by the text and image region stores,
 * and then return to points. After the cut, hyperlinks above it become URI annotations on the
 * page, and the rest shift up by the cut height for the next page.
 */
using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.Annotations;
using LanvoDex.Graphics;
using System;
using System.Collections;
using System.Drawing;

internal class MetafileLayouter : ShapeWidgetLayouter
{
  public MetafileLayouter(PdfMetafile metafile)
    : base(metafile)
  {
  }

  public PdfMetafile Metafile
  {
    get { return this.GetWidget() as PdfMetafile; }
  }

  private PenStore TextRegions
  {
    get { return this.Metafile.TextRegions; }
  }

  private BrushStore ImageRegions
  {
    get { return this.Metafile.ImageRegions; }
  }

  /// <summary>
  /// Removes the placed links and clears the caller's list, then rebuilds the collection from a
  /// snapshot with each Y reduced by offset: a link at Y 900 with offset 700 moves to 200.
  /// </summary>
  internal void RepositionHyperlinks(ArrayList links, float offset)
  {
    foreach (HyperlinkItem link in links)
      this.Metafile.HtmlHyperlinksCollection.Remove(link);
    links.Clear();
    links = this.Metafile.HtmlHyperlinksCollection.Clone() as ArrayList;
    this.Metafile.HtmlHyperlinksCollection.Clear();
    foreach (HyperlinkItem link in links)
    {
      RectangleF linkBounds = link.hpj();
      float y = linkBounds.Y - offset;
      link.hpk(new RectangleF(link.hpj().X, y, link.hpj().Width, link.hpj().Height));
      this.Metafile.HtmlHyperlinksCollection.Add(link);
    }
  }

  protected override RectangleF ResolveBounds(PdfPageBase page, RectangleF currentBounds, RectangleF bounds, PdfLayoutParams param)
  {
    if (param == null)
      throw new ArgumentNullException(PdfNamedAction.b("", 7));
    RectangleF result = base.ResolveBounds(page, currentBounds, bounds, param);
    PdfMetafileLayoutFormat format = param.Format as PdfMetafileLayoutFormat;
    // With no metafile format, text lines are kept whole and images may be split.
    bool splitTextLines = format == null || format.SplitTextLines;
    bool splitImages = format != null && format.SplitImages;

    if (this.TextRegions != null && !splitTextLines)
    {
      float y = bounds.Y + result.Height;
      PdfUnitConvertor convertor = new PdfUnitConvertor(this.Metafile.VerticalResolution);
      y = convertor.ConvertToPixels(y, PdfGraphicsUnit.Point);
      // If the snapped cut is still taller than the page's client area, it backs off 2 pixels and
      // snaps again.
      y = this.TextRegions.abzf(y);
      if (result.Height > page.GetClientSize().Height)
      {
        y -= 2f;
        y = this.TextRegions.abzf(y);
      }
      y = convertor.ConvertFromPixels(y, PdfGraphicsUnit.Point);
      float height = y - bounds.Y;
      result.Height = page != null && page.GetClientSize().Height < height ? page.GetClientSize().Height : height;
      if (result.Y != 0f)
      {
        // A result that does not start at the top is trimmed by its overflow and snapped again: Y
        // 100, height 800 and client height 842 give an overflow of 58 and a height of 742.
        float bottom = result.Y + height;
        if (bottom > page.GetClientSize().Height)
        {
          float clientHeight = page.GetClientSize().Height;
          float overflow = bottom - clientHeight;
          result.Height = height - overflow;
          y = bounds.Y + result.Height;
          y = convertor.ConvertToPixels(y, PdfGraphicsUnit.Point);
          y = this.TextRegions.abzf(y);
          y = convertor.ConvertFromPixels(y, PdfGraphicsUnit.Point);
          height = y - bounds.Y;
          result.Height = page != null && page.GetClientSize().Height < height ? page.GetClientSize().Height : height;
        }
      }
    }

    if (this.ImageRegions != null && !splitImages)
    {
      float y = bounds.Y + result.Height;
      PdfUnitConvertor convertor = new PdfUnitConvertor(this.Metafile.VerticalResolution);
      y = convertor.ConvertToPixels(y, PdfGraphicsUnit.Point);
      y = this.ImageRegions.tnc(y);
      y = convertor.ConvertFromPixels(y, PdfGraphicsUnit.Point);
      // The value is floored only when the image snap moved the bottom to a different rounded
      // point.
      if (Math.Round((double) y) != Math.Round((double) (bounds.Y + result.Height)))
        y = (float) Math.Floor((double) y);
      float height = y - bounds.Y;
      if (height != 0f && this.TextRegions.abzd() != 0)
      {
        PdfPageBase targetPage = param.Page;
        if (bounds.Height > targetPage.Size.Height)
          result.Height = height;
        // When lines are kept whole, the text snap runs again from the current result; otherwise
        // the image height is used directly.
        if (this.TextRegions != null && !splitTextLines)
        {
          y = bounds.Y + result.Height;
          y = convertor.ConvertToPixels(y, PdfGraphicsUnit.Point);
          y = this.TextRegions.abzf(y);
          y = convertor.ConvertFromPixels(y, PdfGraphicsUnit.Point);
          height = y - bounds.Y;
          result.Height = page != null && page.GetClientSize().Height < height ? page.GetClientSize().Height : height;
        }
        else
        {
          result.Height = height;
        }
      }
    }

    ArrayList placedLinks = new ArrayList();
    // Links whose top lies above the cut become borderless URI annotations and are gathered for
    // removal.
    foreach (HyperlinkItem link in this.Metafile.HtmlHyperlinksCollection)
    {
      if (result.Height > link.hpj().Y)
      {
        PdfUriAnnotation annotation = new PdfUriAnnotation(link.hpj(), link.hpk());
        annotation.Border.Width = 0f;
        page.AnnotationsWidget.Add(annotation);
        placedLinks.Add(link);
      }
    }
    this.RepositionHyperlinks(placedLinks, result.Height);
    return result;
  }

  /// <summary>
  /// Scans the bottom edge down one point at a time; the text store's result is fed on through the
  /// image store, and a nonzero result from either check marks a cut.
  /// </summary>
  protected override float GetItemHeight(RectangleF currentBounds, RectangleF bounds, PdfPageBase page)
  {
    RectangleF result = currentBounds;
    int passes = 0;
    bool cutFound = false;
    while (true)
    {
      int height = (int) result.Height;
      while (height > 0)
      {
        float y = bounds.Y + height;
        PdfUnitConvertor convertor = new PdfUnitConvertor(this.Metafile.VerticalResolution);
        y = convertor.ConvertToPixels(y, PdfGraphicsUnit.Point);
        y = this.TextRegions.abzd(y);
        y = convertor.ConvertFromPixels(y, PdfGraphicsUnit.Point);
        bool textCut = y != 0f;
        y = convertor.ConvertToPixels(y, PdfGraphicsUnit.Point);
        y = this.ImageRegions.tnd(y);
        y = convertor.ConvertFromPixels(y, PdfGraphicsUnit.Point);
        bool imageCut = y != 0f;
        cutFound = textCut || imageCut;
        if (cutFound)
        {
          // A cut sets the height one point above it, relative to bounds.Y, and the scan restarts
          // from there. The height is returned after two cuts or after a full scan that finds
          // none.
          y -= bounds.Y;
          result.Height = y - 1f;
          ++passes;
          break;
        }
        --height;
      }
      if (!cutFound || passes >= 2)
        return result.Height;
    }
  }
}
