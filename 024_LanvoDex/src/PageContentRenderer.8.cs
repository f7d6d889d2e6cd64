/*
 * Applies named resources found while rendering a page content stream and collects images from its
 * parsed operators. ApplyShading and ApplyGraphicsState look a name up first in the secondary
 * resources (for shadings only when wjn is set) and otherwise in the page resources from
 * Page.ybp(), then apply the entry found. Shading lookups share two caches across calls: wjy for
 * the shading map and wjz for color spaces keyed by object number. GetImages walks
 * contentElements, maps each operator name through a shared lookup table to a case, updates colors
 * through wla(), and gathers images from inline streams and named resources through
 * ContentStreamHelper.
 */
#region

using System;
using System.Collections.Generic;
using System.Drawing;

#endregion

/// <summary>
/// Represents the parser of Pdf page content stream.
/// </summary>
internal partial class PageContentRenderer : IDisposable, IRenderTarget {
    #region Methods

    /// <summary>
    /// Parses the shade operator.
    /// </summary>
    /// <param name="args">Object arguments.</param>
    private void ApplyShading(string[] args) {
        // Without at least one operand there is no resource name, so the operator is ignored.
        if (args.Length <= 0) {
            return;
        }

        string shadingName = args[0].Replace("", string.Empty);
        Dictionary<string, object> shadings = null;

        // wjy holds the shading map from an earlier call; once it is non-null the resource lookups
        // below are skipped, so later changes to the resources are not seen.
        if (wjy != null) {
            shadings = wjy;
        } else {
            // When wjn is set and secondary resources exist, only their "sh" entry is copied into
            // a one-entry holder dictionary, so ExtractNamedValues can read it the same way as a
            // page resource dictionary.
            if (wjn && secondaryResources != null) {
                PdfDictionary holder = new PdfDictionary();
                holder.Entries().Add(
                    new PdfName("sh"),
                    secondaryResources.akkt("sh") as PdfObject);
                shadings = ExtractNamedValues(holder, "sh");
            } else {
                // With no secondary path and no page resource owner, the call returns before
                // anything is cached, so the next call tries again.
                if (Page.ybp() == null) {
                    return;
                }

                shadings = ExtractNamedValues(
                    (PdfDictionary)Page.ybp().GetResources(), "sh");
            }

            // The result is cached even when null; a null cache simply makes the next call repeat
            // the lookup.
            wjy = shadings;
        }

        if (shadings == null || !shadings.ContainsKey(shadingName)) {
            return;
        }

        PdfDictionary shading;
        // The entry may be an indirect reference, resolved through aivy, or a direct dictionary;
        // anything else yields null and ends the call.
        if (shadings[shadingName] is PdfReference) {
            shading = (shadings[shadingName] as PdfReference).aivy() as PdfDictionary;
        } else {
            shading = shadings[shadingName] as PdfDictionary;
        }

        if (shading == null || !shading.ContainsName("sh")) {
            return;
        }

        // SaveState here is matched by RestoreState at the end, so graphics changes made while
        // drawing the shading stay local to it.
        SaveState();
        PdfObject colorSpaceObject = shading.GetEntry("sh");

        // Null or direct color-space entries are built fresh each time, because there is no object
        // number to cache them under.
        if (colorSpaceObject == null || !(colorSpaceObject is PdfReference)) {
            LanvoDex.General.Render.ColorSpace.PDFColorSpace directColorSpace =
                LanvoDex.General.Render.ColorSpace.PDFColorSpace.gcw(
                    colorSpaceObject,
                    (PdfDictionary)Page.ybp().GetResources(),
                    resources, secondaryResources);
            ColorSpaceResolver directResolver =
                new ColorSpaceResolver(wlb(), shading, directColorSpace);
            directResolver.wmp();
        } else {
            LanvoDex.General.Render.ColorSpace.PDFColorSpace colorSpace = null;
            // Referenced color spaces are cached in wjz by the object number from aiwa().aivm, so
            // several shadings sharing one color-space object build it once.
            long objectNumber = (colorSpaceObject as PdfReference).aiwa().aivm;

            if (wjz.ContainsKey(objectNumber)) {
                colorSpace = wjz[objectNumber] as LanvoDex.General.Render.ColorSpace.PDFColorSpace;
            } else {
                // When the reference resolves to a name, the name itself is passed to gcw instead
                // of the reference.
                if ((colorSpaceObject as PdfReference).aivy() is PdfName) {
                    colorSpaceObject = (colorSpaceObject as PdfReference).aivy() as PdfName;
                }

                colorSpace = LanvoDex.General.Render.ColorSpace.PDFColorSpace.gcw(
                    colorSpaceObject,
                    (PdfDictionary)Page.ybp().GetResources(),
                    resources, secondaryResources);
            }

            ColorSpaceResolver resolver =
                new ColorSpaceResolver(wlb(), shading, colorSpace);
            resolver.wmp();

            // The color space is added after the resolver runs, and only if absent, so a cached
            // entry is never overwritten.
            if (!wjz.ContainsKey(objectNumber)) {
                wjz.Add(objectNumber, colorSpace);
            }
        }

        RestoreState();
    }

