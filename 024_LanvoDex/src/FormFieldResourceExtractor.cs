/// <summary>
/// Builds a ResourceDictionary2 for a page by reading entries from the page's resource dictionary
/// and from a chain of nested dictionaries beneath it. ExtractFormFields is the entry point: it
/// first calls BuildAppearances when the page belongs to a LoadedPdfDocument whose form has
/// NeedAppearances set, then runs the Collect* helpers over the resources and folds each result
/// into the output through MergeInto. BuildAppearances draws widget text into PdfTemplate objects
/// and attaches them to the widget dictionaries, using ParseAppearanceString, ParseColor and
/// ReadOptionPairs to read the settings. The defaultAppearance field is instance state, so calls
/// through the shared GetInstance object see the value left by earlier calls.
/// </summary>
internal sealed class FormFieldResourceExtractor
{
    /// <summary>
    /// Holds the lazily created shared instance that GetInstance returns.
    /// </summary>
    private static FormFieldResourceExtractor instance;

    private static object syncRoot = new object();

    /// <summary>
    /// Set by BuildAppearances from a PdfString in the catalog's form dictionary; if a later call
    /// finds no such string, the earlier value stays and is parsed again.
    /// </summary>
    private string defaultAppearance = string.Empty;

    /// <summary>
    /// Characters stripped from each operator name in ParseAppearanceString before it is compared,
    /// so a token such as "(x)" compares as "x".
    /// </summary>
    private char[] delimiters = new char[6]
    {
        '(',
        ')',
        '[',
        ']',
        '<',
        '>'
    };

    public FormFieldResourceExtractor()
    {
    }

    [System.Runtime.CompilerServices.SpecialName]
    public static FormFieldResourceExtractor GetInstance()
    {
        if (instance == null)
        {
            lock (syncRoot)
            {
                instance = new FormFieldResourceExtractor();
            }
        }
        return instance;
    }

    /// <summary>
    /// Returns a dictionary holding at most one entry: the value under the key from DecodeString
    /// index 7, stored under that same key. A null dictionary or a missing key yields an empty
    /// dictionary.
    /// </summary>
    private System.Collections.Generic.Dictionary<string, object> CollectEntry(PdfDictionary dictionary, LanvoDex.PdfPageBase page)
    {
        System.Collections.Generic.Dictionary<string, object> result = new System.Collections.Generic.Dictionary<string, object>();
        if (dictionary == null)
        {
            return result;
        }
        IStatusHolder value = dictionary.GetValue(LanvoDex.Actions.PdfNamedAction.DecodeString("", 7));
        if (value == null)
        {
            return result;
        }
        result.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", 7), value);
        return result;
    }

    /// <summary>
    /// Maps each entry of a nested font-style dictionary to a TextOperandParser, then adds entries
    /// from the page's own resources. The cache is keyed by resolved object, so two names that
    /// reference the same object share one parser instance, and NotifyChanged runs only the first
    /// time that object is met.
    /// </summary>
    private System.Collections.Generic.Dictionary<string, object> CollectFontEntries(PdfDictionary dictionary, LanvoDex.PdfPageBase page)
    {
        System.Collections.Generic.Dictionary<string, object> result = new System.Collections.Generic.Dictionary<string, object>();
        System.Collections.Generic.Dictionary<IStatusHolder, TextOperandParser> cache = new System.Collections.Generic.Dictionary<IStatusHolder, TextOperandParser>();
        if (dictionary == null)
        {
            return result;
        }
        IStatusHolder value = dictionary.GetValue(LanvoDex.Actions.PdfNamedAction.DecodeString("", 1));
        if (value != null)
        {
            PdfDictionary fonts;
            // The value may be stored directly or behind an indirect reference; either way the
            // code ends up with the dictionary, or null when it is neither.
            if (value is PdfReference)
            {
                fonts = (value as PdfReference).ResolvedObject as PdfDictionary;
            }
            else
            {
                fonts = value as PdfDictionary;
            }
            if (fonts != null)
            {
                foreach (System.Collections.Generic.KeyValuePair<PdfName, IStatusHolder> entry in fonts.GetEntries())
                {
                    if (entry.Value is PdfReference)
                    {
                        PdfReference reference = entry.Value as PdfReference;
                        // Example: entries /F1 and /F2 both pointing to object 12 yield one
                        // parser, stored under both names.
                        if (!cache.ContainsKey(reference.ResolvedObject))
                        {
                            PdfDictionary fontDictionary = reference.ResolvedObject as PdfDictionary;
                            fontDictionary.NotifyChanged();
                            TextOperandParser font = new TextOperandParser(page, reference.ResolvedObject);
                            result.Add(entry.Key.EncodedValue(), font);
                            cache.Add(reference.ResolvedObject, font);
                        }
                        else
                        {
                            result.Add(entry.Key.EncodedValue(), cache[reference.ResolvedObject]);
                        }
                    }
                    else
                    {
                        // A direct (non-reference) entry gets a fresh parser each time, with no
                        // caching.
                        result.Add(entry.Key.EncodedValue(), new TextOperandParser(page, entry.Value));
                    }
                }
            }
        }
        // The second pass reads the same key from the page dictionary itself and wraps the
        // resolved dictionary in a ResourceContainer before looking the key up again.
        IStatusHolder pageResources = page.Dictionary.GetValue(LanvoDex.Actions.PdfNamedAction.DecodeString("", 1));
        if (pageResources == null)
        {
            return result;
        }
        // The value from the page dictionary is treated as a PdfReference and resolved to a
        // PdfDictionary before being wrapped.
        value = new ResourceContainer((pageResources as PdfReference).ResolvedObject as PdfDictionary).GetValue(LanvoDex.Actions.PdfNamedAction.DecodeString("", 1));
        if (value == null)
        {
            return result;
        }
        // Only a direct dictionary is iterated; any other value type ends the method with what was
        // gathered so far.
        PdfDictionary pageFonts = value as PdfDictionary;
        if (pageFonts == null)
        {
            return result;
        }
        foreach (System.Collections.Generic.KeyValuePair<PdfName, IStatusHolder> entry in pageFonts.GetEntries())
        {
            if (entry.Value is PdfDictionary)
            {
                result.Add(entry.Key.EncodedValue(), (entry.Value as PdfReference).ResolvedObject);
            }
            result.Add(entry.Key.EncodedValue(), new TextOperandParser(page, entry.Value));
        }
        return result;
    }

