/// <summary>
/// Lays out a metafile on a page and, unless splitting is allowed, pulls the page's cut height up
/// so it lands on a text or image region boundary. It then turns the hyperlinks that fall inside
/// that height into URI annotations on the page. The hyperlinks still left in the metafile's
/// HtmlHyperlinksCollection are shifted up by the same height. That collection is changed by each
/// LayoutOnPage call, so pages must be laid out in order. CalculateRemainingHeight searches
/// downward from a height for a break position that hits a region.
/// </summary>
internal class MetafileHyperlinkLayouter : PageLayoutEngine {
    public MetafileHyperlinkLayouter(LanvoDex.Graphics.PdfMetafile metafile) : base(metafile) {
    }

    /// <summary>
    /// Uses "as", so this returns null when the shape widget is not a PdfMetafile.
    /// </summary>
    public LanvoDex.Graphics.PdfMetafile Metafile() {
        return ShapeWidget() as LanvoDex.Graphics.PdfMetafile;
    }

    private PenHolder TextRegions() {
        return Metafile().TextRegions;
    }

    private BrushHolder ImageRegions() {
        return Metafile().ImageRegions;
    }

    /// <summary>
    /// Empties the caller's list of placed links and removes them from the metafile. The rest of
    /// the collection is rebuilt from a shallow clone, and each remaining rectangle is moved up by
    /// offset. For example, a link at Y 900 with offset 780 ends at Y 120.
    /// </summary>
    internal void AdjustHyperlinkPositions(System.Collections.ArrayList links, float offset) {
        foreach (HyperlinkElement link in links) {
            Metafile().HtmlHyperlinksCollection.Remove(link);
        }

        links.Clear();
        // The clone holds the same element objects, so gtk below changes the links that are
        // re-added.
        links = Metafile().HtmlHyperlinksCollection.Clone() as System.Collections.ArrayList;
        Metafile().HtmlHyperlinksCollection.Clear();
        foreach (HyperlinkElement remaining in links) {
            System.Drawing.RectangleF rect = remaining.gtj();
            HyperlinkElement element = remaining;
            element.gtk(new System.Drawing.RectangleF(rect.X, rect.Y - offset, rect.Width, rect.Height));
            Metafile().HtmlHyperlinksCollection.Add(remaining);
        }
    }

