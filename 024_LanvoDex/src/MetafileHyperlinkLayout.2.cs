/*
 * Fits a metafile into page regions and places its hyperlinks. ComputeRegion starts from the base
 * region and, when text lines or images must not be split, snaps the region's bottom to positions
 * returned by the text-region and image-region objects. Each lookup converts from points to pixels
 * at the metafile's vertical resolution and back. It then adds a borderless URI annotation for
 * each hyperlink whose top lies within the region's height. RepositionHyperlinks drops those links
 * and shifts the rest up by that height, so the next region measures them from its own top.
 * ComputeHeight searches downward for a text or image boundary in at most two passes.
 */
using System;
using System.Collections;
using System.Drawing;

using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.Annotations;
using LanvoDex.Graphics;

internal class MetafileHyperlinkLayout : MetafileLayoutBase
{
    public MetafileHyperlinkLayout( PdfMetafile metafile )
        : base( metafile )
    {
    }

    public PdfMetafile Metafile
    {
        get { return this.Widget as PdfMetafile; }
    }

    private PenObject2 TextRegions
    {
        get { return this.Metafile.TextRegions; }
    }

    private BrushObject ImageRegions
    {
        get { return this.Metafile.ImageRegions; }
    }

    /// <summary>
    /// The caller's list is cleared here, but reassigning placedLinks only rebinds the local
    /// variable, so the caller never sees the shifted links through it.
    /// </summary>
    internal void RepositionHyperlinks( ArrayList placedLinks, float offset )
    {
        foreach ( HyperlinkItem placedLink in placedLinks )
        {
            this.Metafile.HtmlHyperlinksCollection.Remove( placedLink );
        }

        placedLinks.Clear();
        // The loop enumerates a clone, so the original collection can be cleared and refilled
        // inside the loop without changing the sequence being enumerated.
        placedLinks = this.Metafile.HtmlHyperlinksCollection.Clone() as ArrayList;
        this.Metafile.HtmlHyperlinksCollection.Clear();

        foreach ( HyperlinkItem link in placedLinks )
        {
            RectangleF linkBounds = link.haj();
            // A link at Y = 700 with offset 650 moves to Y = 50, keeping its X, width and height.
            float top = linkBounds.Y - offset;
            link.hak( new RectangleF( link.haj().X, top, link.haj().Width, link.haj().Height ) );
            this.Metafile.HtmlHyperlinksCollection.Add( link );
        }
    }