    /// <summary>
    /// Reads the dictionary under the key from DecodeString index 5 and builds one
    /// TextOperandParser per entry, keyed by the entry's encoded name. References are resolved to
    /// their target object before the parser is built, so the parser always receives the object
    /// itself rather than the reference.
    /// </summary>
    internal static System.Collections.Generic.Dictionary<string, object> CollectWidgetEntries(PdfDictionary dictionary, LanvoDex.PdfPageBase page)
    {
        System.Collections.Generic.Dictionary<string, object> result = new System.Collections.Generic.Dictionary<string, object>();
        if (dictionary == null)
        {
            return result;
        }
        IStatusHolder value = dictionary.GetValue(LanvoDex.Actions.PdfNamedAction.DecodeString("", 5));
        if (value == null)
        {
            return result;
        }
        PdfDictionary entries;
        if (value is PdfReference)
        {
            entries = (value as PdfReference).ResolvedObject as PdfDictionary;
        }
        else
        {
            entries = value as PdfDictionary;
        }
        if (entries == null)
        {
            return result;
        }
        foreach (System.Collections.Generic.KeyValuePair<PdfName, IStatusHolder> entry in entries.GetEntries())
        {
            if (entry.Value is PdfReference)
            {
                result.Add(entry.Key.EncodedValue(), new TextOperandParser(page, (entry.Value as PdfReference).ResolvedObject));
            }
            else
            {
                result.Add(entry.Key.EncodedValue(), new TextOperandParser(page, entry.Value));
            }
        }
        return result;
    }

    /// <summary>
    /// Builds a ContentHelper for each entry of the dictionary under the key from DecodeString
    /// index 15, keyed by the entry's encoded name. HasName is checked first, so a missing key
    /// returns an empty result before any cast is attempted.
    /// </summary>
    internal static System.Collections.Generic.Dictionary<string, object> CollectChildEntries(PdfDictionary dictionary)
    {
        System.Collections.Generic.Dictionary<string, object> result = new System.Collections.Generic.Dictionary<string, object>();
        if (dictionary == null)
        {
            return result;
        }
        if (!dictionary.HasName(LanvoDex.Actions.PdfNamedAction.DecodeString("", 15)))
        {
            return result;
        }
        IStatusHolder value;
        // The value is used directly when it is a dictionary; otherwise it is treated as a
        // reference and resolved, and the type check just below rejects anything that is still not
        // a dictionary.
        if (dictionary.GetValue(LanvoDex.Actions.PdfNamedAction.DecodeString("", 15)) is PdfDictionary)
        {
            value = dictionary.GetValue(LanvoDex.Actions.PdfNamedAction.DecodeString("", 15));
        }
        else
        {
            value = (dictionary.GetValue(LanvoDex.Actions.PdfNamedAction.DecodeString("", 15)) as PdfReference).ResolvedObject;
        }
        if (!(value is PdfDictionary))
        {
            return result;
        }
        foreach (System.Collections.Generic.KeyValuePair<PdfName, IStatusHolder> entry in ((PdfDictionary)value).GetEntries())
        {
            if (entry.Value is PdfReference)
            {
                PdfReference reference = entry.Value as PdfReference;
                PdfDictionary child = reference.ResolvedObject as PdfDictionary;
                ContentHelper helper = new ContentHelper(child, entry.Key.EncodedValue());
                // Only reference entries can carry this extra value: when IsFlagged returns
                // non-null, its FirstValue is truncated to int and passed to OpacityLevel on the
                // helper.
                if (reference.IsFlagged() != (OptionalContentMembership)null)
                {
                    helper.OpacityLevel((int)reference.IsFlagged().FirstValue);
                }
                result.Add(entry.Key.EncodedValue(), helper);
            }
            else
            {
                // A direct entry that is not a dictionary gives a null child, which is still
                // passed to the ContentHelper.
                PdfDictionary child = entry.Value as PdfDictionary;
                result.Add(entry.Key.EncodedValue(), new ContentHelper(child, entry.Key.EncodedValue()));
            }
        }
        return result;
    }