    /// <summary>
    /// Gets the dictionary resource.
    /// </summary>
    /// <param name="key">The key.</param>
    /// <returns></returns>
    private PdfDictionary GetResourceDictionary(string key) {
        // Reads the "sh" map of the page resources on every call, without the wjy cache used by
        // ApplyShading.
        Dictionary<string, object> values = ExtractNamedValues(
            (PdfDictionary)Page.ybp().GetResources(), "sh");
        PdfDictionary result = null;

        if (values == null) {
            return result;
        }

        // Leading slashes are stripped, so "/Sh0" and "Sh0" find the same entry; the key must then
        // be present, since the map is indexed without a ContainsKey check.
        key = key.TrimStart(new char[] { '/' });

        // A direct dictionary and a reference resolving to a dictionary both give a result; any
        // other value leaves it null.
        if (values[key] is PdfDictionary) {
            result = values[key] as PdfDictionary;
        }

        if (values[key] is PdfReference) {
            result = (values[key] as PdfReference).aivy() as PdfDictionary;
        }

        return result;
    }

    /// <summary>
    /// Gets all the parsed images.
    /// </summary>
    /// <returns>The images.</returns>
    internal List<Image> GetImages() {
        // Defaults runGs to false and runOperator to true.
        return GetImages(false, true);
    }

    /// <summary>
    /// Gets all the parsed images.
    /// </summary>
    /// <param name="runGs"></param>
    /// <param name="runOperator"></param>
    /// <returns>The images.</returns>
    internal List<Image> GetImages(bool runGs, bool runOperator) {
        // The list is created only when the first image is found, so callers get null rather than
        // an empty list when there are none.
        List<Image> images = null;

        if (contentElements == null) {
            return images;
        }

        foreach (ContentOperator contentOperator in contentElements) {
            string operatorName = contentOperator.wpp();
            string[] operands = contentOperator.wpo();
            PdfStream inlineStream = contentOperator.wpq();

            // Every character found in contentBuffer is removed from the operator name before the
            // trimmed name is matched.
            foreach (char character in contentBuffer) {
                if (operatorName.Contains(character.ToString())) {
                    operatorName = operatorName.Replace(character.ToString(), "");
                }
            }

            string trimmedName = operatorName.Trim();

            // The operator table is built once on first use and kept in OperatorTable.aqmz; its
            // indices must stay in step with the switch cases below, e.g. "Do" maps to 13 and
            // reaches the named-resource branch.
            if (OperatorTable.aqmz == null) {
                Dictionary<string, int> operatorTable = new Dictionary<string, int>(14);
                operatorTable.Add("c", 0);
                operatorTable.Add("cm", 1);
                operatorTable.Add("cs", 2);
                operatorTable.Add("d", 3);
                operatorTable.Add("w", 4);
                operatorTable.Add("m", 5);
                operatorTable.Add("l", 6);
                operatorTable.Add("n", 7);
                operatorTable.Add("s", 8);
                operatorTable.Add("g", 9);
                operatorTable.Add("gs", 10);
                operatorTable.Add("f", 11);
                operatorTable.Add("b", 12);
                operatorTable.Add("Do", 13);
                OperatorTable.aqmz = operatorTable;
            }

            int operatorIndex;
            // Names missing from the table are skipped.
            if (!OperatorTable.aqmz.TryGetValue(trimmedName, out operatorIndex)) {
                continue;
            }

            // Color cases pair png with pnh and pne with pni; cases 2, 3 and 8 to 11 first replace
            // the color space (RGB, Gray or from GetColorSpace) and then read the operands into
            // the paired color.
            switch (operatorIndex) {
                case 0:
                    wla().png(ResolveColorSpace(operands));
                    break;

                case 1:
                    wla().pne(ResolveColorSpace(operands));
                    break;

                case 2:
                    wla().png(
                        new LanvoDex.General.Render.ColorSpace.PDFColorSpace(
                            LanvoDex.General.Render.ColorSpace.ColorSpaceType.RGB));
                    SetColorFromOperands(operands, "", wla().pnh());
                    break;

                case 3:
                    wla().pne(
                        new LanvoDex.General.Render.ColorSpace.PDFColorSpace(
                            LanvoDex.General.Render.ColorSpace.ColorSpaceType.RGB));
                    SetColorFromOperands(operands, "", wla().pni());
                    break;

                case 4:
                // Cases 4 to 7 keep the current color space and only set the color from the
                // operands.
                case 5:
                    SetColorFromOperands(operands, "", wla().pnh());
                    break;

                case 6:
                case 7:
                    SetColorFromOperands(operands, "", wla().pni());
                    break;

                case 8:
                    wla().png(
                        new LanvoDex.General.Render.ColorSpace.PDFColorSpace(
                            LanvoDex.General.Render.ColorSpace.ColorSpaceType.Gray));
                    SetColorFromOperands(operands, "", wla().pnh());
                    break;

                case 9:
                    wla().pne(
                        new LanvoDex.General.Render.ColorSpace.PDFColorSpace(
                            LanvoDex.General.Render.ColorSpace.ColorSpaceType.Gray));
                    SetColorFromOperands(operands, "", wla().pni());
                    break;

                case 10:
                    wla().png(
                        LanvoDex.General.Render.ColorSpace.PDFColorSpace.GetColorSpace(""));
                    SetColorFromOperands(operands, "", wla().pnh());
                    break;

                case 11:
                    wla().pne(
                        LanvoDex.General.Render.ColorSpace.PDFColorSpace.GetColorSpace(""));
                    SetColorFromOperands(operands, "", wla().pni());
                    break;

                case 12:
                    // The operator's stream is handed to ContentStreamHelper.wpa with this
                    // renderer and the two flags; a null result adds nothing.
                    Image inlineImage = ContentStreamHelper.wpa(
                        this, wlb(), (PdfDictionary)inlineStream, runGs, runOperator);
                    if (inlineImage != null) {
                        if (images == null) {
                            images = new List<Image>();
                        }

                        images.Add(inlineImage);
                    }
                    break;

                case 13:
                    string objectName = operands[0].Replace("", "");
                    // Names not found in resources are skipped without error.
                    if (!resources.akks(objectName)) {
                        break;
                    }

                    // A resource that is already a ContentStreamHelper is reused; otherwise its
                    // dictionary is wrapped in a new helper under the same name.
                    ContentStreamHelper helper = resources.akkt(objectName) as ContentStreamHelper;
                    if (helper == null) {
                        helper = new ContentStreamHelper(
                            resources.akkt(objectName) as PdfDictionary, objectName);
                    }

                    Image[] objectImages = helper.wpa(wlb(), resources, this, runGs, runOperator);
                    // Only a non-empty array is appended, keeping the null result when nothing was
                    // found.
                    if (objectImages != null && objectImages.Length > 0) {
                        if (images == null) {
                            images = new List<Image>();
                        }

                        images.AddRange(objectImages);
                    }
                    break;
            }
        }

        return images;
    }

