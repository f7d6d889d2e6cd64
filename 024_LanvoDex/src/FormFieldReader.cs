/*
 * Builds a FormFieldCollection for a page by reading several keyed entries of the page's resources
 * dictionary, wrapping their values as FieldWidget or FieldDescriptor objects, and merging them in
 * a fixed order through MergeEntries. If the page belongs to a PdfFileDocument whose form has
 * NeedAppearances set, BuildFormData first runs GenerateAppearances. That method draws text for
 * matching annotations into PdfTemplate objects and attaches them to the annotation dictionaries.
 * It reads font, size and color from appearance strings through ParseAppearance and ParseColor.
 * The defaultAppearance and tokenDelimiters fields are instance state shared by those helpers, and
 * GetInstance hands out one lazily created shared instance.
 */
using System.Collections.Generic;
using System.Drawing;
using LanvoDex;
using LanvoDex.Graphics;

/// <summary>
/// Holds no per-page state except defaultAppearance, so one instance can be reused for several
/// pages through GetInstance.
/// </summary>
internal sealed class FormFieldReader
{
    private static FormFieldReader instance;
    private static object syncRoot;
    /// <summary>
    /// Set from the form's appearance string in GenerateAppearances. It is overwritten only when
    /// that entry is a PdfString, so otherwise a value from an earlier call on the same instance is
    /// kept.
    /// </summary>
    private string defaultAppearance = string.Empty;
    /// <summary>
    /// Every one of these characters is removed from each operator token in ParseAppearance before
    /// it is compared, so a bracketed token still matches its bare name.
    /// </summary>
    private char[] tokenDelimiters = new char[] { '(', ')', '[', ']', '<', '>' };

    /// <summary>
    /// Yields at most one entry: empty when the dictionary is null or jve finds nothing, otherwise
    /// the raw value stored under the same key string it was read from.
    /// </summary>
    private Dictionary<string, object> CollectSingleEntry(PdfDictionary dictionary, PdfPageBase page)
    {
        Dictionary<string, object> result = new Dictionary<string, object>();
        if (dictionary == null)
        {
            return result;
        }
        IEnabledState value = dictionary.jve(LanvoDex.Actions.PdfNamedAction.b("}dn", 18));
        if (value == null)
        {
            return result;
        }
        result.Add(LanvoDex.Actions.PdfNamedAction.b("}dn", 18), value);
        return result;
    }

    /// <summary>
    /// Gathers widgets from two places: the entry of the given resources under one key, then the
    /// same key looked up through a ResourceLookup built from the page dictionary's referenced
    /// object. Either phase can end early and still return what was gathered so far.
    /// </summary>
    private Dictionary<string, object> CollectPageWidgets(PdfDictionary resources, PdfPageBase page)
    {
        Dictionary<string, object> result = new Dictionary<string, object>();
        // Maps each resolved object to the widget made for it, so several names pointing at an
        // equal object share one FieldWidget instead of each getting a copy.
        Dictionary<IEnabledState, FieldWidget> sharedWidgets = new Dictionary<IEnabledState, FieldWidget>();
        if (resources == null)
        {
            return result;
        }
        IEnabledState entry = resources.jve(LanvoDex.Actions.PdfNamedAction.b("}dn", 10));
        if (entry != null)
        {
            // The entry may be stored inline or behind a PdfReference; both forms are resolved to
            // a dictionary, and anything else leaves entries null and skips this phase.
            PdfDictionary entries;
            if (entry is PdfReference)
            {
                entries = (entry as PdfReference).alns() as PdfDictionary;
            }
            else
            {
                entries = entry as PdfDictionary;
            }
            if (entries != null)
            {
                foreach (KeyValuePair<PdfName, IEnabledState> pair in entries.jvo())
                {
                    if (pair.Value is PdfReference)
                    {
                        PdfReference reference = pair.Value as PdfReference;
                        // The lookup calls alns again, so sharing depends on repeated alns calls
                        // yielding keys that the dictionary's default equality treats as equal.
                        if (!sharedWidgets.ContainsKey(reference.alns()))
                        {
                            PdfDictionary target = reference.alns() as PdfDictionary;
                            // jvu is run on the target only the first time that object is met,
                            // before its widget is created.
                            target.jvu();
                            FieldWidget widget = new FieldWidget(page, reference.alns());
                            result.Add(pair.Key.adry(), widget);
                            sharedWidgets.Add(reference.alns(), widget);
                        }
                        else
                        {
                            result.Add(pair.Key.adry(), sharedWidgets[reference.alns()]);
                        }
                    }
                    else
                    {
                        // Inline values are wrapped directly with no sharing, so two inline
                        // entries always get separate widgets.
                        result.Add(pair.Key.adry(), new FieldWidget(page, pair.Value));
                    }
                }
            }
        }
        // Second phase: the page's own entry under the same key; when it is absent the first-phase
        // entries are returned unchanged.
        IEnabledState pageEntry = page.Dictionary.jve(LanvoDex.Actions.PdfNamedAction.b("}dn", 10));
        if (pageEntry == null)
        {
            return result;
        }
        entry = new ResourceLookup((pageEntry as PdfReference).alns() as PdfDictionary).jve(LanvoDex.Actions.PdfNamedAction.b("}dn", 10));
        if (entry == null)
        {
            return result;
        }
        PdfDictionary lookedUp = entry as PdfDictionary;
        if (lookedUp == null)
        {
            return result;
        }
        foreach (KeyValuePair<PdfName, IEnabledState> pair in lookedUp.jvo())
        {
            if (pair.Value is PdfDictionary)
            {
                result.Add(pair.Key.adry(), (pair.Value as PdfReference).alns());
            }
            result.Add(pair.Key.adry(), new FieldWidget(page, pair.Value));
        }
        return result;
    }

