/*
 * Wraps one PDF XObject dictionary and its resource name, and draws it on a GDI+ Graphics surface
 * through ContentStreamRenderer or on a PageRenderer2 canvas. The constructor reads the subtype
 * into ActionName, and each render method branches on it. In the branch for the name each method
 * compares against, the stream bytes are parsed by ContentStreamParser and replayed by a nested
 * renderer, using a resource bag built by BuildContentTree and merged with the caller's bag. In
 * the other branch, ImageDecoder decodes the object, ApplyMask and ApplySoftMask combine it with
 * masks, and the result is alpha-adjusted and drawn into a unit square. Static helpers draw Type3
 * glyph images and export bitmaps, optionally rotated to the page. Flags read from the group
 * dictionary (isClipped, isInverted) are stored on the instance and copied onto the nested
 * renderer in the same call.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using LanvoDex;
using LanvoDex.Actions;

/// <summary>
/// Represents an XObject (form or image) and renders it.
/// </summary>
internal class ContentOperator
{
    /// <summary>
    /// The XObject dictionary given to the constructor; every method reads it, and RenderPageImage
    /// can remove one entry from it.
    /// </summary>
    private PdfDictionary dictionary;
    private string name;
    /// <summary>
    /// Null when the dictionary has no subtype entry; RenderPageImage then returns before decoding
    /// and RenderNodeTree draws nothing.
    /// </summary>
    private string actionName;
    private PdfPageBase page;
    /// <summary>
    /// Set to true by RenderPageImage or RenderNodeTree when the group type string contains the
    /// compared name; neither method sets it back to false, so it stays true for later calls on the
    /// same instance.
    /// </summary>
    private bool isClipped;
    private bool isInverted;
    /// <summary>
    /// In RenderWithClip this becomes the nested renderer's IsPathOpen, and in RenderPageImage it
    /// selects drawing at the image's size in points instead of a unit square.
    /// </summary>
    private bool isDirty;
    /// <summary>
    /// Page rotation in degrees supplied by the caller; RenderPageImage subtracts it from the
    /// page's own angle, and RenderNodeTree uses it to pick extra rotation matrices.
    /// </summary>
    private int pageRotation;
    /// <summary>
    /// Copied from the nested renderer's IsCollapsed at the end of RenderPageImage's stream branch;
    /// other paths leave the previous value in place.
    /// </summary>
    private bool isBlank;
    private int depth;

    /// <summary>
    /// Gets or sets a value indicating whether the last rendered form was empty.
    /// </summary>
    internal bool IsBlank
    {
        get { return isBlank; }
        set { isBlank = value; }
    }

    /// <summary>
    /// Set internally when the group dictionary's type string contains the compared name, then
    /// passed to the nested renderer as IsClipPending or IsSuppressed.
    /// </summary>
    internal bool IsClipped
    {
        get { return isClipped; }
        set { isClipped = value; }
    }

    /// <summary>
    /// Filled from the group dictionary's boolean entry when that entry is a PdfBooleanObject;
    /// otherwise it keeps its previous value.
    /// </summary>
    internal bool IsInverted
    {
        get { return isInverted; }
        set { isInverted = value; }
    }

    /// <summary>
    /// Gets or sets the page the XObject belongs to.
    /// </summary>
    internal PdfPageBase Page
    {
        get { return this.page; }
        set { this.page = value; }
    }

    /// <summary>
    /// Chooses the IsPathOpen value in RenderWithClip and the point-sized draw path in
    /// RenderPageImage.
    /// </summary>
    internal bool IsDirty
    {
        get { return this.isDirty; }
        set { this.isDirty = value; }
    }

    internal int Depth
    {
        get { return this.depth; }
        set { this.depth = value; }
    }

    /// <summary>
    /// Sets the rotation of the page the XObject is placed on.
    /// </summary>
    internal int PageRotation
    {
        // Write-only; the value is read only inside RenderPageImage and RenderNodeTree.
        set
        {
            this.pageRotation = value;
        }
    }

    /// <summary>
    /// Gets or sets the resource name.
    /// </summary>
    internal string Name
    {
        get { return this.name; }
        set { this.name = value; }
    }

    /// <summary>
    /// Gets or sets the subtype name of the XObject.
    /// </summary>
    internal string ActionName
    {
        get { return this.actionName; }
        set { this.actionName = value; }
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="ContentOperator" /> class.
    /// </summary>
    /// <param name="xobject">The xobject.</param>
    /// <param name="resName">Name of the resource.</param>
    public ContentOperator(PdfDictionary xobject, string resName)
    {
        // Initialize reads this field, so it must be assigned before the call below.
        this.dictionary = xobject;
        this.name = resName;
        this.Initialize();
    }

    /// <summary>
    /// Reads the subtype of the XObject.
    /// </summary>
    private void Initialize()
    {
        // When the key is absent, actionName stays null, and image and stream rendering are both
        // skipped by the methods that test for null.
        if (this.dictionary.ContainsKey2(PdfNamedAction.b("", 1)))
        {
            actionName = (this.dictionary.kiu(PdfNamedAction.b("", 1)) as PdfName).aeee();
        }
    }

    /// <summary>
    /// Gets the XObject dictionary attribute
    /// @Return null if a invalid XObject used 
    /// </summary>
    /// <param name="attributeName">Name of the attribute.</param>
    /// <returns>The attribute object</returns>
    internal PdfObject LookupResource(string attributeName)
    {
        // Returns null both for a null dictionary and for a missing key, so a caller cannot tell
        // these two cases apart.
        if (dictionary != null)
        {
            if (this.dictionary.ContainsKey2(attributeName))
            {
                return dictionary.kiu(attributeName);
            }
        }
        return null;
    }

    /// <summary>
    /// Gets the XObject.
    /// </summary>
    internal PdfDictionary GetResources()
    {
        // Returns the held dictionary itself, so changes made through the result also affect later
        // rendering by this instance.
        return dictionary;
    }

    /// <summary>
    /// Collects the resources of the XObject.
    /// </summary>
    /// <param name="pageBase">The page.</param>
    /// <param name="xObject">The xObject.</param>
    internal static PropertyBag2 BuildContentTree(PdfPageBase pageBase, PdfDictionary xObject)
    {
        // An empty bag is returned when there is no XObject or it has no entry for this key, so
        // callers can merge the result without checking for null.
        PropertyBag2 list = new PropertyBag2();
        if (xObject == null || !xObject.ContainsKey2(PdfNamedAction.b("", 3)))
        {
            return list;
        }

        PdfDictionary resources;
        // The entry may be stored directly or behind an IndirectReference; either way, resources
        // ends up as the dictionary or as null when it is some other type.
        if (xObject.kiu(PdfNamedAction.b("", 3)) is IndirectReference)
        {
            resources = (xObject.kiu(PdfNamedAction.b("", 3)) as IndirectReference).GetInnerObject() as PdfDictionary;
        }
        else
        {
            resources = xObject.kiu(PdfNamedAction.b("", 3)) as PdfDictionary;
        }

        // Any exception, for example resources or a category being null, ends the loop, and the
        // bag is returned with the entries added so far.
        try
        {
            // An entry whose key equals the compared name is treated as a nested category whose
            // own entries are flattened into the bag; every other entry is added under its own key
            // after being dereferenced.
            foreach (KeyValuePair<PdfName, PdfObject> item in resources.GetDictionary())
            {
                if (item.Key.aeee() == PdfNamedAction.b("", 3))
                {
                    PdfObject value = item.Value;
                    PdfDictionary category;
                    if (value is IndirectReference)
                    {
                        category = (value as IndirectReference).GetInnerObject() as PdfDictionary;
                    }
                    else
                    {
                        category = value as PdfDictionary;
                    }

                    foreach (KeyValuePair<PdfName, PdfObject> entry in category.GetDictionary())
                    {
                        PdfObject entryValue = entry.Value;
                        if (entryValue is IndirectReference)
                        {
                            entryValue = (entryValue as IndirectReference).GetInnerObject();
                        }
                        // With a page, each category entry is wrapped in a FontCatalog. For
                        // example, a category holding F1 and F2 gives two FontCatalog items keyed
                        // F1 and F2; without a page, the raw dereferenced objects are stored
                        // instead.
                        if (pageBase != null)
                        {
                            list.Add(entry.Key.aeee(), new FontCatalog(pageBase, entryValue));
                        }
                        else
                        {
                            list.Add(entry.Key.aeee(), entryValue);
                        }
                    }
                }
                else
                {
                    PdfObject value = item.Value;
                    if (value is IndirectReference)
                    {
                        value = (value as IndirectReference).GetInnerObject();
                    }
                    list.Add(item.Key.aeee(), value);
                }
            }
        }
        catch (Exception)
        {
        }
        return list;
    }

    /// <summary>
    /// Replaces a named entry in the resource dictionaries of the xobject.
    /// </summary>
    /// <param name="xObject">the xobject.</param>
    /// <param name="resName">The entry name.</param>
    /// <param name="value">The new value.</param>
    internal static void AddResourceEntry(PdfDictionary xObject, string resName, PdfObject value)
    {
        // Returns without change when the XObject is null or has no entry for this key.
        if (xObject == null || !xObject.ContainsKey2(PdfNamedAction.b("", 14)))
        {
            return;
        }

        PdfDictionary resources;
        if (xObject.kiu(PdfNamedAction.b("", 14)) is IndirectReference)
        {
            resources = (xObject.kiu(PdfNamedAction.b("", 14)) as IndirectReference).GetInnerObject() as PdfDictionary;
        }
        else
        {
            resources = xObject.kiu(PdfNamedAction.b("", 14)) as PdfDictionary;
        }

        // Only the entry whose key equals the compared name is looked into; all other resource
        // entries are skipped.
        foreach (KeyValuePair<PdfName, PdfObject> item in resources.GetDictionary())
        {
            if (item.Key.aeee() != PdfNamedAction.b("", 14))
            {
                continue;
            }

            PdfDictionary fontDirctionalResource;
            if (item.Value is IndirectReference)
            {
                fontDirctionalResource = (item.Value as IndirectReference).GetInnerObject() as PdfDictionary;
            }
            else
            {
                fontDirctionalResource = item.Value as PdfDictionary;
            }

            // Only an existing entry is replaced: if resName is not already present, nothing is
            // added. There is no try block here, so a null resources dictionary raises an
            // exception to the caller.
            if (fontDirctionalResource != null && fontDirctionalResource.ContainsKey2(resName))
            {
                // The old key is removed before Add so that Add does not meet an existing key;
                // MarkDirty then flags the dictionary as modified.
                fontDirctionalResource.Remove(new PdfName(resName));
                fontDirctionalResource.GetDictionary().Add(new PdfName(resName), value);
                fontDirctionalResource.MarkDirty();
            }
        }
    }

    /// <summary>
    /// Collects the resources of this XObject.
    /// </summary>
    internal PropertyBag2 GetContentTree()
    {
        // When Page is null, BuildContentTree stores the raw objects instead of wrapping them in
        // FontCatalog.
        return BuildContentTree(Page, dictionary);
    }

    /// <summary>
    /// Drawing form for graphics
    /// </summary>
    /// <param name="graphics">The graphics.</param>
    /// <param name="p">The p.</param>
    /// <param name="pdfPage">The page.</param>
    internal void RenderContent(Graphics graphics, PropertyBag2 p, PdfPage2 pdfPage)
    {
        // The bag is built from this XObject alone; no parent resources are merged in, unlike
        // RenderPageImage.
        PropertyBag2 parentResLookup = BuildContentTree(Page, dictionary);
        PdfStream xobj = dictionary as PdfStream;
        // WriteValue is called before the bytes are copied out with ToArray, the same order every
        // parse in this class follows.
        xobj.WriteValue();
        ContentStreamParser parser = new ContentStreamParser(xobj.Stream.ToArray());
        ContentStreamRenderer renderer = new ContentStreamRenderer(parser.ParseOperations(), parentResLookup, graphics, pdfPage, false);
        // Always true here, while RenderWithClip takes the value from IsDirty.
        renderer.IsPathOpen = true;
        renderer.Render();
    }

    internal void RenderWithClip(Graphics graphics, PropertyBag2 p, PdfPage2 pdfPage)
    {
        PropertyBag2 parentResLookup = BuildContentTree(Page, dictionary);
        PdfStream xobj = dictionary as PdfStream;
        xobj.WriteValue();
        ContentStreamParser parser = new ContentStreamParser(xobj.Stream.ToArray());
        ContentStreamRenderer renderer = new ContentStreamRenderer(parser.ParseOperations(), parentResLookup, graphics, pdfPage, false);
        PdfDictionary xobject = dictionary;
        // A four-number array is read as two corners; clipping happens only when the dictionary
        // also has more than four entries. For example, a dictionary with exactly four entries is
        // drawn without a clip even when the array is present.
        PdfArray mat = xobject.kiu(PdfNamedAction.b("", 9)) as PdfArray;
        if (mat != null && mat.GetCount() == 4)
        {
            float xf0 = (mat.GetItem(0) as PdfNumber).aedt();
            float yf0 = (mat.GetItem(1) as PdfNumber).aedt();
            float xf1 = (mat.GetItem(2) as PdfNumber).aedt();
            float yf1 = (mat.GetItem(3) as PdfNumber).aedt();
            if (xobject.GetDictionary().Count > 4)
            {
                renderer.ClipToRectangle(xf0, yf0, xf1, yf1);
            }
        }
        renderer.IsPathOpen = IsDirty;
        renderer.Render();
    }

    internal ContentElementList GetPathData(PropertyBag2 parentResLookup)
    {
        // Returns parsed operations only when the subtype matches; for any other subtype,
        // including null, the result is null.
        if (ActionName == PdfNamedAction.b("", 7))
        {
            PdfStream xobj = dictionary as PdfStream;
            xobj.WriteValue();
            var parser = new ContentStreamParser(xobj.Stream.ToArray());
            return parser.ParseOperations();
        }
        return null;
    }

    /// <summary>
    /// Gets the form template object in stream at current state.
    /// </summary>
    /// <param name="parentResLookup">The parent resource lookup.</param>
    /// <param name="state">The state.</param>
    /// <returns>Template object indentified by parentResLookup</returns>
    public ContentElementList GetPathDataWithState(PropertyBag2 parentResLookup, Stack<GraphicsState> state)
    {
        // Same as GetPathData but compares against a different name; the state stack is not
        // consulted before parsing.
        if (ActionName == PdfNamedAction.b("", 17))
        {
            PdfStream xobj = dictionary as PdfStream;
            xobj.WriteValue();
            var parser = new ContentStreamParser(xobj.Stream.ToArray());
            return parser.ParseOperations();
        }
        return null;
    }

    /// <summary>
    /// Draws the XObject on the graphics of a content stream renderer.
    /// </summary>
    public void RenderPageImage(Graphics graphics, PropertyBag2 resources, ContentStreamRenderer renderer)
    {
        // Stream branch: the content is replayed by a nested ContentStreamRenderer on the same
        // Graphics after this XObject's matrix has been applied.
        if (ActionName == PdfNamedAction.b("", 5))
        {
            PdfDictionary xobject = dictionary;
            PdfArray mat = xobject.kiu(PdfNamedAction.b("", 5)) as PdfArray;
            if (xobject.ContainsKey2(PdfNamedAction.b("", 5)))
            {
                PdfDictionary group;
                if (xobject.kiu(PdfNamedAction.b("", 5)) is IndirectReference)
                {
                    group = (xobject.kiu(PdfNamedAction.b("", 5)) as IndirectReference).GetInnerObject() as PdfDictionary;
                }
                else
                {
                    group = xobject.kiu(PdfNamedAction.b("", 5)) as PdfDictionary;
                }

                // The type entry is converted with ToString and searched for the name, so the
                // match is a substring test and not an exact comparison.
                if (group != null && group.ContainsKey2(PdfNamedAction.b("", 5)))
                {
                    string groupType = group.kiu(PdfNamedAction.b("", 5)).ToString();
                    if (groupType.Contains(PdfNamedAction.b("", 5)))
                    {
                        isClipped = true;
                    }
                }
                if (group != null && group.ContainsKey2(PdfNamedAction.b("", 5)))
                {
                    // When the entry is not a PdfBooleanObject, the as cast gives null and
                    // IsInverted keeps its previous value.
                    PdfBooleanObject flag = group.kiu(PdfNamedAction.b("", 5)) as PdfBooleanObject;
                    if (flag != null)
                    {
                        IsInverted = flag.abwv();
                    }
                }
            }

            PdfArray bbox = xobject.kiu(PdfNamedAction.b("", 5)) as PdfArray;
            // The matrix is applied only when it has exactly six numbers; otherwise Graphics keeps
            // its current transform.
            if (mat != null && mat.GetCount() == 6)
            {
                // Page.Rotation is turned into degrees by multiplying by 90; for example, a value
                // of 1 gives 90, and relativeAngle is then 90 minus the pageRotation set by the
                // caller.
                int pageAngle = (int)Page.Rotation * 90;
                int relativeAngle = pageAngle - pageRotation;
                // The sixth element is negated, so the vertical translation is applied with the
                // opposite sign: [1 0 0 1 10 20] becomes Matrix(1, 0, 0, 1, 10, -20).
                Matrix comp = new Matrix((mat.GetItem(0) as PdfNumber).aedt(), (mat.GetItem(1) as PdfNumber).aedt(), (mat.GetItem(2) as PdfNumber).aedt(), (mat.GetItem(3) as PdfNumber).aedt(), (mat.GetItem(4) as PdfNumber).aedt(), -(mat.GetItem(5) as PdfNumber).aedt());
                graphics.MultiplyTransform(comp);
                // When the second and third elements have opposite signs, for example [0 1 -1 0 …]
                // where 1 × -1 = -1, both axes are flipped.
                if ((mat.GetItem(1) as PdfNumber).aedt() * (mat.GetItem(2) as PdfNumber).aedt() < 0f)
                {
                    graphics.ScaleTransform(-1f, -1f);
                    // Only when the page angle is 90 and pageRotation is 0 is the flipped drawing
                    // shifted by the box height; for bbox [0 0 200 300] that shift is |300 - 0| =
                    // 300.
                    if (pageAngle == 90 && relativeAngle == 90 && bbox != null)
                    {
                        graphics.TranslateTransform(0f, Math.Abs((bbox.GetItem(3) as PdfNumber).aedt() - (bbox.GetItem(1) as PdfNumber).aedt()));
                    }
                }
            }

            // CopyFrom is called in both directions: the caller's resources bag is the target of
            // the first call, so this method can change it, and the chain given to the nested
            // renderer holds entries from both bags.
            PropertyBag2 resourceChain = BuildContentTree(Page, dictionary);
            resources.CopyFrom(resourceChain);
            resourceChain.CopyFrom(resources);
            PdfStream xobj = dictionary as PdfStream;
            // When the dictionary is not a stream, a name-valued entry points to another entry of
            // the same dictionary, and that entry's object is used as the stream.
            if (xobj == null)
            {
                if (!dictionary.ContainsKey2(PdfNamedAction.b("", 5)))
                {
                    return;
                }

                string referenceName = (dictionary.kiu(PdfNamedAction.b("", 5)) as PdfName).aeee();
                // The looked-up entry uses the name read at the previous line as its key, not a
                // fixed key.
                PdfObject referenced = dictionary.kiu(referenceName);
                if (referenced != null)
                {
                    if (referenced is IndirectReference)
                    {
                        referenced = (referenced as IndirectReference).GetInnerObject();
                    }
                    if (referenced is PdfStream)
                    {
                        xobj = (dictionary.kiu(referenceName) as IndirectReference).GetInnerObject() as PdfStream;
                    }
                    // The referenced stream's own resources are merged into the chain only when it
                    // has the checked entry.
                    if (xobj != null && xobj.ContainsKey2(PdfNamedAction.b("", 5)))
                    {
                        PdfStream referencedStream = xobj;
                        PropertyBag2 referencedResources = BuildContentTree(Page, referencedStream);
                        resourceChain.CopyFrom(referencedResources);
                    }
                }
                // The pointer entry is removed from the held dictionary, so a second call on the
                // same instance returns early at the key check above.
                dictionary.Remove(PdfNamedAction.b("", 5));
                if (xobj == null)
                {
                    return;
                }
            }

            xobj.WriteValue();
            ContentStreamParser parser = new ContentStreamParser(xobj.Stream.ToArray());
            // A second bag is built from the form dictionary alone and passed separately from the
            // merged chain.
            PropertyBag2 formResources = BuildContentTree(Page, dictionary);
            ContentStreamRenderer formRenderer = new ContentStreamRenderer(parser.ParseOperations(), resourceChain, graphics, renderer.page, false, formResources);
            // The parent renderer is flagged and a clone of its current canvas transform is
            // stored, so later transform changes do not alter this saved copy.
            renderer.IsFormContent = true;
            renderer.transform = renderer.Canvas.Transform.Clone();
            // The view matrix is a clone of the Graphics transform, which already includes the
            // form matrix applied above.
            formRenderer.ViewMatrix = graphics.Transform.Clone();
            formRenderer.xvb(renderer);
            formRenderer.IsClipPending = isClipped;
            formRenderer.IsSuppressed = isInverted;
            // Both alphas are on a 0–255 scale; for example, fill 128 and stroke 255 give 128 ×
            // 255 / 255 = 128.
            formRenderer.StrokeAlpha = renderer.FillAlpha * renderer.StrokeAlpha / 255;
            PdfNumber formType = xobject.kiu(PdfNamedAction.b("", 5)) as PdfNumber;
            // The IsFormContent flag is raised on the nested renderer only when this numeric entry
            // equals exactly 1.
            if (formType != null && formType.aeds() == 1)
            {
                formRenderer.IsFormContent = true;
            }
            formRenderer.IsPatternFill = true;
            formRenderer.IsRasterized = renderer.IsRasterized;
            // The box clip needs four numbers and either more than four dictionary entries or a
            // name-valued entry that differs from the compared name.
            if (bbox != null && bbox.GetCount() == 4)
            {
                float left = (bbox.GetItem(0) as PdfNumber).aedt();
                float top = (bbox.GetItem(1) as PdfNumber).aedt();
                float right = (bbox.GetItem(2) as PdfNumber).aedt();
                float bottom = (bbox.GetItem(3) as PdfNumber).aedt();
                if (xobject.GetDictionary().Count > 4
                    || (xobject.ContainsKey2(PdfNamedAction.b("", 5))
                        && xobject.kiu(PdfNamedAction.b("", 5)) is PdfName
                        && (xobject.kiu(PdfNamedAction.b("", 5)) as PdfName).aeee() != PdfNamedAction.b("", 5)))
                {
                    formRenderer.ClipToRectangle(left, top, right, bottom);
                }
            }
            // Colors and the draw state are taken from the parent renderer so the form starts with
            // the caller's current settings.
            formRenderer.FillColor = renderer.FillColor;
            formRenderer.StrokeColor = renderer.Tint;
            formRenderer.DrawState.qfs(renderer.DrawState.qft());
            formRenderer.DrawState.qfq(renderer.DrawState.qfu());
            formRenderer.Render();
            // The result of this render is kept for the IsBlank property.
            isBlank = formRenderer.IsCollapsed;
            return;
        }

        if (ActionName == null)
        {
            return;
        }

        // Image branch: decode, apply masks, adjust for alpha, then draw into the unit square.
        ImageDecoder decoder = new ImageDecoder((IPageStyle)renderer, (PdfObject)dictionary);
        Image X = decoder.asgc();
        // ApplyMask and ApplySoftMask each dispose the image they are given and may return null;
        // the null test in each condition stops further use of a missing image.
        if (dictionary.ContainsKey2(PdfNamedAction.b("", 5)) && X != null)
        {
            X = this.ApplyMask(X, dictionary.kiu(PdfNamedAction.b("", 5)), (IPageStyle)renderer);
        }
        if (dictionary.ContainsKey2(PdfNamedAction.b("", 5)) && X != null)
        {
            X = this.ApplySoftMask(X, dictionary.kiu(PdfNamedAction.b("", 5)), (IPageStyle)renderer);
        }

        Color tint = renderer.Tint;
        // The tint's alpha byte is scaled to 0–1; for example, A = 128 gives about 0.502, and the
        // image is then passed through nqs with that factor.
        float alpha = tint.A / 255f;
        if (alpha != 1f)
        {
            X = TransformHelper.nqs(X as Bitmap, alpha);
        }
        if (X == null)
        {
            return;
        }

        // The draw targets the rectangle (0, 0, 1, 1); this shift moves it by one unit left when
        // IsTransparent is set, otherwise one unit up.
        if (renderer.IsTransparent)
        {
            graphics.TranslateTransform(-1f, 0f);
        }
        else
        {
            graphics.TranslateTransform(0f, -1f);
        }

        // When the decoder flag is set, the source rectangle uses the decoder's asfy and asfo
        // values instead of the Bitmap's own width and height.
        if (decoder.asga())
        {
            ImageAttributes attributes = new ImageAttributes();
            // Exceptions from DrawImage are swallowed, and the finally block still disposes the
            // attributes.
            try
            {
                attributes.SetWrapMode(WrapMode.TileFlipXY);
                try
                {
                    InterpolationMode stat = graphics.InterpolationMode;
                    graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
                    graphics.DrawImage(X, new Rectangle(0, 0, 1, 1), 0f, 0f, decoder.asfy(), decoder.asfo(), GraphicsUnit.Pixel, attributes);
                    graphics.InterpolationMode = stat;
                }
                catch (Exception)
                { }
            }
            finally
            {
                if (attributes != null)
                {
                    attributes.Dispose();
                }
            }
        }
        else if (IsDirty)
        {
            // Here the image is drawn at its pixel size converted to points, not into the unit
            // square.
            LanvoDex.Graphics.PdfUnitConvertor convertor = new LanvoDex.Graphics.PdfUnitConvertor();
            graphics.DrawImage(X, new RectangleF(0f, 0f, convertor.ConvertFromPixels((float)X.Width, LanvoDex.Graphics.PdfGraphicsUnit.Point), convertor.ConvertFromPixels((float)X.Height, LanvoDex.Graphics.PdfGraphicsUnit.Point)));
        }
        else
        {
            ImageAttributes att = new ImageAttributes();
            try
            {
                att.SetWrapMode(WrapMode.TileFlipXY);
                try
                {
                    // Very large images are shrunk before drawing. 52428800 is 50 × 1024 × 1024;
                    // for example, 12000 × 5000 pixels at 4 bytes is 240,000,000 bytes, which
                    // exceeds it, so a thumbnail scaled by GetScaleFactor is drawn instead.
                    if (X.Width > 10000 || X.Height > 10000)
                    {
                        double bytesPerPixel = decoder.GetBytesPerPixel(X.PixelFormat);
                        if (X.Width * X.Height * bytesPerPixel > 52428800.0)
                        {
                            double scale = decoder.GetScaleFactor(X, bytesPerPixel);
                            X = X.GetThumbnailImage((int)(X.Width * scale), (int)(X.Height * scale), null, IntPtr.Zero);
                        }
                    }

                    // The previous interpolation mode is saved and put back after a successful
                    // draw.
                    var stat = graphics.InterpolationMode;
                    graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
                    graphics.DrawImage(X, new Rectangle(0, 0, 1, 1), 0, 0, X.Width, X.Height, GraphicsUnit.Pixel, att);
                    graphics.InterpolationMode = stat;
                }
                catch (Exception)
                { }
            }
            finally
            {
                if (att != null)
                {
                    att.Dispose();
                }
            }
        }

        // The same byte limit decides whether a full garbage collection runs after the image is
        // disposed.
        bool collect = false;
        double pixelBytes = decoder.GetBytesPerPixel(X.PixelFormat);
        if (X.Width * X.Height * pixelBytes > 52428800.0)
        {
            collect = true;
        }
        X.Dispose();
        if (collect)
        {
            GC.Collect();
        }
    }

    /// <summary>
    /// Draws the XObject through a page renderer.
    /// </summary>
    public void RenderNodeTree(PropertyBag2 resources, PageRenderer2 renderer)
    {
        // Canvas version of RenderPageImage: every drawing call goes through renderer.Canvas
        // instead of a Graphics object.
        PdfDictionary xobject = dictionary;
        IColorResource layer = null;
        if (xobject.ContainsKey2(PdfNamedAction.b("", 1)))
        {
            PdfDictionary group;
            if (xobject.kiu(PdfNamedAction.b("", 1)) is IndirectReference)
            {
                group = (xobject.kiu(PdfNamedAction.b("", 1)) as IndirectReference).GetInnerObject() as PdfDictionary;
            }
            else
            {
                group = xobject.kiu(PdfNamedAction.b("", 1)) as PdfDictionary;
            }

            // The group dictionary is turned into a color layer using its interpolation flag,
            // overprint flag and resolved color space.
            ColorSpaceResolver res = new ColorSpaceResolver(group);
            layer = RendererFactory.CreateImageLayer(renderer.Canvas.ames(), res.IsInterpolated, res.IsOverprinted, (LanvoDex.General.Render.ViewLayer.IndependentLayer.IColorSpace)res.ResolveColorSpace());
            if (group != null && group.ContainsKey2(PdfNamedAction.b("", 1)))
            {
                string groupType = group.kiu(PdfNamedAction.b("", 1)).ToString();
                if (groupType.Contains(PdfNamedAction.b("", 1)))
                {
                    isClipped = true;
                }
            }
            if (group != null && group.ContainsKey2(PdfNamedAction.b("", 1)))
            {
                PdfBooleanObject flag = group.kiu(PdfNamedAction.b("", 1)) as PdfBooleanObject;
                if (flag != null)
                {
                    IsInverted = flag.abwv();
                }
            }
        }

        try
        {
            // The layer is passed to amey before drawing and to amet in the outer finally block,
            // so that second call also runs when drawing throws.
            if (layer != null)
            {
                renderer.Canvas.amey(layer);
            }

            if (ActionName == PdfNamedAction.b("", 1))
            {
                // amfe is paired with amfd in the finally block below, which runs even on the
                // early return for a non-stream dictionary.
                renderer.Canvas.amfe();
                try
                {
                    PdfArray mat = xobject.kiu(PdfNamedAction.b("", 1)) as PdfArray;
                    // Unlike RenderPageImage, the sixth element is used as stored, and an identity
                    // matrix is applied when the array does not have six numbers.
                    if (mat != null && mat.GetCount() == 6)
                    {
                        Matrix formMatrix = new Matrix((mat.GetItem(0) as PdfNumber).aedt(), (mat.GetItem(1) as PdfNumber).aedt(), (mat.GetItem(2) as PdfNumber).aedt(), (mat.GetItem(3) as PdfNumber).aedt(), (mat.GetItem(4) as PdfNumber).aedt(), (mat.GetItem(5) as PdfNumber).aedt());
                        renderer.Canvas.amet(formMatrix);
                    }
                    else
                    {
                        Matrix identity = new Matrix(1f, 0f, 0f, 1f, 0f, 0f);
                        renderer.Canvas.amet(identity);
                    }

                    // Any positive rotation first applies a 180-degree matrix. The values 90, 180
                    // and 270 then add one more matrix, so 180 applies the same flip twice, while
                    // other values such as 45 get only the first one.
                    if (pageRotation > 0)
                    {
                        Matrix flip = new Matrix(-1f, 0f, 0f, -1f, 0f, 0f);
                        renderer.Canvas.amet(flip);
                        if (pageRotation == 90)
                        {
                            flip = new Matrix(0f, 1f, -1f, 0f, 0f, 0f);
                            renderer.Canvas.amet(flip);
                        }
                        else if (pageRotation == 180)
                        {
                            flip = new Matrix(-1f, 0f, 0f, -1f, 0f, 0f);
                            renderer.Canvas.amet(flip);
                        }
                        else if (pageRotation == 270)
                        {
                            flip = new Matrix(0f, -1f, 1f, 0f, 0f, 0f);
                            renderer.Canvas.amet(flip);
                        }
                    }

                    // As in RenderPageImage, the bags are merged in both directions, so the
                    // caller's resources bag can change.
                    PropertyBag2 resourceChain = BuildContentTree(Page, dictionary);
                    resources.CopyFrom(resourceChain);
                    resourceChain.CopyFrom(resources);
                    PdfStream xobj = dictionary as PdfStream;
                    if (xobj == null)
                    {
                        return;
                    }

                    xobj.WriteValue();
                    ContentStreamParser parser = new ContentStreamParser(xobj.Stream.ToArray());
                    PropertyBag2 formResources = BuildContentTree(Page, dictionary);
                    PageRenderer2 formRenderer = new PageRenderer2(parser.ParseOperations(), resourceChain, renderer.Canvas, renderer.page, false, formResources);
                    // The flags are mapped differently than in RenderPageImage: isClipped becomes
                    // IsSuppressed and isInverted becomes IsInvisible, and the nested stroke alpha
                    // copies the parent's fill alpha without scaling.
                    renderer.IsStrokeAdjusted = true;
                    formRenderer.ParentRenderer = renderer;
                    formRenderer.IsSuppressed = isClipped;
                    formRenderer.IsInvisible = isInverted;
                    formRenderer.StrokeAlpha = renderer.FillAlpha;
                    PdfNumber formType = xobject.kiu(PdfNamedAction.b("", 1)) as PdfNumber;
                    if (formType != null && formType.aeds() == 1)
                    {
                        formRenderer.IsStrokeAdjusted = true;
                    }
                    formRenderer.IsPathClip = true;
                    PdfArray bbox = xobject.kiu(PdfNamedAction.b("", 1)) as PdfArray;
                    // The canvas clip takes width and height, so bbox [10 20 110 220] gives 10,
                    // 20, 100, 200; it is applied only when the dictionary has more than four
                    // entries.
                    if (bbox != null && bbox.GetCount() == 4)
                    {
                        float left = (bbox.GetItem(0) as PdfNumber).aedt();
                        float top = (bbox.GetItem(1) as PdfNumber).aedt();
                        float right = (bbox.GetItem(2) as PdfNumber).aedt();
                        float bottom = (bbox.GetItem(3) as PdfNumber).aedt();
                        if (xobject.GetDictionary().Count > 4)
                        {
                            renderer.Canvas.amet(left, top, right - left, bottom - top);
                        }
                    }
                    // These two canvas calls come after the clip and before the nested page is
                    // rendered.
                    renderer.Canvas.amez();
                    renderer.Canvas.amfj();
                    formRenderer.RenderPage();
                }
                finally
                {
                    renderer.Canvas.amfd();
                }
            }
            else if (ActionName != null)
            {
                ImageDecoder decoder = new ImageDecoder((IPageStyle)renderer, (PdfObject)dictionary);
                // The renderer's image quality is passed to the decoder before asgc decodes the
                // image.
                decoder.asfl(renderer.ImageQuality);
                Image X = decoder.asgc();
                if (dictionary.ContainsKey2(PdfNamedAction.b("", 1)) && X != null)
                {
                    X = this.ApplyMask(X, dictionary.kiu(PdfNamedAction.b("", 1)), (IPageStyle)renderer);
                }
                if (dictionary.ContainsKey2(PdfNamedAction.b("", 1)) && X != null)
                {
                    X = this.ApplySoftMask(X, dictionary.kiu(PdfNamedAction.b("", 1)), (IPageStyle)renderer);
                }

                Color tint = renderer.Tint;
                float alpha = tint.A / 255f;
                if (alpha != 1f)
                {
                    X = TransformHelper.nqs(X as Bitmap, alpha);
                }
                if (X != null)
                {
                    // The decoder's flag is passed along with the image, and the image is disposed
                    // immediately after the canvas call.
                    renderer.Canvas.amet(X, decoder.asga());
                    X.Dispose();
                }
            }
        }
        finally
        {
            if (layer != null)
            {
                renderer.Canvas.amet(layer);
            }
        }
    }

    /// <summary>
    /// Draws a Type3 glyph image, decoding it when no cached glyph is given.
    /// </summary>
    public static LanvoDex.General.Render.Font.Type3FontGraphics DrawType3Glyph(ContentStreamRenderer renderer, Graphics graphics, PdfDictionary xobject, LanvoDex.General.Render.Font.Type3FontGraphics cached)
    {
        Image image = null;
        ImageDecoder decoder = null;
        bool imageMask;
        // A cached glyph gives both the image and its mask flag, so no decoder is created and none
        // of the dictionary is changed.
        if (cached != null)
        {
            image = cached.Type3FontData as Image;
            imageMask = cached.ImageMask;
        }
        else
        {
            // Before decoding, this entry is removed from the caller's dictionary, so the change
            // remains after the method returns.
            xobject.Remove(PdfNamedAction.b("", 0));
            decoder = new ImageDecoder((IPageStyle)renderer, (PdfObject)xobject);
            image = decoder.asgc();
            imageMask = decoder.asga();
        }

        LanvoDex.General.Render.Font.Type3FontGraphics glyph = null;
        if (image == null)
        {
            return glyph;
        }

        // A plain image is stretched into the unit rectangle; a mask image is drawn from its full
        // pixel rectangle using TileFlipXY wrapping.
        if (!imageMask)
        {
            graphics.DrawImage(image, new RectangleF(0f, 0f, 1f, 1f));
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
                if (attributes != null)
                {
                    attributes.Dispose();
                }
            }
        }

        // A new glyph is returned only after a fresh decode; when a cache entry was used, the
        // result is null and the caller keeps its existing glyph.
        if (decoder == null || cached != null)
        {
            return glyph;
        }

        glyph = new LanvoDex.General.Render.Font.Type3FontGraphics();
        // The glyph keeps the decoded image without disposing it, so the image now belongs to the
        // glyph.
        glyph.Type3FontData = image;
        glyph.ImageMask = decoder.asga();
        // FontColorArgb is filled only when this entry holds a PdfNumber at this point.
        if (xobject.kiu(PdfNamedAction.b("", 0)) is PdfNumber)
        {
            glyph.FontColorArgb = (xobject.kiu(PdfNamedAction.b("", 0)) as PdfNumber).aeds();
        }
        return glyph;
    }

    /// <summary>
    /// Draws a Type3 glyph image on a page renderer, decoding it when no cached glyph is given.
    /// </summary>
    public static LanvoDex.General.Render.Font.Type3FontGraphics CreateType3Glyph(PageRenderer2 renderer, PdfDictionary xobject, LanvoDex.General.Render.Font.Type3FontGraphics cached)
    {
        Image image = null;
        ImageDecoder decoder = null;
        bool imageMask;
        if (cached != null)
        {
            image = cached.Type3FontData as Image;
            imageMask = cached.ImageMask;
        }
        else
        {
            decoder = new ImageDecoder((IPageStyle)renderer, (PdfObject)xobject);
            image = decoder.asgc();
            imageMask = decoder.asga();
        }

        LanvoDex.General.Render.Font.Type3FontGraphics glyph = null;
        if (image == null)
        {
            return glyph;
        }

        // Drawing is left to the canvas, which receives the mask flag; unlike DrawType3Glyph, the
        // dictionary is not changed before decoding.
        renderer.Canvas.amet(image, imageMask);
        // As in DrawType3Glyph, a cache hit returns null and only a fresh decode produces a new
        // glyph.
        if (decoder == null || cached != null)
        {
            return glyph;
        }

        glyph = new LanvoDex.General.Render.Font.Type3FontGraphics();
        glyph.Type3FontData = image;
        glyph.ImageMask = decoder.asga();
        return glyph;
    }

    /// <summary>
    /// Decodes the image XObject and draws it on a page renderer.
    /// </summary>
    public static void DrawBitmapLayer(PageRenderer2 renderer, PdfDictionary xobject)
    {
        // No masks or alpha are applied here; the decoded image goes straight to the canvas and is
        // not disposed by this method.
        ImageDecoder decoder = new ImageDecoder((IPageStyle)renderer, (PdfObject)xobject);
        Image image = decoder.asgc();
        if (image != null)
        {
            renderer.Canvas.amet(image, decoder.asga());
        }
    }

    /// <summary>
    /// Decodes the image XObject and draws it, enlarging tiny images to at least one device pixel.
    /// </summary>
    public static void DrawScaledImage(ContentStreamRenderer renderer, Graphics graphics, PdfDictionary xobject)
    {
        ImageDecoder decoder = new ImageDecoder((IPageStyle)renderer, (PdfObject)xobject);
        Image image = decoder.asgc();
        if (image == null)
        {
            return;
        }

        if (decoder.asga())
        {
            // A 1 × 1 mask grows along an axis whose scale has magnitude below 1 and is not zero.
            // Elements[0] and Elements[3] are the horizontal and vertical scale; 0.25 gives a
            // width of 4, and 0.3 gives 3.33, truncated to 3.
            if (image.Width == 1 && image.Height == 1)
            {
                float width = 1f;
                float height = 1f;
                if (Math.Abs(graphics.Transform.Elements[0]) < 1f && graphics.Transform.Elements[0] != 0f)
                {
                    width /= Math.Abs(graphics.Transform.Elements[0]);
                }
                if (Math.Abs(graphics.Transform.Elements[3]) < 1f && graphics.Transform.Elements[3] != 0f)
                {
                    height /= Math.Abs(graphics.Transform.Elements[3]);
                }

                ImageAttributes att = new ImageAttributes();
                try
                {
                    att.SetWrapMode(WrapMode.TileFlipXY);
                    graphics.DrawImage(image, new Rectangle(0, 0, (int)width, (int)height), 0f, 0f, (float)image.Width, (float)image.Height, GraphicsUnit.Pixel, att);
                }
                finally
                {
                    if (att != null)
                    {
                        att.Dispose();
                    }
                }
            }
            else
            {
                // Larger mask images are drawn into the unit rectangle unchanged.
                ImageAttributes att = new ImageAttributes();
                try
                {
                    att.SetWrapMode(WrapMode.TileFlipXY);
                    graphics.DrawImage(image, new Rectangle(0, 0, 1, 1), 0f, 0f, (float)image.Width, (float)image.Height, GraphicsUnit.Pixel, att);
                }
                finally
                {
                    if (att != null)
                    {
                        att.Dispose();
                    }
                }
            }
        }
        else
        {
            // Non-mask images always get the same enlargement as a 1 × 1 mask and are drawn with
            // bicubic interpolation, after which the previous mode is restored.
            float width = 1f;
            float height = 1f;
            if (Math.Abs(graphics.Transform.Elements[0]) < 1f && graphics.Transform.Elements[0] != 0f)
            {
                width /= Math.Abs(graphics.Transform.Elements[0]);
            }
            if (Math.Abs(graphics.Transform.Elements[3]) < 1f && graphics.Transform.Elements[3] != 0f)
            {
                height /= Math.Abs(graphics.Transform.Elements[3]);
            }

            ImageAttributes att = new ImageAttributes();
            try
            {
                InterpolationMode stat = graphics.InterpolationMode;
                graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
                att.SetWrapMode(WrapMode.TileFlipXY);
                graphics.DrawImage(image, new Rectangle(0, 0, (int)width, (int)height), 0f, 0f, (float)image.Width, (float)image.Height, GraphicsUnit.Pixel, att);
                graphics.InterpolationMode = stat;
            }
            finally
            {
                if (att != null)
                {
                    att.Dispose();
                }
            }
        }
    }

    /// <summary>
    /// Collects the operands of the form content.
    /// </summary>
    internal Dictionary<string, object> BuildNamedResources(PropertyBag2 parentResLookup)
    {
        // Returns null unless the subtype matches; the renderer is built with no Graphics and no
        // page because it is used only to collect operands.
        Dictionary<string, object> operands = null;
        if (ActionName == PdfNamedAction.b("", 7))
        {
            PropertyBag2 resourceChain = BuildContentTree(Page, dictionary);
            // The caller's parentResLookup is the target of the first CopyFrom call, so this
            // method can change it.
            parentResLookup.CopyFrom(resourceChain);
            resourceChain.CopyFrom(parentResLookup);
            PdfStream xobj = dictionary as PdfStream;
            xobj.WriteValue();
            ContentStreamParser parser = new ContentStreamParser(xobj.Stream.ToArray());
            PropertyBag2 formResources = BuildContentTree(Page, dictionary);
            ContentStreamRenderer renderer = new ContentStreamRenderer(parser.ParseOperations(), resourceChain, (Graphics)null, (PdfPage2)null, false, formResources);
            operands = renderer.CollectOperands();
            if (operands != null && operands.ContainsKey(PdfNamedAction.b("", 7)) && !operands.ContainsKey(PdfNamedAction.b("", 7)))
            {
                operands.Add(PdfNamedAction.b("", 7), dictionary);
            }
        }
        return operands;
    }

    public Image[] RenderPageImages(Graphics graphics, PropertyBag2 parentResLookup, ContentStreamRenderer renderer)
    {
        // Calls the full version with no rotation and with drawing onto a new bitmap.
        return this.RenderPageImagesWithOptions(graphics, parentResLookup, renderer, false, true);
    }

    /// <summary>
    /// Renders the XObject into images.
    /// </summary>
    /// <param name="graphics">The graphics.</param>
    /// <param name="parentResLookup">The parent resources.</param>
    /// <param name="renderer">The renderer.</param>
    /// <param name="rotate">Whether to follow the page rotation.</param>
    /// <param name="render">Whether to render the image onto a new bitmap.</param>
    public Image[] RenderPageImagesWithOptions(Graphics graphics, PropertyBag2 parentResLookup, ContentStreamRenderer renderer, bool rotate, bool render)
    {
        List<Image> images = new List<Image>();
        // For the matching subtype, the content stream is replayed only to collect its images; the
        // bounds list filled by CollectImages is not returned.
        if (ActionName == PdfNamedAction.b("", 14))
        {
            PropertyBag2 resourceChain = BuildContentTree(Page, dictionary);
            parentResLookup.CopyFrom(resourceChain);
            resourceChain.CopyFrom(parentResLookup);
            PdfStream xobj = dictionary as PdfStream;
            xobj.WriteValue();
            ContentStreamParser parser = new ContentStreamParser(xobj.Stream.ToArray());
            List<RectangleF> bounds = new List<RectangleF>();
            images = new ContentStreamRenderer(parser.ParseOperations(), resourceChain, graphics, renderer.page, false).CollectImages(false, render, ref bounds);
        }
        else
        {
            ImageDecoder image = new ImageDecoder((IPageStyle)renderer, (PdfObject)dictionary);
            // The render flag is passed to the decoder before asgc runs.
            image.asfi = render;
            Image bi2 = image.asgc();
            if (dictionary.ContainsKey2(PdfNamedAction.b("", 14)) && bi2 != null)
            {
                bi2 = this.ApplyMask(bi2, dictionary.kiu(PdfNamedAction.b("", 14)), (IPageStyle)renderer);
            }
            if (dictionary.ContainsKey2(PdfNamedAction.b("", 14)) && bi2 != null)
            {
                bi2 = this.ApplySoftMask(bi2, dictionary.kiu(PdfNamedAction.b("", 14)), (IPageStyle)renderer);
            }

            if (bi2 != null)
            {
                // Without render, the decoded and masked image is returned as is, and the caller
                // owns it.
                if (!render)
                {
                    images.Add(bi2);
                }
                else
                {
                    Image bi1 = null;
                    PdfPageRotateAngle rotateAngle = PdfPageRotateAngle.RotateAngle0;
                    // Without rotation, the target has the source's size and resolution and
                    // rotateAngle stays at 0.
                    if (!rotate)
                    {
                        Bitmap bitmap = new Bitmap(bi2.Width, bi2.Height);
                        bitmap.SetResolution(bi2.HorizontalResolution, bi2.VerticalResolution);
                        bi1 = bitmap;
                    }
                    else
                    {
                        rotateAngle = renderer.Page.zvj().Rotation;
                        // For 90 or 270 degrees, the target is a square of the longer side so the
                        // turned image fits: 400 × 300 gives 400 × 400.
                        if (rotateAngle == PdfPageRotateAngle.RotateAngle90 || rotateAngle == PdfPageRotateAngle.RotateAngle270)
                        {
                            int r = Math.Max(bi2.Width, bi2.Height);
                            bi1 = new Bitmap(r, r);
                        }
                        else
                        {
                            bi1 = new Bitmap(bi2.Width, bi2.Height);
                        }
                    }

                    Graphics g = Graphics.FromImage(bi1);
                    if (rotate)
                    {
                        Matrix mo = g.Transform;
                        // The rotation is about the target's centre, for example (200, 200) for a
                        // 400 × 400 square.
                        Point pp = new Point(bi1.Width / 2, bi1.Height / 2);
                        switch (rotateAngle)
                        {
                            case PdfPageRotateAngle.RotateAngle90:
                                mo.RotateAt(90f, pp);
                                break;

                            case PdfPageRotateAngle.RotateAngle180:
                                mo.RotateAt(180f, pp);
                                break;

                            case PdfPageRotateAngle.RotateAngle270:
                                mo.RotateAt(270f, pp);
                                break;

                            default:
                                break;
                        }
                        g.Transform = mo;
                    }

                    ImageAttributes att = new ImageAttributes();
                    try
                    {
                        att.SetWrapMode(WrapMode.TileFlipXY);
                        // Mask images are drawn from their full pixel rectangle using TileFlipXY;
                        // others are stretched to the target's size.
                        if (image.asga())
                        {
                            g.DrawImage(bi2, new Rectangle(0, 0, bi1.Width, bi1.Height), 0f, 0f, (float)bi2.Width, (float)bi2.Height, GraphicsUnit.Pixel, att);
                        }
                        else
                        {
                            g.DrawImage(bi2, new RectangleF(0f, 0f, (float)bi1.Width, (float)bi1.Height));
                        }
                    }
                    finally
                    {
                        if (att != null)
                        {
                            att.Dispose();
                        }
                    }
                    g.Dispose();

                    Image biImg;
                    // At 0 or 180 degrees the target is returned as it is; at 90 or 270 degrees
                    // the square is redrawn into a bitmap with width and height swapped, for
                    // example 300 × 400 for a 400 × 300 source.
                    if (rotateAngle == PdfPageRotateAngle.RotateAngle0 || rotateAngle == PdfPageRotateAngle.RotateAngle180)
                    {
                        biImg = bi1;
                    }
                    else
                    {
                        biImg = new Bitmap(bi2.Height, bi2.Width);
                        Graphics g2 = Graphics.FromImage(biImg);
                        g2.DrawImage(bi1, new RectangleF(0f, 0f, (float)biImg.Width, (float)biImg.Height));
                        g2.Dispose();
                    }
                    images.Add(biImg);
                    // The decoded source is disposed once it has been copied into the output
                    // bitmap.
                    bi2.Dispose();
                }
            }
        }

        // An empty result is returned as null, not as an empty array.
        if (images == null || images.Count <= 0)
        {
            return null;
        }
        return images.ToArray();
    }

    public static Image RenderPageBitmap(ContentStreamRenderer renderer, Graphics graphics, PdfDictionary xobject)
    {
        // Calls the full version with no rotation and with drawing onto a new bitmap.
        return RenderPageBitmapWithOptions(renderer, graphics, xobject, false, true);
    }

    /// <summary>
    /// Decodes the image XObject and optionally renders it onto a new bitmap.
    /// </summary>
    /// <param name="renderer">The renderer.</param>
    /// <param name="graphics">The graphics.</param>
    /// <param name="xobject">The image XObject.</param>
    /// <param name="rotate">Whether to follow the page rotation.</param>
    /// <param name="render">Whether to render the image onto a new bitmap.</param>
    /// <returns>The image.</returns>
    public static Image RenderPageBitmapWithOptions(ContentStreamRenderer renderer, Graphics graphics, PdfDictionary xobject, bool rotate, bool render)
    {
        Image biImg = null;
        ImageDecoder image = new ImageDecoder((IPageStyle)renderer, (PdfObject)xobject);
        image.asfi = render;
        Image bi2 = image.asgc();
        // Without render, the decoded image is returned directly, and it may be null. Unlike the
        // instance version, no masks are applied on any path here.
        if (!render)
        {
            return bi2;
        }
        if (bi2 == null)
        {
            return biImg;
        }

        Image bi1;
        PdfPageRotateAngle rotateAngle = PdfPageRotateAngle.RotateAngle0;
        // Without rotation, the output bitmap has the source's size, but its resolution is not
        // copied from the source.
        if (!rotate)
        {
            bi1 = new Bitmap(bi2.Width, bi2.Height);
        }
        else
        {
            rotateAngle = renderer.Page.zvj().Rotation;
            // As in the instance version, 90 and 270 degrees use a square target of the longer
            // side.
            if (rotateAngle == PdfPageRotateAngle.RotateAngle90 || rotateAngle == PdfPageRotateAngle.RotateAngle270)
            {
                int r = Math.Max(bi2.Width, bi2.Height);
                bi1 = new Bitmap(r, r);
            }
            else
            {
                bi1 = new Bitmap(bi2.Width, bi2.Height);
            }
        }

        Graphics g = Graphics.FromImage(bi1);
        if (rotate)
        {
            Matrix mo = g.Transform;
            Point pp = new Point(bi1.Width / 2, bi1.Height / 2);
            switch (rotateAngle)
            {
                case PdfPageRotateAngle.RotateAngle90:
                    mo.RotateAt(90f, pp);
                    break;

                case PdfPageRotateAngle.RotateAngle180:
                    mo.RotateAt(180f, pp);
                    break;

                case PdfPageRotateAngle.RotateAngle270:
                    mo.RotateAt(270f, pp);
                    break;

                default:
                    break;
            }
            g.Transform = mo;
        }

        ImageAttributes att = new ImageAttributes();
        try
        {
            att.SetWrapMode(WrapMode.TileFlipXY);
            if (image.asga())
            {
                g.DrawImage(bi2, new Rectangle(0, 0, bi1.Width, bi1.Height), 0f, 0f, (float)bi2.Width, (float)bi2.Height, GraphicsUnit.Pixel, att);
            }
            else
            {
                g.DrawImage(bi2, new RectangleF(0f, 0f, (float)bi1.Width, (float)bi1.Height));
            }
        }
        finally
        {
            if (att != null)
            {
                att.Dispose();
            }
        }
        g.Dispose();

        // For 90 or 270 degrees the square result is redrawn with swapped width and height; the
        // decoded source bi2 is not disposed in this method.
        if (rotateAngle == PdfPageRotateAngle.RotateAngle0 || rotateAngle == PdfPageRotateAngle.RotateAngle180)
        {
            biImg = bi1;
        }
        else
        {
            biImg = new Bitmap(bi2.Height, bi2.Width);
            Graphics g2 = Graphics.FromImage(biImg);
            g2.DrawImage(bi1, new RectangleF(0f, 0f, (float)biImg.Width, (float)biImg.Height));
            g2.Dispose();
        }
        return biImg;
    }

    /// <summary>
    /// Applies a stencil or color key mask to the image and disposes the source image.
    /// </summary>
    private Image ApplyMask(Image source, PdfObject mask, IPageStyle style)
    {
        // The result stays null when the mask is neither a stream nor an array; the source is
        // disposed in every case, so callers must use only the returned image.
        Image result = null;
        if (mask is IndirectReference)
        {
            mask = (mask as IndirectReference).GetInnerObject();
        }

        if (mask is PdfStream)
        {
            PdfStream maskStream = mask as PdfStream;
            ImageDecoder decoder = new ImageDecoder(style, (PdfObject)maskStream);
            // The decoder is switched into mask mode with asfn(true) before asgc decodes the mask.
            decoder.asfn(true);
            Image maskImage = decoder.asgc();
            if (maskImage != null)
            {
                // Images and masks of equal size are combined directly with nqr.
                if (maskImage.Width == source.Width && maskImage.Height == source.Height)
                {
                    result = TransformHelper.nqr(source as Bitmap, maskImage as Bitmap);
                }
                else
                {
                    // Otherwise the source is redrawn at the mask's size. A 200 × 100 source with
                    // a 100 × 50 mask is scaled by 0.5 on both axes before nqr combines the two.
                    Bitmap scaled = new Bitmap(maskImage.Width, maskImage.Height);
                    Graphics g = Graphics.FromImage(scaled);
                    try
                    {
                        g.ScaleTransform((float)maskImage.Width / (float)source.Width, (float)maskImage.Height / (float)source.Height);
                        g.DrawImage(source, 0, 0, source.Width, source.Height);
                    }
                    finally
                    {
                        if (g != null)
                        {
                            g.Dispose();
                        }
                    }
                    result = TransformHelper.nqr(scaled, maskImage as Bitmap);
                    scaled.Dispose();
                }
                maskImage.Dispose();
            }
        }
        else if (mask is PdfArray)
        {
            // An array mask goes to nqs together with the source bitmap, with no decoder involved.
            result = TransformHelper.nqs(source as Bitmap, mask as PdfArray);
        }

        source.Dispose();
        return result;
    }

    /// <summary>
    /// Applies the soft mask of the XObject to the image and disposes the source image.
    /// </summary>
    private Image ApplySoftMask(Image source, PdfObject mask, IPageStyle style)
    {
        Image result = null;
        // The mask stream is read from the held dictionary, either stored directly or behind an
        // IndirectReference.
        PdfStream maskStream = dictionary.kiu(PdfNamedAction.b("", 8)) as PdfStream;
        if (maskStream == null && dictionary.kiu(PdfNamedAction.b("", 8)) is IndirectReference)
        {
            maskStream = (dictionary.kiu(PdfNamedAction.b("", 8)) as IndirectReference).GetInnerObject() as PdfStream;
        }

        if (maskStream != null)
        {
            Image maskImage = null;
            // When a matte value is present, the mask is decoded by a path that depends on its
            // color space, and the matte is passed to nqs with it.
            byte[] matte = TransformHelper.nqs(maskStream.kiu(PdfNamedAction.b("", 8)));
            ImageDecoder decoder = new ImageDecoder(style, (PdfObject)maskStream);
            if (matte != null)
            {
                string[] colorSpaces = decoder.asfv();
                // With a single color space containing the name, a mask matching the source size
                // is decoded as gray; a mask of a different size is decoded as color at the
                // source's width and height.
                if (colorSpaces.Length == 1 && colorSpaces[0].IndexOf(PdfNamedAction.b("", 8)) >= 0)
                {
                    if (source.Width == decoder.asfy() && source.Height == decoder.asfo())
                    {
                        result = TransformHelper.nqs(source as Bitmap, decoder.DecodeGrayImage(decoder.GetDecodedStream(), true), matte);
                    }
                    else
                    {
                        result = TransformHelper.nqs(source as Bitmap, decoder.DecodeColorImage(decoder.GetColorSpace(decoder.asfp()), decoder.GetDecodedStream(), source.Width, source.Height, true), matte);
                    }
                }
                else
                {
                    result = TransformHelper.nqs(source as Bitmap, decoder.DecodeBitmap(decoder.GetDecodedStream(), true), matte);
                }
            }
            else
            {
                // Without a matte, the mask is decoded normally, and a decode array whose first
                // value is 1 sends it through nqu unless the decoder's asft value equals the
                // compared name.
                maskImage = decoder.asgc();
                if (maskStream.ContainsKey2(PdfNamedAction.b("", 8)))
                {
                    PdfArray decode = maskStream.kiu(PdfNamedAction.b("", 8)) as PdfArray;
                    if (decode == null)
                    {
                        // When the decode entry is not a direct array, it is dereferenced as an
                        // IndirectReference.
                        decode = (maskStream.kiu(PdfNamedAction.b("", 8)) as IndirectReference).GetInnerObject() as PdfArray;
                    }
                    if (decode != null && decode.GetCount() > 0
                        && (decode.GetItem(0) as PdfNumber).aeds() == 1
                        && decoder.asft() != PdfNamedAction.b("", 8))
                    {
                        maskImage = TransformHelper.nqu(maskImage as Bitmap);
                    }
                }

                if (maskImage != null)
                {
                    // Equal sizes are combined directly. Otherwise the source is drawn at the
                    // mask's size, as in ApplyMask but with TileFlipXY wrapping and an explicit
                    // pixel rectangle, and the scaled copy is disposed after nqs.
                    if (maskImage.Width == source.Width && maskImage.Height == source.Height)
                    {
                        result = TransformHelper.nqs(source as Bitmap, maskImage as Bitmap);
                    }
                    else
                    {
                        float scaleX = (float)maskImage.Width / (float)source.Width;
                        float scaleY = (float)maskImage.Height / (float)source.Height;
                        Bitmap scaled = new Bitmap(maskImage.Width, maskImage.Height);
                        Graphics g = Graphics.FromImage(scaled);
                        try
                        {
                            ImageAttributes att = new ImageAttributes();
                            try
                            {
                                att.SetWrapMode(WrapMode.TileFlipXY);
                                g.ScaleTransform(scaleX, scaleY);
                                g.DrawImage(source, new Rectangle(0, 0, source.Width, source.Height), 0, 0, source.Width, source.Height, GraphicsUnit.Pixel, att);
                            }
                            finally
                            {
                                if (att != null)
                                {
                                    att.Dispose();
                                }
                            }
                        }
                        finally
                        {
                            if (g != null)
                            {
                                g.Dispose();
                            }
                        }
                        result = TransformHelper.nqs(scaled, maskImage as Bitmap);
                        scaled.Dispose();
                    }
                    maskImage.Dispose();
                }
            }
        }

        // The source is disposed in every case, and the result is null when no mask stream was
        // found.
        source.Dispose();
        return result;
    }
}
