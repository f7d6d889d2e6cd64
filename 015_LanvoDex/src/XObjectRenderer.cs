/*
 * Turns one PDF object dictionary into output on a PdfGraphicsCanvas, or into parsed operators,
 * collected bitmaps or an operator map. The constructor reads a name entry into FontKey, and that
 * key picks the branch in DrawContent, ParseContent, CollectResources and RenderImagesWithOptions.
 * Content-stream branches flatten the resource dictionary with BuildResourceMap, parse the stream
 * buffer with ContentStreamParser and hand the operations to a new AppearanceWriter. The other
 * branches decode the dictionary as a bitmap with PdfImageDecoder. The IsRendered, IsOpaque and
 * IsCached flags carry state into those writers and draw calls, and the static helpers draw image
 * resources and Type3 glyph bitmaps without an instance.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.General.Render.Font;
using LanvoDex.General.Render.Graphics;

internal class XObjectRenderer
{
    /// <summary>
    /// The wrapped object. Every content-stream branch casts it to PdfStream, so those branches
    /// need a stream here and not a plain dictionary.
    /// </summary>
    private PdfObjectDictionary dictionary;

    private string objectName;

    /// <summary>
    /// Filled once by the constructor and compared against fixed names to choose how the object is
    /// handled. It stays null when the entry is missing.
    /// </summary>
    private string fontKey;

    private PdfPageBase page;

    /// <summary>
    /// Set to true by DrawContent when the group entry's text contains a marker, and then passed to
    /// the nested writer as IsDrawing. Nothing here sets it back to false.
    /// </summary>
    private bool isRendered;

    /// <summary>
    /// Copied from a PdfActionState's Enabled value in DrawContent and passed to the nested writer
    /// as IsClipPending.
    /// </summary>
    private bool isOpaque;

    /// <summary>
    /// In the bitmap branch of DrawContent, selects drawing at the bitmap's own Width and Height
    /// instead of the unit square.
    /// </summary>
    private bool isCached;

    private int pageIndex;

    private bool isReady;

    /// <summary>
    /// FontKey is read at once, so it matches the dictionary as it was at construction. Later edits
    /// to the dictionary do not change it unless the FontKey setter is used.
    /// </summary>
    public XObjectRenderer(PdfObjectDictionary dictionary, string objectName)
    {
        this.dictionary = dictionary;
        this.objectName = objectName;
        ReadFontKey();
    }

    internal bool IsReady
    {
        get { return isReady; }
        set { isReady = value; }
    }

    internal bool IsRendered
    {
        get { return isRendered; }
        set { isRendered = value; }
    }

    internal bool IsOpaque
    {
        get { return isOpaque; }
        set { isOpaque = value; }
    }

    internal PdfPageBase Page
    {
        get { return page; }
        set { page = value; }
    }

    internal bool IsCached
    {
        get { return isCached; }
        set { isCached = value; }
    }

    internal int PageIndex
    {
        set { pageIndex = value; }
    }

    internal string ObjectName
    {
        get { return objectName; }
        set { objectName = value; }
    }

    internal string FontKey
    {
        get { return fontKey; }
        set { fontKey = value; }
    }

    /// <summary>
    /// Leaves fontKey untouched when the entry is absent. When it is present, the value is taken as
    /// a PdfName and its Encoded text is stored.
    /// </summary>
    private void ReadFontKey()
    {
        if (dictionary.ContainsName(PdfNamedAction.b("", 4)))
        {
            fontKey = (dictionary.izy(PdfNamedAction.b("", 4)) as PdfName).Encoded;
        }
    }

    /// <summary>
    /// Returns the raw entry without resolving an indirect reference. It returns null when there is
    /// no dictionary or the name is missing.
    /// </summary>
    internal IEnabledState FindResource(string name)
    {
        if (dictionary != null && dictionary.ContainsName(name))
        {
            return dictionary.izy(name);
        }
        return null;
    }

    internal PdfObjectDictionary GetResources()
    {
        return dictionary;
    }

    /// <summary>
    /// Flattens the resource dictionary into one name-to-object bag. Entries under the group key
    /// have their members added by their own names, and all other entries are added directly, with
    /// indirect references resolved in both cases. For example, resources {G: {A: ref, B: obj}, X:
    /// ref}, where G matches the group key, gives {A: resolved, B: obj, X: resolved}. Any exception
    /// ends the loop silently: a partly filled map is returned, or an empty one when the entry is
    /// neither indirect nor a dictionary.
    /// </summary>
    internal static PropertyBag3 BuildResourceMap(PdfPageBase page, PdfObjectDictionary dictionary)
    {
        PropertyBag3 resourceMap = new PropertyBag3();
        if (dictionary == null || !dictionary.ContainsName(PdfNamedAction.b("", 1)))
        {
            return resourceMap;
        }
        PdfObjectDictionary resources;
        // The resource entry may be an indirect reference or an inline dictionary, so both forms
        // are resolved to a PdfObjectDictionary.
        if (dictionary.izy(PdfNamedAction.b("", 1)) is IndirectObjectEntry)
        {
            resources = (dictionary.izy(PdfNamedAction.b("", 1)) as IndirectObjectEntry).GetOrCreateObject() as PdfObjectDictionary;
        }
        else
        {
            resources = dictionary.izy(PdfNamedAction.b("", 1)) as PdfObjectDictionary;
        }
        try
        {
            foreach (KeyValuePair<PdfName, IEnabledState> entry in resources.GetEntries())
            {
                // Group entries are unpacked one level, so members from different groups share a
                // single namespace in the map.
                if (entry.Key.Encoded == PdfNamedAction.b("", 1) || entry.Key.Encoded == PdfNamedAction.b("", 1))
                {
                    IEnabledState groupValue = entry.Value;
                    PdfObjectDictionary group;
                    if (groupValue is IndirectObjectEntry)
                    {
                        group = (groupValue as IndirectObjectEntry).GetOrCreateObject() as PdfObjectDictionary;
                    }
                    else
                    {
                        group = groupValue as PdfObjectDictionary;
                    }
                    foreach (KeyValuePair<PdfName, IEnabledState> item in group.GetEntries())
                    {
                        IEnabledState itemValue = item.Value;
                        if (itemValue is IndirectObjectEntry)
                        {
                            itemValue = (itemValue as IndirectObjectEntry).GetOrCreateObject();
                        }
                        // Members of this one group are wrapped in FontLoader2 only when a page is
                        // known. Without a page they go into the map as resolved raw objects.
                        if (entry.Key.Encoded == PdfNamedAction.b("", 1) && page != null)
                        {
                            resourceMap.Add(item.Key.Encoded, new FontLoader2(page, itemValue));
                        }
                        else
                        {
                            resourceMap.Add(item.Key.Encoded, itemValue);
                        }
                    }
                }
                else
                {
                    IEnabledState value = entry.Value;
                    if (value is IndirectObjectEntry)
                    {
                        value = (value as IndirectObjectEntry).GetOrCreateObject();
                    }
                    resourceMap.Add(entry.Key.Encoded, value);
                }
            }
        }
        catch (Exception)
        {
        }
        return resourceMap;
    }

    /// <summary>
    /// Replaces the value of a member that already exists in the matching group. If no group holds
    /// that name, nothing is added. Nothing here catches exceptions, so a resources entry that is
    /// neither indirect nor a dictionary surfaces to the caller as an exception.
    /// </summary>
    internal static void AddResourceEntry(PdfObjectDictionary dictionary, string name, IEnabledState value)
    {
        if (dictionary == null || !dictionary.ContainsName(PdfNamedAction.b("", 16)))
        {
            return;
        }
        PdfObjectDictionary resources;
        if (dictionary.izy(PdfNamedAction.b("", 16)) is IndirectObjectEntry)
        {
            resources = (dictionary.izy(PdfNamedAction.b("", 16)) as IndirectObjectEntry).GetOrCreateObject() as PdfObjectDictionary;
        }
        else
        {
            resources = dictionary.izy(PdfNamedAction.b("", 16)) as PdfObjectDictionary;
        }
        foreach (KeyValuePair<PdfName, IEnabledState> entry in resources.GetEntries())
        {
            if (!(entry.Key.Encoded == PdfNamedAction.b("", 16)))
            {
                continue;
            }
            IEnabledState groupValue = entry.Value;
            PdfObjectDictionary group;
            if (groupValue is IndirectObjectEntry)
            {
                group = (groupValue as IndirectObjectEntry).GetOrCreateObject() as PdfObjectDictionary;
            }
            else
            {
                group = groupValue as PdfObjectDictionary;
            }
            if (group == null || !group.ContainsName(name))
            {
                continue;
            }
            // Removing first and then adding through GetEntries puts the new value under the same
            // name. MarkDirty then flags the group as changed.
            group.Remove(new PdfName(name));
            group.GetEntries().Add(new PdfName(name), value);
            group.MarkDirty();
        }
    }

    /// <summary>
    /// Uses whatever Page holds at call time. Without it, the FontLoader2 wrapping in
    /// BuildResourceMap is skipped.
    /// </summary>
    internal PropertyBag3 CreateResourceMap()
    {
        return BuildResourceMap(Page, dictionary);
    }

    /// <summary>
    /// Builds its own resource map from Page and the dictionary, so the resources argument plays no
    /// part in the result.
    /// </summary>
    internal void RenderPage(PdfGraphicsCanvas canvas, PropertyBag3 resources, PageRenderer2 pageRenderer)
    {
        PropertyBag3 resourceMap = BuildResourceMap(Page, dictionary);
        PdfStream stream = dictionary as PdfStream;
        // WriteReferencedObjects is called before Buffer is read, matching every other place that
        // parses this stream.
        stream.WriteReferencedObjects();
        ContentStreamParser parser = new ContentStreamParser(stream.Buffer.ToArray());
        AppearanceWriter writer = new AppearanceWriter(parser.ParseOperations(), resourceMap, canvas, pageRenderer, false, (PropertyBag3)null);
        // The flag is set before Reset, which is the last call made on the writer in each of these
        // methods.
        writer.IsInTextObject = true;
        writer.Reset();
    }

    /// <summary>
    /// Returns parsed operations only for one FontKey value. For every other key it returns null,
    /// so callers must handle null.
    /// </summary>
    public OperatorCollection ParseContent(PropertyBag3 resources, Stack<WPFGraphicsState> states)
    {
        if (FontKey == PdfNamedAction.b("", 13))
        {
            PdfStream stream = dictionary as PdfStream;
            stream.WriteReferencedObjects();
            ContentStreamParser parser = new ContentStreamParser(stream.Buffer.ToArray());
            return parser.ParseOperations();
        }
        return null;
    }

    /// <summary>
    /// Handles two cases: content-stream objects are parsed and drawn through a nested
    /// AppearanceWriter, and everything else is decoded and drawn as a bitmap. The outer catch
    /// swallows any failure, so a broken object just draws nothing further. In that case, work done
    /// before the failure, such as a changed canvas matrix or parentWriter.IsHidden, stays in
    /// effect.
    /// </summary>
    public void DrawContent(PdfGraphicsCanvas canvas, PropertyBag3 resources, AppearanceWriter parentWriter)
    {
        try
        {
            if (FontKey == PdfNamedAction.b("", 0) || FontKey == PdfNamedAction.b("", 0))
            {
                PdfObjectDictionary form = dictionary;
                if (form.ContainsName(PdfNamedAction.b("", 0)))
                {
                    PdfObjectDictionary group;
                    // The group entry may be indirect or inline. Both of the later checks, for the
                    // text marker and for the PdfActionState, read from the resolved group.
                    if (form.izy(PdfNamedAction.b("", 0)) is IndirectObjectEntry)
                    {
                        group = (form.izy(PdfNamedAction.b("", 0)) as IndirectObjectEntry).GetOrCreateObject() as PdfObjectDictionary;
                    }
                    else
                    {
                        group = form.izy(PdfNamedAction.b("", 0)) as PdfObjectDictionary;
                    }
                    if (group != null && group.ContainsName(PdfNamedAction.b("", 0)))
                    {
                        string text = group.izy(PdfNamedAction.b("", 0)).ToString();
                        if (text.Contains(PdfNamedAction.b("", 0)))
                        {
                            isRendered = true;
                        }
                    }
                    if (group != null && group.ContainsName(PdfNamedAction.b("", 0)))
                    {
                        PdfActionState state = group.izy(PdfNamedAction.b("", 0)) as PdfActionState;
                        if (state != null)
                        {
                            IsOpaque = state.Enabled;
                        }
                    }
                }
                // A matrix is used only when the array holds exactly six numbers, read in order as
                // a b c d e f.
                PdfArray2 matrixArray = form.izy(PdfNamedAction.b("", 0)) as PdfArray2;
                if (matrixArray != null && matrixArray.ItemCount == 6)
                {
                    float offsetY = (matrixArray.akro(5) as PdfNumber).FloatValue;
                    // When the current canvas scales are both positive, the vertical offset is
                    // made positive. With f = -20 it becomes 20.
                    if (canvas.CurrentMatrix.M11 > 0d && canvas.CurrentMatrix.M22 > 0d)
                    {
                        offsetY = Math.Abs(offsetY);
                    }
                    Matrix matrix;
                    // Rotated pages use the adjusted offset plus one, and unrotated pages use
                    // minus f plus one. With f = -20, an unrotated page gives 21. A rotated page
                    // gives 21 with positive canvas scales and -19 otherwise.
                    if (Page.Rotation != PdfPageRotateAngle.RotateAngle0)
                    {
                        matrix = new Matrix((matrixArray.akro(0) as PdfNumber).FloatValue, (matrixArray.akro(1) as PdfNumber).FloatValue, (matrixArray.akro(2) as PdfNumber).FloatValue, (matrixArray.akro(3) as PdfNumber).FloatValue, (matrixArray.akro(4) as PdfNumber).FloatValue, offsetY + 1f);
                    }
                    else
                    {
                        matrix = new Matrix((matrixArray.akro(0) as PdfNumber).FloatValue, (matrixArray.akro(1) as PdfNumber).FloatValue, (matrixArray.akro(2) as PdfNumber).FloatValue, (matrixArray.akro(3) as PdfNumber).FloatValue, (matrixArray.akro(4) as PdfNumber).FloatValue, -(matrixArray.akro(5) as PdfNumber).FloatValue + 1f);
                    }
                    // The current matrix is reset to the default identity first, so the earlier
                    // canvas transform takes no part in the combined result.
                    canvas.CurrentMatrix = default(Matrix);
                    canvas.CurrentMatrix = MatrixHelper.mij(matrix, canvas.CurrentMatrix);
                }
                // Invariant culture is set for the parse and draw, so culture-sensitive number
                // handling does not depend on the user's locale. The finally block restores the
                // old culture even when drawing throws.
                CultureInfo culture = Thread.CurrentThread.CurrentCulture;
                Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
                try
                {
                    PropertyBag3 resourceMap = BuildResourceMap(page, dictionary);
                    // CopyFrom runs in both directions, so the nested writer's map and the
                    // caller's bag end up sharing entries.
                    resourceMap.CopyFrom(resources);
                    resources.CopyFrom(resourceMap);
                    PdfStream stream = dictionary as PdfStream;
                    stream.WriteReferencedObjects();
                    ContentStreamParser parser = new ContentStreamParser(stream.Buffer.ToArray());
                    // The same map is passed as both resource arguments. The page comes from the
                    // parent writer, not from this object's Page.
                    AppearanceWriter writer = new AppearanceWriter(parser.ParseOperations(), resourceMap, canvas, parentWriter.page, false, resourceMap);
                    writer.ParentRenderer = parentWriter;
                    // The parent is marked hidden and linked as ParentRenderer before the nested
                    // writer runs. Its fill alpha becomes the nested stroke alpha.
                    parentWriter.IsHidden = true;
                    writer.IsDrawing = isRendered;
                    writer.IsClipPending = isOpaque;
                    writer.StrokeAlpha2 = parentWriter.FillAlpha2;
                    writer.IsShading = true;
                    writer.Reset();
                }
                finally
                {
                    Thread.CurrentThread.CurrentCulture = culture;
                }
            }
            else
            {
                PdfImageDecoder decoder = new PdfImageDecoder(parentWriter, (IEnabledState)dictionary);
                BitmapSource bitmap = decoder.RenderBitmap();
                if (bitmap != null)
                {
                    // Masked images are drawn with a source rectangle taken from the decoder's
                    // pixel dimensions. Unmasked images fill the unit square, unless IsCached asks
                    // for the bitmap's own size.
                    if (decoder.ResolveIsMasked())
                    {
                        canvas.DrawImage(bitmap, new Rect(0d, 0d, 1d, 1d), new Rect(0d, 0d, decoder.ImageWidth, decoder.ImageHeight), WPFGraphicsUnit.Point);
                    }
                    else if (IsCached)
                    {
                        canvas.DrawImage(bitmap, new Rect(0d, 0d, bitmap.Width, bitmap.Height));
                    }
                    else
                    {
                        canvas.DrawImage(bitmap, new Rect(0d, 0d, 1d, 1d));
                    }
                }
            }
        }
        catch (Exception)
        {
        }
    }

    /// <summary>
    /// Caches a glyph bitmap. When cachedGlyph is null, it decodes the image, draws it, and returns
    /// a new glyph holding the bitmap, the mask flag and an optional integer entry. When
    /// cachedGlyph is given, it draws the stored bitmap and returns null, so callers must keep the
    /// object returned by the first call.
    /// </summary>
    public static Type3FontGraphics CreateType3Glyph(AppearanceWriter writer, PdfGraphicsCanvas canvas, PdfObjectDictionary imageDictionary, Type3FontGraphics cachedGlyph)
    {
        PdfImageDecoder decoder = null;
        BitmapSource bitmap = null;
        bool isMasked;
        if (cachedGlyph == null)
        {
            decoder = new PdfImageDecoder(writer, (IEnabledState)imageDictionary);
            bitmap = decoder.RenderBitmap();
            isMasked = decoder.ResolveIsMasked();
        }
        else
        {
            bitmap = cachedGlyph.Type3FontData as BitmapSource;
            isMasked = cachedGlyph.ImageMask;
        }
        Type3FontGraphics glyph = null;
        if (bitmap != null)
        {
            // Unmasked bitmaps fill the unit square. Masked ones are drawn with the full bitmap as
            // the source rectangle in points.
            if (!isMasked)
            {
                canvas.DrawImage(bitmap, new Rect(0d, 0d, 1d, 1d));
            }
            else
            {
                canvas.DrawImage(bitmap, new Rect(0d, 0d, 1d, 1d), new Rect(0d, 0d, bitmap.Width, bitmap.Height), WPFGraphicsUnit.Point);
            }
        }
        if (decoder != null && cachedGlyph == null)
        {
            glyph = new Type3FontGraphics();
            glyph.Type3FontData = bitmap;
            glyph.ImageMask = decoder.ResolveIsMasked();
            // The colour value is stored only when the entry is a number. Otherwise FontColorArgb
            // keeps its default.
            if (imageDictionary.izy(PdfNamedAction.b("", 14)) is PdfNumber)
            {
                glyph.FontColorArgb = (imageDictionary.izy(PdfNamedAction.b("", 14)) as PdfNumber).IntValue;
            }
        }
        return glyph;
    }

    public static void DrawImageResource(AppearanceWriter writer, PdfGraphicsCanvas canvas, PdfObjectDictionary imageDictionary)
    {
        PdfImageDecoder decoder = new PdfImageDecoder(writer, (IEnabledState)imageDictionary);
        BitmapSource bitmap = decoder.RenderBitmap();
        if (bitmap != null)
        {
            if (!decoder.ResolveIsMasked())
            {
                canvas.DrawImage(bitmap, new Rect(0d, 0d, 1d, 1d));
            }
            else
            {
                canvas.DrawImage(bitmap, new Rect(0d, 0d, 1d, 1d), new Rect(0d, 0d, decoder.ImageWidth, decoder.ImageHeight), WPFGraphicsUnit.Point);
            }
            return;
        }
        if (imageDictionary.izy(PdfNamedAction.b("", 19)) == null || imageDictionary.izy(PdfNamedAction.b("", 19)) == null)
        {
            return;
        }
        int width = (imageDictionary.izy(PdfNamedAction.b("", 19)) as PdfNumber).IntValue;
        int height = (imageDictionary.izy(PdfNamedAction.b("", 19)) as PdfNumber).IntValue;
        // The box has a single colour and is stretched onto the unit square, so one pixel per side is enough.
        width = Math.Min(width, 1);
        height = Math.Min(height, 1);
        BitmapCanvas bitmapCanvas = new BitmapCanvas(width, height);
        // Each pixel of the small canvas is set to black.
        for (int x = 0; x < width; x++)
        {
            for (int y = 0; y < height; y++)
            {
                bitmapCanvas.gzl(x, y, System.Drawing.Color.Black);
            }
        }
        // The canvas output stream is converted by MatrixHelper.mif into a BitmapSource and drawn
        // on the unit square like a decoded image.
        bitmap = MatrixHelper.mif((Stream)bitmapCanvas.gzm());
        canvas.DrawImage(bitmap, new Rect(0d, 0d, 1d, 1d));
    }

    /// <summary>
    /// For the matching FontKey, it parses the content stream with no canvas or page, so the writer
    /// only builds the operator map. For other keys, or when parsing yields nothing, it returns
    /// null.
    /// </summary>
    internal Dictionary<string, object> CollectResources(PropertyBag3 resources)
    {
        Dictionary<string, object> operatorMap = null;
        if (FontKey == PdfNamedAction.b("", 4) || FontKey == PdfNamedAction.b("", 4))
        {
            // The caller's bag and the local map exchange entries before parsing, so resources
            // found here also reach the caller.
            PropertyBag3 resourceMap = BuildResourceMap(Page, dictionary);
            resources.CopyFrom(resourceMap);
            resourceMap.CopyFrom(resources);
            PdfStream stream = dictionary as PdfStream;
            stream.WriteReferencedObjects();
            ContentStreamParser parser = new ContentStreamParser(stream.Buffer.ToArray());
            // A second, separate map built from the same dictionary is passed as the writer's own
            // resources, so it holds none of the caller's entries.
            PropertyBag3 ownResources = BuildResourceMap(Page, dictionary);
            AppearanceWriter writer = new AppearanceWriter(parser.ParseOperations(), resourceMap, (PdfGraphicsCanvas)null, (PageRenderer2)null, false, ownResources);
            operatorMap = writer.ParseOperatorMap();
            if (operatorMap != null && operatorMap.ContainsKey(PdfNamedAction.b("", 4)) && !operatorMap.ContainsKey(PdfNamedAction.b("", 4)))
            {
                operatorMap.Add(PdfNamedAction.b("", 4), dictionary);
            }
        }
        return operatorMap;
    }

    /// <summary>
    /// Same as RenderImagesWithOptions with the option off.
    /// </summary>
    public BitmapSource[] RenderImages(PdfGraphicsCanvas canvas, PropertyBag3 resources, AppearanceWriter writer)
    {
        return RenderImagesWithOptions(canvas, resources, writer, false);
    }

    public BitmapSource[] RenderImagesWithOptions(PdfGraphicsCanvas canvas, PropertyBag3 resources, AppearanceWriter writer, bool option)
    {
        List<BitmapSource> images = new List<BitmapSource>();
        // For the matching key, the images are collected from the parsed content by a nested
        // writer. Any other object is decoded directly as one bitmap.
        if (FontKey == PdfNamedAction.b("", 8))
        {
            PropertyBag3 resourceMap = BuildResourceMap(Page, dictionary);
            resources.CopyFrom(resourceMap);
            resourceMap.CopyFrom(resources);
            PdfStream stream = dictionary as PdfStream;
            stream.WriteReferencedObjects();
            ContentStreamParser parser = new ContentStreamParser(stream.Buffer.ToArray());
            images = new AppearanceWriter(parser.ParseOperations(), resourceMap, canvas, writer.page, false, (PropertyBag3)null).CollectImages(false);
        }
        else
        {
            PdfImageDecoder decoder = new PdfImageDecoder(writer, (IEnabledState)dictionary);
            BitmapSource bitmap = decoder.RenderBitmap();
            // The decoded bitmap is added even when it is null. A failed decode therefore returns
            // a one-element array holding null, not a null array.
            images.Add(bitmap);
        }
        // A null or empty list from CollectImages gives null instead of an empty array.
        if (images == null || images.Count <= 0)
        {
            return null;
        }
        return images.ToArray();
    }
}