    /// <summary>
    /// Wraps every entry of the keyed sub-dictionary as a FieldWidget for the page. References are
    /// resolved through alns before wrapping and inline values are wrapped as they are. The result
    /// is empty for a null dictionary, a missing entry, or an entry that resolves to no dictionary.
    /// </summary>
    internal static Dictionary<string, object> CollectWidgetEntries(PdfDictionary dictionary, PdfPageBase page)
    {
        Dictionary<string, object> result = new Dictionary<string, object>();
        if (dictionary == null)
        {
            return result;
        }
        IEnabledState value = dictionary.jve(LanvoDex.Actions.PdfNamedAction.b("}dn", 8));
        if (value == null)
        {
            return result;
        }
        PdfDictionary entries;
        if (value is PdfReference)
        {
            entries = (value as PdfReference).alns() as PdfDictionary;
        }
        else
        {
            entries = value as PdfDictionary;
        }
        if (entries == null)
        {
            return result;
        }
        foreach (KeyValuePair<PdfName, IEnabledState> pair in entries.jvo())
        {
            if (!(pair.Value is PdfReference))
            {
                result.Add(pair.Key.adry(), new FieldWidget(page, pair.Value));
            }
            else
            {
                result.Add(pair.Key.adry(), new FieldWidget(page, (pair.Value as PdfReference).alns()));
            }
        }
        return result;
    }

    /// <summary>
    /// Builds a FieldDescriptor per entry of the keyed sub-dictionary, naming each by its key text.
    /// The jvp check lets a missing key return an empty result before any lookup is attempted.
    /// </summary>
    internal static Dictionary<string, object> CollectFieldDescriptors(PdfDictionary dictionary)
    {
        Dictionary<string, object> result = new Dictionary<string, object>();
        if (dictionary == null)
        {
            return result;
        }
        if (!dictionary.jvp(LanvoDex.Actions.PdfNamedAction.b("}dn", 2)))
        {
            return result;
        }
        IEnabledState value;
        if (!(dictionary.jve(LanvoDex.Actions.PdfNamedAction.b("}dn", 2)) is PdfDictionary))
        {
            value = (dictionary.jve(LanvoDex.Actions.PdfNamedAction.b("}dn", 2)) as PdfReference).alns();
        }
        else
        {
            value = dictionary.jve(LanvoDex.Actions.PdfNamedAction.b("}dn", 2));
        }
        if (!(value is PdfDictionary))
        {
            return result;
        }
        foreach (KeyValuePair<PdfName, IEnabledState> pair in ((PdfDictionary)value).jvo())
        {
            PdfDictionary fieldDictionary;
            if (!(pair.Value is PdfReference))
            {
                fieldDictionary = pair.Value as PdfDictionary;
                result.Add(pair.Key.adry(), new FieldDescriptor(fieldDictionary, pair.Key.adry()));
            }
            else
            {
                PdfReference reference = pair.Value as PdfReference;
                fieldDictionary = reference.alns() as PdfDictionary;
                FieldDescriptor descriptor = new FieldDescriptor(fieldDictionary, pair.Key.adry());
                // Only referenced entries can carry the extra value from alnu; when present its
                // alng is cast to int and passed to xnf before the descriptor is stored.
                if (reference.alnu() != null)
                {
                    descriptor.xnf((int)reference.alnu().alng);
                }
                result.Add(pair.Key.adry(), descriptor);
            }
        }
        return result;
    }