    protected override System.Drawing.RectangleF LayoutOnPage(LanvoDex.PdfPageBase page, System.Drawing.RectangleF currentBounds, System.Drawing.RectangleF shapeBounds, LanvoDex.Graphics.PdfLayoutParams layoutParams) {
        System.Drawing.RectangleF bounds;
        // A null layoutParams goes to the else branch and throws ArgumentNullException.
        if (layoutParams != null) {
            bounds = base.ResolveBounds(page, currentBounds, shapeBounds, layoutParams);
            LanvoDex.Graphics.PdfTextLayout layoutFormat = layoutParams.Format;
            LanvoDex.Graphics.PdfMetafileLayoutFormat format = layoutFormat as LanvoDex.Graphics.PdfMetafileLayoutFormat;
            // If the format is not a PdfMetafileLayoutFormat, text lines may be split but images
            // may not.
            bool splitTextLines = format != null ? format.SplitTextLines : true;
            bool splitImages = format != null ? format.SplitImages : false;
            // When text lines must stay whole, the bottom edge is converted to pixels at the
            // metafile's vertical resolution, snapped by aafe and converted back to points.
            if (TextRegions() != null && !splitTextLines) {
                float bottom = bounds.Height + shapeBounds.Y;
                LanvoDex.Graphics.PdfUnitConvertor convertor = new LanvoDex.Graphics.PdfUnitConvertor(Metafile().VerticalResolution);
                bottom = convertor.ConvertToPixels(bottom, LanvoDex.Graphics.PdfGraphicsUnit.Point);
                bottom = TextRegions().aafe(bottom);
                // If the bounds are taller than the client area, the bottom is moved back 2 pixels
                // and snapped again.
                if (bounds.Height > page.GetClientSize().Height) {
                    bottom -= 2f;
                    bottom = TextRegions().aafe(bottom);
                }

                bottom = convertor.ConvertFromPixels(bottom, LanvoDex.Graphics.PdfGraphicsUnit.Point);
                float height = bottom - shapeBounds.Y;
                // The result is clamped to the client height.
                bounds.Height = page != null && page.GetClientSize().Height < height ? page.GetClientSize().Height : height;
                // When the shape does not start at the top, any overflow below the client area is
                // cut off and the bottom is snapped again. For example, Y 100, height 700 and
                // client height 750 give an overflow of 50 and a height of 650 before snapping.
                if (bounds.Y != 0f && bounds.Y + height > page.GetClientSize().Height) {
                    float overflowBottom = bounds.Y + height;
                    float clientHeight = page.GetClientSize().Height;
                    float overflow = overflowBottom - clientHeight;
                    bounds.Height = height - overflow;
                    bottom = shapeBounds.Y + bounds.Height;
                    bottom = convertor.ConvertToPixels(bottom, LanvoDex.Graphics.PdfGraphicsUnit.Point);
                    bottom = TextRegions().aafe(bottom);
                    bottom = convertor.ConvertFromPixels(bottom, LanvoDex.Graphics.PdfGraphicsUnit.Point);
                    height = bottom - shapeBounds.Y;
                    bounds.Height = page != null && page.GetClientSize().Height < height ? page.GetClientSize().Height : height;
                }
            }

            // When images must stay whole, the bottom is snapped with sey on the image regions,
            // using the same pixel round trip.
            if (ImageRegions() != null && !splitImages) {
                float previousHeight = bounds.Height;
                float imageBottom = shapeBounds.Y + bounds.Height;
                LanvoDex.Graphics.PdfUnitConvertor imageConvertor = new LanvoDex.Graphics.PdfUnitConvertor(Metafile().VerticalResolution);
                imageBottom = imageConvertor.ConvertToPixels(imageBottom, LanvoDex.Graphics.PdfGraphicsUnit.Point);
                imageBottom = ImageRegions().sey(imageBottom);
                imageBottom = imageConvertor.ConvertFromPixels(imageBottom, LanvoDex.Graphics.PdfGraphicsUnit.Point);
                // If snapping moved the bottom by at least a rounded point, the snapped value is
                // floored. For example, 512.7 against 500 becomes 512.
                if (System.Math.Round(imageBottom) != System.Math.Round(shapeBounds.Y + bounds.Height)) {
                    imageBottom = (float)System.Math.Floor(imageBottom);
                }

                float imageHeight = imageBottom - shapeBounds.Y;
                // A zero image height, or aafe() returning 0, keeps the height from the text step.
                if (imageHeight == 0f) {
                    bounds.Height = previousHeight;
                } else if (TextRegions().aafe() == 0) {
                    bounds.Height = previousHeight;
                } else {
                    LanvoDex.PdfPageBase currentPage = layoutParams.Page;
                    // The image height is used only when the shape is taller than the whole page.
                    // After that, the text snap is applied again when text lines must stay whole.
                    if (shapeBounds.Height > currentPage.Size.Height) {
                        bounds.Height = imageHeight;
                    }

                    if (TextRegions() != null && !splitTextLines) {
                        imageBottom = shapeBounds.Y + bounds.Height;
                        imageBottom = imageConvertor.ConvertToPixels(imageBottom, LanvoDex.Graphics.PdfGraphicsUnit.Point);
                        imageBottom = TextRegions().aafe(imageBottom);
                        imageBottom = imageConvertor.ConvertFromPixels(imageBottom, LanvoDex.Graphics.PdfGraphicsUnit.Point);
                        imageHeight = imageBottom - shapeBounds.Y;
                        bounds.Height = page != null && page.GetClientSize().Height < imageHeight ? page.GetClientSize().Height : imageHeight;
                    } else {
                        bounds.Height = imageHeight;
                    }
                }
            }

            // Link rectangles are compared with the laid-out height, so only links above the cut
            // are placed. They get borderless URI annotations.
            System.Collections.ArrayList placed = new System.Collections.ArrayList();
            foreach (HyperlinkElement link in Metafile().HtmlHyperlinksCollection) {
                if (bounds.Height > link.gtj().Y) {
                    LanvoDex.Annotations.PdfUriAnnotation annotation = new LanvoDex.Annotations.PdfUriAnnotation(link.gtj(), link.gtk());
                    annotation.Border.Width = 0f;
                    page.AnnotationsWidget.Add(annotation);
                    placed.Add(link);
                }
            }

            // Shifts the unplaced links up by the placed height so their Y is measured from the
            // next piece's top.
            AdjustHyperlinkPositions(placed, bounds.Height);
        } else {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 6));
        }

        return bounds;
    }

    /// <summary>
    /// Tries candidate heights from the current height down to 1, one point at a time. The first
    /// candidate whose position hits a text or image region sets the height to one point above that
    /// position. The search runs at most twice, and each run starts from the height just found. If
    /// no candidate hits, or the height is below 1, the height comes back unchanged.
    /// </summary>
    protected override float CalculateRemainingHeight(System.Drawing.RectangleF bounds, System.Drawing.RectangleF shapeBounds, LanvoDex.PdfPageBase page) {
        System.Drawing.RectangleF result = bounds;
        int adjustments = 0;
        bool found = false;
        float position = 0f;
        do {
            for (int offset = (int)result.Height; offset > 0; offset--) {
                position = shapeBounds.Y + offset;
                LanvoDex.Graphics.PdfUnitConvertor convertor = new LanvoDex.Graphics.PdfUnitConvertor(Metafile().VerticalResolution);
                position = convertor.ConvertToPixels(position, LanvoDex.Graphics.PdfGraphicsUnit.Point);
                position = TextRegions().aafg(position);
                position = convertor.ConvertFromPixels(position, LanvoDex.Graphics.PdfGraphicsUnit.Point);
                bool textHit = !(position == 0f);
                // The image query receives the result of the text query, not the original
                // candidate position.
                position = convertor.ConvertToPixels(position, LanvoDex.Graphics.PdfGraphicsUnit.Point);
                position = ImageRegions().sez(position);
                position = convertor.ConvertFromPixels(position, LanvoDex.Graphics.PdfGraphicsUnit.Point);
                bool imageHit = !(position == 0f);
                found = textHit || imageHit;
                if (found) {
                    // For example, shapeBounds.Y 50 and a hit at 180 give a height of 129.
                    position -= shapeBounds.Y;
                    result.Height = position - 1f;
                    adjustments++;
                    break;
                }
            }
        } while (found && adjustments < 2);

        return result.Height;
    }
}
