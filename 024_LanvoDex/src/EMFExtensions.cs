/*
 * Lays out a metafile across PDF pages, choosing where to cut it so that text lines and images are
 * not split unless the layout format allows it, and turning its hyperlinks into URI annotations on
 * the page that receives them. ResolveBounds starts from the base bounds, then moves the cut to a
 * text-region boundary, an image-region boundary or both, converting between points and pixels at
 * the metafile's vertical resolution around each lookup. Once the height is fixed, links whose top
 * lies above the cut become annotations. AdjustHyperlinks then drops those links and shifts the
 * rest up by the cut height. A small file-specification type writes its file name into a Filespec
 * dictionary on save.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Collections;
using System.Collections.Generic;
using LanvoDex;
using LanvoDex.General;
using LanvoDex.Graphics;
using LanvoDex.Utilities;
using LanvoDex.Exporting.XPS.Schema;
using LanvoDex.Annotations;

internal class MetafileLayout : PageLayouter
{
    public MetafileLayout( PdfMetafile metafile )
        : base( metafile )
    { }

    public PdfMetafile Metafile
    {
        get { return this.ShapeWidget as PdfMetafile; }
    }

    private PenSlot TextRegions
    {
        get { return Metafile.TextRegions; }
    }

    private BrushSlot ImageRegions
    {
        get { return Metafile.ImageRegions; }
    }

    /// <summary>
    /// Removes the links already placed on this page, then rebuilds the collection with each
    /// remaining link moved up by bottom; for example, a link at Y 900 with bottom 700 ends up at Y
    /// 200. A clone is iterated because the collection itself is cleared and refilled.
    /// </summary>
    internal void AdjustHyperlinks(ArrayList uriList, float bottom)
    {
        //remove invalid hyperlink
        foreach (HtmlHyperlink link in uriList)
        {
            Metafile.HtmlHyperlinksCollection.Remove(link);
        }
        //adjust hyperlink position
        uriList.Clear();
        uriList = Metafile.HtmlHyperlinksCollection.Clone() as ArrayList;
        Metafile.HtmlHyperlinksCollection.Clear();
        foreach (HtmlHyperlink link in uriList)
        {
            RectangleF bounds = link.Bounds;
            float newY = bounds.Y - bottom;
            link.Bounds = new RectangleF(bounds.X, newY, bounds.Width, bounds.Height);
            Metafile.HtmlHyperlinksCollection.Add(link);
        } 
    }

    protected override RectangleF ResolveBounds(PdfPageBase page, RectangleF currentBounds, RectangleF originalBounds, PdfLayoutParams param)
    {
        if (param == null)
            throw new ArgumentNullException("param");

        RectangleF result = base.ResolveBounds(page, currentBounds, originalBounds, param);

        PdfMetafileLayoutFormat mfFormat = param.Format as PdfMetafileLayoutFormat;
        // Without a PdfMetafileLayoutFormat, text lines may be split and images may not.
        Boolean splitTextLine = mfFormat != null ? mfFormat.SplitTextLines : true;
        Boolean splitImage = mfFormat != null ? mfFormat.SplitImages : false;

        if (TextRegions != null && !splitTextLine)
        {
            // Despite its name, this holds a vertical position: the bottom of the proposed cut,
            // which is converted to pixels for the region lookup and back to points afterwards.
            float pageIndex = originalBounds.Y + result.Height;
            PdfUnitConvertor unitcvtr = new PdfUnitConvertor(Metafile.VerticalResolution);
            pageIndex = unitcvtr.ConvertToPixels(pageIndex, PdfGraphicsUnit.Point);
            pageIndex = TextRegions.GetSplitBounds(pageIndex);
            //Insure the splitIndex is not bigger than the page height
            if (result.Height > page.GetClientSize().Height)
            {
                // When the base height exceeds the page client height, the position steps back 2
                // pixels and a boundary is looked up again.
                pageIndex = pageIndex - 2;
                pageIndex = TextRegions.GetSplitBounds(pageIndex);
            }

            pageIndex = unitcvtr.ConvertFromPixels(pageIndex, PdfGraphicsUnit.Point);
            float crop_height = pageIndex - originalBounds.Y;

            result.Height = (page != null && page.GetClientSize().Height < crop_height) ? page.GetClientSize().Height : crop_height;

            if (result.Y != 0)
            {
                // When drawing does not start at the page top, the cut's bottom on the page is
                // result.Y plus crop_height. Any overflow is trimmed and the text boundary is
                // looked up again; for example, Y 100, crop 750 and client height 800 give diff 50
                // and a height of 700.
                float uriBottom = result.Y + crop_height;

                if (uriBottom > page.GetClientSize().Height)
                {
                    float clientHeight = page.GetClientSize().Height;
                    float diff = uriBottom - clientHeight;
                    result.Height = crop_height - diff;
                    //Recal the height
                    pageIndex = originalBounds.Y + result.Height;
                    pageIndex = unitcvtr.ConvertToPixels(pageIndex, PdfGraphicsUnit.Point);
                    pageIndex = TextRegions.GetSplitBounds(pageIndex);
                    pageIndex = unitcvtr.ConvertFromPixels(pageIndex, PdfGraphicsUnit.Point);
                    crop_height = pageIndex - originalBounds.Y;
                    result.Height = (page != null && page.GetClientSize().Height < crop_height) ? page.GetClientSize().Height : crop_height;
                }
            }
        }

        if (ImageRegions != null && !splitImage)
        {
            // Get the initial height of the metafile when it is drawn on a page
            float initHeight = result.Height;
            float pageIndex = originalBounds.Y + result.Height;
            PdfUnitConvertor unitcvtr = new PdfUnitConvertor(Metafile.VerticalResolution);
            pageIndex = unitcvtr.ConvertToPixels(pageIndex, PdfGraphicsUnit.Point);
            pageIndex = ImageRegions.GetSplitBounds(pageIndex);
            pageIndex = unitcvtr.ConvertFromPixels(pageIndex, PdfGraphicsUnit.Point);

            // The value is floored only when the image lookup moved the bottom away from the
            // unrounded cut; for example, 412.6 against 500 becomes 412.
            if (Math.Round(pageIndex) != Math.Round(originalBounds.Y + result.Height))
            {
                pageIndex = (float)Math.Floor(pageIndex);
            }
            float cropHeight = pageIndex - originalBounds.Y;

            // A zero crop, or a metafile with no text regions, keeps the height from before the
            // image step.
            if (cropHeight == 0 || TextRegions.Count == 0)
            {
                result.Height = initHeight;
            }
            else
            {
                if (originalBounds.Height > param.Page.Size.Height)
                {
                    result.Height = cropHeight;
                }

                // When text lines must stay whole, the text boundary is applied again to the
                // current height, so the final cut respects both images and text.
                if (TextRegions == null || splitTextLine)
                {
                    result.Height = cropHeight;
                }
                else
                {
                    pageIndex = originalBounds.Y + result.Height;
                    pageIndex = unitcvtr.ConvertToPixels(pageIndex, PdfGraphicsUnit.Point);
                    pageIndex = TextRegions.GetSplitBounds(pageIndex);
                    pageIndex = unitcvtr.ConvertFromPixels(pageIndex, PdfGraphicsUnit.Point);
                    cropHeight = pageIndex - originalBounds.Y;
                    result.Height = (page != null && page.GetClientSize().Height < cropHeight) ? page.GetClientSize().Height : cropHeight;
                }
            }
        }

        ArrayList uriList = new ArrayList();
        foreach (HtmlHyperlink link in Metafile.HtmlHyperlinksCollection)
        {
            // A link is placed only if its top lies above the cut. A zero border width keeps the
            // annotation from drawing a frame.
            if (result.Height > link.Bounds.Y)
            {
                PdfUriAnnotation annotation = new PdfUriAnnotation(link.Bounds, link.Url);
                annotation.Border.Width = 0f;
                page.AnnotationsWidget.Add(annotation);
                uriList.Add(link);
            }
        }
        // The cut height is the offset that moves the remaining links into the next page's
        // coordinates.
        AdjustHyperlinks(uriList, result.Height);
        return result;
    }

    /// <summary>
    /// Walks localIndex down one point at a time from the bounds height, checking each position
    /// against the text regions and then passing that result to the image regions. The first
    /// nonzero result, taken relative to clientBounds.Y and less 1 point, becomes the height. After
    /// a find, another pass starts from the reduced height, and finds are counted up to two.
    /// </summary>
    protected override float MeasureHeight(RectangleF bounds, RectangleF clientBounds, PdfPageBase page)
    {
        RectangleF rect = bounds;
        int attempts = 0;
        bool found = false;
        float index = 0f;
        do
        {
            int localIndex = (int)rect.Height;
            while (localIndex > 0)
            {
                index = clientBounds.Y + localIndex;
                PdfUnitConvertor unitcvtr = new PdfUnitConvertor(Metafile.VerticalResolution);
                index = unitcvtr.ConvertToPixels(index, PdfGraphicsUnit.Point);
                index = TextRegions.FindSplitBounds(index);
                index = unitcvtr.ConvertFromPixels(index, PdfGraphicsUnit.Point);
                // A zero result from the lookup means no text boundary was found at this position.
                bool hasTextRegion = !(index == 0);

                index = unitcvtr.ConvertToPixels(index, PdfGraphicsUnit.Point);
                index = ImageRegions.NormalizeBottom(index);
                index = unitcvtr.ConvertFromPixels(index, PdfGraphicsUnit.Point);
                bool hasImageRegion = !(index == 0);

                found = hasTextRegion || hasImageRegion;
                if (found)
                {
                    index -= clientBounds.Y;
                    rect.Height = index - 1f;
                    attempts++;
                    break;
                }
                localIndex--;
            }
        } while (found && attempts < 2);
        return rect.Height;
    }
}

internal partial class FileSpecification : PdfFileSpecificationBase
{
    public FileSpecification(string url)
        : base(url)
    {
        // The path starts empty, so FileName returns an empty string rather than null until a
        // value is set.
        this.filePath = string.Empty;
    }
    public override string FileName
    {
        get
        {
            return filePath;
        }
        set
        {
            // Null and empty names are rejected, so once set, the name is always non-empty.
            if (value == null)
                throw new ArgumentNullException();
            if (value.Length <= 0)
                throw new ArgumentException();
            if (filePath != value)
            {
                filePath = value;
            }
        }
    }
    protected override void Initialize()
    {
        base.Initialize();
        // The dictionary is marked with Type Filespec during initialization.
        Dictionary.SetProperty("Type", new PdfName("Filespec"));
    }
    protected override void Save()
    {
        // Save writes the current name under the F key, so whatever value was set last before
        // saving is the one stored.
        Dictionary.SetProperty("F", new PdfString(FileName));
    }
}