    /// <summary>
    /// Like CollectFieldDescriptors, but it resolves references by hand and still adds a descriptor
    /// when resolution fails. In that case the fresh empty PdfDictionary made at the top of the
    /// loop is used.
    /// </summary>
    internal Dictionary<string, object> CollectKidFields(PdfDictionary dictionary)
    {
        Dictionary<string, object> result = new Dictionary<string, object>();
        if (dictionary == null)
        {
            return result;
        }
        if (!dictionary.jvp(LanvoDex.Actions.PdfNamedAction.b("}dn", 4)))
        {
            return result;
        }
        IEnabledState value;
        if (!(dictionary.jve(LanvoDex.Actions.PdfNamedAction.b("}dn", 4)) is PdfDictionary))
        {
            value = (dictionary.jve(LanvoDex.Actions.PdfNamedAction.b("}dn", 4)) as PdfReference).alns();
        }
        else
        {
            value = dictionary.jve(LanvoDex.Actions.PdfNamedAction.b("}dn", 4));
        }
        if (!(value is PdfDictionary))
        {
            return result;
        }
        Dictionary<PdfName, IEnabledState> entries = ((PdfDictionary)value).jvo();
        foreach (KeyValuePair<PdfName, IEnabledState> pair in entries)
        {
            PdfDictionary fieldDictionary = new PdfDictionary();
            if (!(pair.Value is PdfReference))
            {
                fieldDictionary = pair.Value as PdfDictionary;
                result.Add(pair.Key.adry(), new FieldDescriptor(fieldDictionary, pair.Key.adry()));
                continue;
            }
            // References with a negative alno are not resolved. For example, alno of -1 gives
            // FieldDescriptor(new PdfDictionary(), name).
            if ((pair.Value as PdfReference).alno >= 0)
            {
                IEnabledState target = (pair.Value as PdfReference).alns();
                if (target is PdfDictionary)
                {
                    fieldDictionary = target as PdfDictionary;
                }
                else if (target is PdfReference)
                {
                    fieldDictionary = (target as PdfReference).alns() as PdfDictionary;
                }
            }
            result.Add(pair.Key.adry(), new FieldDescriptor(fieldDictionary, pair.Key.adry()));
        }
        return result;
    }

    /// <summary>
    /// Keeps only entries stored as references. Inline values are skipped, and each reference is
    /// followed up to two levels, falling back to an empty PdfDictionary when neither level is a
    /// dictionary.
    /// </summary>
    internal Dictionary<string, object> CollectParentFields(PdfDictionary dictionary)
    {
        Dictionary<string, object> result = new Dictionary<string, object>();
        if (dictionary == null)
        {
            return result;
        }
        if (!dictionary.jvp(LanvoDex.Actions.PdfNamedAction.b("}dn", 9)))
        {
            return result;
        }
        IEnabledState value;
        if (!(dictionary.jve(LanvoDex.Actions.PdfNamedAction.b("}dn", 9)) is PdfDictionary))
        {
            value = (dictionary.jve(LanvoDex.Actions.PdfNamedAction.b("}dn", 9)) as PdfReference).alns();
        }
        else
        {
            value = dictionary.jve(LanvoDex.Actions.PdfNamedAction.b("}dn", 9));
        }
        if (!(value is PdfDictionary))
        {
            return result;
        }
        Dictionary<PdfName, IEnabledState> entries = ((PdfDictionary)value).jvo();
        foreach (KeyValuePair<PdfName, IEnabledState> pair in entries)
        {
            PdfDictionary fieldDictionary = new PdfDictionary();
            if (!(pair.Value is PdfReference))
            {
                continue;
            }
            IEnabledState target = (pair.Value as PdfReference).alns();
            if (target is PdfDictionary)
            {
                fieldDictionary = target as PdfDictionary;
            }
            else if (target is PdfReference)
            {
                fieldDictionary = (target as PdfReference).alns() as PdfDictionary;
            }
            result.Add(pair.Key.adry(), new FieldDescriptor(fieldDictionary, pair.Key.adry()));
        }
        return result;
    }

