/*
 * Wraps one PDF dictionary, expected to be stream-backed, and draws it through WPF print graphics.
 * The constructor reads an identifier from the dictionary into PageId, and that identifier chooses
 * the path in DrawPage, ReadContentStream, BuildAttributes and RenderImages. One path decompresses
 * the stream, parses it with ContentProcessor and runs a ContentRenderer over it; the other builds
 * a WPFPdfXObjectFormInfo and draws its bitmap. CollectFonts builds the FontMap those renderers
 * use from the dictionary's nested resource entries. DrawPage reads IsDirty, IsClipped and
 * IsTransparent, so callers set them before drawing.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using System.Windows.Media;
using System.Windows.Media.Imaging;

/// <summary>
/// Holds the wrapped dictionary, the identifier read from it and a few drawing flags; the static
/// helpers work on any dictionary passed in and do not touch this state.
/// </summary>
internal class PdfWpfPagePrinter
{
    #region Fields

    /// <summary>
    /// Every rendering path casts this to PdfStream and decompresses it, so those paths expect a
    /// stream-backed dictionary.
    /// </summary>
    private PdfDictionary2 pageDictionary;

    private string pageName;

    /// <summary>
    /// Set by Initialize only when the dictionary holds the key from PdfNamedAction.b with index
    /// 18, and stays null otherwise; the drawing methods compare it with other keys from that
    /// method to pick a path.
    /// </summary>
    private string pageId;

    private LanvoDex.PdfPageBase basePage;

    /// <summary>
    /// Handed to the nested renderer by DrawPage, which also sets it to true when the group entry's
    /// text contains the key it checks; it is never reset to false here.
    /// </summary>
    private bool isDirty;

    /// <summary>
    /// Handed to the nested renderer by DrawPage through SetClipped.
    /// </summary>
    private bool isClipped;

    /// <summary>
    /// In DrawPage's image path, a non-mask image is drawn at its own pixel size when this is set,
    /// instead of in the unit square.
    /// </summary>
    private bool isTransparent;

    /// <summary>
    /// Written only through the write-only Rotation property, which DrawPage sets from an integer
    /// group entry.
    /// </summary>
    private int rotation;

    private bool isLoaded;

    #endregion

    #region Properties

    internal bool IsLoaded
    {
        get { return isLoaded; }
        set { isLoaded = value; }
    }

    internal bool IsDirty
    {
        get { return isDirty; }
        set { isDirty = value; }
    }

    internal bool IsClipped
    {
        get { return isClipped; }
        set { isClipped = value; }
    }

    /// <summary>
    /// Gets or sets the base page.
    /// </summary>
    /// <value>The base page.</value>
    internal LanvoDex.PdfPageBase Page
    {
        get { return basePage; }
        set { basePage = value; }
    }

    internal bool IsTransparent
    {
        get { return isTransparent; }
        set { isTransparent = value; }
    }

    internal int Rotation
    {
        set { rotation = value; }
    }

    internal string PageName
    {
        get { return pageName; }
        set { pageName = value; }
    }

    internal string PageId
    {
        get { return pageId; }
        set { pageId = value; }
    }

    #endregion

    #region Methods

    /// <summary>
    /// create a instance
    /// </summary>
    public PdfWpfPagePrinter(PdfDictionary2 PageDictionary, string Name)
    {
        // Both fields are assigned before Initialize runs, because Initialize reads
        // pageDictionary; a null dictionary makes Initialize throw, since ContainsKey2 is called
        // on it without a check.
        pageDictionary = PageDictionary;
        pageName = Name;
        Initialize();
    }

    /// <summary>
    /// Initializes this instance.
    /// </summary>
    private void Initialize()
    {
        if (pageDictionary.ContainsKey2(LanvoDex.Actions.PdfNamedAction.b("", 18)))
        {
            // The entry is read through an as-cast to PdfName, so any other entry type gives a
            // null and reading Value on it throws.
            pageId = (pageDictionary.GetValue(LanvoDex.Actions.PdfNamedAction.b("", 18)) as PdfName).Value;
        }
    }

    /// <summary>
    /// Gets the entry stored under the given key.
    /// </summary>
    internal IPdfPrimitive FindResource(string key)
    {
        // Returns null both when no dictionary is held and when the key is absent, so callers
        // cannot tell these cases apart.
        if (pageDictionary != null && pageDictionary.ContainsKey2(key))
        {
            return pageDictionary.GetValue(key);
        }
        return null;
    }

    /// <summary>
    /// Gets the page dictionary.
    /// </summary>
    internal PdfDictionary2 Resources()
    {
        // Returns the whole wrapped dictionary, not a resource sub-entry of it.
        return pageDictionary;
    }

    /// <summary>
    /// Collects the resources of the dictionary; fonts are loaded for the given page.
    /// </summary>
    internal static FontMap CollectFonts(LanvoDex.PdfPageBase page, PdfDictionary2 dictionary)
    {
        FontMap fonts = new FontMap();
        // A null dictionary or a missing key gives an empty map, never null.
        if (dictionary == null || !dictionary.ContainsKey2(LanvoDex.Actions.PdfNamedAction.b("", 11)))
        {
            return fonts;
        }

        IPdfPrimitive resourcesEntry = dictionary.GetValue(LanvoDex.Actions.PdfNamedAction.b("", 11));
        PdfDictionary2 resources;
        // A reference holder is resolved to its target; a direct dictionary is used as is, and any
        // other type becomes null.
        if (resourcesEntry is PdfReferenceHolder)
        {
            resources = (resourcesEntry as PdfReferenceHolder).Object as PdfDictionary2;
        }
        else
        {
            resources = resourcesEntry as PdfDictionary2;
        }

        // Any exception, such as a null resources or font dictionary, stops the scan quietly;
        // entries added before it stay in the map that is returned.
        try
        {
            foreach (KeyValuePair<PdfName, IPdfPrimitive> entry in resources.Entries())
            {
                // Matching entries are treated as sub-dictionaries whose members are flattened
                // into the same map under their own names; every other entry is added under its
                // own key.
                if (entry.Key.Value == LanvoDex.Actions.PdfNamedAction.b("", 11)
                    || entry.Key.Value == LanvoDex.Actions.PdfNamedAction.b("", 11))
                {
                    IPdfPrimitive fontsEntry = entry.Value;
                    PdfDictionary2 fontDictionary;
                    if (fontsEntry is PdfReferenceHolder)
                    {
                        fontDictionary = (fontsEntry as PdfReferenceHolder).Object as PdfDictionary2;
                    }
                    else
                    {
                        fontDictionary = fontsEntry as PdfDictionary2;
                    }

                    foreach (KeyValuePair<PdfName, IPdfPrimitive> font in fontDictionary.Entries())
                    {
                        IPdfPrimitive fontValue = font.Value;
                        if (fontValue is PdfReferenceHolder)
                        {
                            fontValue = (fontValue as PdfReferenceHolder).Object;
                        }

                        // A value is wrapped in PdfFont only when the entry key matches and a page
                        // is given; with a null page the resolved primitive is stored unwrapped.
                        if (entry.Key.Value == LanvoDex.Actions.PdfNamedAction.b("", 11) && page != null)
                        {
                            fonts.Add(font.Key.Value, new PdfFont(page, fontValue));
                        }
                        else
                        {
                            fonts.Add(font.Key.Value, fontValue);
                        }
                    }
                }
                else
                {
                    IPdfPrimitive value = entry.Value;
                    if (value is PdfReferenceHolder)
                    {
                        // Only one level of indirection is resolved, so a reference that points at
                        // another reference is stored as that inner reference.
                        value = (value as PdfReferenceHolder).Object;
                    }
                    fonts.Add(entry.Key.Value, value);
                }
            }
        }
        catch (Exception)
        {
        }

        return fonts;
    }

    /// <summary>
    /// Replaces an existing entry in the matching resource dictionaries.
    /// </summary>
    internal static void RegisterEntry(PdfDictionary2 dictionary, string key, IPdfPrimitive value)
    {
        // Returns without a change when the dictionary is null or lacks the key.
        if (dictionary == null || !dictionary.ContainsKey2(LanvoDex.Actions.PdfNamedAction.b("", 8)))
        {
            return;
        }

        IPdfPrimitive resourcesEntry = dictionary.GetValue(LanvoDex.Actions.PdfNamedAction.b("", 8));
        PdfDictionary2 resources;
        if (resourcesEntry is PdfReferenceHolder)
        {
            resources = (resourcesEntry as PdfReferenceHolder).Object as PdfDictionary2;
        }
        else
        {
            resources = resourcesEntry as PdfDictionary2;
        }

        foreach (KeyValuePair<PdfName, IPdfPrimitive> entry in resources.Entries())
        {
            // Only child entries under the matching key are searched; the others are skipped.
            if (!(entry.Key.Value == LanvoDex.Actions.PdfNamedAction.b("", 8)))
            {
                continue;
            }

            IPdfPrimitive child = entry.Value;
            PdfDictionary2 childDictionary;
            if (child is PdfReferenceHolder)
            {
                childDictionary = (child as PdfReferenceHolder).Object as PdfDictionary2;
            }
            else
            {
                childDictionary = child as PdfDictionary2;
            }

            // An entry is replaced only where the key already exists, so this never adds a new key
            // to a child dictionary.
            if (childDictionary != null && childDictionary.ContainsKey2(key))
            {
                // Removing first and then adding leaves the child with one entry for the key,
                // holding the new value; MarkChanged is then called on that child.
                childDictionary.RemoveKey(new PdfName(key));
                childDictionary.Entries().Add(new PdfName(key), value);
                childDictionary.MarkChanged();
            }
        }
    }

    internal FontMap GetFontMap()
    {
        // Builds a fresh map from this wrapped dictionary and Page on each call; nothing is
        // cached.
        return CollectFonts(Page, pageDictionary);
    }

    /// <summary>
    /// Draws the page.
    /// </summary>
    internal void Render(IPdfWpfPrintGraphics graphics, FontMap fonts, IRenderOptions options)
    {
        // The map is rebuilt from the wrapped dictionary on every call and is the one given to the
        // renderer.
        FontMap pageFonts = CollectFonts(Page, pageDictionary);
        PdfStream stream = pageDictionary as PdfStream;
        // Decompress runs before GetData, so the processor parses the decoded bytes of the stream.
        stream.Decompress();
        ContentProcessor processor = new ContentProcessor(stream.GetData().ToArray());
        ContentRenderer renderer = new ContentRenderer(processor.Parse(), pageFonts, graphics, options, false, null);
        // Marks this renderer as the outermost one, unlike the nested renderers that DrawPage
        // creates and links to a parent.
        renderer.SetTopLevel(true);
        renderer.Execute();
    }

    public OperationCollector ReadContentStream(FontMap fonts, Stack<LanvoDex.General.Render.Graphics.WPFGraphicsState> states)
    {
        // Parses and returns the operations only when PageId equals the same key whose presence
        // Initialize tests; for any other identifier it returns null.
        if (PageId == LanvoDex.Actions.PdfNamedAction.b("", 18))
        {
            PdfStream stream = pageDictionary as PdfStream;
            stream.Decompress();
            ContentProcessor processor = new ContentProcessor(stream.GetData().ToArray());
            return processor.Parse();
        }

        return null;
    }

    /// <summary>
    /// Draws the page.
    /// </summary>
    public void DrawPage(IPdfWpfPrintGraphics graphics, FontMap fonts, ContentRenderer renderer)
    {
        // Any exception in either path ends the drawing quietly.
        try
        {
            // A matching identifier selects the content-stream path; any other identifier,
            // including null, falls through to the image path.
            if (PageId == LanvoDex.Actions.PdfNamedAction.b("", 4)
                || PageId == LanvoDex.Actions.PdfNamedAction.b("", 4))
            {
                PdfDictionary2 form = pageDictionary;
                if (form.ContainsKey2(LanvoDex.Actions.PdfNamedAction.b("", 4)))
                {
                    IPdfPrimitive groupEntry = form.GetValue(LanvoDex.Actions.PdfNamedAction.b("", 4));
                    PdfDictionary2 group;
                    // The group entry may be a reference or a direct dictionary; any other type
                    // gives null, and both checks below then skip.
                    if (groupEntry is PdfReferenceHolder)
                    {
                        group = (groupEntry as PdfReferenceHolder).Object as PdfDictionary2;
                    }
                    else
                    {
                        group = groupEntry as PdfDictionary2;
                    }

                    if (group != null && group.ContainsKey2(LanvoDex.Actions.PdfNamedAction.b("", 4)))
                    {
                        string groupType = group.GetValue(LanvoDex.Actions.PdfNamedAction.b("", 4)).ToString();
                        if (groupType.Contains(LanvoDex.Actions.PdfNamedAction.b("", 4)))
                        {
                            isDirty = true;
                        }
                    }

                    // Only an integer entry is taken as the rotation; any other type leaves
                    // Rotation unchanged.
                    if (group != null && group.ContainsKey2(LanvoDex.Actions.PdfNamedAction.b("", 4)))
                    {
                        PdfInteger rotationEntry = group.GetValue(LanvoDex.Actions.PdfNamedAction.b("", 4)) as PdfInteger;
                        if (rotationEntry != null)
                        {
                            Rotation = rotationEntry.IntValue;
                        }
                    }
                }

                PdfArray formMatrix = form.GetValue(LanvoDex.Actions.PdfNamedAction.b("", 4)) as PdfArray;
                // The array is applied only when it holds exactly six numbers, read in order as
                // M11, M12, M21, M22, OffsetX and OffsetY of a WPF Matrix.
                if (formMatrix != null && formMatrix.Count == 6)
                {
                    float offsetY = (formMatrix[5] as PdfNumber).FloatValue;
                    // When the current matrix has positive M11 and M22, the vertical offset is
                    // made non-negative.
                    if (graphics.CurrentMatrix().M11 > 0d && graphics.CurrentMatrix().M22 > 0d)
                    {
                        offsetY = Math.Abs(offsetY);
                    }

                    Matrix wpfMatrix;
                    // A rotated page uses the adjusted offset plus one, while an unrotated page
                    // negates the raw sixth element and adds one: with a sixth element of 20 and
                    // positive scaling, rotated gives 21 and unrotated gives -19.
                    if (Page.Rotation != LanvoDex.PdfPageRotateAngle.RotateAngle0)
                    {
                        wpfMatrix = new Matrix((double)(formMatrix[0] as PdfNumber).FloatValue, (double)(formMatrix[1] as PdfNumber).FloatValue,
                            (double)(formMatrix[2] as PdfNumber).FloatValue, (double)(formMatrix[3] as PdfNumber).FloatValue,
                            (double)(formMatrix[4] as PdfNumber).FloatValue, (double)(offsetY + 1f));
                    }
                    else
                    {
                        wpfMatrix = new Matrix((double)(formMatrix[0] as PdfNumber).FloatValue, (double)(formMatrix[1] as PdfNumber).FloatValue,
                            (double)(formMatrix[2] as PdfNumber).FloatValue, (double)(formMatrix[3] as PdfNumber).FloatValue,
                            (double)(formMatrix[4] as PdfNumber).FloatValue, (double)(-(formMatrix[5] as PdfNumber).FloatValue + 1f));
                    }

                    // The current matrix is reset to default(Matrix), which WPF treats as the
                    // identity, before the form matrix is multiplied in.
                    graphics.SetCurrentMatrix(default(Matrix));
                    graphics.SetCurrentMatrix(Tool.MultiplyMatrix(wpfMatrix, graphics.CurrentMatrix()));
                }

                // The thread culture is set to invariant for the nested render and put back
                // afterwards, so number text formatted or parsed on this thread in between uses a
                // dot as the decimal separator.
                CultureInfo culture = Thread.CurrentThread.CurrentCulture;
                Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
                FontMap formFonts = CollectFonts(basePage, pageDictionary);
                // The form's map and the caller's map are linked in both directions before the
                // nested renderer receives the form's map.
                formFonts.Link(fonts);
                fonts.Link(formFonts);
                PdfStream stream = pageDictionary as PdfStream;
                stream.Decompress();
                ContentProcessor processor = new ContentProcessor(stream.GetData().ToArray());
                ContentRenderer formRenderer = new ContentRenderer(processor.Parse(), formFonts, graphics, renderer.Options, false, formFonts);
                // The nested renderer takes its options and graphics state from the outer renderer
                // and gets this instance's dirty and clipped flags; the outer renderer is marked
                // as nested.
                formRenderer.SetParent(renderer);
                renderer.SetNested(true);
                formRenderer.SetDirty(isDirty);
                formRenderer.SetClipped(isClipped);
                formRenderer.SetState(renderer.GetState());
                formRenderer.SetIsForm(true);
                formRenderer.Execute();
                Thread.CurrentThread.CurrentCulture = culture;
            }
            else
            {
                // In the image path nothing is drawn when the info object yields no bitmap.
                WPFPdfXObjectFormInfo info = new WPFPdfXObjectFormInfo(renderer, pageDictionary);
                BitmapSource imageSource = info.GetImage();
                if (imageSource != null)
                {
                    if (info.IsImageMask())
                    {
                        // A mask uses the info's width and height as the source rectangle and maps
                        // it into the unit square of user space.
                        graphics.DrawImageRegion(imageSource, new System.Windows.Rect(0d, 0d, 1d, 1d),
                            new System.Windows.Rect(0d, 0d, (double)info.GetWidth(), (double)info.GetHeight()),
                            LanvoDex.General.Render.Graphics.WPFGraphicsUnit.Point);
                    }
                    else if (IsTransparent)
                    {
                        graphics.DrawImage(imageSource, new System.Windows.Rect(0d, 0d, imageSource.Width, imageSource.Height));
                    }
                    else
                    {
                        graphics.DrawImage(imageSource, new System.Windows.Rect(0d, 0d, 1d, 1d));
                    }
                }
            }
        }
        catch (Exception)
        {
        }
    }

    /// <summary>
    /// Gets the type3 file graphics.
    /// </summary>
    /// <param name="renderer">The renderer.</param>
    /// <param name="graphics">The graphics.</param>
    /// <param name="glyphDictOrStream">The glyph dict or stream.</param>
    /// <param name="type3FileGraph">The cached glyph graphics.</param>
    /// <returns></returns>
    public static LanvoDex.General.Render.Font.Type3FontGraphics CreateType3Font(ContentRenderer renderer,
          IPdfWpfPrintGraphics graphics, PdfDictionary2 glyphDictOrStream, LanvoDex.General.Render.Font.Type3FontGraphics type3FileGraph)
    {
        WPFPdfXObjectFormInfo info = null;
        BitmapSource imageSource = null;
        bool imageMask;

        // type3FileGraph acts as a cache: when it is null the glyph bitmap is built from the
        // dictionary, and when it is given its stored bitmap and mask flag are drawn instead.
        if (type3FileGraph == null)
        {
            info = new WPFPdfXObjectFormInfo(renderer, glyphDictOrStream);
            imageSource = info.GetImage();
            imageMask = info.IsImageMask();
        }
        else
        {
            imageSource = type3FileGraph.Type3FontData as BitmapSource;
            imageMask = type3FileGraph.ImageMask;
        }

        LanvoDex.General.Render.Font.Type3FontGraphics result = null;

        if (imageSource != null)
        {
            if (imageMask)
            {
                // The source rectangle here uses the bitmap's own Width and Height, not the info
                // object's values.
                graphics.DrawImageRegion(imageSource, new System.Windows.Rect(0d, 0d, 1d, 1d),
                    new System.Windows.Rect(0d, 0d, imageSource.Width, imageSource.Height),
                    LanvoDex.General.Render.Graphics.WPFGraphicsUnit.Point);
            }
            else
            {
                graphics.DrawImage(imageSource, new System.Windows.Rect(0d, 0d, 1d, 1d));
            }
        }

        // With a cache object given, the method draws and returns null; a new cache object is
        // returned only after a fresh build, even when no bitmap was found.
        if (info == null || type3FileGraph != null)
        {
            return result;
        }

        result = new LanvoDex.General.Render.Font.Type3FontGraphics();
        result.Type3FontData = imageSource;
        result.ImageMask = info.IsImageMask();

        // The colour value is copied only when that entry is a number; otherwise FontColorArgb
        // keeps its default.
        if (glyphDictOrStream.GetValue(LanvoDex.Actions.PdfNamedAction.b("", 1)) is PdfNumber)
        {
            result.FontColorArgb = (glyphDictOrStream.GetValue(LanvoDex.Actions.PdfNamedAction.b("", 1)) as PdfNumber).IntValue;
        }

        return result;
    }

    /// <summary>
    /// Draws the image of the given dictionary.
    /// </summary>
    /// <param name="renderer">The renderer.</param>
    /// <param name="graphics">The graphics.</param>
    /// <param name="glyphDictOrStream">The glyph dict or stream.</param>
    public static void DrawImage(ContentRenderer renderer, IPdfWpfPrintGraphics graphics, PdfDictionary2 glyphDictOrStream)
    {
        WPFPdfXObjectFormInfo info = new WPFPdfXObjectFormInfo(renderer, glyphDictOrStream);
        BitmapSource imageSource = info.GetImage();

        if (imageSource != null)
        {
            // A non-mask bitmap fills the unit square; a mask bitmap uses the info's width and
            // height as its source rectangle.
            if (!info.IsImageMask())
            {
                graphics.DrawImage(imageSource, new System.Windows.Rect(0d, 0d, 1d, 1d));
                return;
            }

            graphics.DrawImageRegion(imageSource, new System.Windows.Rect(0d, 0d, 1d, 1d),
                new System.Windows.Rect(0d, 0d, (double)info.GetWidth(), (double)info.GetHeight()),
                LanvoDex.General.Render.Graphics.WPFGraphicsUnit.Point);
            return;
        }

        // With no bitmap, the fallback below draws a solid black bitmap whose size comes from the
        // dictionary, but only when both size entries exist and are numbers.
        if (glyphDictOrStream.GetValue(LanvoDex.Actions.PdfNamedAction.b("", 6)) == null
            || glyphDictOrStream.GetValue(LanvoDex.Actions.PdfNamedAction.b("", 6)) == null)
        {
            return;
        }

        PdfNumber widthEntry = glyphDictOrStream.GetValue(LanvoDex.Actions.PdfNamedAction.b("", 6)) as PdfNumber;
        PdfNumber heightEntry = glyphDictOrStream.GetValue(LanvoDex.Actions.PdfNamedAction.b("", 6)) as PdfNumber;
        if (widthEntry == null || heightEntry == null)
        {
            return;
        }

        int width = widthEntry.IntValue;
        int height = heightEntry.IntValue;
        // Both sizes must be positive and their product must fit in an int; for example, 70000 by
        // 40000 gives 2,800,000,000, which is above int.MaxValue, so nothing is drawn.
        if (width <= 0 || height <= 0 || (long)width * height > int.MaxValue)
        {
            return;
        }

        MaskBitmap mask = new MaskBitmap(width, height);
        // Every pixel is set to black, so the result is a fully filled rectangle of the given
        // size.
        for (int x = 0; x < width; x++)
        {
            for (int y = 0; y < height; y++)
            {
                mask.SetPixel(x, y, System.Drawing.Color.Black);
            }
        }

        // The mask is turned into a BitmapSource through a stream and then drawn into the unit
        // square.
        imageSource = Tool.ToBitmapSource(mask.ToStream());
        graphics.DrawImage(imageSource, new System.Windows.Rect(0d, 0d, 1d, 1d));
    }

    internal Dictionary<string, object> BuildAttributes(FontMap fonts)
    {
        // Stays null, and is returned as null, when PageId does not match the key tested below.
        Dictionary<string, object> formSources = null;

        if (PageId == LanvoDex.Actions.PdfNamedAction.b("", 8)
            || PageId == LanvoDex.Actions.PdfNamedAction.b("", 8))
        {
            FontMap formFonts = CollectFonts(Page, pageDictionary);
            fonts.Link(formFonts);
            formFonts.Link(fonts);
            PdfStream stream = pageDictionary as PdfStream;
            stream.Decompress();
            ContentProcessor processor = new ContentProcessor(stream.GetData().ToArray());
            // A second map is built from the same dictionary and passed to the renderer apart from
            // the linked map.
            FontMap parentFonts = CollectFonts(Page, pageDictionary);
            // This renderer gets no graphics and no options; here it is used only to gather
            // attributes from the parsed content.
            ContentRenderer renderer = new ContentRenderer(processor.Parse(), formFonts, null, null, false, parentFonts);
            formSources = renderer.GetAttributes();

            if (formSources != null
                && formSources.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 8))
                && !formSources.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 8)))
            {
                formSources.Add(LanvoDex.Actions.PdfNamedAction.b("", 8), pageDictionary);
            }
        }

        return formSources;
    }

    /// <summary>
    /// Gets the images.
    /// </summary>
    public BitmapSource[] RenderImages(IPdfWpfPrintGraphics graphics, FontMap fonts, ContentRenderer renderer)
    {
        // Calls the full overload with isPreview set to false.
        return RenderImages(graphics, fonts, renderer, false);
    }

    /// <summary>
    /// Gets the images of the content stream, or the image of the object itself.
    /// </summary>
    public BitmapSource[] RenderImages(IPdfWpfPrintGraphics graphics, FontMap fonts, ContentRenderer renderer, bool isPreview)
    {
        List<BitmapSource> imageSources = new List<BitmapSource>();

        // For a matching identifier the images come from the parsed content stream; otherwise the
        // single image of the info object is used.
        if (PageId == LanvoDex.Actions.PdfNamedAction.b("", 17))
        {
            FontMap formFonts = CollectFonts(Page, pageDictionary);
            fonts.Link(formFonts);
            formFonts.Link(fonts);
            PdfStream stream = pageDictionary as PdfStream;
            stream.Decompress();
            ContentProcessor processor = new ContentProcessor(stream.GetData().ToArray());
            // The list is replaced by the renderer's result, which the check below handles if it
            // is null.
            imageSources = new ContentRenderer(processor.Parse(), formFonts, graphics, renderer.Options, false, null).ExtractImages(false);
        }
        else
        {
            WPFPdfXObjectFormInfo info = new WPFPdfXObjectFormInfo(renderer, pageDictionary);
            BitmapSource image = info.GetImage();
            // The image is added even when GetImage returns null, so the result can be a
            // one-element array holding null.
            imageSources.Add(image);
        }

        // A null or empty list gives null rather than an empty array.
        if (imageSources == null || imageSources.Count <= 0)
        {
            return null;
        }

        return imageSources.ToArray();
    }

    #endregion
}
