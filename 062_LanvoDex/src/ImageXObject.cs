/*
 * Draws a single XObject dictionary taken from a PDF resource tree, in one of two ways. If Alias
 * matches the form value, the code parses the dictionary's content stream and replays it with a
 * child renderer. Otherwise ImageDecoder decodes the dictionary into a System.Drawing image. One
 * set of methods drives a GDI+ Graphics through PageContentRenderer, and Draw and
 * CreateType3Graphics go through a ContentStreamRenderer's RenderContext instead. BuildResourceMap
 * flattens the dictionary's resource entry into a ResourceMap, which the form paths link with the
 * caller's map before parsing. The masked, inverted and rotation fields are set by callers or by
 * the group checks, then copied onto the child renderer.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.General.Render.Font;
using LanvoDex.General.Render.ViewLayer.IndependentLayer;
using LanvoDex.Graphics;

internal class ImageXObject
{
    /// <summary>
    /// Holds the XObject's entries. The form paths also cast this same object to ContentStream to
    /// reach the stream bytes, so one object serves as both dictionary and stream.
    /// </summary>
    private PdfDictionary dictionary;

    private string resourceName;

    /// <summary>
    /// Filled by Initialize and stays null when the key is absent. Each drawing method picks its
    /// branch by comparing this value, and a null value means neither the form branch nor the image
    /// branch draws anything.
    /// </summary>
    private string alias;

    /// <summary>
    /// Passed to BuildResourceMap. When it is null, entries that would be wrapped in FontResource
    /// are stored as their raw resolved objects instead.
    /// </summary>
    private PdfPageBase page;

    /// <summary>
    /// Only ever set to true by the group checks in RenderImageLayout and Draw, never back to false
    /// by this class. Once set, it carries over into every later form render of this instance.
    /// </summary>
    private bool isMasked;

    private bool isInverted;

    private bool isVisible;

    /// <summary>
    /// Read in degrees. Only values above zero have any effect, and Draw treats 90, 180 and 270 as
    /// special cases.
    /// </summary>
    private int rotation;

    internal bool IsMasked
    {
        get { return isMasked; }
        set { isMasked = value; }
    }

    internal bool IsInverted
    {
        get { return isInverted; }
        set { isInverted = value; }
    }

    internal PdfPageBase Page
    {
        get { return page; }
        set { page = value; }
    }

    internal bool IsVisible
    {
        get { return isVisible; }
        set { isVisible = value; }
    }

    internal int Rotation
    {
        set { rotation = value; }
    }

    internal string ResourceName
    {
        get { return resourceName; }
        set { resourceName = value; }
    }

    internal string Alias
    {
        get { return alias; }
        set { alias = value; }
    }

    /// <summary>
    /// Returns the whole XObject dictionary, not a nested resources sub-dictionary.
    /// </summary>
    internal PdfDictionary Resources
    {
        get { return dictionary; }
    }

    /// <summary>
    /// Initialize runs here so that Alias is ready before any drawing method compares it.
    /// </summary>
    public ImageXObject(PdfDictionary dictionary, string resourceName)
    {
        this.dictionary = dictionary;
        this.resourceName = resourceName;
        Initialize();
    }

    private void Initialize()
    {
        // Alias takes the text of this entry. The entry must hold a PdfName for the Value read to
        // succeed.
        if (dictionary.ContainsKey(PdfNamedAction.DecryptString("", 0)))
        {
            alias = (dictionary.GetValue(PdfNamedAction.DecryptString("", 0)) as PdfName).Value;
        }
    }

    /// <summary>
    /// Looks the name up directly in the XObject dictionary. It returns null when the dictionary or
    /// the key is missing, and returns the stored object as is, without resolving references.
    /// </summary>
    internal PdfObject FindResourceObject(string name)
    {
        if (dictionary != null && dictionary.ContainsKey(name))
        {
            return dictionary.GetValue(name);
        }
        return null;
    }

    /// <summary>
    /// Returns an empty map when the dictionary is null or lacks the resource key. The resource
    /// entry may be direct or an indirect reference, which is resolved once. Entries whose key
    /// matches the compared names are treated as groups and expanded one level, so each child name
    /// maps to its resolved value. Every other entry is added under its own key.
    /// </summary>
    internal static ResourceMap BuildResourceMap(PdfPageBase page, PdfDictionary dictionary)
    {
        ResourceMap map = new ResourceMap();
        if (dictionary == null || !dictionary.ContainsKey(PdfNamedAction.DecryptString("", 6)))
        {
            return map;
        }
        PdfObject resourcesObject = dictionary.GetValue(PdfNamedAction.DecryptString("", 6));
        PdfDictionary resources = resourcesObject is PdfReference
            ? (resourcesObject as PdfReference).GetObject() as PdfDictionary
            : resourcesObject as PdfDictionary;
        // Any exception during the walk is swallowed, for example a resource entry that does not
        // resolve to a dictionary. The map is then returned with whatever entries were added
        // before the failure.
        try
        {
            foreach (KeyValuePair<PdfName, PdfObject> resource in resources.GetItems())
            {
                if (resource.Key.Value == PdfNamedAction.DecryptString("", 6)
                    || resource.Key.Value == PdfNamedAction.DecryptString("", 6))
                {
                    PdfObject groupObject = resource.Value;
                    PdfDictionary group = groupObject is PdfReference
                        ? (groupObject as PdfReference).GetObject() as PdfDictionary
                        : groupObject as PdfDictionary;
                    foreach (KeyValuePair<PdfName, PdfObject> item in group.GetItems())
                    {
                        PdfObject value = item.Value;
                        // Only one level of indirection is resolved, so references nested inside
                        // the resolved value stay as they are.
                        if (value is PdfReference)
                        {
                            value = (value as PdfReference).GetObject();
                        }
                        // Values in this group are wrapped in FontResource only when a page is
                        // known. With a null page they are stored raw, like any other group.
                        if (resource.Key.Value == PdfNamedAction.DecryptString("", 6) && page != null)
                        {
                            map.Add(item.Key.Value, new FontResource(page, value));
                        }
                        else
                        {
                            map.Add(item.Key.Value, value);
                        }
                    }
                }
                else
                {
                    PdfObject value = resource.Value;
                    if (value is PdfReference)
                    {
                        value = (value as PdfReference).GetObject();
                    }
                    map.Add(resource.Key.Value, value);
                }
            }
        }
        catch (Exception)
        {
        }
        return map;
    }

    /// <summary>
    /// A shortcut that builds the map from this instance's own Page and dictionary.
    /// </summary>
    internal ResourceMap GetResourceMap()
    {
        return BuildResourceMap(Page, dictionary);
    }

    /// <summary>
    /// Replays the form's content with a map built from its own dictionary. IsClipApplied is set
    /// before Apply so that it is already in force while the operations run.
    /// </summary>
    internal void RenderImage(Graphics graphics, ResourceMap resources, PageRenderInfo pageInfo)
    {
        ResourceMap ownResources = BuildResourceMap(Page, dictionary);
        ContentStream stream = dictionary as ContentStream;
        // Each parse path here calls WriteObjectTree before GetBuffer, so the parser reads the
        // buffer as it stands after that call.
        stream.WriteObjectTree();
        ContentStreamParser parser = new ContentStreamParser(stream.GetBuffer().ToArray());
        PageContentRenderer renderer = new PageContentRenderer(parser.Parse(), ownResources, graphics, pageInfo, false);
        renderer.IsClipApplied = true;
        renderer.Apply();
    }

    /// <summary>
    /// Returns null unless Alias matches. Otherwise it only parses the stream into operations and
    /// draws nothing.
    /// </summary>
    internal OperationCollection ReadContentStream(ResourceMap resources)
    {
        if (Alias != PdfNamedAction.DecryptString("", 3) && Alias != PdfNamedAction.DecryptString("", 3))
        {
            return null;
        }
        ContentStream stream = dictionary as ContentStream;
        stream.WriteObjectTree();
        ContentStreamParser parser = new ContentStreamParser(stream.GetBuffer().ToArray());
        return parser.Parse();
    }

    /// <summary>
    /// Same gate-then-parse sequence as ReadContentStream, compared against a different Alias
    /// value.
    /// </summary>
    public OperationCollection ReadContentStreamWithState(ResourceMap resources, Stack<GraphicsState> states)
    {
        if (Alias != PdfNamedAction.DecryptString("", 11) && Alias != PdfNamedAction.DecryptString("", 11))
        {
            return null;
        }
        ContentStream stream = dictionary as ContentStream;
        stream.WriteObjectTree();
        ContentStreamParser parser = new ContentStreamParser(stream.GetBuffer().ToArray());
        return parser.Parse();
    }

    /// <summary>
    /// The GDI+ drawing entry point. Form content is transformed, linked to resources and replayed
    /// by a child PageContentRenderer. Any other non-null Alias is decoded to an image and drawn
    /// into the current transform.
    /// </summary>
    public void RenderImageLayout(Graphics graphics, ResourceMap resources, PageContentRenderer renderer)
    {
        if (Alias == PdfNamedAction.DecryptString("", 2) || Alias == PdfNamedAction.DecryptString("", 2))
        {
            PdfDictionary xObject = dictionary;
            // The matrix array is read before the group checks but is only applied after them.
            PdfArray matrix = xObject.GetValue(PdfNamedAction.DecryptString("", 2)) as PdfArray;
            if (xObject.ContainsKey(PdfNamedAction.DecryptString("", 2)))
            {
                PdfObject groupObject = xObject.GetValue(PdfNamedAction.DecryptString("", 2));
                PdfDictionary group = groupObject is PdfReference
                    ? (groupObject as PdfReference).GetObject() as PdfDictionary
                    : groupObject as PdfDictionary;
                // The masked flag is raised when the group has this key and the text form of its
                // value contains the compared text.
                if (group != null && group.ContainsKey(PdfNamedAction.DecryptString("", 2))
                    && group.GetValue(PdfNamedAction.DecryptString("", 2)).ToString().Contains(PdfNamedAction.DecryptString("", 2)))
                {
                    isMasked = true;
                }
                if (group != null && group.ContainsKey(PdfNamedAction.DecryptString("", 2)))
                {
                    // The inverted flag changes only when the entry is a PdfBoolean. Any other
                    // value type leaves the previous setting in place.
                    PdfBoolean flag = group.GetValue(PdfNamedAction.DecryptString("", 2)) as PdfBoolean;
                    if (flag != null)
                    {
                        IsInverted = flag.Value;
                    }
                }
            }
            PdfArray bounds = xObject.GetValue(PdfNamedAction.DecryptString("", 2)) as PdfArray;
            // A matrix takes effect only with exactly six numbers. If the current transform has
            // positive x and y scale, the translation y is made absolute, so -20 becomes 20 and
            // then 21 after the +1. Otherwise -20 yields -19.
            if (matrix != null && matrix.Count == 6)
            {
                float offsetY = (matrix.GetItem(5) as PdfNumber).GetIndex();
                offsetY = graphics.Transform.Elements[0] > 0f && graphics.Transform.Elements[3] > 0f ? Math.Abs(offsetY) : offsetY;
                Matrix transform = new Matrix(
                    (matrix.GetItem(0) as PdfNumber).GetIndex(),
                    (matrix.GetItem(1) as PdfNumber).GetIndex(),
                    (matrix.GetItem(2) as PdfNumber).GetIndex(),
                    (matrix.GetItem(3) as PdfNumber).GetIndex(),
                    (matrix.GetItem(4) as PdfNumber).GetIndex(),
                    offsetY + 1f);
                // Graphics.MultiplyTransform prepends by default, so the form matrix acts in form
                // space before the existing page transform.
                graphics.MultiplyTransform(transform);
                // The rotation is applied after the form matrix, in degrees around the current
                // origin.
                if (rotation > 0)
                {
                    graphics.RotateTransform(rotation);
                }
                // A matrix whose second element is positive and third is negative, such as 0 1 -1
                // 0, gets an extra half-turn from the -1,-1 scale.
                if (Alias == PdfNamedAction.DecryptString("", 2)
                    && (matrix.GetItem(1) as PdfNumber).GetIndex() > 0f
                    && (matrix.GetItem(2) as PdfNumber).GetIndex() < 0f)
                {
                    graphics.ScaleTransform(-1f, -1f);
                }
            }
            // The form's map and the caller's map are linked to each other in both directions
            // before the child renderer is built.
            ResourceMap formResources = BuildResourceMap(Page, dictionary);
            resources.Link(formResources);
            formResources.Link(resources);
            ContentStream stream = dictionary as ContentStream;
            // A dictionary that is not a ContentStream ends the method here. The transform changes
            // and the map links made above have already taken effect.
            if (stream == null)
            {
                return;
            }
            stream.WriteObjectTree();
            ContentStreamParser parser = new ContentStreamParser(stream.GetBuffer().ToArray());
            // A second map is built from the same dictionary and passed as an extra argument
            // alongside the linked map.
            ResourceMap ownResources = BuildResourceMap(Page, dictionary);
            PageContentRenderer formRenderer = new PageContentRenderer(parser.Parse(), formResources, graphics, renderer.currentPage, false, ownResources);
            // This marks the parent renderer, not the child, and the flag is not reset afterwards.
            renderer.IsTransparencyGroup = true;
            formRenderer.ParentRenderer = renderer;
            // isMasked is carried into IsInTextObject, and isInverted into IsFillSuspended.
            formRenderer.IsInTextObject = isMasked;
            formRenderer.IsFillSuspended = isInverted;
            // Fill alpha is the product of the parent's alphas scaled back by 255. For example,
            // 255 and 128 give 128, and 128 and 128 give about 64.
            formRenderer.FillAlpha = renderer.StrokeAlpha * renderer.FillAlpha / 255;
            PdfNumber knockout = xObject.GetValue(PdfNamedAction.DecryptString("", 2)) as PdfNumber;
            // The child is marked as a transparency group only when this entry is a number whose
            // GetStatus() returns 1.
            if (knockout != null && knockout.GetStatus() == 1)
            {
                formRenderer.IsTransparencyGroup = true;
            }
            formRenderer.IsInlineImage = true;
            // The four bounds numbers become a clip only when the dictionary holds more than four
            // entries in total.
            if (bounds != null && bounds.Count == 4)
            {
                float left = (bounds.GetItem(0) as PdfNumber).GetIndex();
                float bottom = (bounds.GetItem(1) as PdfNumber).GetIndex();
                float right = (bounds.GetItem(2) as PdfNumber).GetIndex();
                float top = (bounds.GetItem(3) as PdfNumber).GetIndex();
                if (xObject.GetItems().Count > 4)
                {
                    formRenderer.SetClipRect(left, bottom, right, top);
                }
            }
            // The child inherits the parent's current fill and stroke colours and their colour
            // spaces, so unset colours inside the form match the surrounding content.
            formRenderer.FillColor = renderer.FillColor;
            formRenderer.StrokeColor = renderer.StrokeColor;
            formRenderer.CurrentState.FillColorSpace = renderer.CurrentState.FillColorSpace;
            formRenderer.CurrentState.StrokeColorSpace = renderer.CurrentState.StrokeColorSpace;
            formRenderer.Apply();
            return;
        }
        // A null Alias means the dictionary is neither form nor image here, so nothing is drawn.
        if (Alias == null)
        {
            return;
        }
        ImageDecoder decoder = new ImageDecoder(renderer, dictionary);
        Image image = decoder.RenderImage();
        if (image == null)
        {
            return;
        }
        // Images with transparency go into the unit square, with a source rectangle of
        // decoder.Gamma by decoder.Scale pixels. TileFlipXY makes edge interpolation sample
        // mirrored pixels instead of the empty background. Exceptions from DrawImage are
        // swallowed.
        if (decoder.HasTransparency)
        {
            using (ImageAttributes attributes = new ImageAttributes())
            {
                attributes.SetWrapMode(WrapMode.TileFlipXY);
                try
                {
                    InterpolationMode mode = graphics.InterpolationMode;
                    graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
                    graphics.DrawImage(image, new Rectangle(0, 0, 1, 1), 0f, 0f, decoder.Gamma, decoder.Scale, GraphicsUnit.Pixel, attributes);
                    graphics.InterpolationMode = mode;
                }
                catch (Exception)
                {
                }
            }
        }
        else if (IsVisible)
        {
            // The IsVisible branch draws at natural size, converting the pixel width and height to
            // points, instead of into the unit square.
            PdfUnitConvertor convertor = new PdfUnitConvertor();
            graphics.DrawImage(image, new RectangleF(0f, 0f,
                convertor.ConvertFromPixels(image.Width, PdfGraphicsUnit.Point),
                convertor.ConvertFromPixels(image.Height, PdfGraphicsUnit.Point)));
        }
        else
        {
            // The default branch draws into the unit square, so the current transform alone
            // decides the size on the page. The previous interpolation mode is restored
            // afterwards.
            InterpolationMode mode = graphics.InterpolationMode;
            graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
            graphics.DrawImage(image, new RectangleF(0f, 0f, 1f, 1f));
            graphics.InterpolationMode = mode;
        }
        // The decoded image is disposed once drawn. The early returns above happen before an image
        // exists.
        image.Dispose();
    }

    /// <summary>
    /// The RenderContext counterpart of RenderImageLayout. An optional group is opened before
    /// drawing, and the finally block closes it, so BeginGroup and EndGroup stay paired even when
    /// drawing throws or returns early.
    /// </summary>
    public void Draw(ResourceMap resources, ContentStreamRenderer renderer)
    {
        PdfDictionary xObject = dictionary;
        IColorSpaceInfo group = null;
        if (xObject.ContainsKey(PdfNamedAction.DecryptString("", 5)))
        {
            PdfObject groupObject = xObject.GetValue(PdfNamedAction.DecryptString("", 5));
            PdfDictionary groupDictionary = groupObject is PdfReference
                ? (groupObject as PdfReference).GetObject() as PdfDictionary
                : groupObject as PdfDictionary;
            GroupAttributes attributes = new GroupAttributes(groupDictionary);
            // The group's colour-space info is built from the overprint settings and colour space
            // read by GroupAttributes.
            group = ColorSpaceHelper.LayoutGlyphs(renderer.RenderContext.Canvas, attributes.StrokeOverprint(), attributes.FillOverprint(), (IColorSpace)attributes.CurrentColorSpace());
            if (groupDictionary != null && groupDictionary.ContainsKey(PdfNamedAction.DecryptString("", 5))
                && groupDictionary.GetValue(PdfNamedAction.DecryptString("", 5)).ToString().Contains(PdfNamedAction.DecryptString("", 5)))
            {
                isMasked = true;
            }
            if (groupDictionary != null && groupDictionary.ContainsKey(PdfNamedAction.DecryptString("", 5)))
            {
                PdfBoolean flag = groupDictionary.GetValue(PdfNamedAction.DecryptString("", 5)) as PdfBoolean;
                if (flag != null)
                {
                    IsInverted = flag.Value;
                }
            }
        }
        try
        {
            if (group != null)
            {
                renderer.RenderContext.BeginGroup(group);
            }
            if (Alias == PdfNamedAction.DecryptString("", 5) || Alias == PdfNamedAction.DecryptString("", 5))
            {
                // SaveState here pairs with RestoreState in the finally block, so the form's
                // transforms and clip do not leak into later page content.
                renderer.RenderContext.SaveState();
                try
                {
                    PdfArray matrix = xObject.GetValue(PdfNamedAction.DecryptString("", 5)) as PdfArray;
                    if (matrix != null && matrix.Count == 6)
                    {
                        Matrix transform = new Matrix(
                            (matrix.GetItem(0) as PdfNumber).GetIndex(),
                            (matrix.GetItem(1) as PdfNumber).GetIndex(),
                            (matrix.GetItem(2) as PdfNumber).GetIndex(),
                            (matrix.GetItem(3) as PdfNumber).GetIndex(),
                            (matrix.GetItem(4) as PdfNumber).GetIndex(),
                            (matrix.GetItem(5) as PdfNumber).GetIndex());
                        renderer.RenderContext.MultiplyTransform(transform);
                    }
                    else
                    {
                        // With no usable six-number matrix, multiplying by the identity leaves the
                        // transform unchanged.
                        renderer.RenderContext.MultiplyTransform(new Matrix(1f, 0f, 0f, 1f, 0f, 0f));
                    }
                    // Every positive rotation starts with a half-turn. For 90 and 270, a
                    // quarter-turn follows. For 180, the second half-turn cancels the first, so
                    // the net change is none. Any other positive value, such as 45, keeps only the
                    // first half-turn.
                    if (rotation > 0)
                    {
                        renderer.RenderContext.MultiplyTransform(new Matrix(-1f, 0f, 0f, -1f, 0f, 0f));
                        if (rotation == 90)
                        {
                            renderer.RenderContext.MultiplyTransform(new Matrix(0f, 1f, -1f, 0f, 0f, 0f));
                        }
                        else if (rotation == 180)
                        {
                            renderer.RenderContext.MultiplyTransform(new Matrix(-1f, 0f, 0f, -1f, 0f, 0f));
                        }
                        else if (rotation == 270)
                        {
                            renderer.RenderContext.MultiplyTransform(new Matrix(0f, -1f, 1f, 0f, 0f, 0f));
                        }
                    }
                    ResourceMap formResources = BuildResourceMap(Page, dictionary);
                    resources.Link(formResources);
                    formResources.Link(resources);
                    ContentStream stream = dictionary as ContentStream;
                    // Returning here still runs both finally blocks, so the state is restored and
                    // the group is ended.
                    if (stream == null)
                    {
                        return;
                    }
                    stream.WriteObjectTree();
                    ContentStreamParser parser = new ContentStreamParser(stream.GetBuffer().ToArray());
                    ResourceMap ownResources = BuildResourceMap(Page, dictionary);
                    ContentStreamRenderer formRenderer = new ContentStreamRenderer(parser.Parse(), formResources, renderer.RenderContext, renderer.pageContext, false, ownResources);
                    renderer.IsTransparencyGroup = true;
                    formRenderer.ParentRenderer = renderer;
                    formRenderer.IsMasked = isMasked;
                    formRenderer.IsInverted = isInverted;
                    // The child uses the parent's opacity unchanged, unlike the GDI+ path, which
                    // multiplies two alphas.
                    formRenderer.Opacity = renderer.Opacity;
                    PdfNumber knockout = xObject.GetValue(PdfNamedAction.DecryptString("", 5)) as PdfNumber;
                    if (knockout != null && knockout.GetStatus() == 1)
                    {
                        formRenderer.IsTransparencyGroup = true;
                    }
                    formRenderer.IsInlineImage = true;
                    PdfArray bounds = xObject.GetValue(PdfNamedAction.DecryptString("", 5)) as PdfArray;
                    if (bounds != null && bounds.Count == 4)
                    {
                        float left = (bounds.GetItem(0) as PdfNumber).GetIndex();
                        float bottom = (bounds.GetItem(1) as PdfNumber).GetIndex();
                        float right = (bounds.GetItem(2) as PdfNumber).GetIndex();
                        float top = (bounds.GetItem(3) as PdfNumber).GetIndex();
                        // The clip is given as origin plus size. Bounds of 10 20 110 70 become a
                        // rectangle at 10,20 that is 100 wide and 50 high. The clip is intersected
                        // on the shared context inside the saved state.
                        if (xObject.GetItems().Count > 4)
                        {
                            renderer.RenderContext.IntersectClip(left, bottom, right - left, top - bottom);
                        }
                    }
                    // The current path is cleared before the clip is applied, so that the pending
                    // clip is applied on its own before the form's content runs.
                    renderer.RenderContext.ClearPath();
                    renderer.RenderContext.ApplyClip();
                    formRenderer.RenderPage();
                }
                finally
                {
                    renderer.RenderContext.RestoreState();
                }
            }
            else if (Alias != null)
            {
                // Any other non-null Alias is decoded and drawn through the context with the
                // decoder's transparency flag, then disposed.
                ImageDecoder decoder = new ImageDecoder(renderer, dictionary);
                Image image = decoder.RenderImage();
                if (image != null)
                {
                    renderer.RenderContext.DrawImage(image, decoder.HasTransparency);
                    image.Dispose();
                }
            }
        }
        finally
        {
            if (group != null)
            {
                renderer.RenderContext.EndGroup(group);
            }
        }
    }

    /// <summary>
    /// Decodes an image for a Type3 glyph on first use, or reuses a cached one. It removes one
    /// entry from the caller's dictionary before decoding. A new cache object is returned only when
    /// a decode happened, so calls that pass a cache get null back and must keep the earlier one.
    /// </summary>
    public static Type3FontGraphics PrepareType3Graphics(PageContentRenderer renderer, Graphics graphics, PdfDictionary dictionary, Type3FontGraphics cached)
    {
        Image image = null;
        ImageDecoder decoder = null;
        bool hasTransparency;
        // The decoder exists only on the uncached path, which is why the check at the end can rely
        // on it.
        if (cached == null)
        {
            dictionary.Remove(PdfNamedAction.DecryptString("", 19));
            decoder = new ImageDecoder(renderer, dictionary);
            image = decoder.RenderImage();
            hasTransparency = decoder.HasTransparency;
        }
        else
        {
            image = cached.Type3FontData as Image;
            hasTransparency = cached.ImageMask;
        }
        Type3FontGraphics result = null;
        if (image == null)
        {
            return result;
        }
        // Opaque images are drawn straight into the unit square. Transparent ones use TileFlipXY
        // so the edges do not blend with the background.
        if (!hasTransparency)
        {
            graphics.DrawImage(image, new RectangleF(0f, 0f, 1f, 1f));
        }
        else
        {
            using (ImageAttributes attributes = new ImageAttributes())
            {
                attributes.SetWrapMode(WrapMode.TileFlipXY);
                graphics.DrawImage(image, new Rectangle(0, 0, 1, 1), 0f, 0f, image.Width, image.Height, GraphicsUnit.Pixel, attributes);
            }
        }
        // The image is not disposed on this path because it becomes the cache's data.
        if (decoder != null && cached == null)
        {
            result = new Type3FontGraphics();
            result.Type3FontData = image;
            result.ImageMask = decoder.HasTransparency;
        }
        return result;
    }

    /// <summary>
    /// Same cache contract as PrepareType3Graphics, but drawing goes through RenderContext and the
    /// dictionary is left unmodified.
    /// </summary>
    public static Type3FontGraphics CreateType3Graphics(ContentStreamRenderer renderer, PdfDictionary dictionary, Type3FontGraphics cached)
    {
        Image image = null;
        ImageDecoder decoder = null;
        bool hasTransparency;
        if (cached == null)
        {
            decoder = new ImageDecoder(renderer, dictionary);
            image = decoder.RenderImage();
            hasTransparency = decoder.HasTransparency;
        }
        else
        {
            image = cached.Type3FontData as Image;
            hasTransparency = cached.ImageMask;
        }
        Type3FontGraphics result = null;
        if (image == null)
        {
            return result;
        }
        renderer.RenderContext.DrawImage(image, hasTransparency);
        if (decoder != null && cached == null)
        {
            result = new Type3FontGraphics();
            result.Type3FontData = image;
            result.ImageMask = decoder.HasTransparency;
        }
        return result;
    }

    /// <summary>
    /// Decodes and draws with no cache and returns nothing.
    /// </summary>
    public static void PaintType3Image(ContentStreamRenderer renderer, PdfDictionary dictionary)
    {
        ImageDecoder decoder = new ImageDecoder(renderer, dictionary);
        Image image = decoder.RenderImage();
        if (image != null)
        {
            renderer.RenderContext.DrawImage(image, decoder.HasTransparency);
        }
    }

    /// <summary>
    /// Opaque images, and transparent images only one pixel wide or high, get a destination larger
    /// than the unit square when the transform shrinks. A scale of 0.25 gives 1/0.25 = 4, which is
    /// about one device unit after the transform. A scale of 0.3 gives 3.33, truncated to 3.
    /// </summary>
    public static void DrawScaledImage(PageContentRenderer renderer, Graphics graphics, PdfDictionary dictionary)
    {
        ImageDecoder decoder = new ImageDecoder(renderer, dictionary);
        Image image = decoder.RenderImage();
        if (image == null)
        {
            return;
        }
        if (!decoder.HasTransparency)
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
            using (ImageAttributes attributes = new ImageAttributes())
            {
                attributes.SetWrapMode(WrapMode.TileFlipXY);
                graphics.DrawImage(image, new Rectangle(0, 0, (int)width, (int)height), 0f, 0f, image.Width, image.Height, GraphicsUnit.Pixel, attributes);
            }
        }
        else if (image.Width == 1 || image.Height == 1)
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
            using (ImageAttributes attributes = new ImageAttributes())
            {
                attributes.SetWrapMode(WrapMode.TileFlipXY);
                graphics.DrawImage(image, new Rectangle(0, 0, (int)width, (int)height), 0f, 0f, image.Width, image.Height, GraphicsUnit.Pixel, attributes);
            }
        }
        else
        {
            using (ImageAttributes attributes = new ImageAttributes())
            {
                attributes.SetWrapMode(WrapMode.TileFlipXY);
                graphics.DrawImage(image, new Rectangle(0, 0, 1, 1), 0f, 0f, image.Width, image.Height, GraphicsUnit.Pixel, attributes);
            }
        }
    }

    /// <summary>
    /// Defaults to no page rotation, with redraw enabled.
    /// </summary>
    public Image[] RenderPageImages(Graphics graphics, ResourceMap resources, PageContentRenderer renderer)
    {
        return RenderImagesWithOptions(graphics, resources, renderer, false, true);
    }

    /// <summary>
    /// Form content is replayed by a child renderer that extracts its images. Any other dictionary
    /// is decoded into one image, optionally redrawn onto a new bitmap. It returns null, never an
    /// empty array, when nothing was found.
    /// </summary>
    public Image[] RenderImagesWithOptions(Graphics graphics, ResourceMap resources, PageContentRenderer renderer, bool useRotation, bool redraw)
    {
        List<Image> images = new List<Image>();
        if (Alias == PdfNamedAction.DecryptString("", 6))
        {
            ResourceMap formResources = BuildResourceMap(Page, dictionary);
            resources.Link(formResources);
            formResources.Link(resources);
            ContentStream stream = dictionary as ContentStream;
            stream.WriteObjectTree();
            ContentStreamParser parser = new ContentStreamParser(stream.GetBuffer().ToArray());
            images = new PageContentRenderer(parser.Parse(), formResources, graphics, renderer.currentPage, false).ExtractImages(false, redraw);
        }
        else
        {
            ImageDecoder decoder = new ImageDecoder(renderer, dictionary);
            // The redraw flag is also passed to the decoder through IsEnabled, before RenderImage
            // runs.
            decoder.IsEnabled = redraw;
            Image image = decoder.RenderImage();
            if (image != null)
            {
                // Without redraw, the decoded image is returned as is, so the caller owns it.
                if (!redraw)
                {
                    images.Add(image);
                }
                else
                {
                    Image canvas = null;
                    PdfPageRotateAngle angle = PdfPageRotateAngle.RotateAngle0;
                    // Without rotation, the canvas matches the image size and copies its
                    // resolution. With rotation of 90 or 270, the canvas is a square of the longer
                    // side, so 300 by 200 becomes 300 by 300. The rotation branch does not copy
                    // resolution.
                    if (!useRotation)
                    {
                        canvas = new Bitmap(image.Width, image.Height);
                        (canvas as Bitmap).SetResolution(image.HorizontalResolution, image.VerticalResolution);
                    }
                    else
                    {
                        angle = renderer.PageContext.Page.Rotation;
                        if (angle == PdfPageRotateAngle.RotateAngle90 || angle == PdfPageRotateAngle.RotateAngle270)
                        {
                            int size = Math.Max(image.Width, image.Height);
                            canvas = new Bitmap(size, size);
                        }
                        else
                        {
                            canvas = new Bitmap(image.Width, image.Height);
                        }
                    }
                    Graphics canvasGraphics = Graphics.FromImage(canvas);
                    if (useRotation)
                    {
                        // Graphics.Transform returns a copy, so the rotated matrix must be
                        // assigned back for it to take effect. RotateAt turns around the canvas
                        // centre, and RotateAngle0 leaves the copy unchanged.
                        Matrix transform = canvasGraphics.Transform;
                        Point center = new Point(canvas.Width / 2, canvas.Height / 2);
                        switch (angle)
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
                    using (ImageAttributes attributes = new ImageAttributes())
                    {
                        attributes.SetWrapMode(WrapMode.TileFlipXY);
                        // The image is stretched to fill the whole canvas. The transparent case
                        // uses TileFlipXY for clean edges.
                        if (!decoder.HasTransparency)
                        {
                            canvasGraphics.DrawImage(image, new RectangleF(0f, 0f, canvas.Width, canvas.Height));
                        }
                        else
                        {
                            canvasGraphics.DrawImage(image, new Rectangle(0, 0, canvas.Width, canvas.Height), 0f, 0f, image.Width, image.Height, GraphicsUnit.Pixel, attributes);
                        }
                    }
                    canvasGraphics.Dispose();
                    Image result = null;
                    // At 0 and 180 degrees the canvas itself is the result. At 90 or 270, the
                    // square canvas is drawn into a bitmap with swapped sides, so a 300 by 200
                    // source becomes 200 by 300.
                    if (angle == PdfPageRotateAngle.RotateAngle0 || angle == PdfPageRotateAngle.RotateAngle180)
                    {
                        result = canvas;
                    }
                    else
                    {
                        result = new Bitmap(image.Height, image.Width);
                        Graphics resultGraphics = Graphics.FromImage(result);
                        Matrix scale = resultGraphics.Transform;
                        if (image.Width > image.Height)
                        {
                            scale.Scale((float)image.Height / image.Width, 1f);
                        }
                        else
                        {
                            scale.Scale(1f, (float)image.Width / image.Height);
                        }
                        resultGraphics.DrawImage(canvas, new RectangleF(0f, 0f, result.Width, result.Height));
                        resultGraphics.Dispose();
                    }
                    images.Add(result);
                    // The decoded source is disposed once redrawn, and only the redrawn bitmap is
                    // kept.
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
    /// Defaults to no page rotation, with redraw enabled.
    /// </summary>
    public static Image CreateImage(PageContentRenderer renderer, Graphics graphics, PdfDictionary dictionary)
    {
        return CreateImageWithOptions(renderer, graphics, dictionary, false, true);
    }

    /// <summary>
    /// The single-image counterpart of the decode branch in RenderImagesWithOptions. Without
    /// redraw, it returns the decoded image, null included.
    /// </summary>
    public static Image CreateImageWithOptions(PageContentRenderer renderer, Graphics graphics, PdfDictionary dictionary, bool useRotation, bool redraw)
    {
        Image result = null;
        ImageDecoder decoder = new ImageDecoder(renderer, dictionary);
        decoder.IsEnabled = redraw;
        Image image = decoder.RenderImage();
        if (!redraw)
        {
            return image;
        }
        if (image == null)
        {
            return result;
        }
        Image canvas = null;
        PdfPageRotateAngle angle = PdfPageRotateAngle.RotateAngle0;
        if (!useRotation)
        {
            // Unlike RenderImagesWithOptions, the unrotated canvas here keeps the default bitmap
            // resolution rather than the source's.
            canvas = new Bitmap(image.Width, image.Height);
        }
        else
        {
            angle = renderer.PageContext.Page.Rotation;
            if (angle == PdfPageRotateAngle.RotateAngle90 || angle == PdfPageRotateAngle.RotateAngle270)
            {
                int size = Math.Max(image.Width, image.Height);
                canvas = new Bitmap(size, size);
            }
            else
            {
                canvas = new Bitmap(image.Width, image.Height);
            }
        }
        Graphics canvasGraphics = Graphics.FromImage(canvas);
        if (useRotation)
        {
            Matrix transform = canvasGraphics.Transform;
            Point center = new Point(canvas.Width / 2, canvas.Height / 2);
            switch (angle)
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
        using (ImageAttributes attributes = new ImageAttributes())
        {
            attributes.SetWrapMode(WrapMode.TileFlipXY);
            if (!decoder.HasTransparency)
            {
                canvasGraphics.DrawImage(image, new RectangleF(0f, 0f, canvas.Width, canvas.Height));
            }
            else
            {
                canvasGraphics.DrawImage(image, new Rectangle(0, 0, canvas.Width, canvas.Height), 0f, 0f, image.Width, image.Height, GraphicsUnit.Pixel, attributes);
            }
        }
        canvasGraphics.Dispose();
        Image rotated = null;
        // A 90 or 270 degree result swaps sides, for example 300 by 200 becoming 200 by 300. The
        // source image is not disposed here.
        if (angle == PdfPageRotateAngle.RotateAngle0 || angle == PdfPageRotateAngle.RotateAngle180)
        {
            rotated = canvas;
        }
        else
        {
            rotated = new Bitmap(image.Height, image.Width);
            Graphics rotatedGraphics = Graphics.FromImage(rotated);
            Matrix scale = rotatedGraphics.Transform;
            if (image.Width > image.Height)
            {
                scale.Scale((float)image.Height / image.Width, 1f);
            }
            else
            {
                scale.Scale(1f, (float)image.Width / image.Height);
            }
            rotatedGraphics.DrawImage(canvas, new RectangleF(0f, 0f, rotated.Width, rotated.Height));
            rotatedGraphics.Dispose();
        }
        result = rotated;
        return result;
    }
}
