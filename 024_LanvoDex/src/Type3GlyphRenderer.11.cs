/*
 * Looks up named resources in form or page resource dictionaries, draws image XObjects with
 * resolved color spaces, and walks parsed content operators to collect images and their bounds.
 * Resource maps come from ResolveEntries or ResolveAllEntries, and indirect references are
 * followed with amal before a value is used as a dictionary. DrawImageXObject keeps the resolved
 * resource map in cachedResources and resolved color spaces in colorSpaceCache, so both persist
 * across calls on the same instance. CollectPageImages resets the graphics transform to identity
 * before iterating contentElements. Its Gray branch tops up the caller's bounds list until it has
 * as many entries as the image list.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using LanvoDex.Actions;
using LanvoDex.General.Render.ColorSpace;
using LanvoDex.Graphics;

internal partial class Type3GlyphRenderer : IDisposable, IDrawState
{
    /// <summary>
    /// Finds the resource whose name matches the first operand and passes each of its entries to
    /// xvb; every other entry of the resource map goes to xvb as a single key and value. Form
    /// resources are tried first through ResolveAllEntries, and the page resources are used when
    /// that gives null or an empty map. Returns without action on no operands, when Page.zvm() is
    /// null even if form resources exist, or when neither source yields a map.
    /// </summary>
    private void ProcessNamedResources(string[] operands)
    {
        if (operands.Length <= 0)
        {
            return;
        }
        // Every slash is removed before comparing with the map keys, so "/Fm1" becomes "Fm1".
        string current = operands[0].Replace("/", string.Empty);
        if (this.Page.zvm() == null)
        {
            return;
        }
        Dictionary<string, object> entries = null;
        if (this.FormResources != null)
        {
            entries = this.ResolveAllEntries(this.FormResources.anxy("/") as PdfDictionary);
        }
        if (entries == null || entries.Count == 0)
        {
            entries = this.ResolveEntries((PdfDictionary)this.Page.zvm().GetResources(), "/");
        }
        if (entries == null)
        {
            return;
        }
        foreach (string key in entries.Keys)
        {
            if (!key.Equals(current))
            {
                // Values that are not a PdfObject2 reach xvb as null because of the as cast.
                this.xvb(key, entries[key] as PdfObject2);
                continue;
            }
            // Current resource state is cleared before the matched entry is loaded, so values from
            // an earlier match do not carry over.
            this.currentResource = null;
            this.currentName = "";
            PdfDictionary resource;
            // A reference is followed with amal; a value that is neither a reference nor a
            // dictionary leaves resource null and is skipped.
            if (entries[current] is PdfReference)
            {
                resource = (entries[current] as PdfReference).amal() as PdfDictionary;
            }
            else
            {
                resource = entries[current] as PdfDictionary;
            }
            if (resource == null)
            {
                continue;
            }
            foreach (KeyValuePair<PdfName2, PdfObject2> entry in resource.Entries())
            {
                this.xvb(entry.Key.aeem(), entry.Value);
            }
        }
    }

    /// <summary>
    /// Draws the image named by the first operand. The resource map is resolved once and stored in
    /// cachedResources, and every later call reuses it whichever source it came from. Source order
    /// is the cached map, then form resources when isResourcesLoaded is set, then the page
    /// resources. The image dictionary must contain the key returned by PdfNamedAction.b, or
    /// nothing is drawn.
    /// </summary>
    private void DrawImageXObject(string[] operands)
    {
        if (operands.Length <= 0)
        {
            return;
        }
        string current = operands[0].Replace("/", string.Empty);
        Dictionary<string, object> dictionary = null;
        if (this.cachedResources != null)
        {
            dictionary = this.cachedResources;
        }
        else if (this.isResourcesLoaded && this.FormResources != null)
        {
            // The single form entry is wrapped in a new dictionary so ResolveEntries can be called
            // with the same key used to build it.
            PdfDictionary formDictionary = new PdfDictionary();
            formDictionary.Entries().Add(new PdfName2(PdfNamedAction.b("", 1)), this.FormResources.anxy(PdfNamedAction.b("", 1)) as PdfObject2);
            dictionary = this.ResolveEntries(formDictionary, PdfNamedAction.b("", 1));
            this.cachedResources = dictionary;
        }
        else
        {
            if (this.Page.zvm() == null)
            {
                return;
            }
            dictionary = this.ResolveEntries((PdfDictionary)this.Page.zvm().GetResources(), "/");
            this.cachedResources = dictionary;
        }
        if (dictionary == null || !dictionary.ContainsKey(current))
        {
            return;
        }
        PdfDictionary imageDictionary;
        if (dictionary[current] is PdfReference)
        {
            imageDictionary = (dictionary[current] as PdfReference).amal() as PdfDictionary;
        }
        else
        {
            imageDictionary = dictionary[current] as PdfDictionary;
        }
        if (imageDictionary == null || !imageDictionary.HasKey(PdfNamedAction.b("", 1)))
        {
            return;
        }
        // xvb and xva bracket the drawing; both branches below reach xva unless an exception is
        // thrown.
        this.xvb();
        PdfObject2 colorSpaceObject = imageDictionary.kjc(PdfNamedAction.b("", 1));
        // Direct color space objects are resolved by gbp on every call and are not cached.
        if (!(colorSpaceObject is PdfReference))
        {
            PDFColorSpace colorSpace = PDFColorSpace.gbp(colorSpaceObject, (PdfDictionary)this.Page.zvm().GetResources(), this.resources, this.FormResources);
            ImageDrawer drawer = new ImageDrawer(this.xvu(), imageDictionary, colorSpace);
            drawer.xxj();
        }
        else
        {
            // Referenced color spaces are cached under the number from aman().alzz, so later
            // images pointing to the same object reuse the resolved PDFColorSpace.
            long num = (colorSpaceObject as PdfReference).aman().alzz;
            PDFColorSpace colorSpace;
            if (this.colorSpaceCache.ContainsKey(num))
            {
                colorSpace = this.colorSpaceCache[num] as PDFColorSpace;
            }
            else
            {
                // When the reference resolves to a name, the name itself is passed to gbp instead
                // of the reference.
                if ((colorSpaceObject as PdfReference).amal() is PdfName2)
                {
                    colorSpaceObject = (colorSpaceObject as PdfReference).amal() as PdfName2;
                }
                colorSpace = PDFColorSpace.gbp(colorSpaceObject, (PdfDictionary)this.Page.zvm().GetResources(), this.resources, this.FormResources);
            }
            ImageDrawer drawer = new ImageDrawer(this.xvu(), imageDictionary, colorSpace);
            drawer.xxj();
            // The entry is added only after the drawer runs and only if absent, so a cache hit is
            // never added twice.
            if (!this.colorSpaceCache.ContainsKey(num))
            {
                this.colorSpaceCache.Add(num, colorSpace);
            }
        }
        this.xva();
    }

    /// <summary>
    /// Collects images with render false and extract true; the bounds computed along the way are
    /// discarded.
    /// </summary>
    internal List<Image> ExtractImages()
    {
        List<RectangleF> list2 = new List<RectangleF>();
        return this.CollectPageImages(false, true, ref list2);
    }

    /// <summary>
    /// Walks contentElements and returns the images produced by the G and Gray branches, or null
    /// when none are found or contentElements is null. Other operators only change color or drawing
    /// state.
    /// </summary>
    internal List<Image> CollectPageImages(bool render, bool extract, ref List<RectangleF> bounds)
    {
        List<Image> list = null;
        // The transform is reset so a transform left from an earlier call does not shift the
        // positions read later from Elements.
        this.xvu().Transform = new Matrix(1f, 0f, 0f, 1f, 0f, 0f);
        if (this.contentElements == null)
        {
            return list;
        }
        foreach (ContentOperator contentOperator in this.contentElements)
        {
            string text1 = contentOperator.yal();
            string[] operands = contentOperator.yak();
            PdfStream inlineStream = contentOperator.yam();
            // Every character in contentChars is removed from the operator text, which is then
            // trimmed; text that matches no case is ignored.
            foreach (char ch in this.contentChars)
            {
                if (text1.Contains(ch.ToString()))
                {
                    text1 = text1.Replace(ch.ToString(), "");
                }
            }
            switch (text1.Trim())
            {
                case "DeviceRGB":
                    this.xvt().qfs(this.ResolveColorSpace(operands));
                    break;
                case "DeviceCMYK":
                    this.xvt().qfq(this.ResolveColorSpace(operands));
                    break;
                case "DeviceN":
                    this.xvt().qfs(new PDFColorSpace(ColorSpaceType.RGB));
                    this.ApplyColorOperands(operands, "/", this.xvt().qft());
                    break;
                case "Pattern":
                    this.xvt().qfq(new PDFColorSpace(ColorSpaceType.RGB));
                    this.ApplyColorOperands(operands, "/", this.xvt().qfu());
                    break;
                case "ICCBased":
                case "Lab":
                    this.ApplyColorOperands(operands, "/", this.xvt().qft());
                    break;
                case "Indexed":
                case "CalRGB":
                    this.ApplyColorOperands(operands, "/", this.xvt().qfu());
                    break;
                case "CalCMYK":
                    this.xvt().qfs(new PDFColorSpace(ColorSpaceType.Gray));
                    this.ApplyColorOperands(operands, "/", this.xvt().qft());
                    break;
                case "Separation":
                    this.xvt().qfq(new PDFColorSpace(ColorSpaceType.Gray));
                    this.ApplyColorOperands(operands, "/", this.xvt().qfu());
                    break;
                case "CalGray":
                    this.xvt().qfs(PDFColorSpace.GetColorSpace(PdfNamedAction.b("", 4)));
                    this.ApplyColorOperands(operands, "/", this.xvt().qft());
                    break;
                case "DeviceGray":
                    this.xvt().qfq(PDFColorSpace.GetColorSpace(PdfNamedAction.b("", 4)));
                    this.ApplyColorOperands(operands, "/", this.xvt().qfu());
                    break;
                case "G":
                {
                    // The stream carried by the operator is cast to a dictionary and handed to
                    // xzv; a null result adds nothing to the list.
                    Image image1 = ContentStream2.xzv(this, this.xvu(), (PdfDictionary)inlineStream, render, extract);
                    if (image1 != null)
                    {
                        if (list == null)
                        {
                            list = new List<Image>();
                        }
                        list.Add(image1);
                    }
                    break;
                }
                case "CMYK":
                    this.xvb();
                    break;
                case "RGB":
                    this.xva();
                    break;
                case "I":
                    // xvb runs only when fontNameStack is empty, and xvx runs with the operands
                    // only when xvn returns false.
                    if (this.fontNameStack.Count == 0)
                    {
                        this.xvb();
                    }
                    if (!this.xvn())
                    {
                        this.xvx(operands);
                    }
                    break;
                case "Gray":
                {
                    // The text returned by PdfNamedAction.b is removed from the operand to form
                    // the resource name; names that anxx does not report are skipped.
                    string name = operands[0].Replace(PdfNamedAction.b("", 4), "");
                    if (!this.resources.anxx(name))
                    {
                        break;
                    }
                    ContentStream2 stream = this.resources.anxy(name) as ContentStream2;
                    if (stream == null)
                    {
                        // When the resource is not already a ContentStream2, its dictionary is
                        // wrapped in a new one named after the resource.
                        stream = new ContentStream2(this.resources.anxy(name) as PdfDictionary, name);
                    }
                    Image[] imageArray1 = stream.xzv(this.xvu(), this.resources, this, render, extract);
                    // The first returned image gets the resource name as its Tag when it has none.
                    if (imageArray1 != null && imageArray1[0].Tag == null)
                    {
                        imageArray1[0].Tag = name;
                    }
                    if (imageArray1 == null || imageArray1.Length <= 0)
                    {
                        break;
                    }
                    if (list == null)
                    {
                        list = new List<Image>();
                    }
                    list.AddRange(imageArray1);
                    new PdfUnitConvertor();
                    // Starts at the first image without a rectangle and adds rectangles until
                    // bounds matches list in length, so images added earlier by the G branch also
                    // get rectangles here, computed from the current transform.
                    int index = bounds.Count;
                    while (bounds.Count < list.Count)
                    {
                        float x = this.xvu().Transform.Elements[4];
                        float y = this.xvu().Transform.Elements[5];
                        // Pixel sizes become units at 72 per inch: an image of 200 by 300 pixels
                        // at 144 dpi gives a scale of 2 and a 100 by 150 box.
                        float scaleX = list[index].HorizontalResolution / 72f;
                        float scaleY = list[index].VerticalResolution / 72f;
                        if (this.Page == null)
                        {
                            // Without a page, the rectangle takes the translation with y negated
                            // as its origin and the diagonal scale entries as width and height.
                            bounds.Add(new RectangleF(this.xvu().Transform.Elements[4], -this.xvu().Transform.Elements[5], this.xvu().Transform.Elements[0], this.xvu().Transform.Elements[3]));
                        }
                        else
                        {
                            // The top edge is measured down from Page.zvc() using the absolute y:
                            // with zvc 792, y of 100 and a height of 150, the top is 792 - 100 -
                            // 150 = 542.
                            bounds.Add(new RectangleF(x, this.Page.zvc() - Math.Abs(y) - list[index].Height / scaleY, list[index].Width / scaleX, list[index].Height / scaleY));
                            index++;
                        }
                    }
                    break;
                }
            }
        }
        return list;
    }

    /// <summary>
    /// Looks up a name in the page resources after stripping leading slashes, returning the
    /// dictionary stored directly or through a reference. Returns null when the map is null or the
    /// value is neither kind. The name must be a key of the map, since the Dictionary indexer
    /// throws KeyNotFoundException for a missing key.
    /// </summary>
    private PdfDictionary ResolveResource(string name)
    {
        Dictionary<string, object> dictionary1 = this.ResolveEntries((PdfDictionary)this.Page.zvm().GetResources(), "/");
        PdfDictionary resource = null;
        if (dictionary1 == null)
        {
            return resource;
        }
        name = name.TrimStart(new char[] { '/' });
        if (dictionary1[name] is PdfDictionary)
        {
            resource = dictionary1[name] as PdfDictionary;
        }
        if (dictionary1[name] is PdfReference)
        {
            resource = (dictionary1[name] as PdfReference).amal() as PdfDictionary;
        }
        return resource;
    }

    /// <summary>
    /// Returns a new PageResources on each call; the resourceSet argument is not read.
    /// </summary>
    private PageResources CreatePathBuilder(ResourceSet resourceSet)
    {
        return new PageResources();
    }

    /// <summary>
    /// Closes the current figure of the path returned by xvv when that path exists; any exception
    /// from CloseFigure is caught here and does not reach the caller.
    /// </summary>
    private void CloseCurrentFigure()
    {
        if (this.xvv() != null)
        {
            try
            {
                this.xvv().CloseFigure();
            }
            catch
            {
            }
        }
    }
}