    /// <summary>
    /// The order matters: appearance generation runs first, so the annotation dictionaries are
    /// already updated when collection starts. After that come the five collectors, the raw
    /// annotations array, and finally a walk down a chain of nested containers.
    /// </summary>
    public FormFieldCollection BuildFormData(PdfPageBase page)
    {
        FormFieldCollection result = new FormFieldCollection();
        PdfDictionary resources = page.GetResources();
        PdfArray annotations = page.dbv();
        if (page.Document is PdfFileDocument && page.Document.Form != null && page.Document.Form.NeedAppearances)
        {
            this.GenerateAppearances(annotations, page.Document.Catalog, result);
        }
        // MergeEntries mutates and returns the same collection, so the reassignments keep the same
        // object.
        result = MergeEntries(result, this.CollectSingleEntry(resources, page));
        result = MergeEntries(result, this.CollectPageWidgets(resources, page));
        result = MergeEntries(result, CollectFieldDescriptors(resources));
        result = MergeEntries(result, this.CollectKidFields(resources));
        result = MergeEntries(result, this.CollectParentFields(resources));
        if (annotations != null)
        {
            result.anlt(LanvoDex.Actions.PdfNamedAction.b("}dn", 8), annotations);
        }
        // Remembers each dictionary already walked by identity, so a chain that loops back stops.
        // For example, A → B → A stops when A comes round the second time.
        List<PdfDictionary> visited = new List<PdfDictionary>();
        while (resources != null && resources.jvp(LanvoDex.Actions.PdfNamedAction.b("}dn", 8)))
        {
            if (ContainsInstance(visited, resources))
            {
                break;
            }
            visited.Add(resources);
            PdfDictionary container;
            if (resources.jve(LanvoDex.Actions.PdfNamedAction.b("}dn", 8)) is PdfReference)
            {
                container = (resources.jve(LanvoDex.Actions.PdfNamedAction.b("}dn", 8)) as PdfReference).alns() as PdfDictionary;
            }
            else
            {
                container = resources.jve(LanvoDex.Actions.PdfNamedAction.b("}dn", 8)) as PdfDictionary;
            }
            if (container == null)
            {
                break;
            }
            // The walk advances before the children are scanned, so the next pass examines this
            // container's own entry under the same key. If that entry is not an inline dictionary,
            // resources becomes null and the loop ends.
            resources = container.jve(LanvoDex.Actions.PdfNamedAction.b("}dn", 8)) as PdfDictionary;
            // For every child dictionary that has the key, widgets and descriptors are collected
            // from its nested dictionary. Children lacking the key, or not resolving to a
            // dictionary, are skipped.
            foreach (KeyValuePair<PdfName, IEnabledState> pair in container.jvo())
            {
                PdfDictionary entry;
                if (pair.Value is PdfReference)
                {
                    entry = (pair.Value as PdfReference).alns() as PdfDictionary;
                }
                else
                {
                    entry = pair.Value as PdfDictionary;
                }
                if (entry == null || !entry.jvp(LanvoDex.Actions.PdfNamedAction.b("}dn", 8)))
                {
                    continue;
                }
                PdfDictionary nested;
                if (entry.jve(LanvoDex.Actions.PdfNamedAction.b("}dn", 8)) is PdfReference)
                {
                    nested = (entry.jve(LanvoDex.Actions.PdfNamedAction.b("}dn", 8)) as PdfReference).alns() as PdfDictionary;
                }
                else
                {
                    nested = entry.jve(LanvoDex.Actions.PdfNamedAction.b("}dn", 8)) as PdfDictionary;
                }
                result = MergeEntries(result, this.CollectPageWidgets(nested, page));
                result = MergeEntries(result, CollectFieldDescriptors(nested));
            }
        }
        return result;
    }

