/*
 * Draws a PDF object dictionary onto a WpfPdfCanvas along one of two paths. If the object's
 * ResourceKey matches a given name, its content stream is turned into a drawing by PathConverter
 * and replayed through a new FormRenderContext. Otherwise ImageConverter turns it into a bitmap
 * and the canvas draws it. The constructor reads ResourceKey once, and that key picks the path in
 * CreateDrawing and RenderContent. BuildResourceMap flattens the dictionary's resource entries
 * into the ResourceMap handed to each new context, and the static helpers draw images without
 * needing an instance.
 */
using pe = LanvoDex.General.Render.Graphics;
using System;
using System.Linq;


/// <summary>
/// Each instance wraps one object dictionary. Page is read by BuildResourceMap, which wraps nested
/// resource items only when it is set, so set it before rendering.
/// </summary>
internal class XObjectRenderer
{
    private PdfDictionary dictionary;
    private string resourceName;
    private string resourceKey;
    private LanvoDex.PdfPageBase page;
    /// <summary>
    /// Set by RenderContent from the object's group dictionary and then passed to the child
    /// context. It is only ever set to true there, so a reused instance keeps a true value.
    /// </summary>
    private bool isTransparencyGroup;
    private bool isKnockout;
    /// <summary>
    /// Makes RenderContent draw a non-mask image at its pixel size instead of into the unit square.
    /// </summary>
    private bool isSoftMask;
    internal bool IsTransparencyGroup
    {
        get
        {
            return isTransparencyGroup;
        }
        set
        {
            isTransparencyGroup = value;
        }
    }
    internal bool IsKnockout
    {
        get
        {
            return isKnockout;
        }
        set
        {
            isKnockout = value;
        }
    }
    internal LanvoDex.PdfPageBase Page
    {
        get
        {
            return page;
        }
        set
        {
            page = value;
        }
    }
    internal bool IsSoftMask
    {
        get
        {
            return isSoftMask;
        }
        set
        {
            isSoftMask = value;
        }
    }
    public XObjectRenderer(PdfDictionary dictionary, string resourceName)
    {
        this.dictionary = dictionary;
        this.resourceName = resourceName;
        this.ReadResourceKey();
        return;
    }
    /// <summary>
    /// Runs once from the constructor. If the dictionary lacks the key named by selector 17,
    /// resourceKey stays null, and then neither name comparison in CreateDrawing or RenderContent
    /// can match.
    /// </summary>
    private void ReadResourceKey()
    {
        int b = 17;
        if (!dictionary.fgz(LanvoDex.Actions.PdfNamedAction.b("", b)))
        {
            return;
        }
        resourceKey = ((dictionary.fgo(LanvoDex.Actions.PdfNamedAction.b("", b)) as PdfName).skz());
        return;
    }
    /// <summary>
    /// Returns null both when no dictionary is held and when fgz does not report the key, so
    /// callers cannot tell those two cases apart.
    /// </summary>
    internal IToggle GetFormObject(string key)
    {
        if (dictionary == null)
        {
            return null;
        }
        if (dictionary.fgz(key))
        {
            return dictionary.fgo(key);
        }
        return null;
    }
    /// <summary>
    /// Builds the map from the entry under the selector 3 name. That entry is dereferenced first
    /// when it is a PdfReference. If resources is null, an empty map is returned.
    /// </summary>
    internal static ResourceMap BuildResourceMap(LanvoDex.PdfPageBase page, PdfDictionary resources)
    {
        int z = 3;
        ResourceMap map = new ResourceMap();
        if (resources == null)
        {
            return map;
        }
        PdfDictionary entries;
        if (resources.fgo(LanvoDex.Actions.PdfNamedAction.b("", z)) is PdfReference)
        {
            entries = (resources.fgo(LanvoDex.Actions.PdfNamedAction.b("", z)) as PdfReference).yki() as PdfDictionary;
        }
        else
        {
            entries = resources.fgo(LanvoDex.Actions.PdfNamedAction.b("", z)) as PdfDictionary;
        }
        // Any exception, including a missing entry that leaves entries null, is swallowed. The
        // caller then gets whatever was added to the map before the failure, which may be nothing.
        try
        {
            foreach (var entry in entries.fgy())
            {
                // A child whose key equals the same selector 3 name holds a nested dictionary. Its
                // items are added to the map directly, at the same level as the other entries,
                // instead of as one nested value.
                if (entry.Key.skz() == LanvoDex.Actions.PdfNamedAction.b("", z))
                {
                    IToggle value = entry.Value;
                    PdfDictionary subEntries;
                    if (value is PdfReference)
                    {
                        subEntries = (value as PdfReference).yki() as PdfDictionary;
                    }
                    else
                    {
                        subEntries = value as PdfDictionary;
                    }
                    foreach (var item in subEntries.fgy())
                    {
                        IToggle itemValue = item.Value;
                        if (itemValue is PdfReference)
                        {
                            itemValue = ((itemValue as PdfReference).yki());
                        }
                        // When a page is known, each nested item is wrapped in a CMapParser2 bound
                        // to that page. Otherwise the dereferenced object is stored as it is.
                        if (page != null)
                        {
                            map.zrz(item.Key.skz(), new CMapParser2(page, itemValue));
                        }
                        else
                        {
                            map.zrz(item.Key.skz(), itemValue);
                        }
                    }
                }
                else
                {
                    // Every other entry is dereferenced one level and stored under its own key.
                    IToggle value = entry.Value;
                    if (value is PdfReference)
                    {
                        value = (value as PdfReference).yki();
                    }
                    map.zrz(entry.Key.skz(), value);
                }
            }
        }
        catch (Exception)
        {
        }
        return map;
    }
    internal ResourceMap CollectPageResources()
    {
        return BuildResourceMap(Page, dictionary);
    }
    /// <summary>
    /// Unlike RenderContent, this path has no try/catch and does not check ResourceKey. A
    /// dictionary that is not a CMapDataSink therefore throws here. The resources argument is not
    /// merged, because only the map built from this object's own dictionary reaches the new
    /// context.
    /// </summary>
    internal void RenderXObject(WpfPdfCanvas canvas, ResourceMap resources, PageRenderer renderer)
    {
        ResourceMap resourceMap = BuildResourceMap(Page, dictionary);
        CMapDataSink content = (dictionary as CMapDataSink);
        // kpx is called on the stream before kpq is read. All three content-stream paths in this
        // file keep this order.
        content.kpx();
        PathConverter converter = new PathConverter(content.kpq().ToArray());
        FormRenderContext formContext = new FormRenderContext(converter.acxw(), resourceMap, canvas, renderer, false, null);
        formContext.nxz(true);
        formContext.nyw();
    }
    /// <summary>
    /// Returns null unless ResourceKey equals the selector 3 name. Otherwise it returns the drawing
    /// decoded from the content stream, without rendering it.
    /// </summary>
    public Drawing2 CreateDrawing(ResourceMap resources, System.Collections.Generic.Stack<pe.WPFGraphicsState> states)
    {
        int z = 3;
        if (ResourceKey != LanvoDex.Actions.PdfNamedAction.b("", z))
        {
            return null;
        }
        CMapDataSink content = (dictionary as CMapDataSink);
        content.kpx();
        PathConverter converter = new PathConverter(content.kpq().ToArray());
        return converter.acxw();
    }
    public void RenderContent(WpfPdfCanvas canvas, ResourceMap resources, FormRenderContext context)
    {
        int z = 14;
        try
        {
            // A matching key takes the content-stream path. Any other object is handed to
            // ImageConverter as an image further down.
            if (ResourceKey == LanvoDex.Actions.PdfNamedAction.b("", z))
            {
                PdfDictionary form = dictionary;
                if (form.fgz(LanvoDex.Actions.PdfNamedAction.b("", z)))
                {
                    PdfDictionary group;
                    if (form.fgo(LanvoDex.Actions.PdfNamedAction.b("", z)) is PdfReference)
                    {
                        group = (form.fgo(LanvoDex.Actions.PdfNamedAction.b("", z)) as PdfReference).yki() as PdfDictionary;
                    }
                    else
                    {
                        group = form.fgo(LanvoDex.Actions.PdfNamedAction.b("", z)) as PdfDictionary;
                    }
                    // The group entry's value is turned into a string and searched for a name. Any
                    // match at all sets the transparency flag.
                    if (group != null && group.fgz(LanvoDex.Actions.PdfNamedAction.b("", z)))
                    {
                        string groupType = group.fgo(LanvoDex.Actions.PdfNamedAction.b("", z)).ToString();
                        if (groupType.Contains(LanvoDex.Actions.PdfNamedAction.b("", z)))
                        {
                            isTransparencyGroup = true;
                        }
                    }
                    if (group != null && group.fgz(LanvoDex.Actions.PdfNamedAction.b("", z)))
                    {
                        // The flag is read only when the entry under that key is a ContentStream.
                        // Any other type leaves IsKnockout unchanged.
                        ContentStream knockout = group.fgo(LanvoDex.Actions.PdfNamedAction.b("", z)) as ContentStream;
                        if (knockout != null)
                        {
                            IsKnockout = knockout.qlb();
                        }
                    }
                }
                PdfArray matrixArray = form.fgo(LanvoDex.Actions.PdfNamedAction.b("", z)) as PdfArray;
                // Only a six-number array is used. The sixth number becomes the vertical offset
                // plus one, made positive when both canvas scale factors are positive. For
                // example, -20 on a canvas with M11 = M22 = 2 gives 21.
                if (matrixArray != null && matrixArray.aavs() == 6)
                {
                    float offset = (matrixArray.aavr(5) as PdfNumber).skp();
                    if (canvas.Transform.M11 > 0d && canvas.Transform.M22 > 0d)
                    {
                        offset = System.Math.Abs(offset);
                    }
                    System.Windows.Media.Matrix matrix = new System.Windows.Media.Matrix((matrixArray.aavr(0) as PdfNumber).skp(), (matrixArray.aavr(1) as PdfNumber).skp(), (matrixArray.aavr(2) as PdfNumber).skp(), (matrixArray.aavr(3) as PdfNumber).skp(), (matrixArray.aavr(4) as PdfNumber).skp(), offset + 1f);
                    // The canvas transform is reset before the multiply, so whatever transform the
                    // canvas held before is not carried into the form's transform.
                    canvas.Transform = default(System.Windows.Media.Matrix);
                    canvas.Transform = ImageUtilities.MultiplyMatrices(matrix, canvas.Transform);
                }
                System.Globalization.CultureInfo culture = System.Threading.Thread.CurrentThread.CurrentCulture;
                // The invariant culture is set while the stream is parsed and rendered. The
                // finally block puts the thread's culture back even if rendering throws.
                System.Threading.Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.InvariantCulture;
                try
                {
                    ResourceMap resourceMap = BuildResourceMap(page, dictionary);
                    // zry is called in both directions, so each map is passed to the other before
                    // the new context is built.
                    resourceMap.zry(resources);
                    resources.zry(resourceMap);
                    CMapDataSink content = dictionary as CMapDataSink;
                    content.kpx();
                    PathConverter converter = new PathConverter(content.kpq().ToArray());
                    FormRenderContext formContext = new FormRenderContext(converter.acxw(), resourceMap, canvas, context.nww, false, resourceMap);
                    // The context's state is passed on twice: first the parent context itself,
                    // then its nxu value after the parent has been flagged with nxo. The group and
                    // knockout flags read above also go to the child before nyw renders it.
                    formContext.nxt(context);
                    context.nxo(true);
                    formContext.nxp(isTransparencyGroup);
                    formContext.nxr(isKnockout);
                    formContext.nxt(context.nxu());
                    formContext.nxn(true);
                    formContext.nyw();
                }
                finally
                {
                    System.Threading.Thread.CurrentThread.CurrentCulture = culture;
                }
                return;
            }
            ImageConverter imageConverter = new ImageConverter(context, dictionary as IToggle);
            System.Windows.Media.Imaging.BitmapSource image = imageConverter.acxe();
            if (image == null)
            {
                return;
            }
            // The three cases size the image differently. A mask image fills the unit square from
            // a source rectangle given by acxb and acwv. A soft mask uses the image's own width
            // and height. Anything else is drawn into the unit square.
            if (imageConverter.acxd())
            {
                canvas.DrawImage(image, new System.Windows.Rect(0d, 0d, 1d, 1d), new System.Windows.Rect(0d, 0d, imageConverter.acxb(), imageConverter.acwv()), pe.WPFGraphicsUnit.Point);
            }
            else if (IsSoftMask)
            {
                canvas.DrawImage(image, new System.Windows.Rect(0d, 0d, image.Width, image.Height));
            }
            else
            {
                canvas.DrawImage(image, new System.Windows.Rect(0d, 0d, 1d, 1d));
            }
        }
        catch (Exception)
        {
        }
        return;
    }
    /// <summary>
    /// With no cache, the image is converted and drawn, and a new Type3FontGraphics holding it is
    /// returned for reuse. With a cache, the stored bitmap and mask flag are drawn and null is
    /// returned. A conversion that yields no image still returns a cache object, with null data.
    /// </summary>
    public static LanvoDex.General.Render.Font.Type3FontGraphics CreateType3Graphics(FormRenderContext context, WpfPdfCanvas canvas, PdfDictionary imageDictionary, LanvoDex.General.Render.Font.Type3FontGraphics cached)
    {
        System.Windows.Media.Imaging.BitmapSource image = null;
        ImageConverter converter = null;
        bool isMask;
        if (cached == null)
        {
            converter = new ImageConverter(context, imageDictionary as IToggle);
            image = converter.acxe();
            isMask = converter.acxd();
        }
        else
        {
            image = cached.Type3FontData as System.Windows.Media.Imaging.BitmapSource;
            isMask = cached.ImageMask;
        }
        if (image != null)
        {
            if (isMask)
            {
                canvas.DrawImage(image, new System.Windows.Rect(0d, 0d, 1d, 1d), new System.Windows.Rect(0d, 0d, image.Width, image.Height), pe.WPFGraphicsUnit.Point);
            }
            else
            {
                canvas.DrawImage(image, new System.Windows.Rect(0d, 0d, 1d, 1d));
            }
        }
        if (converter == null)
        {
            return null;
        }
        return new LanvoDex.General.Render.Font.Type3FontGraphics()
        {
            Type3FontData = image,
            ImageMask = converter.acxd()
        };
    }
    public static void DrawInlineImage(FormRenderContext context, WpfPdfCanvas canvas, PdfDictionary imageDictionary)
    {
        int z = 16;
        ImageConverter converter = new ImageConverter(context, imageDictionary as IToggle);
        System.Windows.Media.Imaging.BitmapSource src = converter.acxe();
        // If conversion fails but the dictionary gives positive numbers for size, a single black
        // pixel is drawn over the unit square in place of the image. A zero or negative number
        // draws nothing.
        if (src == null)
        {
            if (imageDictionary.fgo(LanvoDex.Actions.PdfNamedAction.b("", z)) == null)
            {
                return;
            }
            if (imageDictionary.fgo(LanvoDex.Actions.PdfNamedAction.b("", z)) == null)
            {
                return;
            }
            int width = (imageDictionary.fgo(LanvoDex.Actions.PdfNamedAction.b("", z)) as PdfNumber).sko();
            int height = (imageDictionary.fgo(LanvoDex.Actions.PdfNamedAction.b("", z)) as PdfNumber).sko();
            if (width <= 0 || height <= 0)
            {
                return;
            }
            BitmapBuffer3 buffer = new BitmapBuffer3(1, 1);
            buffer.ean(0, 0, System.Drawing.Color.Black);
            src = ImageUtilities.LoadBitmapFromStream((System.IO.Stream)buffer.eao());
            canvas.DrawImage(src, new System.Windows.Rect(0d, 0d, 1d, 1d));
            return;
        }
        else if (converter.acxd())
        {
            // A mask image uses the source rectangle reported by acxb and acwv. Other images fill
            // the unit square directly.
            canvas.DrawImage(src, new System.Windows.Rect(0d, 0d, 1d, 1d), new System.Windows.Rect(0d, 0d, converter.acxb(), converter.acwv()), pe.WPFGraphicsUnit.Point);
            return;
        }
        canvas.DrawImage(src, new System.Windows.Rect(0d, 0d, 1d, 1d));
        return;
    }
    internal string ResourceName
    {
        get
        {
            return resourceName;
        }
        set
        {
            resourceName = value;
        }
    }
    internal string ResourceKey
    {
        get
        {
            return resourceKey;
        }
        set
        {
            resourceKey = value;
        }
    }
}