    /// <summary>
    /// Like CollectChildEntries but for the key from DecodeString index 16, and with no IsFlagged
    /// handling. Every entry produces a ContentHelper; direct entries are used as they stand.
    /// </summary>
    internal System.Collections.Generic.Dictionary<string, object> CollectFieldChildren(PdfDictionary dictionary)
    {
        System.Collections.Generic.Dictionary<string, object> result = new System.Collections.Generic.Dictionary<string, object>();
        if (dictionary == null)
        {
            return result;
        }
        if (!dictionary.HasName(LanvoDex.Actions.PdfNamedAction.DecodeString("", 16)))
        {
            return result;
        }
        IStatusHolder value;
        if (dictionary.GetValue(LanvoDex.Actions.PdfNamedAction.DecodeString("", 16)) is PdfDictionary)
        {
            value = dictionary.GetValue(LanvoDex.Actions.PdfNamedAction.DecodeString("", 16));
        }
        else
        {
            value = (dictionary.GetValue(LanvoDex.Actions.PdfNamedAction.DecodeString("", 16)) as PdfReference).ResolvedObject;
        }
        if (!(value is PdfDictionary))
        {
            return result;
        }
        System.Collections.Generic.Dictionary<PdfName, IStatusHolder> entries = ((PdfDictionary)value).GetEntries();
        foreach (System.Collections.Generic.KeyValuePair<PdfName, IStatusHolder> entry in entries)
        {
            // Starts as an empty dictionary, so a reference whose objectNumber is negative, or
            // whose target is neither a dictionary nor a reference, still yields a helper built on
            // an empty dictionary.
            PdfDictionary child = new PdfDictionary();
            if (!(entry.Value is PdfReference))
            {
                child = entry.Value as PdfDictionary;
                result.Add(entry.Key.EncodedValue(), new ContentHelper(child, entry.Key.EncodedValue()));
                continue;
            }
            if ((entry.Value as PdfReference).objectNumber >= 0)
            {
                IStatusHolder resolved = (entry.Value as PdfReference).ResolvedObject;
                if (resolved is PdfDictionary)
                {
                    child = resolved as PdfDictionary;
                }
                else if (resolved is PdfReference)
                {
                    child = (resolved as PdfReference).ResolvedObject as PdfDictionary;
                }
            }
            result.Add(entry.Key.EncodedValue(), new ContentHelper(child, entry.Key.EncodedValue()));
        }
        return result;
    }

    /// <summary>
    /// Same shape as CollectFieldChildren for the key from DecodeString index 2, with one
    /// difference: direct (non-reference) entries are skipped entirely, so only indirectly stored
    /// entries appear in the result.
    /// </summary>
    internal System.Collections.Generic.Dictionary<string, object> CollectValueEntries(PdfDictionary dictionary)
    {
        System.Collections.Generic.Dictionary<string, object> result = new System.Collections.Generic.Dictionary<string, object>();
        if (dictionary == null)
        {
            return result;
        }
        if (!dictionary.HasName(LanvoDex.Actions.PdfNamedAction.DecodeString("", 2)))
        {
            return result;
        }
        IStatusHolder value;
        if (dictionary.GetValue(LanvoDex.Actions.PdfNamedAction.DecodeString("", 2)) is PdfDictionary)
        {
            value = dictionary.GetValue(LanvoDex.Actions.PdfNamedAction.DecodeString("", 2));
        }
        else
        {
            value = (dictionary.GetValue(LanvoDex.Actions.PdfNamedAction.DecodeString("", 2)) as PdfReference).ResolvedObject;
        }
        if (!(value is PdfDictionary))
        {
            return result;
        }
        System.Collections.Generic.Dictionary<PdfName, IStatusHolder> entries = ((PdfDictionary)value).GetEntries();
        foreach (System.Collections.Generic.KeyValuePair<PdfName, IStatusHolder> entry in entries)
        {
            PdfDictionary child = new PdfDictionary();
            if (!(entry.Value is PdfReference))
            {
                continue;
            }
            IStatusHolder resolved = (entry.Value as PdfReference).ResolvedObject;
            if (resolved is PdfDictionary)
            {
                child = resolved as PdfDictionary;
            }
            else if (resolved is PdfReference)
            {
                child = (resolved as PdfReference).ResolvedObject as PdfDictionary;
            }
            result.Add(entry.Key.EncodedValue(), new ContentHelper(child, entry.Key.EncodedValue()));
        }
        return result;
    }