    /// <summary>
    /// Uses reference identity rather than Equals, so two distinct dictionaries with equal content
    /// are both treated as unvisited; the scan is linear in the list length.
    /// </summary>
    private static bool ContainsInstance(List<PdfDictionary> items, PdfDictionary item)
    {
        foreach (PdfDictionary existing in items)
        {
            if (object.ReferenceEquals(existing, item))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Encodes the appearance string with Encoding.Default, tokenizes it through
    /// ContentStream.arvf, and stores chosen operands as PdfString values under names. A string
    /// with no matching operator yields an empty dictionary.
    /// </summary>
    private PdfDictionary ParseAppearance(string appearance)
    {
        PdfDictionary result = new PdfDictionary();
        ContentStream stream = new ContentStream(System.Text.Encoding.Default.GetBytes(appearance));
        ContentTokens tokens = stream.arvf();
        foreach (ContentToken token in tokens)
        {
            string operatorName = token.xny();
            string[] operands = token.xnw();
            token.xnz();
            char[] delimiters = tokenDelimiters;
            // Strips every delimiter from the operator text. For example, "[x]" becomes "x" before
            // trimming and comparison.
            for (int index = 0; index < delimiters.Length; index++)
            {
                char delimiter = delimiters[index];
                if (operatorName.Contains(delimiter.ToString()))
                {
                    operatorName = operatorName.Replace(delimiter.ToString(), "");
                }
            }
            string trimmed = operatorName.Trim();
            if (trimmed == LanvoDex.Actions.PdfNamedAction.b("}dn", 12))
            {
                // Guarded so that an operator with no operands adds nothing.
                if (operands != null && operands.Length > 0)
                {
                    result.jvd(new PdfName(LanvoDex.Actions.PdfNamedAction.b("}dn", 12)), new PdfString(operands[0]));
                }
            }
            else if (trimmed == LanvoDex.Actions.PdfNamedAction.b("}dn", 12))
            {
                // All operands are joined with the separator string into one value, keeping
                // multi-part operands such as color components together.
                result.jvd(new PdfName(LanvoDex.Actions.PdfNamedAction.b("}dn", 12)), new PdfString(string.Join(LanvoDex.Actions.PdfNamedAction.b("}dn", 12), operands)));
            }
            else if (trimmed == LanvoDex.Actions.PdfNamedAction.b("}dn", 12))
            {
                // Needs at least two operands; the first two are stored under two names and any
                // extras are ignored.
                if (operands != null && operands.Length > 1)
                {
                    result.jvd(new PdfName(LanvoDex.Actions.PdfNamedAction.b("}dn", 12)), new PdfString(operands[0]));
                    result.jvd(new PdfName(LanvoDex.Actions.PdfNamedAction.b("}dn", 12)), new PdfString(operands[1]));
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Parses each component with float.Parse, which uses the current culture and throws
    /// FormatException on text that is not a number, including empty parts from doubled spaces.
    /// Counts other than 1, 3 or 4 give opaque black.
    /// </summary>
    private Color ParseColor(string[] components)
    {
        float[] values = new float[components.Length];
        for (int index = 0; index < components.Length; index++)
        {
            values[index] = float.Parse(components[index]);
        }
        int alpha = 255;
        int red = 0;
        int green = 0;
        int blue = 0;
        if (values.Length == 1)
        {
            // A single gray value of 1 or less is treated as a fraction. For example, 0.5 becomes
            // 127.5, truncated to 127 for red, green and blue.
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
            // Scaling happens only when every component is 1 or less. So "0 0 1" becomes (0, 0,
            // 255), while "1 0 128" stays (1, 0, 128) unscaled.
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
            if (values[0] <= 1f && values[1] <= 1f && values[2] <= 1f && values[3] <= 1f)
            {
                values[0] = values[0] * 255f;
                values[1] = values[1] * 255f;
                values[2] = values[2] * 255f;
                values[3] = values[3] * 255f;
            }
            // With four components the first is used as alpha. For example, "1 1 0 0" scales to
            // alpha 255, red 255, green 0, blue 0.
            alpha = (int)values[0];
            red = (int)values[1];
            green = (int)values[2];
            blue = (int)values[3];
        }
        // Color.FromArgb throws ArgumentException when any value falls outside 0–255, for example
        // an unscaled component of 300.
        return Color.FromArgb(alpha, red, green, blue);
    }

    /// <summary>
    /// For each annotation that passes the name checks and has a non-zero-height rectangle, this
    /// draws its text into a template sized to the rectangle and stores it on the annotation. Font
    /// and color come from the annotation's own appearance string when present, else from the form
    /// defaults.
    /// </summary>
    private void GenerateAppearances(PdfArray annotations, PdfCatalog catalog, FormFieldCollection collection)
    {
        // Nothing is done, not even marking the collection, when there are no annotations.
        if (annotations == null || annotations.apcu() == 0)
        {
            return;
        }
        PdfDictionary acroForm = null;
        // The form dictionary may sit inline in the catalog or behind a reference; both are
        // resolved.
        if (catalog.jve(LanvoDex.Actions.PdfNamedAction.b("}dn", 11)) is PdfDictionary)
        {
            acroForm = catalog.jve(LanvoDex.Actions.PdfNamedAction.b("}dn", 11)) as PdfDictionary;
        }
        else if (catalog.jve(LanvoDex.Actions.PdfNamedAction.b("}dn", 11)) is PdfReference)
        {
            acroForm = (catalog.jve(LanvoDex.Actions.PdfNamedAction.b("}dn", 11)) as PdfReference).alns() as PdfDictionary;
        }
        if (acroForm != null && acroForm.jve(LanvoDex.Actions.PdfNamedAction.b("}dn", 11)) is PdfString)
        {
            defaultAppearance = (acroForm.jve(LanvoDex.Actions.PdfNamedAction.b("}dn", 11)) as PdfString).mcz();
        }
        if (collection != null)
        {
            // Marks the collection with a true flag whenever generation proceeds past the empty
            // check, whether or not anything is drawn.
            collection.anlt(LanvoDex.Actions.PdfNamedAction.b("}dn", 11), new PdfBoolean(true));
        }
        // The default appearance is parsed once, before the loop, and shared by all annotations
        // that lack their own.
        PdfDictionary defaults = this.ParseAppearance(defaultAppearance);
        PdfDictionary fieldAppearance = null;
        string defaultFontName = string.Empty;
        if (defaults.jve(LanvoDex.Actions.PdfNamedAction.b("}dn", 11)) is PdfString)
        {
            // The leading slash is removed from the font name; for example, "/F1" becomes "F1".
            defaultFontName = (defaults.jve(LanvoDex.Actions.PdfNamedAction.b("}dn", 11)) as PdfString).mcz().TrimStart(new char[] { '/' });
        }
        Color defaultColor = Color.Empty;
        if (defaults.jve(LanvoDex.Actions.PdfNamedAction.b("}dn", 11)) is PdfString)
        {
            string[] colorParts = (defaults.jve(LanvoDex.Actions.PdfNamedAction.b("}dn", 11)) as PdfString).mcz().Split(new char[] { ' ' });
            defaultColor = this.ParseColor(colorParts);
        }
        string text = string.Empty;
        string fontSize = LanvoDex.Actions.PdfNamedAction.b("}dn", 11);
        Color textColor = Color.Black;
        string fontName = string.Empty;
        RectangleF bounds = RectangleF.Empty;
        // One format object serves every annotation, so alignment set for one annotation carries
        // into the next unless it is set again.
        PdfStringFormat format = new PdfStringFormat();
        format.LineAlignment = PdfVerticalAlignment.Middle;
        for (int index = 0; index < annotations.apcu(); index++)
        {
            PdfDictionary field = null;
            if (annotations.apct(index) is PdfReference)
            {
                field = (annotations.apct(index) as PdfReference).alns() as PdfDictionary;
            }
            else
            {
                field = annotations.apct(index) as PdfDictionary;
            }
            // An annotation is skipped unless the entry read here is a PdfName whose text equals
            // the expected value.
            if (!(field.jve(LanvoDex.Actions.PdfNamedAction.b("}dn", 11)) is PdfName))
            {
                continue;
            }
            if ((field.jve(LanvoDex.Actions.PdfNamedAction.b("}dn", 11)) as PdfName).adry() != LanvoDex.Actions.PdfNamedAction.b("}dn", 11))
            {
                continue;
            }
            if (!(field.jve(LanvoDex.Actions.PdfNamedAction.b("}dn", 11)) is PdfName))
            {
                continue;
            }
            // Only for this name is text read from the annotation; a non-string value skips the
            // annotation entirely.
            if ((field.jve(LanvoDex.Actions.PdfNamedAction.b("}dn", 11)) as PdfName).adry() == LanvoDex.Actions.PdfNamedAction.b("}dn", 11))
            {
                if (!(field.jve(LanvoDex.Actions.PdfNamedAction.b("}dn", 11)) is PdfString))
                {
                    continue;
                }
                text = (field.jve(LanvoDex.Actions.PdfNamedAction.b("}dn", 11)) as PdfString).mcz();
            }
            int quadding = 0;
            if (field.jvp(LanvoDex.Actions.PdfNamedAction.b("}dn", 11)) && field.jve(LanvoDex.Actions.PdfNamedAction.b("}dn", 11)) is PdfNumber)
            {
                quadding = (field.jve(LanvoDex.Actions.PdfNamedAction.b("}dn", 11)) as PdfNumber).adrm();
            }
            // Values 0, 1 and 2 map to left, center and right; any other value leaves Alignment as
            // the previous annotation left it.
            switch (quadding)
            {
                case 0:
                    format.Alignment = PdfTextAlignment.Left;
                    break;
                case 1:
                    format.Alignment = PdfTextAlignment.Center;
                    break;
                case 2:
                    format.Alignment = PdfTextAlignment.Right;
                    break;
            }
            if (field.jvp(LanvoDex.Actions.PdfNamedAction.b("}dn", 11)) && field.jve(LanvoDex.Actions.PdfNamedAction.b("}dn", 11)) is PdfNumber)
            {
                int flags = (field.jve(LanvoDex.Actions.PdfNamedAction.b("}dn", 11)) as PdfNumber).adrm();
                // When the 4096 bit is set in the number read here, text is placed at the top of
                // the box instead of the middle.
                if ((flags & 4096) == 4096)
                {
                    format.LineAlignment = PdfVerticalAlignment.Top;
                }
            }
            // For this name, the selected string, given inline or by reference, is looked up in
            // the parsed options. A match replaces text with the mapped PdfString's text, or with
            // empty when the mapped value is not a PdfString.
            if ((field.jve(LanvoDex.Actions.PdfNamedAction.b("}dn", 11)) as PdfName).adry() == LanvoDex.Actions.PdfNamedAction.b("}dn", 11))
            {
                string selected = string.Empty;
                Dictionary<string, IEnabledState> options = null;
                if (field.jve(LanvoDex.Actions.PdfNamedAction.b("}dn", 11)) is PdfString)
                {
                    selected = (field.jve(LanvoDex.Actions.PdfNamedAction.b("}dn", 11)) as PdfString).mcz();
                }
                else if (field.jve(LanvoDex.Actions.PdfNamedAction.b("}dn", 11)) is PdfReference)
                {
                    selected = ((field.jve(LanvoDex.Actions.PdfNamedAction.b("}dn", 11)) as PdfReference).alns() as PdfString).mcz();
                }
                if (!string.IsNullOrEmpty(selected))
                {
                    options = this.ParseOptions(field.jve(LanvoDex.Actions.PdfNamedAction.b("}dn", 11)));
                    if (options != null && options.ContainsKey(selected))
                    {
                        text = options[selected] is PdfString ? (options[selected] as PdfString).mcz() : string.Empty;
                    }
                }
            }
            // Annotations without a rectangle array are skipped, and so are zero-height
            // rectangles, which also keeps the fallback font size from becoming zero.
            if (!(field.jve(LanvoDex.Actions.PdfNamedAction.b("}dn", 11)) is PdfArray))
            {
                continue;
            }
            bounds = (field.jve(LanvoDex.Actions.PdfNamedAction.b("}dn", 11)) as PdfArray).__n7902699be42c8a8e46fbbb45();
            if (bounds.Size.Height == 0f)
            {
                continue;
            }
            if (field.jve(LanvoDex.Actions.PdfNamedAction.b("}dn", 11)) is PdfString)
            {
                string fieldAppearanceText = (field.jve(LanvoDex.Actions.PdfNamedAction.b("}dn", 11)) as PdfString).mcz();
                fieldAppearance = this.ParseAppearance(fieldAppearanceText);
            }
            // The font name, size and color strings all come from the parsed appearance
            // dictionary; the size stays a string until float.Parse below.
            if (fieldAppearance != null)
            {
                fontName = (fieldAppearance.jve(LanvoDex.Actions.PdfNamedAction.b("}dn", 11)) as PdfString).mcz().TrimStart(new char[] { '/' });
                fontSize = (fieldAppearance.jve(LanvoDex.Actions.PdfNamedAction.b("}dn", 11)) as PdfString).mcz();
                textColor = this.ParseColor((fieldAppearance.jve(LanvoDex.Actions.PdfNamedAction.b("}dn", 11)) as PdfString).mcz().Split(new char[] { ' ' }));
            }
            Font font = null;
            // The brush starts with the default color and is replaced below depending on which
            // branch supplies the font.
            PdfSolidBrush brush = new PdfSolidBrush(new PdfRGBColor(defaultColor));
            if (field.jve(LanvoDex.Actions.PdfNamedAction.b("}dn", 11)) is PdfString)
            {
                // A parsed size of 0 leaves font null, which blocks drawing for this annotation.
                if (float.Parse(fontSize) != 0f)
                {
                    font = new Font(fontName, float.Parse(fontSize));
                }
                brush = new PdfSolidBrush(new PdfRGBColor(textColor));
            }
            else
            {
                // Without the annotation's own appearance string, the font size is 85% of the box
                // height; for example, a height of 20 gives 17.
                font = new Font(defaultFontName, bounds.Size.Height * 0.85f);
                brush = new PdfSolidBrush(new PdfRGBColor(defaultColor));
            }
            // The layout starts at the template origin and is one unit taller than the box, with
            // width equal to the box.
            RectangleF layout = new RectangleF(0f, 0f, bounds.Width, bounds.Height + 1f);
            // Drawing needs non-empty text, font name and size and a created font; otherwise the
            // annotation keeps whatever appearance it had.
            if (!string.IsNullOrEmpty(text) && !string.IsNullOrEmpty(fontName) && !string.IsNullOrEmpty(fontSize) && font != null)
            {
                PdfTrueTypeFont trueTypeFont = new PdfTrueTypeFont(font, true);
                PdfTemplate template = new PdfTemplate(bounds.Size, false);
                // wzf is called with a string before drawing and without arguments after, so the
                // drawing commands sit between those two calls.
                template.Graphics.StreamWriter.wzf(LanvoDex.Actions.PdfNamedAction.b("}dn", 11));
                template.Graphics.ceo();
                template.Graphics.DrawString(text, trueTypeFont, brush, layout, format);
                template.Graphics.StreamWriter.wzf();
                PdfDictionary appearanceDictionary = new PdfDictionary();
                // The template is wrapped in a PdfReference, put in a new dictionary, and set on
                // the annotation through jvm.
                appearanceDictionary.jvm(LanvoDex.Actions.PdfNamedAction.b("}dn", 11), new PdfReference((IPdfWrapper)template));
                field.jvm(LanvoDex.Actions.PdfNamedAction.b("}dn", 11), appearanceDictionary);
            }
            // Per-annotation values are reset, so a later annotation cannot reuse this one's text,
            // font name, size or color.
            text = string.Empty;
            fontName = string.Empty;
            fontSize = string.Empty;
            textColor = Color.Empty;
            // The System.Drawing font is disposed once the template has been drawn with it.
            if (font != null)
            {
                font.Dispose();
            }
        }
    }

    /// <summary>
    /// Accepts an array, or a reference to one; anything else, or an empty array, yields an empty
    /// map.
    /// </summary>
    private Dictionary<string, IEnabledState> ParseOptions(IEnabledState options)
    {
        Dictionary<string, IEnabledState> result = new Dictionary<string, IEnabledState>();
        PdfArray items = null;
        if (options is PdfReference)
        {
            items = (options as PdfReference).alns() as PdfArray;
        }
        else if (options is PdfArray)
        {
            items = options as PdfArray;
        }
        if (items == null)
        {
            return result;
        }
        if (items.apcu() <= 0)
        {
            return result;
        }
        for (int index = 0; index < items.apcu(); index++)
        {
            // Only nested arrays count: the first item's string text becomes the key and the
            // second item the value. For example, [[(a) (Apple)] (b)] yields { "a": Apple } and
            // the bare (b) is skipped. Dictionary.Add throws on a repeated key.
            if (items.apct(index) is PdfArray)
            {
                PdfArray pair = items.apct(index) as PdfArray;
                result.Add((pair.apct(0) as PdfString).mcz(), pair.apct(1));
            }
        }
        return result;
    }

    /// <summary>
    /// Adds every entry through anlt onto the given collection and returns that same object; an
    /// empty dictionary leaves it unchanged.
    /// </summary>
    internal static FormFieldCollection MergeEntries(FormFieldCollection collection, Dictionary<string, object> entries)
    {
        foreach (KeyValuePair<string, object> entry in entries)
        {
            collection.anlt(entry.Key, entry.Value);
        }
        return collection;
    }

    /// <summary>
    /// The instance is created on the first call, with construction done inside a lock on syncRoot,
    /// and later calls return the stored instance.
    /// </summary>
    public static FormFieldReader GetInstance()
    {
        if (instance == null)
        {
            lock (syncRoot)
            {
                instance = new FormFieldReader();
            }
        }
        return instance;
    }

    /// <summary>
    /// Public as well, so callers can make separate instances, each with its own defaultAppearance.
    /// </summary>
    public FormFieldReader()
    {
    }

    /// <summary>
    /// Sets syncRoot before any GetInstance call can lock on it.
    /// </summary>
    static FormFieldReader()
    {
        syncRoot = new object();
    }
}