    protected override RectangleF ComputeRegion( PdfPageBase page, RectangleF currentBounds, RectangleF shapeBounds, PdfLayoutParams param )
    {
        if ( param == null )
        {
            // param is required because its Format decides the splitting rules and, in the image
            // step, its Page supplies the page size.
            throw new ArgumentNullException( PdfNamedAction.b( "鶌沎鲐讒讔诖諘詚豜讞诠订赤豦谮谦诞谞豨豞豪溮沎", 16 ) );
        }
        RectangleF result = base.ComputeRegion( page, currentBounds, shapeBounds, param );
        PdfTextLayout format = param.Format;
        PdfMetafileLayoutFormat metafileFormat = format as PdfMetafileLayoutFormat;

        // Without a metafile-specific format, text lines may split and images may not.
        bool splitTextLines = metafileFormat != null ? metafileFormat.SplitTextLines : true;
        bool splitImages = metafileFormat != null ? metafileFormat.SplitImages : false;

        if ( this.TextRegions != null && !splitTextLines )
        {
            float bottom = shapeBounds.Y + result.Height;
            // Region positions are in points, but the text-region lookup works in pixels at the
            // metafile's vertical resolution.
            PdfUnitConvertor convertor = new PdfUnitConvertor( this.Metafile.VerticalResolution );
            bottom = convertor.ConvertToPixels( bottom, PdfGraphicsUnit.Point );
            bottom = this.TextRegions.abmc( bottom );

            // When the region is taller than the page's client area, the lookup runs again from 2
            // pixels higher than its first result.
            if ( result.Height > page.GetClientSize().Height )
            {
                bottom -= 2;

                bottom = this.TextRegions.abmc( bottom );
            }
            bottom = convertor.ConvertFromPixels( bottom, PdfGraphicsUnit.Point );
            float height = bottom - shapeBounds.Y;
            // The height is capped at the client height when a page is present.
            result.Height = page != null && page.GetClientSize().Height < height ? page.GetClientSize().Height : height;

            // For a region not at the top, any part past the client height is cut and the bottom
            // snapped again; for example, Y = 100, height 800 and client height 842 give an
            // overflow of 58 and a height of 742.
            if ( result.Y != 0 )
            {
                float end = result.Y + height;
                if ( end > page.GetClientSize().Height )
                {
                    float clientHeight = page.GetClientSize().Height;
                    float overflow = end - clientHeight;
                    result.Height = height - overflow;
                    bottom = shapeBounds.Y + result.Height;
                    bottom = convertor.ConvertToPixels( bottom, PdfGraphicsUnit.Point );
                    bottom = this.TextRegions.abmc( bottom );
                    bottom = convertor.ConvertFromPixels( bottom, PdfGraphicsUnit.Point );
                    height = bottom - shapeBounds.Y;
                    result.Height = page != null && page.GetClientSize().Height < height ? page.GetClientSize().Height : height;
                }
            }
        }

        if ( this.ImageRegions != null && !splitImages )
        {
            float previousHeight = result.Height;
            float bottom = shapeBounds.Y + result.Height;
            PdfUnitConvertor convertor = new PdfUnitConvertor( this.Metafile.VerticalResolution );
            bottom = convertor.ConvertToPixels( bottom, PdfGraphicsUnit.Point );
            bottom = this.ImageRegions.syh( bottom );
            bottom = convertor.ConvertFromPixels( bottom, PdfGraphicsUnit.Point );

            // If the image lookup moved the bottom by enough to change its rounded value, the new
            // bottom is floored to a whole point.
            if ( Math.Round( bottom ) != Math.Round( shapeBounds.Y + result.Height ) )
            {
                bottom = ( float )Math.Floor( bottom );
            }

            float height = bottom - shapeBounds.Y;
            // A zero height, or a zero result from abmc(), restores the height that was found
            // before the image step.
            if ( height == 0 || this.TextRegions.abmc() == 0 )
            {
                result.Height = previousHeight;
            }
            else
            {
                PdfPageBase currentPage = param.Page;
                // The image-based height takes effect directly only when the shape is taller than
                // the whole page.
                if ( shapeBounds.Height > currentPage.Size.Height )
                {
                    result.Height = height;
                }

                // When text lines must also stay whole, the bottom is snapped to a text position
                // again and then capped at the client height.
                if ( this.TextRegions != null && !splitTextLines )
                {
                    bottom = shapeBounds.Y + result.Height;
                    bottom = convertor.ConvertToPixels( bottom, PdfGraphicsUnit.Point );
                    bottom = this.TextRegions.abmc( bottom );
                    bottom = convertor.ConvertFromPixels( bottom, PdfGraphicsUnit.Point );
                    height = bottom - shapeBounds.Y;
                    result.Height = page != null && page.GetClientSize().Height < height ? page.GetClientSize().Height : height;
                }
                else
                {
                    result.Height = height;
                }
            }
        }

        ArrayList placedLinks = new ArrayList();

        foreach ( HyperlinkItem link in this.Metafile.HtmlHyperlinksCollection )
        {
            float visibleHeight = result.Height;

            // A link is placed when its top lies within the region height. A link that crosses the
            // bottom edge is still annotated with its full bounds.
            if ( visibleHeight > link.haj().Y )
            {
                PdfUriAnnotation annotation = new PdfUriAnnotation( link.haj(), link.hak() );
                annotation.Border.Width = 0;
                page.AnnotationsWidget.Add( annotation );
                placedLinks.Add( link );
            }
        }

        // This uses the final region height as the shift, so the remaining links are measured from
        // the next region's top.
        this.RepositionHyperlinks( placedLinks, result.Height );

        return result;
    }

    /// <summary>
    /// Starting from the whole-number part of bounds.Height, the method lowers offset one point at
    /// a time and passes each position through the text lookup and then the image lookup. The first
    /// nonzero result, taken relative to shapeBounds.Y and reduced by 1, becomes the new height. A
    /// second pass repeats from that height. If nothing is found, the height comes back unchanged.
    /// </summary>
    protected override float ComputeHeight( RectangleF bounds, RectangleF shapeBounds, PdfPageBase page )
    {
        RectangleF result = bounds;
        int passes = 0;
        bool found = false;
        float position = 0;

        do
        {
            found = false;
            int offset = ( int )result.Height;

            while ( offset > 0 )
            {
                position = shapeBounds.Y + offset;

                PdfUnitConvertor convertor = new PdfUnitConvertor( this.Metafile.VerticalResolution );
                position = convertor.ConvertToPixels( position, PdfGraphicsUnit.Point );
                position = this.TextRegions.abme( position );
                position = convertor.ConvertFromPixels( position, PdfGraphicsUnit.Point );

                bool textFound = position != 0;
                position = convertor.ConvertToPixels( position, PdfGraphicsUnit.Point );
                // The image lookup receives the text lookup's result, not the original position.
                position = this.ImageRegions.syi( position );
                position = convertor.ConvertFromPixels( position, PdfGraphicsUnit.Point );

                bool imageFound = position != 0;

                found = textFound || imageFound;
                if ( found )
                {
                    position -= shapeBounds.Y;
                    // For example, with shapeBounds.Y = 100 and a found position of 350, the
                    // height becomes 249.
                    result.Height = position - 1;
                    passes++;
                    break;
                }

                offset--;
            }
        }
        while ( found && passes < 2 );

        return result.Height;
    }
}