    /// <summary>
    /// Output order matters: appearances are built first, then each collector's entries are passed
    /// to SetEntry in turn, so an entry from a later collector with the same key is set after an
    /// earlier one.
    /// </summary>
    public ResourceDictionary2 ExtractFormFields(LanvoDex.PdfPageBase page)
    {
        ResourceDictionary2 result = new ResourceDictionary2();
        PdfDictionary resources = page.GetResources();
        PdfArray annotations = page.GetAnnotations();
        // BuildAppearances modifies widget dictionaries in the annotations array and may set an
        // entry in result before any collector runs.
        if (page.Document is LoadedPdfDocument && page.Document.Form != null && page.Document.Form.NeedAppearances)
        {
            this.BuildAppearances(annotations, page.Document.Catalog, result);
        }
        result = MergeInto(result, CollectEntry(resources, page));
        result = MergeInto(result, CollectFontEntries(resources, page));
        result = MergeInto(result, CollectChildEntries(resources));
        result = MergeInto(result, CollectFieldChildren(resources));
        result = MergeInto(result, CollectValueEntries(resources));
        if (annotations != null)
        {
            // The annotations array is stored in result under the same key from DecodeString index
            // 11 that drives the walk below.
            result.SetEntry(LanvoDex.Actions.PdfNamedAction.DecodeString("", 11), annotations);
        }
        // Tracks every container dictionary already walked, compared by reference, so a chain that
        // points back to an earlier dictionary stops instead of looping forever.
        System.Collections.Generic.List<PdfDictionary> visited = new System.Collections.Generic.List<PdfDictionary>();
        // Each pass resolves the container under the key, records it, and moves resources one
        // level down to the container's own value under that key. Only a direct dictionary there
        // continues the walk, because the as cast gives null for a reference or any other type.
        while (resources != null && resources.HasName(LanvoDex.Actions.PdfNamedAction.DecodeString("", 11)))
        {
            PdfDictionary container;
            if (resources.GetValue(LanvoDex.Actions.PdfNamedAction.DecodeString("", 11)) is PdfReference)
            {
                container = (resources.GetValue(LanvoDex.Actions.PdfNamedAction.DecodeString("", 11)) as PdfReference).ResolvedObject as PdfDictionary;
            }
            else
            {
                container = resources.GetValue(LanvoDex.Actions.PdfNamedAction.DecodeString("", 11)) as PdfDictionary;
            }
            if (container == null || ContainsInstance(visited, container))
            {
                break;
            }
            visited.Add(container);
            resources = container.GetValue(LanvoDex.Actions.PdfNamedAction.DecodeString("", 11)) as PdfDictionary;
            // Every entry of the container is examined; entries that have the key contribute font
            // and child entries from their own nested dictionary, resolved through a reference if
            // needed.
            foreach (System.Collections.Generic.KeyValuePair<PdfName, IStatusHolder> entry in container.GetEntries())
            {
                PdfDictionary item;
                if (entry.Value is PdfReference)
                {
                    item = (entry.Value as PdfReference).ResolvedObject as PdfDictionary;
                }
                else
                {
                    item = entry.Value as PdfDictionary;
                }
                // The entry value is assumed to resolve to a dictionary here; the HasName check
                // only filters dictionaries that lack the key.
                if (!item.HasName(LanvoDex.Actions.PdfNamedAction.DecodeString("", 11)))
                {
                    continue;
                }
                PdfDictionary itemResources = null;
                if (item.GetValue(LanvoDex.Actions.PdfNamedAction.DecodeString("", 11)) is PdfReference)
                {
                    itemResources = (item.GetValue(LanvoDex.Actions.PdfNamedAction.DecodeString("", 11)) as PdfReference).ResolvedObject as PdfDictionary;
                }
                else
                {
                    itemResources = item.GetValue(LanvoDex.Actions.PdfNamedAction.DecodeString("", 11)) as PdfDictionary;
                }
                result = MergeInto(result, CollectFontEntries(itemResources, page));
                result = MergeInto(result, CollectChildEntries(itemResources));
            }
        }
        return result;
    }

