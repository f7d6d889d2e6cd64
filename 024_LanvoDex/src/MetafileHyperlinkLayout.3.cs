/// <summary>
/// Lays out a metafile shape page by page, shortening each page's slice so that text lines or
/// images are not cut when the layout format forbids splitting them. LayoutElement takes the base
/// paint bounds and converts the bottom edge to pixels at the metafile's vertical resolution. It
/// replaces that edge with the coordinate the text or image regions return for it, then converts it
/// back to points. Links whose top lies above the final height become borderless URI annotations on
/// the page. ReflowHyperlinks then drops those links from the metafile's shared collection and
/// shifts the rest up, so the next call measures them from the next slice's top.
/// </summary>
internal class MetafileHyperlinkLayout : PdfShapeWidgetLayouter {
    public MetafileHyperlinkLayout(LanvoDex.Graphics.PdfMetafile metafile) : base(metafile) {
    }
    public LanvoDex.Graphics.PdfMetafile GetMetafile() {
        return ShapeWidget() as LanvoDex.Graphics.PdfMetafile;
    }
    private PenHolder GetTextRegions() {
        return GetMetafile().TextRegions;
    }
    private BrushHolder GetImageRegions() {
        return GetMetafile().ImageRegions;
    }
    /// <summary>
    /// Removes the links already annotated and clears the caller's list, then rebuilds the
    /// collection from a clone so it can be cleared while the copy is walked. Each remaining link
    /// moves up by offset: a link at Y 700 with offset 600 ends at Y 100.
    /// </summary>
    internal void ReflowHyperlinks(System.Collections.ArrayList links, float offset) {
        foreach (HyperlinkItem link in links) {
            GetMetafile().HtmlHyperlinksCollection.Remove(link);
        }
        links.Clear();
        links = GetMetafile().HtmlHyperlinksCollection.Clone() as System.Collections.ArrayList;
        GetMetafile().HtmlHyperlinksCollection.Clear();
        foreach (HyperlinkItem link in links) {
            System.Drawing.RectangleF bounds = link.GetBounds();
            float y = bounds.Y - offset;
            link.SetBounds(new System.Drawing.RectangleF(link.GetBounds().X, y, link.GetBounds().Width, link.GetBounds().Height));
            GetMetafile().HtmlHyperlinksCollection.Add(link);
        }
    }
    protected override System.Drawing.RectangleF LayoutElement(LanvoDex.PdfPageBase page, System.Drawing.RectangleF currentBounds, System.Drawing.RectangleF shapeBounds, LanvoDex.Graphics.PdfLayoutParams param) {
        if (param == null) {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 7));
        }
        System.Drawing.RectangleF result = base.GetPaintBounds(page, currentBounds, shapeBounds, param);
        LanvoDex.Graphics.PdfTextLayout format = param.Format;
        LanvoDex.Graphics.PdfMetafileLayoutFormat metafileFormat = format as LanvoDex.Graphics.PdfMetafileLayoutFormat;
        // Without a metafile layout format, text lines may be split and images may not.
        bool splitTextLines = metafileFormat != null ? metafileFormat.SplitTextLines : true;
        bool splitImages = metafileFormat != null ? metafileFormat.SplitImages : false;
        if (GetTextRegions() != null && !splitTextLines) {
            // Absolute bottom of the slice in points, converted to pixels so it can be matched
            // against region coordinates.
            float y = shapeBounds.Y + result.Height;
            LanvoDex.Graphics.PdfUnitConvertor convertor = new LanvoDex.Graphics.PdfUnitConvertor(GetMetafile().VerticalResolution);
            y = convertor.ConvertToPixels(y, LanvoDex.Graphics.PdfGraphicsUnit.Point);
            y = GetTextRegions().GetTopCoordinate(y);
            // When the slice is taller than the page's client area, the lookup is repeated from 2
            // pixels higher.
            if (result.Height > page.GetClientSize().Height) {
                y = y - 2f;
                y = GetTextRegions().GetTopCoordinate(y);
            }
            y = convertor.ConvertFromPixels(y, LanvoDex.Graphics.PdfGraphicsUnit.Point);
            float height = y - shapeBounds.Y;
            // The height runs from the shape top to the adjusted edge and is capped at the client
            // height.
            result.Height = ((page == null || page.GetClientSize().Height >= height) ? height : page.GetClientSize().Height);
            // A slice that starts below the page top can still overrun: with Y 100, height 750 and
            // client height 800, overflow is 50, so height becomes 700 and the edge is adjusted
            // again.
            if (result.Y != 0) {
                float bottom = result.Y + height;
                if (bottom > page.GetClientSize().Height) {
                    float clientHeight = page.GetClientSize().Height;
                    float overflow = bottom - clientHeight;
                    result.Height = height - overflow;
                    y = shapeBounds.Y + result.Height;
                    y = convertor.ConvertToPixels(y, LanvoDex.Graphics.PdfGraphicsUnit.Point);
                    y = GetTextRegions().GetTopCoordinate(y);
                    y = convertor.ConvertFromPixels(y, LanvoDex.Graphics.PdfGraphicsUnit.Point);
                    height = y - shapeBounds.Y;
                    result.Height = ((page == null || page.GetClientSize().Height >= height) ? height : page.GetClientSize().Height);
                }
            }
        }
        if (GetImageRegions() != null && !splitImages) {
            float originalHeight = result.Height;
            float y = shapeBounds.Y + result.Height;
            LanvoDex.Graphics.PdfUnitConvertor convertor = new LanvoDex.Graphics.PdfUnitConvertor(GetMetafile().VerticalResolution);
            y = convertor.ConvertToPixels(y, LanvoDex.Graphics.PdfGraphicsUnit.Point);
            y = GetImageRegions().GetTopCoordinate(y);
            y = convertor.ConvertFromPixels(y, LanvoDex.Graphics.PdfGraphicsUnit.Point);
            // If the adjusted edge no longer rounds to the unadjusted bottom, it is floored to a
            // whole point.
            if (System.Math.Round((double)y) != System.Math.Round((double)(shapeBounds.Y + result.Height))) {
                y = (float)System.Math.Floor((double)y);
            }
            float imageHeight = y - shapeBounds.Y;
            // A zero image height, or no text regions, keeps the height from the text step.
            if (imageHeight == 0f || GetTextRegions().GetCount() == 0) {
                result.Height = originalHeight;
            } else {
                LanvoDex.PdfPageBase targetPage = param.Page;
                // The image-based height replaces the current one only when the shape is taller
                // than the target page; the text step below may still adjust it.
                if (shapeBounds.Height > targetPage.Size.Height) {
                    result.Height = imageHeight;
                }
                if (GetTextRegions() != null && !splitTextLines) {
                    y = shapeBounds.Y + result.Height;
                    y = convertor.ConvertToPixels(y, LanvoDex.Graphics.PdfGraphicsUnit.Point);
                    y = GetTextRegions().GetTopCoordinate(y);
                    y = convertor.ConvertFromPixels(y, LanvoDex.Graphics.PdfGraphicsUnit.Point);
                    imageHeight = y - shapeBounds.Y;
                    result.Height = ((page == null || page.GetClientSize().Height >= imageHeight) ? imageHeight : page.GetClientSize().Height);
                } else {
                    result.Height = imageHeight;
                }
            }
        }
        System.Collections.ArrayList processed = new System.Collections.ArrayList();
        foreach (HyperlinkItem link in GetMetafile().HtmlHyperlinksCollection) {
            // A link is annotated when its top lies above the slice height; the zero border width
            // hides the annotation outline.
            if (result.Height > link.GetBounds().Y) {
                LanvoDex.Annotations.PdfUriAnnotation annotation = new LanvoDex.Annotations.PdfUriAnnotation(link.GetBounds(), link.GetUri());
                annotation.Border.Width = 0f;
                page.AnnotationsWidget.Add(annotation);
                processed.Add(link);
            }
        }
        ReflowHyperlinks(processed, result.Height);
        return result;
    }
    /// <summary>
    /// Starting from the truncated height, steps down one point at a time until the text regions or
    /// the image regions return a nonzero coordinate. The height is then set one point short of
    /// that coordinate and the search restarts. It stops after two hits, or when no hit is found
    /// down to zero.
    /// </summary>
    protected override float CalculateFittingHeight(System.Drawing.RectangleF bounds, System.Drawing.RectangleF shapeBounds, LanvoDex.PdfPageBase page) {
        System.Drawing.RectangleF result = bounds;
        int attempts = 0;
        bool found = false;
        float y = 0f;
        while (true) {
            found = false;
            int height = (int)result.Height;
            while (height > 0) {
                y = shapeBounds.Y + height;
                LanvoDex.Graphics.PdfUnitConvertor convertor = new LanvoDex.Graphics.PdfUnitConvertor(GetMetafile().VerticalResolution);
                y = convertor.ConvertToPixels(y, LanvoDex.Graphics.PdfGraphicsUnit.Point);
                y = GetTextRegions().GetCoordinate(y);
                y = convertor.ConvertFromPixels(y, LanvoDex.Graphics.PdfGraphicsUnit.Point);
                bool textFound = y != 0f;
                // The image lookup starts from the text result, not from the candidate edge.
                y = convertor.ConvertToPixels(y, LanvoDex.Graphics.PdfGraphicsUnit.Point);
                y = GetImageRegions().GetCoordinate(y);
                y = convertor.ConvertFromPixels(y, LanvoDex.Graphics.PdfGraphicsUnit.Point);
                bool imageFound = y != 0f;
                found = textFound || imageFound;
                if (found) {
                    y -= shapeBounds.Y;
                    result.Height = y - 1f;
                    attempts++;
                    break;
                }
                height--;
            }
            if (!found || attempts >= 2) {
                return result.Height;
            }
        }
    }
}