    /// <summary>
    /// Closes the current figure of the path.
    /// </summary>
    private void CloseCurrentFigure() {
        // Any exception from CloseFigure is swallowed so a failed close does not stop rendering;
        // with no current path nothing happens.
        if (wlc() != null) {
            try {
                wlc().CloseFigure();
            } catch { }
        }
    }

    /// <summary>
    /// Creates a new resource lookup.
    /// </summary>
    /// <param name="resourceMap">The resource map.</param>
    private ResourceLookup CreateResourceLookup(ResourceMap resourceMap) {
        // Each call returns a new, separate ResourceLookup.
        var lookup = new ResourceLookup();

        return lookup;
    }

    /// <summary>
    /// Applies the named graphics state parameters.
    /// </summary>
    /// <param name="args">Operator  arguments.</param>
    private void ApplyGraphicsState(string[] args) {
        if (args.Length <= 0) {
            return;
        }

        // Every '^' is removed from the operand, so "A^1" becomes "A1"; the result is compared
        // exactly and case-sensitively with the state keys.
        string stateName = args[0].Replace("^", string.Empty);

        if (Page.ybp() == null) {
            return;
        }

        Dictionary<string, object> states = null;

        // States from the secondary resources take priority; the page resources are used only when
        // that gives null or an empty map.
        if (secondaryResources != null) {
            states = ExtractValues(secondaryResources.akkt("^") as PdfDictionary);
        }

        if (states == null || states.Count == 0) {
            states = ExtractNamedValues(
                (PdfDictionary)Page.ybp().GetResources(), "^");
        }

        if (states == null) {
            return;
        }

        // Every key other than the requested one is passed to ApplyOperator with its own value, so
        // all entries of the map run, not only the named state.
        foreach (string key in states.Keys) {
            if (!key.Equals(stateName)) {
                ApplyOperator(key, states[key] as PdfObject);
                continue;
            }

            // ExtraResources and TextOperand are reset before the named state's entries are
            // applied.
            ExtraResources = null;
            TextOperand = "";

            PdfDictionary state;
            if (states[stateName] is PdfReference) {
                state = (states[stateName] as PdfReference).aivy() as PdfDictionary;
            } else {
                state = states[stateName] as PdfDictionary;
            }

            if (state == null) {
                continue;
            }

            // Each entry of the state dictionary is applied through ApplyOperator, with acay() of
            // the key as the operator name.
            foreach (KeyValuePair<PdfName, PdfObject> entry in state.Entries()) {
                ApplyOperator(entry.Key.acay(), entry.Value);
            }
        }
    }

    #endregion
}