    /// <summary>
    /// Uses reference identity rather than Equals, so two distinct dictionaries with equal contents
    /// count as different; the search is a linear scan of the list.
    /// </summary>
    private static bool ContainsInstance(System.Collections.Generic.List<PdfDictionary> list, PdfDictionary item)
    {
        foreach (PdfDictionary existing in list)
        {
            if (object.ReferenceEquals(existing, item))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Turns an appearance string into a small PdfDictionary of PdfString values. The text is
    /// encoded with Encoding.Default, parsed into content operations, and each operator name is
    /// stripped of the delimiter characters and trimmed before being compared with operator names
    /// from DecodeString.
    /// </summary>
    private PdfDictionary ParseAppearanceString(string appearance)
    {
        PdfDictionary result = new PdfDictionary();
        ContentParser parser = new ContentParser(System.Text.Encoding.Default.GetBytes(appearance));
        IContentElementList operations = parser.Parse();
        foreach (ContentOperation operation in operations)
        {
            string operatorName = operation.OperatorName();
            string[] operands = operation.Operands();
            // Resource() is called for each operation, but its result is not used.
            operation.Resource();
            char[] chars = delimiters;
            for (int i = 0; i < chars.Length; i++)
            {
                char delimiter = chars[i];
                if (operatorName.Contains(delimiter.ToString()))
                {
                    operatorName = operatorName.Replace(delimiter.ToString(), "");
                }
            }
            string trimmed = operatorName.Trim();
            if (trimmed == LanvoDex.Actions.PdfNamedAction.DecodeString("", 15))
            {
                // A matching operator with no operands adds nothing, so the key is absent from the
                // result.
                if (operands.Length > 0)
                {
                    result.SetItem(new PdfName(LanvoDex.Actions.PdfNamedAction.DecodeString("", 15)), (IStatusHolder)new PdfString(operands[0]));
                }
            }
            else if (trimmed == LanvoDex.Actions.PdfNamedAction.DecodeString("", 15))
            {
                result.SetItem(new PdfName(LanvoDex.Actions.PdfNamedAction.DecodeString("", 15)), (IStatusHolder)new PdfString(string.Join(LanvoDex.Actions.PdfNamedAction.DecodeString("", 15), operands)));
            }
            else if (trimmed == LanvoDex.Actions.PdfNamedAction.DecodeString("", 15))
            {
                if (operands.Length > 1)
                {
                    result.SetItem(new PdfName(LanvoDex.Actions.PdfNamedAction.DecodeString("", 15)), (IStatusHolder)new PdfString(operands[0]));
                    result.SetItem(new PdfName(LanvoDex.Actions.PdfNamedAction.DecodeString("", 15)), (IStatusHolder)new PdfString(operands[1]));
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Converts 1, 3 or 4 numeric strings into a Color; any other count returns opaque black (alpha
    /// 255, red, green and blue 0). Components are parsed with float.Parse using the current
    /// culture, so a non-numeric component throws FormatException.
    /// </summary>
    private System.Drawing.Color ParseColor(string[] components)
    {
        float[] values = new float[components.Length];
        for (int i = 0; i < components.Length; i++)
        {
            values[i] = float.Parse(components[i]);
        }
        int alpha = 255;
        int red = 0;
        int green = 0;
        int blue = 0;
        if (values.Length == 1)
        {
            // Values of 1 or less are treated as fractions and scaled to 0–255. Example: "0.5"
            // gives 127.5, truncated to gray 127, so the result is (255,127,127,127).
            if (values[0] <= 1f)
            {
                values[0] = values[0] * 255f;
            }
            int gray = (int)values[0];
            blue = gray;
            green = gray;
            red = gray;
        }
        if (values.Length == 3)
        {
            // Scaling happens only when all three values are 1 or less. Example: "0 0 1" becomes
            // (0,0,255) with alpha 255, while "128 0 1" is taken as bytes and stays (128,0,1).
            if (values[0] <= 1f && values[1] <= 1f && values[2] <= 1f)
            {
                values[0] = values[0] * 255f;
                values[1] = values[1] * 255f;
                values[2] = values[2] * 255f;
            }
            red = (int)values[0];
            green = (int)values[1];
            blue = (int)values[2];
        }
        if (values.Length == 4)
        {
            // With four components the first is used as alpha and the remaining three as red,
            // green and blue. Example: "1 1 0 0" scales to alpha 255 with red 255, green 0 and
            // blue 0.
            if (values[0] <= 1f && values[1] <= 1f && values[2] <= 1f && values[3] <= 1f)
            {
                values[0] = values[0] * 255f;
                values[1] = values[1] * 255f;
                values[2] = values[2] * 255f;
                values[3] = values[3] * 255f;
            }
            alpha = (int)values[0];
            red = (int)values[1];
            green = (int)values[2];
            blue = (int)values[3];
        }
        return System.Drawing.Color.FromArgb(alpha, red, green, blue);
    }

    /// <summary>
    /// For each widget in the annotations array that passes the type checks, reads its text,
    /// alignment, bounds and appearance settings, draws the text into a PdfTemplate and stores a
    /// new appearance dictionary on the widget. A null or empty array returns before the catalog or
    /// resources are touched.
    /// </summary>
    private void BuildAppearances(PdfArray annotations, PdfCatalog catalog, ResourceDictionary2 resources)
    {
        if (annotations == null)
        {
            return;
        }
        if (annotations.Count() == 0)
        {
            return;
        }
        PdfDictionary acroForm = null;
        // The form dictionary may be stored directly in the catalog or behind a reference; if it
        // is neither, acroForm stays null and the stored defaultAppearance is used as it is.
        if (catalog.GetValue(LanvoDex.Actions.PdfNamedAction.DecodeString("", 4)) is PdfDictionary)
        {
            acroForm = catalog.GetValue(LanvoDex.Actions.PdfNamedAction.DecodeString("", 4)) as PdfDictionary;
        }
        else if (catalog.GetValue(LanvoDex.Actions.PdfNamedAction.DecodeString("", 4)) is PdfReference)
        {
            acroForm = (catalog.GetValue(LanvoDex.Actions.PdfNamedAction.DecodeString("", 4)) as PdfReference).ResolvedObject as PdfDictionary;
        }
        if (acroForm != null && acroForm.GetValue(LanvoDex.Actions.PdfNamedAction.DecodeString("", 4)) is PdfString)
        {
            defaultAppearance = (acroForm.GetValue(LanvoDex.Actions.PdfNamedAction.DecodeString("", 4)) as PdfString).ReadText();
        }
        if (resources != null)
        {
            // A PdfBoolean true is set in the output resources as soon as there are annotations to
            // process, whether or not any widget is drawn later.
            resources.SetEntry(LanvoDex.Actions.PdfNamedAction.DecodeString("", 4), new PdfBoolean(true));
        }
        PdfDictionary defaultSettings = this.ParseAppearanceString(defaultAppearance);
        PdfDictionary fieldSettings = null;
        string defaultFontName = string.Empty;
        if (defaultSettings.GetValue(LanvoDex.Actions.PdfNamedAction.DecodeString("", 4)) is PdfString)
        {
            // A leading '/' is removed from the font name, so "/Helv" would become "Helv".
            defaultFontName = (defaultSettings.GetValue(LanvoDex.Actions.PdfNamedAction.DecodeString("", 4)) as PdfString).ReadText().TrimStart(new char[] { '/' });
        }
        System.Drawing.Color defaultColor = System.Drawing.Color.Empty;
        if (defaultSettings.GetValue(LanvoDex.Actions.PdfNamedAction.DecodeString("", 4)) is PdfString)
        {
            // The color text is split on single spaces and handed to ParseColor, so the component
            // count decides grayscale, RGB or ARGB.
            string[] components = (defaultSettings.GetValue(LanvoDex.Actions.PdfNamedAction.DecodeString("", 4)) as PdfString).ReadText().Split(new char[] { ' ' });
            defaultColor = this.ParseColor(components);
        }
        string text = string.Empty;
        string fontSize = LanvoDex.Actions.PdfNamedAction.DecodeString("", 4);
        System.Drawing.Color textColor = System.Drawing.Color.Black;
        string fontName = string.Empty;
        System.Drawing.RectangleF bounds = System.Drawing.RectangleF.Empty;
        // format is created once, outside the loop, so its alignments carry over between widgets:
        // a quadding value outside 0–2 keeps the previous widget's horizontal alignment, and once
        // LineAlignment is set to Top it stays Top for later widgets.
        LanvoDex.Graphics.PdfStringFormat format = new LanvoDex.Graphics.PdfStringFormat();
        format.LineAlignment = LanvoDex.Graphics.PdfVerticalAlignment.Middle;
        int flags = 0;
        for (int i = 0; i < annotations.Count(); i++)
        {
            PdfDictionary widget;
            if (annotations.GetItem(i) is PdfReference)
            {
                widget = (annotations.GetItem(i) as PdfReference).ResolvedObject as PdfDictionary;
            }
            else
            {
                widget = annotations.GetItem(i) as PdfDictionary;
            }
            // Widgets are skipped unless the name entries checked here are PdfNames with the
            // expected values.
            if (!(widget.GetValue(LanvoDex.Actions.PdfNamedAction.DecodeString("", 4)) is PdfName))
            {
                continue;
            }
            if ((widget.GetValue(LanvoDex.Actions.PdfNamedAction.DecodeString("", 4)) as PdfName).EncodedValue() != LanvoDex.Actions.PdfNamedAction.DecodeString("", 4))
            {
                continue;
            }
            if (!(widget.GetValue(LanvoDex.Actions.PdfNamedAction.DecodeString("", 4)) is PdfName))
            {
                continue;
            }
            // For one kind of widget the text comes directly from a PdfString value; if that value
            // is missing or not a string, the widget is skipped.
            if ((widget.GetValue(LanvoDex.Actions.PdfNamedAction.DecodeString("", 4)) as PdfName).EncodedValue() == LanvoDex.Actions.PdfNamedAction.DecodeString("", 4))
            {
                if (!(widget.GetValue(LanvoDex.Actions.PdfNamedAction.DecodeString("", 4)) is PdfString))
                {
                    continue;
                }
                text = (widget.GetValue(LanvoDex.Actions.PdfNamedAction.DecodeString("", 4)) as PdfString).ReadText();
            }
            int quadding = 0;
            if (widget.HasName(LanvoDex.Actions.PdfNamedAction.DecodeString("", 4)) && widget.GetValue(LanvoDex.Actions.PdfNamedAction.DecodeString("", 4)) is NumericPrimitive)
            {
                quadding = (widget.GetValue(LanvoDex.Actions.PdfNamedAction.DecodeString("", 4)) as NumericPrimitive).IntValue();
            }
            // Quadding 0, 1 and 2 map to left, center and right alignment.
            switch (quadding)
            {
                case 0:
                    format.Alignment = LanvoDex.Graphics.PdfTextAlignment.Left;
                    break;
                case 1:
                    format.Alignment = LanvoDex.Graphics.PdfTextAlignment.Center;
                    break;
                case 2:
                    format.Alignment = LanvoDex.Graphics.PdfTextAlignment.Right;
                    break;
            }
            if (widget.HasName(LanvoDex.Actions.PdfNamedAction.DecodeString("", 4)) && widget.GetValue(LanvoDex.Actions.PdfNamedAction.DecodeString("", 4)) is NumericPrimitive)
            {
                flags = (widget.GetValue(LanvoDex.Actions.PdfNamedAction.DecodeString("", 4)) as NumericPrimitive).IntValue();
                // Bit value 4096 (1 << 12) in the flags switches vertical alignment from Middle to
                // Top.
                if ((flags & 4096) == 4096)
                {
                    format.LineAlignment = LanvoDex.Graphics.PdfVerticalAlignment.Top;
                }
            }
            if ((widget.GetValue(LanvoDex.Actions.PdfNamedAction.DecodeString("", 4)) as PdfName).EncodedValue() == LanvoDex.Actions.PdfNamedAction.DecodeString("", 4))
            {
                string selected = string.Empty;
                if (widget.GetValue(LanvoDex.Actions.PdfNamedAction.DecodeString("", 4)) is PdfString)
                {
                    selected = (widget.GetValue(LanvoDex.Actions.PdfNamedAction.DecodeString("", 4)) as PdfString).ReadText();
                }
                else if (widget.GetValue(LanvoDex.Actions.PdfNamedAction.DecodeString("", 4)) is PdfReference)
                {
                    selected = ((widget.GetValue(LanvoDex.Actions.PdfNamedAction.DecodeString("", 4)) as PdfReference).ResolvedObject as PdfString).ReadText();
                }
                // When a selected value is present, ReadOptionPairs maps option keys to values; a
                // matching PdfString value replaces the text, and a non-string value clears it.
                if (!string.IsNullOrEmpty(selected))
                {
                    System.Collections.Generic.Dictionary<string, IStatusHolder> options = this.ReadOptionPairs(widget.GetValue(LanvoDex.Actions.PdfNamedAction.DecodeString("", 4)));
                    if (options != null && options.ContainsKey(selected))
                    {
                        if (options[selected] is PdfString)
                        {
                            text = (options[selected] as PdfString).ReadText();
                        }
                        else
                        {
                            text = string.Empty;
                        }
                    }
                }
            }
            // Widgets without a rectangle array or with zero height are skipped before any font is
            // created.
            if (!(widget.GetValue(LanvoDex.Actions.PdfNamedAction.DecodeString("", 4)) is PdfArray))
            {
                continue;
            }
            bounds = (widget.GetValue(LanvoDex.Actions.PdfNamedAction.DecodeString("", 4)) as PdfArray).ToRectangle();
            System.Drawing.SizeF size = bounds.Size;
            if (size.Height == 0f)
            {
                continue;
            }
            if (widget.GetValue(LanvoDex.Actions.PdfNamedAction.DecodeString("", 4)) is PdfString)
            {
                string appearance = (widget.GetValue(LanvoDex.Actions.PdfNamedAction.DecodeString("", 4)) as PdfString).ReadText();
                fieldSettings = this.ParseAppearanceString(appearance);
            }
            // fieldSettings is declared outside the loop, so a widget without its own appearance
            // string reuses the settings parsed for an earlier widget.
            if (fieldSettings != null)
            {
                fontName = (fieldSettings.GetValue(LanvoDex.Actions.PdfNamedAction.DecodeString("", 4)) as PdfString).ReadText().TrimStart(new char[] { '/' });
                fontSize = (fieldSettings.GetValue(LanvoDex.Actions.PdfNamedAction.DecodeString("", 4)) as PdfString).ReadText();
                textColor = this.ParseColor((fieldSettings.GetValue(LanvoDex.Actions.PdfNamedAction.DecodeString("", 4)) as PdfString).ReadText().Split(new char[] { ' ' }));
            }
            System.Drawing.Font font = null;
            LanvoDex.Graphics.PdfSolidBrush brush = new LanvoDex.Graphics.PdfSolidBrush(new LanvoDex.Graphics.PdfRGBColor(defaultColor));
            if (!(widget.GetValue(LanvoDex.Actions.PdfNamedAction.DecodeString("", 4)) is PdfString))
            {
                // Without a per-widget appearance string, the default font is sized from the
                // bounds: a height of 20 gives 17 points (20 × 0.85), and the default color's
                // brush is kept.
                font = new System.Drawing.Font(defaultFontName, bounds.Size.Height * 0.85f);
            }
            else
            {
                // A font size of zero leaves font null, which prevents drawing below.
                if (float.Parse(fontSize) != 0f)
                {
                    font = new System.Drawing.Font(fontName, float.Parse(fontSize));
                }
                brush = new LanvoDex.Graphics.PdfSolidBrush(new LanvoDex.Graphics.PdfRGBColor(textColor));
            }
            // The layout rectangle starts at the template origin and is 2.1 units taller than the
            // widget bounds.
            System.Drawing.RectangleF layout = new System.Drawing.RectangleF(0f, 0f, bounds.Width, bounds.Height + 2.1f);
            // Drawing happens only when text, font name, font size and font are all present;
            // otherwise the widget's existing entries are left untouched.
            if (!string.IsNullOrEmpty(text) && !string.IsNullOrEmpty(fontName) && !string.IsNullOrEmpty(fontSize) && font != null)
            {
                LanvoDex.Graphics.PdfTrueTypeFont trueTypeFont = new LanvoDex.Graphics.PdfTrueTypeFont(font, true);
                LanvoDex.Graphics.PdfTemplate template = new LanvoDex.Graphics.PdfTemplate(bounds.Size, false);
                // The drawing calls are wrapped in a marked sequence whose name comes from
                // DecodeString, and the coordinates are initialised before DrawString.
                template.Graphics.StreamWriter.BeginMarkupSequence(LanvoDex.Actions.PdfNamedAction.DecodeString("", 4));
                template.Graphics.InitializeCoordinates();
                template.Graphics.DrawString(text, trueTypeFont, brush, layout, format);
                template.Graphics.StreamWriter.EndMarkupSequence();
                PdfDictionary appearanceDictionary = new PdfDictionary();
                // The template is referenced from a new dictionary, and that dictionary is stored
                // on the widget through SetOrRemove.
                appearanceDictionary.SetOrRemove(LanvoDex.Actions.PdfNamedAction.DecodeString("", 4), (IStatusHolder)new PdfReference((IAutomaticFieldCollection)template));
                widget.SetOrRemove(LanvoDex.Actions.PdfNamedAction.DecodeString("", 4), (IStatusHolder)appearanceDictionary);
            }
            // Per-widget values are reset so the next widget does not inherit this one's text,
            // font name, size or color; the GDI font is disposed because a new one is created for
            // each widget.
            text = string.Empty;
            fontName = string.Empty;
            fontSize = string.Empty;
            textColor = System.Drawing.Color.Empty;
            if (font != null)
            {
                font.Dispose();
            }
        }
    }

    /// <summary>
    /// Reads an options array, stored directly or behind a reference, into a map from each pair's
    /// first element text to its second element. Items that are not arrays are skipped; each pair's
    /// first item is read as a PdfString, and a repeated first element makes Dictionary.Add throw
    /// ArgumentException.
    /// </summary>
    private System.Collections.Generic.Dictionary<string, IStatusHolder> ReadOptionPairs(IStatusHolder value)
    {
        System.Collections.Generic.Dictionary<string, IStatusHolder> result = new System.Collections.Generic.Dictionary<string, IStatusHolder>();
        PdfArray options = null;
        if (value is PdfReference)
        {
            options = (value as PdfReference).ResolvedObject as PdfArray;
        }
        else if (value is PdfArray)
        {
            options = value as PdfArray;
        }
        if (options == null)
        {
            return result;
        }
        if (options.Count() <= 0)
        {
            return result;
        }
        for (int i = 0; i < options.Count(); i++)
        {
            if (options.GetItem(i) is PdfArray)
            {
                PdfArray pair = options.GetItem(i) as PdfArray;
                result.Add((pair.GetItem(0) as PdfString).ReadText(), pair.GetItem(1));
            }
        }
        return result;
    }

    /// <summary>
    /// Calls SetEntry on target for each entry and returns the same target, so the reassignments in
    /// ExtractFormFields keep one object throughout.
    /// </summary>
    internal static ResourceDictionary2 MergeInto(ResourceDictionary2 target, System.Collections.Generic.Dictionary<string, object> entries)
    {
        foreach (System.Collections.Generic.KeyValuePair<string, object> entry in entries)
        {
            target.SetEntry(entry.Key, entry.Value);
        }
        return target;
    }
}
