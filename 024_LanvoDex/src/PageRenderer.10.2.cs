/*
 * Looks up named entries in page-level or parent resource dictionaries and acts on them, and walks
 * stored content elements to collect images. ProcessResourceOperands and ApplyColorSpaceOperands
 * take operand lists whose first entry is a slash-prefixed name. They resolve that name under the
 * ColorSpace or Shading resources, following a PdfReference to its target when needed.
 * CollectImages cleans each element's operator name, maps it through a table that is built lazily,
 * and then either applies colour operands or gathers images. ApplyColorSpaceOperands keeps two
 * caches across calls: the Shading map, and colour spaces keyed by object id.
 */
using System;
using System.Collections.Generic;
using LanvoDex.General.Render.ColorSpace;
using System.Drawing;

internal partial class PageRenderer : IDisposable, IRenderTarget
{
    /// <summary>
    /// Resolves the first operand as a name in the ColorSpace resources. Parent resources are tried
    /// first, and the page's resources are used when those give nothing. Entries whose key differs
    /// from the name go to ApplyOperand unchanged. The matching entry clears Resources and
    /// ColorName, then has each of its own pairs applied.
    /// </summary>
    private void ProcessResourceOperands(string[] parameters)
    {
        // An empty operand array leaves all state unchanged. Only parameters[0] is read.
        if (parameters.Length <= 0)
            return;
        // Every slash is removed, so "/CS0" becomes "CS0" to match the stored keys.
        string pname = parameters[0].Replace("/", string.Empty);
        // Returns here even when parent resources exist, so the page-level fallback below is never
        // reached without this object.
        if (Page.wyd() == null)
            return;
        Dictionary<string, object> properties = null;
        PdfDictionary dict = null;
        if (ParentResources != null)
        {
            properties = this.ToPlainDictionary(ParentResources.ajio("ColorSpace") as PdfDictionary);
        }
        // An empty parent map counts as missing, so the page's ColorSpace entries are used
        // instead.
        if (properties == null || properties.Count == 0)
        {
            properties = this.GetNestedDictionary((PdfDictionary)Page.wyd().GetResources(), "ColorSpace");
        }
        if (properties != null)
        {
            foreach (string key in properties.Keys)
            {
                if (!key.Equals(pname))
                {
                    ApplyOperand(key, properties[key] as PdfObject);
                    continue;
                }
                Resources = null;
                ColorName = "";
                // A reference is followed to its target. If neither form is a dictionary, dict
                // stays null and nothing is applied.
                if (properties[pname] is PdfReference)
                {
                    dict = (properties[pname] as PdfReference).Target() as PdfDictionary;
                }
                else
                {
                    dict = properties[pname] as PdfDictionary;
                }
                if (dict != null)
                {
                    foreach (KeyValuePair<PdfName, PdfObject> pair in dict.jet())
                    {
                        // Each key is converted with aaxi and handed to ApplyOperand together with
                        // its value.
                        ApplyOperand(pair.Key.aaxi(), pair.Value);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Looks the name up in the page's ResourceType resources after stripping all leading slashes,
    /// so "//Im1" becomes "Im1". Returns null when that sub-dictionary is missing, or when the
    /// entry is neither a dictionary nor a reference to one.
    /// </summary>
    private PdfDictionary FindResourceDictionary(string name)
    {
        Dictionary<string, object> properties = this.GetNestedDictionary((PdfDictionary)Page.wyd().GetResources(), "ResourceType");
        PdfDictionary dict = null;
        if (properties == null)
            return dict;
        name = name.TrimStart(new char[] { '/' });
        if (properties[name] is PdfDictionary)
        {
            dict = properties[name] as PdfDictionary;
        }
        if (properties[name] is PdfReference)
        {
            dict = (properties[name] as PdfReference).Target() as PdfDictionary;
        }
        return dict;
    }

    /// <summary>
    /// Calls CollectImages with primaryFlag false and secondaryFlag true. The result is null, not
    /// an empty list, when no image is found.
    /// </summary>
    internal List<System.Drawing.Image> ExtractImages()
    {
        return CollectImages(false, true);
    }

    /// <summary>
    /// Scans contentElements in order. Operator names missing from OperatorTable.apkl are skipped.
    /// Indices 0 to 11 route operands to colour handling on vhr(), and 12 and 13 add images. The
    /// list stays null until the first image is added, so callers must treat null as meaning no
    /// images.
    /// </summary>
    internal List<Image> CollectImages(bool primaryFlag, bool secondaryFlag)
    {
        List<Image> imageList = null;
        if (contentElements == null)
            return imageList;
        foreach (ActionItem item in contentElements)
        {
            string operatorName = item.vmh();
            string[] operands = item.vmf();
            PdfStream stream = item.vmi();
            // Every occurrence of each Delimiters character is removed before trimming.
            foreach (char delimiter in Delimiters)
            {
                if (operatorName.Contains(delimiter.ToString()))
                    operatorName = operatorName.Replace(delimiter.ToString(), "");
            }
            string pname = operatorName.Trim();
            // The table is built once, on first use, and stored on OperatorTable for reuse by
            // later calls. The number in each pair selects the switch case below.
            if (OperatorTable.apkl == null)
            {
                Dictionary<string, int> stringIndexMap = new Dictionary<string, int>(14) {{ "ICCBased", 0 },{ "Separation", 1 },
                                                    { "DeviceN", 2 },{ "Indexed", 3 },{ "I", 4 },{ "CalRGB", 5 },
                                                    { "DeviceRGB", 6 },{ "RGB", 7 },{ "CalGray", 8 },{ "DeviceGray", 9 },
                                                    { "G", 10 },{ "DeviceCMYK", 11 },{ "CMYK", 12 },{ "Lab", 13 } };
                OperatorTable.apkl = stringIndexMap;
            }
            int num;
            if (!OperatorTable.apkl.TryGetValue(pname, out num))
                continue;
            switch (num)
            {
                // Cases 0 and 1 pass the result of ResolveColorSpace to oov and oox respectively.
                case 0:
                    {
                        vhr().oov(ResolveColorSpace(operands));
                        break;
                    }
                case 1:
                    {
                        vhr().oox(ResolveColorSpace(operands));
                        break;
                    }
                // Cases 2, 8 and 10 set a colour space through oov and apply operands against
                // ooz(). Cases 3, 9 and 11 do the same through oox. For example, "DeviceN" maps to
                // 2, so an RGB colour space goes through oov.
                case 2:
                    {
                        vhr().oov(new PDFColorSpace(ColorSpaceType.RGB));
                        ApplyColorOperands(operands, "CS", vhr().ooz());
                        break;
                    }
                case 3:
                    {
                        vhr().oox(new PDFColorSpace(ColorSpaceType.RGB));
                        ApplyColorOperands(operands, "CS", vhr().oox());
                        break;
                    }
                // Cases 4 to 7 set no colour space and only apply operands.
                case 4:
                case 5:
                    {
                        ApplyColorOperands(operands, "CS", vhr().ooz());
                        break;
                    }
                case 6:
                case 7:
                    {
                        ApplyColorOperands(operands, "CS", vhr().oox());
                        break;
                    }
                case 8:
                    {
                        vhr().oov(new PDFColorSpace(ColorSpaceType.Gray));
                        ApplyColorOperands(operands, "CS", vhr().ooz());
                        break;
                    }
                case 9:
                    {
                        vhr().oox(new PDFColorSpace(ColorSpaceType.Gray));
                        ApplyColorOperands(operands, "CS", vhr().oox());
                        break;
                    }
                case 10:
                    {
                        vhr().oov(PDFColorSpace.GetColorSpace("DeviceCMYK"));
                        ApplyColorOperands(operands, "CS", vhr().ooz());
                        break;
                    }
                case 11:
                    {
                        vhr().oox(PDFColorSpace.GetColorSpace("DeviceCMYK"));
                        ApplyColorOperands(operands, "CS", vhr().oox());
                        break;
                    }
                case 12:
                    {
                        // The element's stream is cast to PdfDictionary and passed to vlt with
                        // both flags. A null result adds nothing.
                        Image image = ImageXObject.vlt(this, vhs(), (PdfDictionary)stream, primaryFlag, secondaryFlag);
                        if (image != null)
                        {
                            if (imageList == null)
                                imageList = new List<Image>();
                            imageList.Add(image);
                        }
                        break;
                    }
                case 13:
                    {
                        // The first operand, stripped of slashes, names the entry in resources.
                        // Names that are not found are skipped.
                        string xobjectName = operands[0].Replace("/", "");
                        if (resources.ajin(xobjectName))
                        {
                            ImageXObject xobject = resources.ajio(xobjectName) as ImageXObject;
                            // An entry that is not already an ImageXObject is wrapped in a new one
                            // built from its dictionary form.
                            if (xobject == null)
                                xobject = new ImageXObject(resources.ajio(xobjectName) as PdfDictionary, xobjectName);
                            Image[] images = xobject.vlt(vhs(), resources, this, primaryFlag, secondaryFlag);
                            // Null or empty arrays add nothing. Otherwise all returned images are
                            // appended in their order.
                            if (images != null && images.Length > 0)
                            {
                                if (imageList == null)
                                    imageList = new List<Image>();
                                imageList.AddRange(images);
                            }
                        }
                        break;
                    }
            }
        }
        return imageList;
    }
    
    /// <summary>
    /// Closes the current figure of the object returned by __n4fc82b26aecb47d2868c4efb, if there is
    /// one. Any exception from CloseFigure is swallowed.
    /// </summary>
    void ClosePath()
    {
        if (__n4fc82b26aecb47d2868c4efb() == null)
            return;
        try
        {
            __n4fc82b26aecb47d2868c4efb().CloseFigure();
        }
        catch { }
    }

    /// <summary>
    /// Returns a new, empty DictionaryWrapper on each call.
    /// </summary>
    private DictionaryWrapper CreateRenderState(ResourceDictionary2 resourceDictionary)
    {
        DictionaryWrapper state = new DictionaryWrapper();
        return state;
    }

    /// <summary>
    /// Resolves the first operand as a Shading resource name. When that shading dictionary has a
    /// ColorSpace entry, resolves the colour space and runs a ColorSpaceOperator with it between
    /// SaveState and RestoreState.
    /// </summary>
    void ApplyColorSpaceOperands(string[] parameters)
    {
        if (parameters.Length <= 0)
            return;
        string name = parameters[0].Replace("/", string.Empty);
        Dictionary<string, object> properties = null;
        PdfDictionary dict = null;
        // A stored Shading map is reused. A null lookup result leaves the cache null, so the next
        // call tries again.
        if (namedObjectCache != null)
        {
            properties = namedObjectCache;
        }
        else
        {
            if (isResourcesLoaded && ParentResources != null)
            {
                // Only the parent's Shading entry is copied into a temporary dictionary, so
                // GetNestedDictionary can read it the same way as page resources.
                PdfDictionary parent = new PdfDictionary();
                parent.jet().Add(new PdfName("Shading"), ParentResources.ajio("Shading") as PdfObject);
                properties = this.GetNestedDictionary(parent, "Shading");
            }
            else
            {
                if (Page.wyd() == null)
                    return;
                properties = this.GetNestedDictionary((PdfDictionary)Page.wyd().GetResources(), "Shading");
            }
            namedObjectCache = properties;
        }
        // A missing map or an unknown name returns before any state is saved.
        if (properties == null || !properties.ContainsKey(name))
            return;
        if (properties[name] is PdfReference)
        {
            dict = (properties[name] as PdfReference).Target() as PdfDictionary;
        }
        else
        {
            dict = properties[name] as PdfDictionary;
        }
        if (dict == null || !dict.jeu("ColorSpace"))
            return;
        // Paired with RestoreState at the end, which every path from here reaches unless an
        // exception is thrown.
        SaveState();
        PdfObject colorSpaceObject = dict.jej("ColorSpace");
        if (colorSpaceObject != null && colorSpaceObject is PdfReference)
        {
            PDFColorSpace colorSpace = null;
            // Referenced colour spaces are cached by the source object's ahtx value, so a later
            // shading that uses the same object skips aqwz.
            long id = (colorSpaceObject as PdfReference).Source().ahtx;
            if (colorSpaceCacheById.ContainsKey(id))
            {
                colorSpace = colorSpaceCacheById[id] as PDFColorSpace;
            }
            else
            {
                // A reference whose target is a name is replaced by that name before aqwz resolves
                // it.
                if ((colorSpaceObject as PdfReference).Target() is PdfName)
                    colorSpaceObject = (colorSpaceObject as PdfReference).Target() as PdfName;
                colorSpace = PDFColorSpace.aqwz(colorSpaceObject, (PdfDictionary)Page.wyd().GetResources(), resources, ParentResources);
            }
            ColorSpaceOperator colorSpaceOperator = new ColorSpaceOperator(vhs(), dict, colorSpace);
            colorSpaceOperator.vjg();
            // The id is added only after vjg returns, so an exception there leaves it uncached.
            if (!colorSpaceCacheById.ContainsKey(id))
                colorSpaceCacheById.Add(id, colorSpace);
        }
        else
        {
            // Direct colour-space objects are resolved again on every call, with no caching.
            PDFColorSpace colorSpace = PDFColorSpace.aqwz(colorSpaceObject, (PdfDictionary)Page.wyd().GetResources(), resources, ParentResources);
            ColorSpaceOperator colorSpaceOperator = new ColorSpaceOperator(vhs(), dict, colorSpace);
            colorSpaceOperator.vjg();
        }
        RestoreState();
    }
}
