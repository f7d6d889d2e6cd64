/*
 * Works out how much of a metafile fits on the current page and turns the metafile's hyperlinks
 * into page annotations. CompleteBounds starts from the base bounds. Unless the layout format
 * allows splitting, it moves the bottom edge to a position produced by the metafile's text and
 * image regions. It then writes every hyperlink starting above that height onto the page. Finally
 * it calls RestoreHyperlinks, so the remaining links are measured from the top of the next
 * portion.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Runtime.CompilerServices;
using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.Annotations;
using LanvoDex.Graphics;

internal class MetafileHyperlinkLayouter : ShapeWidgetLayouter {
    public MetafileHyperlinkLayouter(PdfMetafile metafile) : base(metafile) {
    }

    /// <summary>
    /// Casts the widget with as, so this yields null when the widget is not a PdfMetafile; every
    /// other member reaches the metafile through it.
    /// </summary>
    [SpecialName]
    public PdfMetafile Metafile() {
        return GetWidget() as PdfMetafile;
    }

    [SpecialName]
    private DrawingObject GetTextRegions() {
        return Metafile().TextRegions;
    }

    [SpecialName]
    private ImageRegionCollection GetImageRegions() {
        return Metafile().ImageRegions;
    }

    /// <summary>
    /// Removes the links already written to this page, then rebuilds the collection from a clone
    /// with each remaining link moved up by offset; e.g. Y 900 with offset 700 becomes Y 200. The
    /// clone is iterated because the live collection is cleared and refilled inside the loop, and
    /// the caller's list ends up empty.
    /// </summary>
    internal void RestoreHyperlinks(ArrayList links, float offset) {
        foreach (HyperlinkElement link in links) {
            Metafile().HtmlHyperlinksCollection.Remove(link);
        }
        links.Clear();
        links = Metafile().HtmlHyperlinksCollection.Clone() as ArrayList;
        Metafile().HtmlHyperlinksCollection.Clear();
        foreach (HyperlinkElement link in links) {
            RectangleF bounds = link.gtp();
            link.gtq(new RectangleF(bounds.X, bounds.Y - offset, bounds.Width, bounds.Height));
            Metafile().HtmlHyperlinksCollection.Add(link);
        }
    }

    protected override RectangleF CompleteBounds(PdfPageBase page, RectangleF currentBounds, RectangleF shapeBounds, PdfLayoutParams param) {
        if (param == null) {
            // A null param is rejected before the base call, since its Format and Page are read
            // below.
            throw new ArgumentNullException(PdfNamedAction.b("", 0));
        }
        RectangleF result = base.CompleteBounds(page, currentBounds, shapeBounds, param);
        PdfMetafileLayoutFormat format = param.Format as PdfMetafileLayoutFormat;
        // Without a metafile format, text lines may be split across pages but images may not.
        bool splitTextLines = format != null ? format.SplitTextLines : true;
        bool splitImages = format != null ? format.SplitImages : false;

        PdfUnitConvertor textConvertor = null;
        if (GetTextRegions() != null && !splitTextLines) {
            float bottom = shapeBounds.Y + result.Height;
            // Region lookups work in pixels at the metafile's vertical resolution, so the bottom
            // edge goes from points to pixels, through zix, and back.
            textConvertor = new PdfUnitConvertor(Metafile().VerticalResolution);
            bottom = textConvertor.ConvertToPixels(bottom, PdfGraphicsUnit.Point);
            bottom = GetTextRegions().zix(bottom);
            // When the height exceeds the page's client height, the bottom is stepped up 2 pixels
            // and passed through zix again.
            if (result.Height > page.GetClientSize().Height) {
                bottom -= 2f;
                bottom = GetTextRegions().zix(bottom);
            }
            bottom = textConvertor.ConvertFromPixels(bottom, PdfGraphicsUnit.Point);
            float height = bottom - shapeBounds.Y;
            result.Height = page != null && page.GetClientSize().Height < height ? page.GetClientSize().Height : height;
            // For bounds not at the top of the page, the part past the client height is trimmed
            // and the bottom re-snapped; e.g. Y 100, height 700 and client 750 give overflow 50,
            // height 650.
            if (result.Y != 0f) {
                float end = result.Y + height;
                if (end > page.GetClientSize().Height) {
                    float clientHeight = page.GetClientSize().Height;
                    float overflow = end - clientHeight;
                    result.Height = height - overflow;
                    bottom = shapeBounds.Y + result.Height;
                    bottom = textConvertor.ConvertToPixels(bottom, PdfGraphicsUnit.Point);
                    bottom = GetTextRegions().zix(bottom);
                    bottom = textConvertor.ConvertFromPixels(bottom, PdfGraphicsUnit.Point);
                    height = bottom - shapeBounds.Y;
                    result.Height = page != null && page.GetClientSize().Height < height ? page.GetClientSize().Height : height;
                }
            }
        }

        if (GetImageRegions() != null && !splitImages) {
            float previousHeight = result.Height;
            float bottom = shapeBounds.Y + result.Height;
            PdfUnitConvertor imageConvertor = new PdfUnitConvertor(Metafile().VerticalResolution);
            bottom = imageConvertor.ConvertToPixels(bottom, PdfGraphicsUnit.Point);
            bottom = GetImageRegions().rxq(bottom);
            bottom = imageConvertor.ConvertFromPixels(bottom, PdfGraphicsUnit.Point);
            // If the snapped bottom rounds differently from the unsnapped one, it is floored; e.g.
            // 480.6 against 500.2 rounds to 481 and 500, so 480 is used.
            if (Math.Round((double)bottom) != Math.Round((double)(shapeBounds.Y + result.Height))) {
                bottom = (float)Math.Floor((double)bottom);
            }
            float height = bottom - shapeBounds.Y;
            // A zero height, or zix() returning 0, restores the height from before the image step.
            if (height == 0f || GetTextRegions().zix() == 0) {
                result.Height = previousHeight;
            } else {
                PdfPageBase layoutPage = param.Page;
                // The image-based height replaces the result only when the shape is taller than
                // the layout page.
                if (shapeBounds.Height > layoutPage.Size.Height) {
                    result.Height = height;
                }
                if (GetTextRegions() != null && !splitTextLines) {
                    bottom = shapeBounds.Y + result.Height;
                    bottom = imageConvertor.ConvertToPixels(bottom, PdfGraphicsUnit.Point);
                    bottom = GetTextRegions().zix(bottom);
                    bottom = imageConvertor.ConvertFromPixels(bottom, PdfGraphicsUnit.Point);
                    height = bottom - shapeBounds.Y;
                    result.Height = page != null && page.GetClientSize().Height < height ? page.GetClientSize().Height : height;
                } else {
                    result.Height = height;
                }
            }
        }

        ArrayList addedLinks = new ArrayList();
        foreach (HyperlinkElement link in Metafile().HtmlHyperlinksCollection) {
            // Links whose top lies above the final height go onto this page as borderless URI
            // annotations.
            if (result.Height > link.gtp().Y) {
                PdfUriAnnotation annotation = new PdfUriAnnotation(link.gtp(), link.gtq());
                annotation.Border.Width = 0f;
                page.AnnotationsWidget.Add(annotation);
                addedLinks.Add(link);
            }
        }
        RestoreHyperlinks(addedLinks, result.Height);
        return result;
    }

    protected override float GetHeight(RectangleF currentBounds, RectangleF shapeBounds, PdfPageBase page) {
        RectangleF bounds = currentBounds;
        int passes = 0;
        bool inRegion = false;
        float y = 0f;
        do {
            inRegion = false;
            // Probes downward from the truncated height one point at a time. The image check
            // receives y as returned by the text check. The first nonzero hit sets the height one
            // point above it and restarts the scan, at most twice in all. With no hit,
            // currentBounds.Height is returned.
            for (int offset = (int)bounds.Height; offset > 0; offset--) {
                y = shapeBounds.Y + offset;
                PdfUnitConvertor convertor = new PdfUnitConvertor(Metafile().VerticalResolution);
                y = convertor.ConvertToPixels(y, PdfGraphicsUnit.Point);
                y = GetTextRegions().ziz(y);
                y = convertor.ConvertFromPixels(y, PdfGraphicsUnit.Point);
                bool inTextRegion = y != 0f;
                y = convertor.ConvertToPixels(y, PdfGraphicsUnit.Point);
                y = GetImageRegions().rxr(y);
                y = convertor.ConvertFromPixels(y, PdfGraphicsUnit.Point);
                bool inImageRegion = y != 0f;
                inRegion = inTextRegion || inImageRegion;
                if (inRegion) {
                    y -= shapeBounds.Y;
                    bounds.Height = y - 1f;
                    passes++;
                    break;
                }
            }
        } while (inRegion && passes < 2);
        return bounds.Height;
    }
}
