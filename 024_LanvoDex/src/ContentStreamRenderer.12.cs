internal partial class ContentStreamRenderer : System.IDisposable, IPageStyle {

    /// <summary>
    /// Paints a named shading. It turns the first operand into a lookup name, finds that entry in a
    /// name map, resolves an indirect reference to a dictionary and requires one fixed key in it.
    /// It then paints with ShadingRenderer between SaveGraphicsState and RestoreGraphicsState.
    /// Every failed lookup returns without drawing anything.
    /// </summary>
    private void PaintShading(string[] operands) {
        int stringKey = 5;
        if (operands.Length <= 0) {
            return;
        }
        // Only the first operand is read. Every occurrence of a fixed string is removed from it to
        // form the key, and any further operands are ignored.
        string shadingName = operands[0].Replace(LanvoDex.Actions.PdfNamedAction.b("", stringKey), string.Empty);
        System.Collections.Generic.Dictionary<string, object> shadings = null;
        // resourceMap works as a cache. Once it is filled, later calls reuse it and skip both
        // resource sources below, whatever isPatternFill is at that time.
        if (resourceMap != null) {
            shadings = resourceMap;
        } else {
            // Inside a pattern fill with inherited resources, the inherited entry is wrapped in a
            // new dictionary under the same name, so ToNamedDictionary can read it the same way it
            // reads page resources.
            if (isPatternFill && inheritedResources != null) {
                PdfDictionary wrapper = new PdfDictionary();
                wrapper.GetDictionary().Add(new PdfName(LanvoDex.Actions.PdfNamedAction.b("", stringKey)), inheritedResources.anxk(LanvoDex.Actions.PdfNamedAction.b("", stringKey)) as PdfObject);
                shadings = ToNamedDictionary(wrapper, LanvoDex.Actions.PdfNamedAction.b("", stringKey));
            } else {
                // With no page.zvj() there is no resource source, so nothing is painted and
                // resourceMap stays null.
                if (page.zvj() == null) {
                    return;
                }
                shadings = ToNamedDictionary((PdfDictionary)page.zvj().GetResources(), LanvoDex.Actions.PdfNamedAction.b("", stringKey));
            }
            // A null result is stored as well, so the next call does the lookup again instead of
            // reusing it.
            resourceMap = shadings;
        }
        // Unknown shading names are skipped without error.
        if (shadings == null || !shadings.ContainsKey(shadingName)) {
            return;
        }
        PdfDictionary shading;
        if (shadings[shadingName] is IndirectReference) {
            shading = (shadings[shadingName] as IndirectReference).GetInnerObject() as PdfDictionary;
        } else {
            shading = shadings[shadingName] as PdfDictionary;
        }
        // This check comes before SaveGraphicsState, so a rejected shading leaves no unmatched
        // save behind.
        if (shading == null || !shading.ContainsKey2(LanvoDex.Actions.PdfNamedAction.b("", stringKey))) {
            return;
        }
        SaveGraphicsState();
        PdfObject colorSpaceObject = shading.kiu(LanvoDex.Actions.PdfNamedAction.b("", stringKey));
        // Colour spaces given by indirect reference are cached in colorSpaceCache, keyed by the
        // reference's alzi value. Shadings that share one colour space object build it once.
        // Direct objects are rebuilt on every call.
        if (colorSpaceObject is IndirectReference) {
            LanvoDex.General.Render.ColorSpace.PDFColorSpace colorSpace = null;
            long reference = (colorSpaceObject as IndirectReference).GetReference().alzi;
            if (colorSpaceCache.ContainsKey(reference)) {
                colorSpace = colorSpaceCache[reference] as LanvoDex.General.Render.ColorSpace.PDFColorSpace;
            } else {
                // When the reference points at a name, gau gets the name itself rather than the
                // reference.
                if ((colorSpaceObject as IndirectReference).GetInnerObject() is PdfName) {
                    colorSpaceObject = (colorSpaceObject as IndirectReference).GetInnerObject() as PdfName;
                }
                colorSpace = LanvoDex.General.Render.ColorSpace.PDFColorSpace.gau(colorSpaceObject, (PdfDictionary)page.zvj().GetResources(), resources, inheritedResources);
            }
            ShadingRenderer renderer = new ShadingRenderer(Canvas(), shading, colorSpace);
            renderer.Paint();
            // The cache entry is added only after Paint returns, so if gau or Paint throws,
            // nothing is cached for that reference.
            if (!colorSpaceCache.ContainsKey(reference)) {
                colorSpaceCache.Add(reference, colorSpace);
            }
        } else {
            LanvoDex.General.Render.ColorSpace.PDFColorSpace colorSpace = LanvoDex.General.Render.ColorSpace.PDFColorSpace.gau(colorSpaceObject, (PdfDictionary)page.zvj().GetResources(), resources, inheritedResources);
            ShadingRenderer renderer = new ShadingRenderer(Canvas(), shading, colorSpace);
            renderer.Paint();
        }
        RestoreGraphicsState();
    }

    /// <summary>
    /// Looks up a resource by name in the page resources under a fixed key. It returns null when
    /// that map is null, or when the entry is neither a dictionary nor an indirect reference whose
    /// inner object is a dictionary.
    /// </summary>
    private PdfDictionary FindResource(string name) {
        int stringKey = 6;
        System.Collections.Generic.Dictionary<string, object> entries = ToNamedDictionary((PdfDictionary)page.zvj().GetResources(), LanvoDex.Actions.PdfNamedAction.b("", stringKey));
        PdfDictionary result = null;
        if (entries == null) {
            return result;
        }
        // TrimStart removes every leading slash, so "/Im1" and "//Im1" both become "Im1".
        name = name.TrimStart(new char[] {'/'});
        if (entries[name] is PdfDictionary) {
            result = entries[name] as PdfDictionary;
        }
        if (entries[name] is IndirectReference) {
            result = (entries[name] as IndirectReference).GetInnerObject() as PdfDictionary;
        }
        return result;
    }

    /// <summary>
    /// Extracts images without rendering them. The bounds that CollectImages fills in are
    /// discarded.
    /// </summary>
    internal System.Collections.Generic.List<System.Drawing.Image> GetImages() {
        System.Collections.Generic.List<System.Drawing.RectangleF> rectList = new System.Collections.Generic.List<System.Drawing.RectangleF>();
        return CollectImages(false, true, ref rectList);
    }

    /// <summary>
    /// Walks ContentElements once. It tracks colour spaces, graphics-state saves and transforms,
    /// and collects images from inline images and XObjects. It appends one rectangle to bounds for
    /// each image added. The result stays null until the first image is found, so a stream with no
    /// images returns null and not an empty list.
    /// </summary>
    internal System.Collections.Generic.List<System.Drawing.Image> CollectImages(bool renderImages, bool extractImages, ref System.Collections.Generic.List<System.Drawing.RectangleF> bounds) {
        int stringKey = 19;
        System.Collections.Generic.List<System.Drawing.Image> images = null;
        // The canvas transform is reset to identity, so the offsets read for bounds come only from
        // operators in this stream.
        Canvas().Transform = new System.Drawing.Drawing2D.Matrix(1f, 0f, 0f, 1f, 0f, 0f);
        if (ContentElements == null) {
            return images;
        }
        int imageIndex = 0;
        System.Collections.IEnumerator enumerator = ContentElements.GetEnumerator();
        try {
            while (enumerator.MoveNext()) {
                ContentOperation operation = (ContentOperation)enumerator.Current;
                string text = operation.yal();
                string[] operands = operation.yak();
                PdfStream inlineData = operation.yam();
                // Every delimiter character is removed from the operator text before trimming, so
                // a keyword matches whatever delimiters surround it.
                foreach (char separator in delimiters) {
                    if (text.Contains(separator.ToString())) {
                        text = text.Replace(separator.ToString(), "");
                    }
                }
                string keyword = text.Trim();
                // The keyword table is built once and then shared through
                // KeywordTables.LookupTable052. Keywords that are not in it skip the whole
                // operation.
                if (KeywordTables.LookupTable052 == null) {
                    System.Collections.Generic.Dictionary<string, int> table = new System.Collections.Generic.Dictionary<string, int>(17);
                    table.Add(LanvoDex.Actions.PdfNamedAction.b("", stringKey), 0);
                    table.Add(LanvoDex.Actions.PdfNamedAction.b("", stringKey), 1);
                    table.Add(LanvoDex.Actions.PdfNamedAction.b("", stringKey), 2);
                    table.Add(LanvoDex.Actions.PdfNamedAction.b("", stringKey), 3);
                    table.Add(LanvoDex.Actions.PdfNamedAction.b("", stringKey), 4);
                    table.Add(LanvoDex.Actions.PdfNamedAction.b("", stringKey), 5);
                    table.Add(LanvoDex.Actions.PdfNamedAction.b("", stringKey), 6);
                    table.Add(LanvoDex.Actions.PdfNamedAction.b("", stringKey), 7);
                    table.Add(LanvoDex.Actions.PdfNamedAction.b("", stringKey), 8);
                    table.Add(LanvoDex.Actions.PdfNamedAction.b("", stringKey), 9);
                    table.Add(LanvoDex.Actions.PdfNamedAction.b("", stringKey), 10);
                    table.Add(LanvoDex.Actions.PdfNamedAction.b("", stringKey), 11);
                    table.Add(LanvoDex.Actions.PdfNamedAction.b("", stringKey), 12);
                    table.Add(LanvoDex.Actions.PdfNamedAction.b("", stringKey), 13);
                    table.Add(LanvoDex.Actions.PdfNamedAction.b("", stringKey), 14);
                    table.Add(LanvoDex.Actions.PdfNamedAction.b("", stringKey), 15);
                    table.Add(LanvoDex.Actions.PdfNamedAction.b("", stringKey), 16);
                    KeywordTables.LookupTable052 = table;
                }
                int operatorIndex;
                if (!KeywordTables.LookupTable052.TryGetValue(keyword, out operatorIndex)) {
                    continue;
                }
                // Cases 0 to 11 change only the colour state. Cases 0, 2, 8 and 10 go through qfs
                // and then qft. Cases 1, 3, 9 and 11 go through qfq and then qfu. Cases 4 to 7
                // keep the current space and only apply their operands.
                switch (operatorIndex) {
                case 0:
                    DrawState().qfs(ParseColorSpace(operands));
                    continue;
                case 1:
                    DrawState().qfq(ParseColorSpace(operands));
                    continue;
                case 2:
                    DrawState().qfs(new LanvoDex.General.Render.ColorSpace.PDFColorSpace(LanvoDex.General.Render.ColorSpace.ColorSpaceType.RGB));
                    ApplyColorOperator(operands, LanvoDex.Actions.PdfNamedAction.b("", stringKey), DrawState().qft());
                    continue;
                case 3:
                    DrawState().qfq(new LanvoDex.General.Render.ColorSpace.PDFColorSpace(LanvoDex.General.Render.ColorSpace.ColorSpaceType.RGB));
                    ApplyColorOperator(operands, LanvoDex.Actions.PdfNamedAction.b("", stringKey), DrawState().qfu());
                    continue;
                case 4:
                case 5:
                    ApplyColorOperator(operands, LanvoDex.Actions.PdfNamedAction.b("", stringKey), DrawState().qft());
                    continue;
                case 6:
                case 7:
                    ApplyColorOperator(operands, LanvoDex.Actions.PdfNamedAction.b("", stringKey), DrawState().qfu());
                    continue;
                case 8:
                    DrawState().qfs(new LanvoDex.General.Render.ColorSpace.PDFColorSpace(LanvoDex.General.Render.ColorSpace.ColorSpaceType.Gray));
                    ApplyColorOperator(operands, LanvoDex.Actions.PdfNamedAction.b("", stringKey), DrawState().qft());
                    continue;
                case 9:
                    DrawState().qfq(new LanvoDex.General.Render.ColorSpace.PDFColorSpace(LanvoDex.General.Render.ColorSpace.ColorSpaceType.Gray));
                    ApplyColorOperator(operands, LanvoDex.Actions.PdfNamedAction.b("", stringKey), DrawState().qfu());
                    continue;
                case 10:
                    DrawState().qfs(LanvoDex.General.Render.ColorSpace.PDFColorSpace.GetColorSpace(LanvoDex.Actions.PdfNamedAction.b("", stringKey)));
                    ApplyColorOperator(operands, LanvoDex.Actions.PdfNamedAction.b("", stringKey), DrawState().qft());
                    continue;
                case 11:
                    DrawState().qfq(LanvoDex.General.Render.ColorSpace.PDFColorSpace.GetColorSpace(LanvoDex.Actions.PdfNamedAction.b("", stringKey)));
                    ApplyColorOperator(operands, LanvoDex.Actions.PdfNamedAction.b("", stringKey), DrawState().qfu());
                    continue;
                case 12:
                    // An inline image that xzv returns as null is skipped. A found image leaves
                    // the switch with break instead of continue, which is what makes the bounds
                    // loop below run.
                    System.Drawing.Image inlineImage = ContentOperator.xzv(this, Canvas(), (PdfDictionary)inlineData, renderImages, extractImages);
                    if (inlineImage == null) {
                        continue;
                    }
                    if (images == null) {
                        images = new System.Collections.Generic.List<System.Drawing.Image>();
                    }
                    images.Add(inlineImage);
                    break;
                case 13:
                    SaveGraphicsState();
                    continue;
                case 14:
                    RestoreGraphicsState();
                    continue;
                // The graphics state is saved only when nameStack is empty. The transform operands
                // are applied only while no path is open.
                case 15:
                    if (nameStack.Count == 0) {
                        SaveGraphicsState();
                    }
                    if (!IsPathOpen()) {
                        ApplyTransformOperands(operands);
                    }
                    continue;
                case 16:
                    // A name missing from resources is skipped. An entry that is not already a
                    // ContentOperator is wrapped in a new one built from its dictionary and name.
                    string xObjectName = operands[0].Replace(LanvoDex.Actions.PdfNamedAction.b("", stringKey), "");
                    if (!resources.Contains(xObjectName)) {
                        continue;
                    }
                    ContentOperator xObject = resources.anxk(xObjectName) as ContentOperator;
                    if (xObject == null) {
                        xObject = new ContentOperator(resources.anxk(xObjectName) as PdfDictionary, xObjectName);
                    }
                    System.Drawing.Image[] found = xObject.xzv(Canvas(), resources, this, renderImages, extractImages);
                    // When the first returned image has no Tag, it is labelled with the XObject
                    // name so callers can tell where it came from.
                    if (found != null && found[0].Tag == null) {
                        found[0].Tag = xObjectName;
                    }
                    if (found == null || found.Length <= 0) {
                        continue;
                    }
                    if (images == null) {
                        images = new System.Collections.Generic.List<System.Drawing.Image>();
                    }
                    images.AddRange(found);
                    // imageIndex is set to the first image added in this step, so the bounds loop
                    // measures only the new images. For example, with 3 images already held and 2
                    // found, it becomes 3.
                    imageIndex = images.Count - found.Length;
                    break;
                default:
                    continue;
                }
                // Rectangles are added until bounds has one per image. This loop is reached only
                // through the break in cases 12 and 16.
                while (bounds.Count < images.Count) {
                    float offsetX = Canvas().Transform.Elements[4];
                    float offsetY = Canvas().Transform.Elements[5];
                    // Dividing the resolution by 72 points per inch gives pixels per point. For
                    // example, a 300-pixel-wide image at 144 dpi has scaleX 2, so it is 150 points
                    // wide.
                    float scaleX = images[imageIndex].HorizontalResolution / 72f;
                    float scaleY = images[imageIndex].VerticalResolution / 72f;
                    // Without a page, the rectangle comes straight from the transform: x is dx, y
                    // is minus dy, and width and height are the m11 and m22 scale entries.
                    // imageIndex is not advanced on this path.
                    if (page == null) {
                        bounds.Add(new System.Drawing.RectangleF(Canvas().Transform.Elements[4], -Canvas().Transform.Elements[5], Canvas().Transform.Elements[0], Canvas().Transform.Elements[3]));
                    } else {
                        // y counts down from page.zuz(). For example, zuz 792, offsetY -100 and a
                        // 200-pixel-high image at 72 dpi give 792 - 100 - 200 = 492.
                        bounds.Add(new System.Drawing.RectangleF(offsetX, page.zuz() - System.Math.Abs(offsetY) - images[imageIndex].Height / scaleY, images[imageIndex].Width / scaleX, images[imageIndex].Height / scaleY));
                        imageIndex++;
                    }
                }
            }
        } finally {
            // The enumerator is disposed in finally, as a foreach loop would do, even when an
            // operation throws.
            System.IDisposable disposable = enumerator as System.IDisposable;
            if (disposable != null) {
                disposable.Dispose();
            }
        }
        return images;
    }

    /// <summary>
    /// Every call returns a fresh PageResourceDictionary, built without reading state.
    /// </summary>
    private PageResourceDictionary CreateGraphicsState(PropertyBag2 state) {
        return new PageResourceDictionary();
    }

    /// <summary>
    /// Applies graphics-state entries for the first operand's name. It takes the state map from
    /// inherited resources first, and falls back to page resources when that map is null or empty.
    /// </summary>
    private void WalkResourceDictionary(string[] operands) {
        int stringKey = 8;
        if (operands.Length <= 0) {
            return;
        }
        string stateName = operands[0].Replace(LanvoDex.Actions.PdfNamedAction.b("", stringKey), string.Empty);
        // This returns when page.zvj() is null, even if inherited resources are present.
        if (page.zvj() == null) {
            return;
        }
        System.Collections.Generic.Dictionary<string, object> states = null;
        if (inheritedResources != null) {
            states = ToDictionary(inheritedResources.anxk(LanvoDex.Actions.PdfNamedAction.b("", stringKey)) as PdfDictionary);
        }
        if (states == null || states.Count == 0) {
            states = ToNamedDictionary((PdfDictionary)page.zvj().GetResources(), LanvoDex.Actions.PdfNamedAction.b("", stringKey));
        }
        if (states == null) {
            return;
        }
        foreach (string key in states.Keys) {
            // Every entry other than the named one is also passed to ApplyOperand with its key as
            // the name, so all entries in the map affect state, not only the requested one.
            if (!key.Equals(stateName)) {
                ApplyOperand(key, states[key] as PdfObject);
                continue;
            }
            // GraphicsDictionary and TextContent are cleared before the named state's entries are
            // applied, so its values replace earlier ones instead of merging with them.
            GraphicsDictionary = null;
            TextContent = "";
            PdfDictionary state;
            if (states[stateName] is IndirectReference) {
                state = (states[stateName] as IndirectReference).GetInnerObject() as PdfDictionary;
            } else {
                state = states[stateName] as PdfDictionary;
            }
            if (state == null) {
                continue;
            }
            foreach (System.Collections.Generic.KeyValuePair<PdfName, PdfObject> entry in state.GetDictionary()) {
                // Each entry's key is converted with aeee before being passed to ApplyOperand
                // along with its value.
                ApplyOperand(entry.Key.aeee(), entry.Value);
            }
        }
    }
}
