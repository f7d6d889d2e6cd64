/*
 * Renders one PDF object dictionary onto GDI+ Graphics or onto a PdfGraphicsContext device. The
 * object can be a content stream, a form-like stream with its own matrix, group and bounds, or an
 * image. BuildResourceMap flattens the object's resource dictionary into a ResourceMap2. Each
 * stream path links that map with the caller's map in both directions, parses the decompressed
 * stream with ContentParser and hands the operations to a child PageRenderContext or
 * PdfGraphicsContext. ContentKey, read once in the constructor, decides which path a method takes.
 * Image paths decode through ImageDecoder, apply a mask and a soft mask, and then draw into the
 * unit square of the current transform.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Collections.Generic;
using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.General.Render.Font;

/// <summary>
/// Each instance wraps one dictionary and the key it was created with. Flags such as IsTransparent,
/// IsClipped and IsRendered change as side effects of drawing, so reusing an instance carries them
/// into later calls.
/// </summary>
internal class PageRenderer2
{
    /// <summary>
    /// The object being rendered. RenderContent, PaintPage, GetContentLayer, BuildLayer,
    /// BuildPageDictionary and the stream branch of RenderPageImages cast it to PdfStream and use
    /// the result directly, so on those paths it must be a stream.
    /// </summary>
    private PdfDictionary dictionary;
    /// <summary>
    /// Stored by the constructor and exposed through Key; nothing else in this class reads it.
    /// </summary>
    private string key;
    /// <summary>
    /// Null when the dictionary has no entry for the key PdfNamedAction.b("", 12). Otherwise it
    /// holds that entry's name value, which the drawing methods compare against fixed names to
    /// choose their branch.
    /// </summary>
    private string contentKey;
    private PdfPageBase page;
    /// <summary>
    /// Only ever set to true inside this class, so once a group marks the object as transparent it
    /// stays so for this instance.
    /// </summary>
    private bool isTransparent;
    /// <summary>
    /// Taken from a boolean in the group dictionary and passed to the child context as its clipped
    /// state.
    /// </summary>
    private bool isClipped;
    /// <summary>
    /// PaintPage passes it to the context's smoothing, and DrawRenderedImage uses it to pick
    /// point-sized image drawing over unit-square drawing.
    /// </summary>
    private bool isSmoothed;
    /// <summary>
    /// Rotation in degrees, set through the write-only RotationOffset. DrawRenderedImage compares
    /// it with the page rotation, and DrawLayerContent only acts on the values 90, 180 and 270.
    /// </summary>
    private int rotationOffset;
    /// <summary>
    /// Written only by the stream branch of DrawRenderedImage, from the child context's HasRendered
    /// result.
    /// </summary>
    private bool isRendered;

    internal bool IsRendered
    {
        get { return isRendered; }
        set { isRendered = value; }
    }

    internal bool IsTransparent
    {
        get { return isTransparent; }
        set { isTransparent = value; }
    }

    internal bool IsClipped
    {
        get { return isClipped; }
        set { isClipped = value; }
    }

    internal PdfPageBase Page
    {
        get { return page; }
        set { page = value; }
    }

    internal bool IsSmoothed
    {
        get { return isSmoothed; }
        set { isSmoothed = value; }
    }

    /// <summary>
    /// The dictionary must not be null, because ReadContentKey dereferences it before any other
    /// call can check it.
    /// </summary>
    public PageRenderer2(PdfDictionary dictionary, string key)
    {
        this.dictionary = dictionary;
        this.key = key;

        this.ReadContentKey();
    }

    private void ReadContentKey()
    {
        // When present, the entry must be a PdfName; ContentKey stays null when it is missing.
        if (this.dictionary.ContainsKey(PdfNamedAction.b("", 12)))
        {
            this.contentKey = (this.dictionary.Get(PdfNamedAction.b("", 12)) as PdfName).GetValue();
        }
    }

    internal int RotationOffset
    {
        set { rotationOffset = value; }
    }

    /// <summary>
    /// Returns null both when no dictionary is wrapped and when the name is absent, so callers
    /// cannot tell these cases apart.
    /// </summary>
    internal PdfObject FindEntry(string name)
    {
        if (this.dictionary == null)
        {
            return null;
        }

        if (!this.dictionary.ContainsKey(name))
        {
            return null;
        }

        return this.dictionary.Get(name);
    }

    /// <summary>
    /// Returns the wrapped dictionary itself, not a resources sub-entry inside it.
    /// </summary>
    internal PdfDictionary GetResources()
    {
        return this.dictionary;
    }

    /// <summary>
    /// The resources entry at key index 7 may be a direct dictionary or a reference, and both forms
    /// are resolved. Inside it, an entry whose name equals that same key is treated as a nested
    /// group, and its items are copied one level up into the map. Each other entry is dereferenced
    /// and added under its own name. Example: {A: ref to X, [key]: {F1: ref to font}} gives A to X
    /// and F1 to the font, wrapped in ResourceEntry2 when page is non-null.
    /// </summary>
    internal static ResourceMap2 BuildResourceMap(PdfPageBase page, PdfDictionary dictionary)
    {
        ResourceMap2 map = new ResourceMap2();

        // A null dictionary or one without the resources key gives an empty map, never null.
        if (dictionary == null || !dictionary.ContainsKey(PdfNamedAction.b("", 7)))
        {
            return map;
        }

        PdfDictionary resources;
        if (dictionary.Get(PdfNamedAction.b("", 7)) is PdfReference)
        {
            resources = (dictionary.Get(PdfNamedAction.b("", 7)) as PdfReference).GetObject() as PdfDictionary;
        }
        else
        {
            resources = dictionary.Get(PdfNamedAction.b("", 7)) as PdfDictionary;
        }

        // Any exception ends the loop and is discarded, so the caller gets whatever entries were
        // added before the failure.
        try
        {
            if (resources != null)
            {
                foreach (KeyValuePair<PdfName, PdfObject> entry in resources.GetItems())
                {
                    if (entry.Key.GetValue() == PdfNamedAction.b("", 7))
                    {
                        PdfObject value = entry.Value;
                        PdfDictionary group;
                        if (value is PdfReference)
                        {
                            group = (value as PdfReference).GetObject() as PdfDictionary;
                        }
                        else
                        {
                            group = value as PdfDictionary;
                        }

                        // If the nested value is neither a dictionary nor a reference to one,
                        // group is null here. GetItems then throws, and the outer catch stops the
                        // whole scan.
                        foreach (KeyValuePair<PdfName, PdfObject> item in group.GetItems())
                        {
                            PdfObject itemValue = item.Value;
                            if (itemValue is PdfReference)
                            {
                                itemValue = (itemValue as PdfReference).GetObject();
                            }

                            if (page != null)
                            {
                                map.Add(item.Key.GetValue(), new ResourceEntry2(page, itemValue));
                            }
                            else
                            {
                                map.Add(item.Key.GetValue(), itemValue);
                            }
                        }
                    }
                    else
                    {
                        PdfObject value = entry.Value;
                        if (value is PdfReference)
                        {
                            value = (value as PdfReference).GetObject();
                        }

                        map.Add(entry.Key.GetValue(), value);
                    }
                }
            }
        }
        catch (Exception)
        {
        }

        return map;
    }

    /// <summary>
    /// Replaces the value of an entry that already exists under name, inside each nested dictionary
    /// found under key index 17 of the resources entry. It never adds a name that is absent, and it
    /// returns silently when the dictionary, the resources entry or the name is missing. The
    /// resources entry must resolve to a dictionary, because its items are read without a null
    /// check.
    /// </summary>
    internal static void AddResourceEntry(PdfDictionary dictionary, string name, PdfObject value)
    {
        if (dictionary == null)
        {
            return;
        }

        if (!dictionary.ContainsKey(PdfNamedAction.b("", 17)))
        {
            return;
        }

        PdfDictionary resources;
        if (dictionary.Get(PdfNamedAction.b("", 17)) is PdfReference)
        {
            resources = (dictionary.Get(PdfNamedAction.b("", 17)) as PdfReference).GetObject() as PdfDictionary;
        }
        else
        {
            resources = dictionary.Get(PdfNamedAction.b("", 17)) as PdfDictionary;
        }

        PdfDictionary entries = null;

        foreach (KeyValuePair<PdfName, PdfObject> entry in resources.GetItems())
        {
            // Only entries whose name equals the resources key itself are examined; all other
            // resource categories are skipped.
            if (entry.Key.GetValue() != PdfNamedAction.b("", 17))
            {
                continue;
            }

            PdfObject item = entry.Value;
            if (item is PdfReference)
            {
                entries = (item as PdfReference).GetObject() as PdfDictionary;
            }
            else
            {
                entries = item as PdfDictionary;
            }

            if (entries == null)
            {
                continue;
            }

            if (!entries.ContainsKey(name))
            {
                continue;
            }

            // The old entry is removed first so that the Add on the underlying items receives a
            // fresh key. MarkModified then flags the nested dictionary as changed.
            entries.Remove(new PdfName(name));
            entries.GetItems().Add(new PdfName(name), value);
            entries.MarkModified();
        }
    }

    /// <summary>
    /// Builds the map from this instance's page and dictionary, exactly as the render methods do
    /// internally.
    /// </summary>
    internal ResourceMap2 CreateResourceMap()
    {
        return BuildResourceMap(this.Page, this.dictionary);
    }

    /// <summary>
    /// Builds its own resource map from this dictionary, parses the decompressed stream and renders
    /// it. Smoothing is forced on here regardless of IsSmoothed.
    /// </summary>
    internal void RenderContent(Graphics graphics, ResourceMap2 resources, PageRenderer renderer)
    {
        ResourceMap2 map = BuildResourceMap(this.Page, this.dictionary);
        PdfStream stream = this.dictionary as PdfStream;
        stream.Decompress();
        ContentParser parser = new ContentParser(stream.GetData().ToArray());
        PageRenderContext context = new PageRenderContext(parser.Parse(), map, graphics, renderer, false);
        context.SetSmoothing(true);
        context.Render();
    }

    /// <summary>
    /// Same flow as RenderContent, but it honours IsSmoothed and may clip. The clip is applied only
    /// when the key index 9 entry is an array of exactly four items and the dictionary has more
    /// than four entries. Each of the four items must be a PdfNumber.
    /// </summary>
    internal void PaintPage(Graphics graphics, ResourceMap2 resources, PageRenderer renderer)
    {
        ResourceMap2 map = BuildResourceMap(this.Page, this.dictionary);
        PdfStream stream = this.dictionary as PdfStream;
        stream.Decompress();
        ContentParser parser = new ContentParser(stream.GetData().ToArray());
        PageRenderContext context = new PageRenderContext(parser.Parse(), map, graphics, renderer, false);
        PdfArray bounds = this.dictionary.Get(PdfNamedAction.b("", 9)) as PdfArray;
        if (bounds != null && bounds.GetCount() == 4)
        {
            float left = (bounds.GetItem(0) as PdfNumber).GetFloat();
            float top = (bounds.GetItem(1) as PdfNumber).GetFloat();
            float right = (bounds.GetItem(2) as PdfNumber).GetFloat();
            float bottom = (bounds.GetItem(3) as PdfNumber).GetFloat();

            if (this.dictionary.GetItems().Count > 4)
            {
                context.SetClipRectangle(left, top, right, bottom);
            }
        }

        context.SetSmoothing(this.IsSmoothed);
        context.Render();
    }

    /// <summary>
    /// Parses and returns the stream's operations without drawing them, but only when ContentKey
    /// equals the key index 13 name; any other ContentKey gives null.
    /// </summary>
    internal ContentLayer GetContentLayer(ResourceMap2 resources)
    {
        if (this.ContentKey == PdfNamedAction.b("", 13))
        {
            PdfStream stream = this.dictionary as PdfStream;
            stream.Decompress();
            ContentParser parser = new ContentParser(stream.GetData().ToArray());
            return parser.Parse();
        }

        return null;
    }

    /// <summary>
    /// Like GetContentLayer, but gated on the key index 14 name. The returned layer is freshly
    /// parsed on each call.
    /// </summary>
    public ContentLayer BuildLayer(ResourceMap2 resources, Stack<GraphicsState> states)
    {
        if (this.ContentKey == PdfNamedAction.b("", 14))
        {
            PdfStream stream = this.dictionary as PdfStream;
            stream.Decompress();
            ContentParser parser = new ContentParser(stream.GetData().ToArray());
            return parser.Parse();
        }

        return null;
    }

    /// <summary>
    /// When ContentKey matches the key index 9 name, the object is handled as a stream with a
    /// group, matrix and bounds. Group flags are read first, then the six-number matrix is applied,
    /// the resource maps are linked, and the content is rendered through a child PageRenderContext
    /// that inherits the parent's state. For any other non-null ContentKey, the object is decoded
    /// as an image, masked, faded by the fill colour's alpha and drawn. The graphics transform
    /// changes made here are not undone inside this method.
    /// </summary>
    public void DrawRenderedImage(Graphics graphics, ResourceMap2 resources, PageRenderContext context)
    {
        if (this.ContentKey == PdfNamedAction.b("", 9))
        {
            PdfArray matrix = this.dictionary.Get(PdfNamedAction.b("", 9)) as PdfArray;

            if (this.dictionary.ContainsKey(PdfNamedAction.b("", 9)))
            {
                PdfDictionary group;
                if (this.dictionary.Get(PdfNamedAction.b("", 9)) is PdfReference)
                {
                    group = (this.dictionary.Get(PdfNamedAction.b("", 9)) as PdfReference).GetObject() as PdfDictionary;
                }
                else
                {
                    group = this.dictionary.Get(PdfNamedAction.b("", 9)) as PdfDictionary;
                }

                if (group != null && group.ContainsKey(PdfNamedAction.b("", 9)))
                {
                    string groupType = group.Get(PdfNamedAction.b("", 9)).ToString();
                    if (groupType.Contains(PdfNamedAction.b("", 9)))
                    {
                        this.isTransparent = true;
                    }
                }

                if (group != null && group.ContainsKey(PdfNamedAction.b("", 9)))
                {
                    PdfBoolean clip = group.Get(PdfNamedAction.b("", 9)) as PdfBoolean;
                    if (clip != null)
                    {
                        this.IsClipped = clip.GetValue();
                    }
                }
            }

            PdfArray bounds = this.dictionary.Get(PdfNamedAction.b("", 9)) as PdfArray;

            if (matrix != null && matrix.GetCount() == 6)
            {
                int rotation = (int)this.Page.Rotation * 90;
                int difference = rotation - this.rotationOffset;
                // The first five numbers are used as given; the sixth is negated and increased by
                // 1. For example, f = 0 gives an offset of 1, and f = 2 gives -1.
                Matrix transform = new Matrix(
                    (matrix.GetItem(0) as PdfNumber).GetFloat(),
                    (matrix.GetItem(1) as PdfNumber).GetFloat(),
                    (matrix.GetItem(2) as PdfNumber).GetFloat(),
                    (matrix.GetItem(3) as PdfNumber).GetFloat(),
                    (matrix.GetItem(4) as PdfNumber).GetFloat(),
                    -(matrix.GetItem(5) as PdfNumber).GetFloat() + 1f);
                graphics.MultiplyTransform(transform);

                if (this.rotationOffset > 0 && difference != 0)
                {
                    graphics.RotateTransform(this.rotationOffset);
                }

                // Both axes are flipped when the matrix's b is positive and c is negative. For
                // example, [0 1 -1 0 e f] is a 90 degree rotation and gets the extra 180 degree
                // flip.
                if (this.ContentKey == PdfNamedAction.b("", 9)
                    && (matrix.GetItem(1) as PdfNumber).GetFloat() > 0f
                    && (matrix.GetItem(2) as PdfNumber).GetFloat() < 0f)
                {
                    graphics.ScaleTransform(-1f, -1f);
                }
            }

            // The object's own map and the caller's map are linked to each other in both
            // directions before rendering, so the child context is built with a map connected to
            // both.
            ResourceMap2 map = BuildResourceMap(this.Page, this.dictionary);
            resources.Link(map);
            map.Link(resources);
            PdfStream stream = this.dictionary as PdfStream;

            // When the dictionary is not itself a stream, the key index 9 entry must be a PdfName.
            // That name is looked up in the same dictionary and should resolve, through a
            // reference, to a stream. That stream's resources are linked into map when it has the
            // key.
            if (stream == null)
            {
                if (this.dictionary.ContainsKey(PdfNamedAction.b("", 9)))
                {
                    string name = (this.dictionary.Get(PdfNamedAction.b("", 9)) as PdfName).GetValue();
                    PdfObject entry = this.dictionary.Get(name);
                    if (entry != null)
                    {
                        if (entry is PdfReference)
                        {
                            entry = (entry as PdfReference).GetObject();
                        }

                        if (entry is PdfStream)
                        {
                            stream = (this.dictionary.Get(name) as PdfReference).GetObject() as PdfStream;
                        }

                        if (stream != null && stream.ContainsKey(PdfNamedAction.b("", 9)))
                        {
                            ResourceMap2 streamMap = BuildResourceMap(this.Page, stream);
                            map.Link(streamMap);
                        }
                    }

                    this.dictionary.Remove(PdfNamedAction.b("", 9));
                }

                if (stream == null)
                {
                    return;
                }
            }

            stream.Decompress();
            ContentParser parser = new ContentParser(stream.GetData().ToArray());
            // A second map is built from the same dictionary and passed to the child context as
            // its page-level map, separate from the linked map.
            ResourceMap2 pageMap = BuildResourceMap(this.Page, this.dictionary);
            PageRenderContext formContext = new PageRenderContext(parser.Parse(), map, graphics, context.Renderer, false, pageMap);
            // The parent is marked isolated, and its current transform is cloned into
            // SavedTransform before the child copies its state. The clone keeps the parent's
            // transform from being affected by later changes on the shared Graphics.
            context.SetIsolated(true);
            context.SavedTransform = context.GetGraphics().Transform.Clone();
            formContext.CopyState(context);
            formContext.SetTransparency(this.isTransparent);
            formContext.SetClipped(this.isClipped);
            // Child alpha is the parent alpha scaled by the group alpha over 255. For example, 128
            // and 128 give 16384 / 255, which is about 64.
            formContext.SetAlpha(context.GetAlpha() * context.GetGroupAlpha() / 255);

            PdfNumber number = this.dictionary.Get(PdfNamedAction.b("", 9)) as PdfNumber;
            // A numeric entry equal to 1 isolates the child as well; any other number or a missing
            // entry leaves it as copied.
            if (number != null && number.GetInt() == 1)
            {
                formContext.SetIsolated(true);
            }

            formContext.SetForm(true);
            formContext.SetTextState(context.GetTextState());

            // Same four-number bounds rule as PaintPage: the clip is applied only when the
            // dictionary has more than four entries.
            if (bounds != null && bounds.GetCount() == 4)
            {
                float left = (bounds.GetItem(0) as PdfNumber).GetFloat();
                float top = (bounds.GetItem(1) as PdfNumber).GetFloat();
                float right = (bounds.GetItem(2) as PdfNumber).GetFloat();
                float bottom = (bounds.GetItem(3) as PdfNumber).GetFloat();

                if (this.dictionary.GetItems().Count > 4)
                {
                    formContext.SetClipRectangle(left, top, right, bottom);
                }
            }

            formContext.SetTransparency(context.GetTransparency());
            formContext.SetFillColor(context.GetFillColor());
            formContext.GetState().SetTextMatrix(context.GetState().GetTextMatrix());
            formContext.GetState().TextLineMatrix(context.GetState().TextLineMatrix());
            formContext.Render();
            this.isRendered = formContext.HasRendered();
            return;
        }

        if (this.ContentKey == null || this.ContentKey == PdfNamedAction.b("", 9))
        {
            return;
        }

        // Image path: ImageDecoder reads this dictionary using the render context for colour
        // information.
        ImageDecoder decoder = new ImageDecoder(context, this.dictionary);
        Image image = decoder.ToImage();

        // Each mask step returns a new image and disposes the one it received. A mask array leaves
        // the image unchanged. A mask that is neither a stream nor an array gives null, so nothing
        // is drawn.
        if (this.dictionary.ContainsKey(PdfNamedAction.b("", 9)) && image != null)
        {
            image = this.ApplyMask(image, this.dictionary.Get(PdfNamedAction.b("", 9)), context);
        }

        if (this.dictionary.ContainsKey(PdfNamedAction.b("", 9)) && image != null)
        {
            image = this.ApplySoftMask(image, this.dictionary.Get(PdfNamedAction.b("", 9)), context);
        }

        // Alpha is the fill colour's alpha over 255. A = 128 gives about 0.502 and is applied,
        // while A = 255 (1.0) and A = 0 both skip ApplyAlpha, leaving the image unchanged.
        Color fillColor = context.GetFillColor();
        float alpha = fillColor.A / 255f;
        if (alpha != 0f && alpha != 1f)
        {
            image = BitmapFactory.ApplyAlpha(image as Bitmap, alpha);
        }

        if (image == null)
        {
            return;
        }

        // Destination is the unit square, so the current transform decides the image's final size
        // and position. The source rectangle comes from decoder.ImageDpi() and decoder.Scale(),
        // not from the bitmap's own size.
        if (decoder.HasTransparency())
        {
            ImageAttributes attributes = new ImageAttributes();
            try
            {
                attributes.SetWrapMode(WrapMode.TileFlipXY);
                try
                {
                    InterpolationMode oldMode = graphics.InterpolationMode;
                    graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
                    // Exceptions from drawing are discarded, and the image is still disposed at
                    // the end of the method.
                    graphics.DrawImage(image, new Rectangle(0, 0, 1, 1), 0f, 0f, decoder.ImageDpi(), decoder.Scale(), GraphicsUnit.Pixel, attributes);
                    graphics.InterpolationMode = oldMode;
                }
                catch (Exception)
                {
                }
            }
            finally
            {
                attributes.Dispose();
            }
        }
        else if (this.IsSmoothed)
        {
            // Smoothed drawing ignores the unit-square convention and draws at the image's pixel
            // size converted to points.
            LanvoDex.Graphics.PdfUnitConvertor convertor = new LanvoDex.Graphics.PdfUnitConvertor();
            graphics.DrawImage(image, new RectangleF(0f, 0f,
                convertor.ConvertFromPixels(image.Width, LanvoDex.Graphics.PdfGraphicsUnit.Point),
                convertor.ConvertFromPixels(image.Height, LanvoDex.Graphics.PdfGraphicsUnit.Point)));
        }
        else
        {
            // TileFlipXY stops GDI+ from blending transparent pixels into the image edges when it
            // scales into the small destination.
            ImageAttributes attributes = new ImageAttributes();
            try
            {
                attributes.SetWrapMode(WrapMode.TileFlipXY);
                try
                {
                    // Very large images are shrunk first. Either side must exceed 10000 pixels and
                    // the estimated byte size must exceed 52428800 (50 MiB). For example, 12000 by
                    // 6000 at 4 bytes per pixel is 288000000 bytes, so GetReductionScale picks a
                    // factor and a thumbnail replaces the image.
                    if (image.Width > 10000 || image.Height > 10000)
                    {
                        double bytesPerPixel = decoder.GetBytesPerPixel(image.PixelFormat);
                        if (image.Width * image.Height * bytesPerPixel > 52428800)
                        {
                            double scale = decoder.GetReductionScale(image, bytesPerPixel);
                            image = image.GetThumbnailImage((int)(image.Width * scale), (int)(image.Height * scale), null, IntPtr.Zero);
                        }
                    }

                    InterpolationMode oldMode = graphics.InterpolationMode;
                    graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
                    // The whole bitmap is drawn into the unit square, relying on the current
                    // transform for placement.
                    graphics.DrawImage(image, new Rectangle(0, 0, 1, 1), 0, 0, image.Width, image.Height, GraphicsUnit.Pixel, attributes);
                    graphics.InterpolationMode = oldMode;
                }
                catch (Exception)
                {
                }
            }
            finally
            {
                attributes.Dispose();
            }
        }

        image.Dispose();
        image = null;
    }

    /// <summary>
    /// Device-based counterpart of DrawRenderedImage. If the key index 7 group exists, an alpha
    /// state is built from its isolated and knockout flags and colour space. That state is begun
    /// before any drawing and ended in the outer finally, so it is closed on every exit, including
    /// early returns. The stream branch brackets its work with device Save and Restore.
    /// </summary>
    public void DrawLayerContent(ResourceMap2 resources, PdfGraphicsContext context)
    {
        PdfAlphaState alphaState = null;

        if (this.dictionary.ContainsKey(PdfNamedAction.b("", 7)))
        {
            PdfDictionary group;
            if (this.dictionary.Get(PdfNamedAction.b("", 7)) is PdfReference)
            {
                group = (this.dictionary.Get(PdfNamedAction.b("", 7)) as PdfReference).GetObject() as PdfDictionary;
            }
            else
            {
                group = this.dictionary.Get(PdfNamedAction.b("", 7)) as PdfDictionary;
            }

            ColorSpaceWrapper colorSpace = new ColorSpaceWrapper(group);
            alphaState = AlphaStateFactory.Create(context.GetDevice().GetBuffer(), colorSpace.IsIsolated(), colorSpace.IsKnockout(), (LanvoDex.General.Render.ViewLayer.IndependentLayer.IColorSpace)colorSpace.GetColorSpace());

            // The group type test and the clip boolean work as in DrawRenderedImage and leave
            // their results on the instance flags.
            if (group != null && group.ContainsKey(PdfNamedAction.b("", 7)))
            {
                string groupType = group.Get(PdfNamedAction.b("", 7)).ToString();
                if (groupType.Contains(PdfNamedAction.b("", 7)))
                {
                    this.isTransparent = true;
                }
            }

            if (group != null && group.ContainsKey(PdfNamedAction.b("", 7)))
            {
                PdfBoolean clip = group.Get(PdfNamedAction.b("", 7)) as PdfBoolean;
                if (clip != null)
                {
                    this.IsClipped = clip.GetValue();
                }
            }
        }

        try
        {
            if (alphaState != null)
            {
                context.GetDevice().BeginAlphaState(alphaState);
            }

            if (this.ContentKey == PdfNamedAction.b("", 7))
            {
                context.GetDevice().Save();
                try
                {
                    PdfArray matrix = this.dictionary.Get(PdfNamedAction.b("", 7)) as PdfArray;
                    if (matrix != null && matrix.GetCount() == 6)
                    {
                        Matrix transform = new Matrix(
                            (matrix.GetItem(0) as PdfNumber).GetFloat(),
                            (matrix.GetItem(1) as PdfNumber).GetFloat(),
                            (matrix.GetItem(2) as PdfNumber).GetFloat(),
                            (matrix.GetItem(3) as PdfNumber).GetFloat(),
                            (matrix.GetItem(4) as PdfNumber).GetFloat(),
                            (matrix.GetItem(5) as PdfNumber).GetFloat());
                        context.GetDevice().MultiplyTransform(transform);
                    }
                    else
                    {
                        // Multiplying by the identity matrix leaves the transform unchanged when
                        // no six-number matrix is present.
                        context.GetDevice().MultiplyTransform(new Matrix(1f, 0f, 0f, 1f, 0f, 0f));
                    }

                    // A positive offset first adds a 180 degree turn, then an extra turn of 90,
                    // 180 or 270 degrees. As pure rotations about the origin their order does not
                    // matter. Offset 90 nets 270 degrees, 180 nets 0 because the two half turns
                    // cancel, and 270 nets 90. Any other positive value keeps only the 180 degree
                    // turn.
                    if (this.rotationOffset > 0)
                    {
                        context.GetDevice().MultiplyTransform(new Matrix(-1f, 0f, 0f, -1f, 0f, 0f));
                        if (this.rotationOffset == 90)
                        {
                            context.GetDevice().MultiplyTransform(new Matrix(0f, 1f, -1f, 0f, 0f, 0f));
                        }
                        else if (this.rotationOffset == 180)
                        {
                            context.GetDevice().MultiplyTransform(new Matrix(-1f, 0f, 0f, -1f, 0f, 0f));
                        }
                        else if (this.rotationOffset == 270)
                        {
                            context.GetDevice().MultiplyTransform(new Matrix(0f, -1f, 1f, 0f, 0f, 0f));
                        }
                    }

                    ResourceMap2 map = BuildResourceMap(this.Page, this.dictionary);
                    resources.Link(map);
                    map.Link(resources);
                    PdfStream stream = this.dictionary as PdfStream;
                    if (stream == null)
                    {
                        return;
                    }

                    stream.Decompress();
                    ContentParser parser = new ContentParser(stream.GetData().ToArray());
                    ResourceMap2 pageMap = BuildResourceMap(this.Page, this.dictionary);
                    PdfGraphicsContext layerContext = new PdfGraphicsContext(parser.Parse(), map, context.GetDevice(), context.Renderer, false, pageMap);
                    // Unlike DrawRenderedImage, the child receives the parent alpha as is, without
                    // the group alpha factor, and inherits no fill colour or text state.
                    context.SetIsolated(true);
                    layerContext.CopyState(context);
                    layerContext.SetTransparency(this.isTransparent);
                    layerContext.SetClipped(this.isClipped);
                    layerContext.SetAlpha(context.GetAlpha());

                    PdfNumber number = this.dictionary.Get(PdfNamedAction.b("", 7)) as PdfNumber;
                    if (number != null && number.GetInt() == 1)
                    {
                        layerContext.SetIsolated(true);
                    }

                    layerContext.SetForm(true);

                    PdfArray bounds = this.dictionary.Get(PdfNamedAction.b("", 7)) as PdfArray;
                    if (bounds != null && bounds.GetCount() == 4)
                    {
                        float left = (bounds.GetItem(0) as PdfNumber).GetFloat();
                        float top = (bounds.GetItem(1) as PdfNumber).GetFloat();
                        float right = (bounds.GetItem(2) as PdfNumber).GetFloat();
                        float bottom = (bounds.GetItem(3) as PdfNumber).GetFloat();

                        // The device clip uses width and height derived from the corners. Bounds
                        // [0 0 612 792] give a clip 612 wide and 792 high at the origin.
                        if (this.dictionary.GetItems().Count > 4)
                        {
                            context.GetDevice().SetClip(left, top, right - left, bottom - top);
                        }
                    }

                    // Clip and transform are pushed to the device before Render, so everything the
                    // child draws falls under them.
                    context.GetDevice().ApplyClip();
                    context.GetDevice().ApplyTransform();
                    layerContext.Render();
                }
                finally
                {
                    context.GetDevice().Restore();
                }

                return;
            }

            if (this.ContentKey == null)
            {
                return;
            }

            // The decoder's quality is taken from the context before decoding, which is the only
            // difference from the GDI+ image path apart from drawing through the device.
            ImageDecoder decoder = new ImageDecoder(context, this.dictionary);
            decoder.ImageQuality(context.GetImageQuality());
            Image image = decoder.ToImage();

            if (this.dictionary.ContainsKey(PdfNamedAction.b("", 7)) && image != null)
            {
                image = this.ApplyMask(image, this.dictionary.Get(PdfNamedAction.b("", 7)), context);
            }

            if (this.dictionary.ContainsKey(PdfNamedAction.b("", 7)) && image != null)
            {
                image = this.ApplySoftMask(image, this.dictionary.Get(PdfNamedAction.b("", 7)), context);
            }

            Color fillColor = context.GetFillColor();
            float alpha = fillColor.A / 255f;
            if (alpha != 0f && alpha != 1f)
            {
                image = BitmapFactory.ApplyAlpha(image as Bitmap, alpha);
            }

            if (image == null)
            {
                return;
            }

            // The device receives the transparency flag and chooses how to draw; the image is
            // disposed right afterwards.
            context.GetDevice().DrawImage(image, decoder.HasTransparency());
            image.Dispose();
        }
        finally
        {
            if (alphaState != null)
            {
                context.GetDevice().EndAlphaState(alphaState);
            }
        }
    }

    /// <summary>
    /// With no cached glyph, the key index 9 entry is removed from the caller's dictionary, and the
    /// image is decoded and drawn. A new Type3FontGraphics holding that image is returned for the
    /// caller to cache. With a cached glyph, its image and mask flag are reused and null is
    /// returned, so the caller keeps its existing cache entry. The image is never disposed here
    /// because the cache owns it.
    /// </summary>
    public static Type3FontGraphics RenderType3Glyph(PageRenderContext context, Graphics graphics, PdfDictionary dictionary, Type3FontGraphics cached)
    {
        Image image = null;
        ImageDecoder decoder = null;
        bool imageMask;
        if (cached == null)
        {
            dictionary.Remove(PdfNamedAction.b("", 9));
            decoder = new ImageDecoder(context, dictionary);
            image = decoder.ToImage();
            imageMask = decoder.HasTransparency();
        }
        else
        {
            image = cached.Type3FontData as Image;
            imageMask = cached.ImageMask;
        }

        Type3FontGraphics glyph = null;
        if (image == null)
        {
            return glyph;
        }

        // Mask images are drawn pixel-exact into the unit square with TileFlipXY; other images are
        // simply stretched into the unit RectangleF.
        if (imageMask)
        {
            ImageAttributes attributes = new ImageAttributes();
            try
            {
                attributes.SetWrapMode(WrapMode.TileFlipXY);
                graphics.DrawImage(image, new Rectangle(0, 0, 1, 1), 0f, 0f, (float)image.Width, (float)image.Height, GraphicsUnit.Pixel, attributes);
            }
            finally
            {
                attributes.Dispose();
            }
        }
        else
        {
            graphics.DrawImage(image, new RectangleF(0f, 0f, 1f, 1f));
        }

        if (decoder != null && cached == null)
        {
            glyph = new Type3FontGraphics();
            glyph.Type3FontData = image;
            glyph.ImageMask = decoder.HasTransparency();

            if (dictionary.Get(PdfNamedAction.b("", 9)) is PdfNumber)
            {
                glyph.FontColorArgb = (dictionary.Get(PdfNamedAction.b("", 9)) as PdfNumber).GetInt();
            }
        }

        return glyph;
    }

    /// <summary>
    /// Device-based version of RenderType3Glyph. It does not remove any entry from the dictionary
    /// and records no font colour. It likewise returns a new glyph only after a fresh decode, and
    /// null on a cache hit or when decoding yields no image.
    /// </summary>
    public static Type3FontGraphics CreateType3Glyph(PdfGraphicsContext context, PdfDictionary dictionary, Type3FontGraphics cached)
    {
        Image image = null;
        ImageDecoder decoder = null;
        bool imageMask;
        if (cached == null)
        {
            decoder = new ImageDecoder(context, dictionary);
            image = decoder.ToImage();
            imageMask = decoder.HasTransparency();
        }
        else
        {
            image = cached.Type3FontData as Image;
            imageMask = cached.ImageMask;
        }

        Type3FontGraphics glyph = null;
        if (image == null)
        {
            return glyph;
        }

        context.GetDevice().DrawImage(image, imageMask);

        if (decoder != null && cached == null)
        {
            glyph = new Type3FontGraphics();
            glyph.Type3FontData = image;
            glyph.ImageMask = decoder.HasTransparency();
        }

        return glyph;
    }

    /// <summary>
    /// Decodes the image on every call and draws it through the device; no cache is consulted here.
    /// </summary>
    public static void DrawCachedImage(PdfGraphicsContext context, PdfDictionary dictionary)
    {
        ImageDecoder decoder = new ImageDecoder(context, dictionary);
        Image image = decoder.ToImage();
        if (image != null)
        {
            context.GetDevice().DrawImage(image, decoder.HasTransparency());
        }
    }

    /// <summary>
    /// Draws an image into the current unit square, enlarging the destination when the transform
    /// shrinks it. Elements[0] and Elements[3] are the horizontal and vertical scale components of
    /// the GDI+ matrix.
    /// </summary>
    public static void DrawScaledImage(PageRenderContext context, Graphics graphics, PdfDictionary dictionary)
    {
        ImageDecoder decoder = new ImageDecoder(context, dictionary);
        Image image = decoder.ToImage();

        if (image == null)
        {
            return;
        }

        if (decoder.HasTransparency())
        {
            // A single-pixel mask image gets a destination of 1 over the scale on each axis,
            // truncated to int. A scale of 0.25 gives 4 units and 0.3 gives 3, so the pixel still
            // spans at least one device pixel.
            if (image.Width == 1 && image.Height == 1)
            {
                float width = 1f;
                float height = 1f;
                if (Math.Abs(graphics.Transform.Elements[0]) < 1f)
                {
                    width /= Math.Abs(graphics.Transform.Elements[0]);
                }

                if (Math.Abs(graphics.Transform.Elements[3]) < 1f)
                {
                    height /= Math.Abs(graphics.Transform.Elements[3]);
                }

                ImageAttributes attributes = new ImageAttributes();
                try
                {
                    attributes.SetWrapMode(WrapMode.TileFlipXY);
                    graphics.DrawImage(image, new Rectangle(0, 0, (int)width, (int)height), 0f, 0f, (float)image.Width, (float)image.Height, GraphicsUnit.Pixel, attributes);
                }
                finally
                {
                    attributes.Dispose();
                }
            }
            else
            {
                ImageAttributes attributes = new ImageAttributes();
                try
                {
                    attributes.SetWrapMode(WrapMode.TileFlipXY);
                    graphics.DrawImage(image, new Rectangle(0, 0, 1, 1), 0f, 0f, (float)image.Width, (float)image.Height, GraphicsUnit.Pixel, attributes);
                }
                finally
                {
                    attributes.Dispose();
                }
            }

            return;
        }

        // Opaque images use the same enlargement, but only for non-zero scales below 1 in
        // magnitude. A horizontal scale of 0.5 gives a destination 2 units wide, while 1 or more
        // leaves it at 1.
        float scaleX = 1f;
        float scaleY = 1f;
        if (Math.Abs(graphics.Transform.Elements[0]) < 1f && graphics.Transform.Elements[0] != 0f)
        {
            scaleX /= Math.Abs(graphics.Transform.Elements[0]);
        }

        if (Math.Abs(graphics.Transform.Elements[3]) < 1f && graphics.Transform.Elements[3] != 0f)
        {
            scaleY /= Math.Abs(graphics.Transform.Elements[3]);
        }

        ImageAttributes imageAttributes = new ImageAttributes();
        try
        {
            InterpolationMode oldMode = graphics.InterpolationMode;
            graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
            imageAttributes.SetWrapMode(WrapMode.TileFlipXY);
            graphics.DrawImage(image, new Rectangle(0, 0, (int)scaleX, (int)scaleY), 0f, 0f, (float)image.Width, (float)image.Height, GraphicsUnit.Pixel, imageAttributes);
            graphics.InterpolationMode = oldMode;
        }
        finally
        {
            imageAttributes.Dispose();
        }
    }

    /// <summary>
    /// Returns null unless ContentKey equals the key index 6 name. Otherwise it parses the stream
    /// and builds a PageRenderContext with no Graphics and no renderer, only to read the resource
    /// dictionary it collects; nothing is drawn.
    /// </summary>
    internal Dictionary<string, object> BuildPageDictionary(ResourceMap2 resources)
    {
        Dictionary<string, object> result = null;

        if (this.ContentKey != PdfNamedAction.b("", 6))
        {
            return result;
        }

        ResourceMap2 map = BuildResourceMap(this.Page, this.dictionary);
        resources.Link(map);
        map.Link(resources);
        PdfStream stream = this.dictionary as PdfStream;
        stream.Decompress();
        ContentParser parser = new ContentParser(stream.GetData().ToArray());
        ResourceMap2 pageMap = BuildResourceMap(this.Page, this.dictionary);
        PageRenderContext context = new PageRenderContext(parser.Parse(), map, (Graphics)null, (PageRenderer)null, false, pageMap);
        result = context.GetResourceDictionary();

        if (result != null
            && result.ContainsKey(PdfNamedAction.b("", 6))
            && !result.ContainsKey(PdfNamedAction.b("", 6)))
        {
            result.Add(PdfNamedAction.b("", 6), this.dictionary);
        }

        return result;
    }

    /// <summary>
    /// Shortcut for RenderPageImages with rotation off and composition on.
    /// </summary>
    public Image[] RenderPages(Graphics graphics, ResourceMap2 resources, PageRenderContext context)
    {
        return this.RenderPageImages(graphics, resources, context, false, true);
    }

    /// <summary>
    /// A stream object selected by the key index 0 name is rendered by a child context that returns
    /// its images directly. Any other object is decoded as one image and masked. With compose off,
    /// that image is returned as is. With compose on, it is redrawn onto a new canvas, rotated by
    /// the page rotation when rotate is set. An empty or null list gives null, never an empty
    /// array.
    /// </summary>
    public Image[] RenderPageImages(Graphics graphics, ResourceMap2 resources, PageRenderContext context, bool rotate, bool compose)
    {
        List<Image> images = new List<Image>();

        if (this.ContentKey == PdfNamedAction.b("", 0))
        {
            ResourceMap2 map = BuildResourceMap(this.Page, this.dictionary);
            resources.Link(map);
            map.Link(resources);
            PdfStream stream = this.dictionary as PdfStream;
            stream.Decompress();
            ContentParser parser = new ContentParser(stream.GetData().ToArray());
            images = new PageRenderContext(parser.Parse(), map, graphics, context.Renderer, false).RenderImages(false, compose);
        }
        else
        {
            ImageDecoder decoder = new ImageDecoder(context, this.dictionary);
            decoder.Compose = compose;
            Image image = decoder.ToImage();

            if (this.dictionary.ContainsKey(PdfNamedAction.b("", 0)) && image != null)
            {
                image = this.ApplyMask(image, this.dictionary.Get(PdfNamedAction.b("", 0)), context);
            }

            if (this.dictionary.ContainsKey(PdfNamedAction.b("", 0)) && image != null)
            {
                image = this.ApplySoftMask(image, this.dictionary.Get(PdfNamedAction.b("", 0)), context);
            }

            if (image != null)
            {
                if (!compose)
                {
                    images.Add(image);
                }
                else
                {
                    Image canvas;
                    PdfPageRotateAngle rotation = PdfPageRotateAngle.RotateAngle0;
                    if (!rotate)
                    {
                        // Only this non-rotating branch copies the source resolution onto the
                        // canvas.
                        Bitmap bitmap = new Bitmap(image.Width, image.Height);
                        bitmap.SetResolution(image.HorizontalResolution, image.VerticalResolution);
                        canvas = bitmap;
                    }
                    else
                    {
                        rotation = context.GetPageContext().GetPage().Rotation;
                        if (rotation == PdfPageRotateAngle.RotateAngle90 || rotation == PdfPageRotateAngle.RotateAngle270)
                        {
                            // For 90 and 270 degrees the canvas is a square of the longer side, so
                            // the turned content fits. For example, a 400 by 300 image gets a 400
                            // by 400 canvas.
                            int size = Math.Max(image.Width, image.Height);
                            canvas = new Bitmap(size, size);
                        }
                        else
                        {
                            canvas = new Bitmap(image.Width, image.Height);
                        }
                    }

                    Graphics canvasGraphics = Graphics.FromImage(canvas);
                    if (rotate)
                    {
                        Matrix transform = canvasGraphics.Transform;
                        // Rotation is about the canvas centre, so the turned content stays centred
                        // in the square canvas.
                        Point center = new Point(canvas.Width / 2, canvas.Height / 2);
                        switch (rotation)
                        {
                            case PdfPageRotateAngle.RotateAngle90:
                                transform.RotateAt(90f, center);
                                break;
                            case PdfPageRotateAngle.RotateAngle180:
                                transform.RotateAt(180f, center);
                                break;
                            case PdfPageRotateAngle.RotateAngle270:
                                transform.RotateAt(270f, center);
                                break;
                        }

                        canvasGraphics.Transform = transform;
                    }

                    ImageAttributes attributes = new ImageAttributes();
                    try
                    {
                        attributes.SetWrapMode(WrapMode.TileFlipXY);
                        // The image is stretched to fill the whole canvas. In the 400 by 300
                        // example, it is scaled to 400 by 400 before being turned.
                        if (decoder.HasTransparency())
                        {
                            canvasGraphics.DrawImage(image, new Rectangle(0, 0, canvas.Width, canvas.Height), 0f, 0f, (float)image.Width, (float)image.Height, GraphicsUnit.Pixel, attributes);
                        }
                        else
                        {
                            canvasGraphics.DrawImage(image, new RectangleF(0f, 0f, (float)canvas.Width, (float)canvas.Height));
                        }
                    }
                    finally
                    {
                        attributes.Dispose();
                    }

                    canvasGraphics.Dispose();

                    Image result;
                    if (rotation == PdfPageRotateAngle.RotateAngle0 || rotation == PdfPageRotateAngle.RotateAngle180)
                    {
                        result = canvas;
                    }
                    else
                    {
                        // For quarter turns the square canvas is scaled into a bitmap with width
                        // and height swapped. The 400 by 300 example ends as 300 by 400.
                        result = new Bitmap(image.Height, image.Width);
                        Graphics resultGraphics = Graphics.FromImage(result);
                        resultGraphics.DrawImage(canvas, new RectangleF(0f, 0f, (float)result.Width, (float)result.Height));
                        resultGraphics.Dispose();
                    }

                    images.Add(result);
                    // The decoded source is disposed once composed; the returned bitmap belongs to
                    // the caller.
                    image.Dispose();
                }
            }
        }

        if (images == null || images.Count <= 0)
        {
            return null;
        }

        return images.ToArray();
    }

    /// <summary>
    /// Shortcut for RenderPageBitmap with rotation off and composition on.
    /// </summary>
    public static Image RenderPageImage(PageRenderContext context, Graphics graphics, PdfDictionary dictionary)
    {
        return RenderPageBitmap(context, graphics, dictionary, false, true);
    }

    /// <summary>
    /// Static single-image version of the compose logic in RenderPageImages. It applies no masks,
    /// and no canvas takes the source resolution. With compose off, the decoded image is returned
    /// directly, possibly null.
    /// </summary>
    public static Image RenderPageBitmap(PageRenderContext context, Graphics graphics, PdfDictionary dictionary, bool rotate, bool compose)
    {
        Image result = null;
        ImageDecoder decoder = new ImageDecoder(context, dictionary);
        decoder.Compose = compose;
        Image image = decoder.ToImage();

        if (!compose)
        {
            return image;
        }

        if (image == null)
        {
            return result;
        }

        Image canvas;
        PdfPageRotateAngle rotation = PdfPageRotateAngle.RotateAngle0;
        if (!rotate)
        {
            canvas = new Bitmap(image.Width, image.Height);
        }
        else
        {
            rotation = context.GetPageContext().GetPage().Rotation;
            if (rotation == PdfPageRotateAngle.RotateAngle90 || rotation == PdfPageRotateAngle.RotateAngle270)
            {
                // Same square-canvas rule as RenderPageImages: for quarter turns, the longer side
                // sizes the canvas.
                int size = Math.Max(image.Width, image.Height);
                canvas = new Bitmap(size, size);
            }
            else
            {
                canvas = new Bitmap(image.Width, image.Height);
            }
        }

        Graphics canvasGraphics = Graphics.FromImage(canvas);
        if (rotate)
        {
            Matrix transform = canvasGraphics.Transform;
            Point center = new Point(canvas.Width / 2, canvas.Height / 2);
            switch (rotation)
            {
                case PdfPageRotateAngle.RotateAngle90:
                    transform.RotateAt(90f, center);
                    break;
                case PdfPageRotateAngle.RotateAngle180:
                    transform.RotateAt(180f, center);
                    break;
                case PdfPageRotateAngle.RotateAngle270:
                    transform.RotateAt(270f, center);
                    break;
            }

            canvasGraphics.Transform = transform;
        }

        ImageAttributes attributes = new ImageAttributes();
        try
        {
            attributes.SetWrapMode(WrapMode.TileFlipXY);
            if (decoder.HasTransparency())
            {
                canvasGraphics.DrawImage(image, new Rectangle(0, 0, canvas.Width, canvas.Height), 0f, 0f, (float)image.Width, (float)image.Height, GraphicsUnit.Pixel, attributes);
            }
            else
            {
                canvasGraphics.DrawImage(image, new RectangleF(0f, 0f, (float)canvas.Width, (float)canvas.Height));
            }
        }
        finally
        {
            attributes.Dispose();
        }

        canvasGraphics.Dispose();

        if (rotation == PdfPageRotateAngle.RotateAngle0 || rotation == PdfPageRotateAngle.RotateAngle180)
        {
            result = canvas;
        }
        else
        {
            // Quarter turns are squeezed back into a bitmap with swapped width and height. The
            // composed canvas is returned directly for 0 and 180 degrees.
            Image rotated = new Bitmap(image.Height, image.Width);
            Graphics rotatedGraphics = Graphics.FromImage(rotated);
            rotatedGraphics.DrawImage(canvas, new RectangleF(0f, 0f, (float)rotated.Width, (float)rotated.Height));
            rotatedGraphics.Dispose();
            result = rotated;
        }

        return result;
    }

    internal string Key
    {
        get { return this.key; }
        set { this.key = value; }
    }

    internal string ContentKey
    {
        get { return this.contentKey; }
        set { this.contentKey = value; }
    }

    /// <summary>
    /// A stream mask is decoded with interpolation and combined with the image through
    /// BitmapFactory.ApplyMask. A mask array returns the input image untouched. Any other mask, or
    /// a stream that decodes to null, disposes the input and returns null. For the stream case, the
    /// input is disposed and a new image is returned.
    /// </summary>
    private Image ApplyMask(Image image, PdfObject mask, ColorSource colorSource)
    {
        Image result = null;

        if (mask is PdfReference)
        {
            mask = (mask as PdfReference).GetObject();
        }

        if (mask is PdfStream)
        {
            PdfStream stream = mask as PdfStream;
            ImageDecoder decoder = new ImageDecoder(colorSource, stream);
            decoder.IsInterpolated(true);
            Image maskImage = decoder.ToImage();

            if (maskImage != null)
            {
                // When sizes differ, the image is redrawn at the mask's size using the size ratio
                // as a scale. An image of 200 by 100 with a mask of 400 by 200 is scaled by 2 on
                // both axes to fill a 400 by 200 bitmap.
                if (maskImage.Width != image.Width || maskImage.Height != image.Height)
                {
                    Bitmap scaled = new Bitmap(maskImage.Width, maskImage.Height);
                    Graphics scaledGraphics = Graphics.FromImage(scaled);
                    try
                    {
                        scaledGraphics.ScaleTransform((float)maskImage.Width / (float)image.Width, (float)maskImage.Height / (float)image.Height);
                        scaledGraphics.DrawImage(image, 0, 0, image.Width, image.Height);
                    }
                    finally
                    {
                        scaledGraphics.Dispose();
                    }

                    result = BitmapFactory.ApplyMask(scaled, maskImage as Bitmap);
                    scaled.Dispose();
                }
                else
                {
                    result = BitmapFactory.ApplyMask(image as Bitmap, maskImage as Bitmap);
                }

                maskImage.Dispose();
            }
        }
        else if (mask is PdfArray)
        {
            return image;
        }

        image.Dispose();
        return result;
    }

    /// <summary>
    /// The soft mask stream is read from this dictionary's key index 19 entry, directly or through
    /// a reference. If no stream is found, the input is disposed and null is returned, so nothing
    /// is drawn.
    /// </summary>
    private Image ApplySoftMask(Image image, PdfObject mask, ColorSource colorSource)
    {
        Image result = null;

        PdfStream softMask = this.dictionary.Get(PdfNamedAction.b("", 19)) as PdfStream;
        if (softMask == null && this.dictionary.Get(PdfNamedAction.b("", 19)) is PdfReference)
        {
            softMask = (this.dictionary.Get(PdfNamedAction.b("", 19)) as PdfReference).GetObject() as PdfStream;
        }

        if (softMask != null)
        {
            Image maskImage = null;
            // A matte from the soft mask selects a decoding path. With exactly one filter whose
            // name contains the key index 19 text, the mask data is decoded against the image's
            // own width and height, or as gray when the image size matches decoder.ImageDpi() and
            // decoder.Scale(). Any other filter list is decoded through ReadImage.
            byte[] matte = BitmapFactory.GetMatte(softMask.Get(PdfNamedAction.b("", 19)));
            ImageDecoder decoder = new ImageDecoder(colorSource, softMask);

            if (matte != null)
            {
                string[] filters = decoder.FilterNames();
                if (filters.Length == 1 && filters[0].IndexOf(PdfNamedAction.b("", 19)) >= 0)
                {
                    if (image.Width != decoder.ImageDpi() || image.Height != decoder.Scale())
                    {
                        result = BitmapFactory.ApplySoftMask(image as Bitmap, decoder.DecodeImage(decoder.CreateColorSpace(decoder.ResolveResourceKey()), decoder.DecodeImage(), image.Width, image.Height, true), matte);
                    }
                    else
                    {
                        result = BitmapFactory.ApplySoftMask(image as Bitmap, decoder.DecodeGrayImage(decoder.DecodeImage(), true), matte);
                    }
                }
                else
                {
                    result = BitmapFactory.ApplySoftMask(image as Bitmap, decoder.ReadImage(decoder.DecodeImage(), true), matte);
                }
            }
            else
            {
                maskImage = decoder.ToImage();

                // A decode array whose first number is 1 inverts the decoded mask through
                // ConvertMask, except when the filter name equals the key index 19 name. A
                // non-array entry must be a reference to an array.
                if (softMask.ContainsKey(PdfNamedAction.b("", 19)))
                {
                    PdfArray decode = softMask.Get(PdfNamedAction.b("", 19)) as PdfArray;
                    if (decode == null)
                    {
                        decode = (softMask.Get(PdfNamedAction.b("", 19)) as PdfReference).GetObject() as PdfArray;
                    }

                    if (decode != null
                        && decode.GetCount() > 0
                        && (decode.GetItem(0) as PdfNumber).GetInt() == 1
                        && decoder.FilterName() != PdfNamedAction.b("", 19))
                    {
                        maskImage = BitmapFactory.ConvertMask(maskImage as Bitmap);
                    }
                }

                if (maskImage != null)
                {
                    // Same resizing rule as ApplyMask: the image is scaled to the mask's
                    // dimensions before combining, here with TileFlipXY to keep the edges clean.
                    if (maskImage.Width != image.Width || maskImage.Height != image.Height)
                    {
                        float scaleX = (float)maskImage.Width / (float)image.Width;
                        float scaleY = (float)maskImage.Height / (float)image.Height;
                        Bitmap scaled = new Bitmap(maskImage.Width, maskImage.Height);
                        Graphics scaledGraphics = Graphics.FromImage(scaled);
                        try
                        {
                            ImageAttributes imageAttributes = new ImageAttributes();
                            try
                            {
                                imageAttributes.SetWrapMode(WrapMode.TileFlipXY);
                                scaledGraphics.ScaleTransform(scaleX, scaleY);
                                scaledGraphics.DrawImage(image, new Rectangle(0, 0, image.Width, image.Height), 0, 0, image.Width, image.Height, GraphicsUnit.Pixel, imageAttributes);
                            }
                            finally
                            {
                                imageAttributes.Dispose();
                            }
                        }
                        finally
                        {
                            scaledGraphics.Dispose();
                        }

                        result = BitmapFactory.ApplySoftMask(scaled, maskImage as Bitmap);
                        scaled.Dispose();
                    }
                    else
                    {
                        result = BitmapFactory.ApplySoftMask(image as Bitmap, maskImage as Bitmap);
                    }

                    maskImage.Dispose();
                }
            }
        }

        // The input image is disposed on every path, so callers must use only the returned image
        // afterwards.
        image.Dispose();
        return result;
    }
}
