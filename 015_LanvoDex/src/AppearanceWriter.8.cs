/*
 * Turns named PDF resources into drawing work for the appearance being written. A shading name is
 * looked up in a color-space dictionary and painted. Content operators are scanned to set colors
 * and gather images. A font name is resolved and fed into ApplyOperator. ResolveColorSpace keeps
 * its chosen lookup dictionary in extGState and keeps color spaces, keyed by object number, in
 * colorSpaceCache, so later calls on the same writer reuse them.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Printing;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media.Imaging;
using System.Windows.Threading;

internal partial class AppearanceWriter : IDisposable
{
    /// <summary>
    /// Paints the shading named by the first operand with a ShadingBrushBuilder. Empty operands, a
    /// name not in the lookup dictionary, or an entry without /ColorSpace paint nothing.
    /// </summary>
    private void ResolveColorSpace(string[] operands)
    {
        string text;
        Dictionary<string, object> dictionary;
        if (operands.Length > 0)
        {
            // Every slash is removed before lookup, so "/Sh0" is looked up as "Sh0".
            text = operands[0].Replace("/", string.Empty);
            dictionary = null;
            // A dictionary chosen earlier is kept in extGState and reused here, so the branches
            // below only run while extGState is still null.
            if (extGState != null)
            {
                dictionary = extGState;
            }
            else if (cacheEnabled && parentResources != null)
            {
                // With caching on, the parent's /ColorSpace entry is wrapped in a fresh one-entry
                // dictionary so FlattenAt can read it the same way it reads a full resources
                // dictionary.
                PdfObjectDictionary container = new PdfObjectDictionary();
                container.GetEntries().Add(new PdfName("/ColorSpace"), parentResources.GetItem("/ColorSpace") as IEnabledState);
                dictionary = FlattenAt(container, "/ColorSpace");
                extGState = dictionary;
            }
            else if (page.Page != null)
            {
                dictionary = FlattenAt((PdfObjectDictionary)page.Page.GetResources(), "/ColorSpace");
                extGState = dictionary;
            }
            else
            {
                // With no cached dictionary, no parent resources under caching and no page, there
                // is nowhere to look, so nothing is painted.
                return;
            }
            if (dictionary != null)
            {
                if (!dictionary.ContainsKey(text))
                {
                    return;
                }
                PdfObjectDictionary shading = null;
                // The entry may be an indirect reference or an inline dictionary; anything else
                // leaves shading null and the method paints nothing.
                if (dictionary[text] is IndirectObjectEntry)
                {
                    shading = ((dictionary[text] as IndirectObjectEntry).GetOrCreateObject() as PdfObjectDictionary);
                }
                else
                {
                    shading = (dictionary[text] as PdfObjectDictionary);
                }
                if (shading != null && shading.ContainsName("/ColorSpace"))
                {
                    IEnabledState entry = shading.GetValue("/ColorSpace");
                    if (entry is IndirectObjectEntry)
                    {
                        LanvoDex.General.Render.ColorSpace.PDFColorSpace pDFColorSpace = null;
                        // Indirect color spaces are cached by object number. If the shading refers
                        // to object 12, the first call builds its color space and stores it under
                        // 12, and later shadings using object 12 reuse it.
                        long objectNumber = (entry as IndirectObjectEntry).GetReference().ObjectNumber;
                        if (colorSpaceCache.ContainsKey(objectNumber))
                        {
                            pDFColorSpace = (colorSpaceCache[objectNumber] as LanvoDex.General.Render.ColorSpace.PDFColorSpace);
                        }
                        else
                        {
                            // A reference that resolves to a bare name is replaced by that name,
                            // so Create receives the name rather than the reference.
                            if ((entry as IndirectObjectEntry).GetOrCreateObject() is PdfName)
                            {
                                entry = ((entry as IndirectObjectEntry).GetOrCreateObject() as PdfName);
                            }
                            pDFColorSpace = LanvoDex.General.Render.ColorSpace.PDFColorSpace.Create(entry, (PdfObjectDictionary)page.Page.GetResources(), this.resources, this.parentResources);
                        }
                        ShadingBrushBuilder builder = new ShadingBrushBuilder(Graphics(), shading, pDFColorSpace);
                        builder.Paint();
                        // The color space is stored only after painting and only when absent, so
                        // the first-built instance stays in the cache and a cache hit is not added
                        // again.
                        if (!colorSpaceCache.ContainsKey(objectNumber))
                        {
                            colorSpaceCache.Add(objectNumber, pDFColorSpace);
                        }
                    }
                    else
                    {
                        // Inline color spaces are not cached and are rebuilt on every call.
                        LanvoDex.General.Render.ColorSpace.PDFColorSpace pDFColorSpace2 = LanvoDex.General.Render.ColorSpace.PDFColorSpace.Create(entry, (PdfObjectDictionary)page.Page.GetResources(), this.resources, this.parentResources);
                        ShadingBrushBuilder builder2 = new ShadingBrushBuilder(Graphics(), shading, pDFColorSpace2);
                        builder2.Paint();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Returns the dictionary stored under name in the page's /ColorSpace resources, resolving an
    /// indirect reference. It returns null when the entry is something else or the flattened map is
    /// null. extGState and parentResources are not consulted here.
    /// </summary>
    private PdfObjectDictionary FindResourceDictionary(string name)
    {
        Dictionary<string, object> dictionary = FlattenAt((PdfObjectDictionary)page.Page.GetResources(), "/ColorSpace");
        PdfObjectDictionary result = null;
        if (dictionary != null)
        {
            name = name.TrimStart('/');
            // The indexer throws KeyNotFoundException when the trimmed name is absent, so callers
            // must pass a name the page defines.
            if (dictionary[name] is PdfObjectDictionary)
            {
                result = (dictionary[name] as PdfObjectDictionary);
            }
            else if (dictionary[name] is IndirectObjectEntry)
            {
                result = ((dictionary[name] as IndirectObjectEntry).GetOrCreateObject() as PdfObjectDictionary);
            }
        }
        return result;
    }

    /// <summary>
    /// Image extraction without options, the same as CollectImages(false).
    /// </summary>
    internal List<BitmapSource> ExtractImages()
    {
        return CollectImages(false);
    }

    /// <summary>
    /// Replays the content operators to keep the paint state current and returns the images
    /// produced by /BI entries. It returns null when contentElements is null or no images were
    /// produced.
    /// </summary>
    internal List<BitmapSource> CollectImages(bool useOptions)
    {
        List<BitmapSource> list = null;
        if (contentElements != null)
        {
            foreach (ContentOperator item in contentElements)
            {
                string text = item.OperatorName();
                string[] strings = item.Operands();
                PdfStream state = item.State();
                // Each character in bracketPairs is stripped from the operator text, and the
                // result is trimmed before lookup.
                char[] chars = bracketPairs;
                int num = 0;

                while (num < chars.Length)
                {
                    char c = chars[num];
                    if (text.Contains(c.ToString()))
                    {
                        text = text.Replace(c.ToString(), "");
                    }
                    num++;
                }

                string operatorName = text.Trim();
                // The operator table is built once on first use and then shared through
                // SymbolTables.
                if (SymbolTables.ColorOperators == null)
                {
                    Dictionary<string, int> dictionary = new Dictionary<string, int>(14);
                    dictionary.Add("/RG", 0);
                    dictionary.Add("/rg", 1);
                    dictionary.Add("/K", 2);
                    dictionary.Add("/k", 3);
                    dictionary.Add("/G", 4);
                    dictionary.Add("/g", 5);
                    dictionary.Add("/CS", 6);
                    dictionary.Add("/cs", 7);
                    dictionary.Add("/SC", 8);
                    dictionary.Add("/sc", 9);
                    dictionary.Add("/SCN", 10);
                    dictionary.Add("/scn", 11);
                    dictionary.Add("/Do", 12);
                    dictionary.Add("/BI", 13);
                    SymbolTables.ColorOperators = dictionary;
                }
                // Operators not in the table are skipped and leave the paint state unchanged.
                if (!SymbolTables.ColorOperators.TryGetValue(operatorName, out var value))
                {
                    continue;
                }
                switch (value)
                {
                    // /RG and /rg take their color space from ParseColorSpace on the operands. The
                    // later cases install a fixed color space or reuse the current one, then pass
                    // the operands to SetColorFromOperands.
                    case 0:
                        PaintState().SetStrokingColorSpace(ParseColorSpace(strings));
                        break;
                    case 1:
                        PaintState().NonStrokingColorSpace(ParseColorSpace(strings));
                        break;
                    case 2:
                        PaintState().SetStrokingColorSpace(new LanvoDex.General.Render.ColorSpace.PDFColorSpace(LanvoDex.General.Render.ColorSpace.ColorSpaceType.RGB));
                        SetColorFromOperands(strings, "/ColorSpace", PaintState().StrokingColorSpace());
                        break;
                    case 3:
                        PaintState().NonStrokingColorSpace(new LanvoDex.General.Render.ColorSpace.PDFColorSpace(LanvoDex.General.Render.ColorSpace.ColorSpaceType.RGB));
                        SetColorFromOperands(strings, "/ColorSpace", PaintState().NonStrokingColorSpace());
                        break;
                    // /G and /g both apply their operands against the stroking color space, and
                    // /CS and /cs both against the non-stroking one, without changing either
                    // space.
                    case 4:
                    case 5:
                        SetColorFromOperands(strings, "/ColorSpace", PaintState().StrokingColorSpace());
                        break;
                    case 6:
                    case 7:
                        SetColorFromOperands(strings, "/ColorSpace", PaintState().NonStrokingColorSpace());
                        break;
                    case 8:
                        PaintState().SetStrokingColorSpace(new LanvoDex.General.Render.ColorSpace.PDFColorSpace(LanvoDex.General.Render.ColorSpace.ColorSpaceType.Gray));
                        SetColorFromOperands(strings, "/ColorSpace", PaintState().StrokingColorSpace());
                        break;
                    case 9:
                        PaintState().NonStrokingColorSpace(new LanvoDex.General.Render.ColorSpace.PDFColorSpace(LanvoDex.General.Render.ColorSpace.ColorSpaceType.Gray));
                        SetColorFromOperands(strings, "/ColorSpace", PaintState().NonStrokingColorSpace());
                        break;
                    case 10:
                        PaintState().SetStrokingColorSpace(LanvoDex.General.Render.ColorSpace.PDFColorSpace.GetColorSpace("/DeviceGray"));
                        SetColorFromOperands(strings, "/ColorSpace", PaintState().StrokingColorSpace());
                        break;
                    case 11:
                        PaintState().NonStrokingColorSpace(LanvoDex.General.Render.ColorSpace.PDFColorSpace.GetColorSpace("/DeviceRGB"));
                        SetColorFromOperands(strings, "/ColorSpace", PaintState().NonStrokingColorSpace());
                        break;
                    // /Do draws directly from the operator's state, which must be a
                    // PdfObjectDictionary for the cast to succeed.
                    case 12:
                        XObjectRenderer.DrawImageResource(this, Graphics(), (PdfObjectDictionary)state);
                        break;
                    case 13:
                        {
                            // /BI reads its resource name from the first operand, so it needs at
                            // least one operand; names not in resources are skipped.
                            string key = strings[0].Replace("/", "");
                            if (!resources.ContainsKey(key))
                            {
                                break;
                            }
                            // A resource already stored as a renderer is reused; otherwise a new
                            // renderer is built around the resource dictionary under the same key.
                            XObjectRenderer renderer = resources.GetItem(key) as XObjectRenderer;
                            if (renderer == null)
                            {
                                renderer = new XObjectRenderer(resources.GetItem(key) as PdfObjectDictionary, key);
                            }
                            BitmapSource[] images = renderer.RenderImagesWithOptions(Graphics(), resources, this, useOptions);
                            if (images != null && images.Length > 0)
                            {
                                // The list is created only when the first non-empty batch of
                                // images arrives, which is why the result can be null.
                                if (list == null)
                                {
                                    list = new List<BitmapSource>();
                                }
                                list.AddRange(images);
                            }
                            break;
                        }
                }
            }
        }
        return list;
    }

    /// <summary>
    /// Closes the current figure if a path exists. Any exception from CloseFigure is swallowed, so
    /// a failed close does not reach the caller.
    /// </summary>
    private void CloseFigure2()
    {
        if (CurrentPath() != null)
        {
            try
            {
                CurrentPath().CloseFigure();
            }
            catch
            {
            }
        }
    }

    /// <summary>
    /// The properties argument is not read; each call returns a new, empty registry.
    /// </summary>
    private ResourceRegistry CreateContext(PropertyBag3 properties)
    {
        return new ResourceRegistry();
    }

    /// <summary>
    /// Selects the font named by the first operand and replays font-resource entries through
    /// ApplyOperator. Nothing happens with empty operands, no page, or no font map.
    /// </summary>
    private void ReloadResources(string[] operands)
    {
        if (operands.Length > 0)
        {
            string key = operands[0].Replace("/", string.Empty);
            if (page.Page == null)
            {
                return;
            }
            Dictionary<string, object> dictionary = null;
            // The parent's /Font map takes priority. The page's own /Font map is used when the
            // parent gives none or an empty one.
            if (parentResources != null)
            {
                dictionary = Flatten(parentResources.GetItem("/Font") as PdfObjectDictionary);
            }
            if (dictionary == null || dictionary.Count == 0)
            {
                dictionary = FlattenAt((PdfObjectDictionary)page.Page.GetResources(), "/Font");
            }
            if (dictionary == null)
            {
                return;
            }
            // Every entry in the map reaches ApplyOperator. Non-matching names are passed as they
            // are, while the matching one is expanded into its font dictionary's entries.
            foreach (string name in dictionary.Keys)
            {
                if (name.Equals(key))
                {
                    // pdfResources and ActiveFontName are cleared before the matched font's
                    // entries are replayed, so they stay cleared if that dictionary cannot be
                    // resolved.
                    pdfResources = null;
                    ActiveFontName = "";
                    PdfObjectDictionary font = null;
                    if (dictionary[key] is IndirectObjectEntry)
                    {
                        font = ((dictionary[key] as IndirectObjectEntry).GetOrCreateObject() as PdfObjectDictionary);
                    }
                    else
                    {
                        font = (dictionary[key] as PdfObjectDictionary);
                    }
                    if (font != null)
                    {
                        foreach (KeyValuePair<PdfName, IEnabledState> item in font.GetEntries())
                        {
                            // Each key is passed in its encoded form together with its value.
                            ApplyOperator(item.Key.Encoded(), item.Value);
                        }
                    }
                }
                else
                {
                    ApplyOperator(name, dictionary[name] as IEnabledState);
                }
            }
        }
    }
}
