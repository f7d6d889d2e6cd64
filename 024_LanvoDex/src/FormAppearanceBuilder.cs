/*
 * Builds a resource dictionary for a page by merging entries gathered from the page's resources,
 * the page's own inherited entries and nested resource dictionaries. When the loaded document's
 * form asks for appearances, it first draws appearance templates for annotation fields.
 * BuildAppearance is the entry point: it may call GenerateFieldAppearances, then calls each
 * Collect method and folds every result into one ResourceDictionary through MergeInto.
 * GenerateFieldAppearances relies on ParseDefaultAppearance, ParseColor and ParseOptions to turn
 * appearance strings and option arrays into fonts, colours and text. The one shared state is
 * defaultAppearance, an instance field of the object returned by GetInstance, which keeps its
 * value between calls.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Threading;
using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.Graphics;

/// <summary>
/// Instances are obtained through GetInstance, so the appearance state in defaultAppearance is
/// shared by every caller of that instance.
/// </summary>
internal sealed class FormAppearanceBuilder
{
    #region Singleton

    /// <summary>
    /// Lazily created by GetInstance on first use.
    /// </summary>
    private static FormAppearanceBuilder instance;

    /// <summary>
    /// Lock object taken by GetInstance while it creates the instance.
    /// </summary>
    private static object syncRoot = new object();
    #endregion

    /// <summary>
    /// default appearance string of the interactive form
    /// </summary>
    private string defaultAppearance = string.Empty;

    /// <summary>
    /// Bracket characters stripped from each content operator in ParseDefaultAppearance before it
    /// is compared, so a token such as a bracketed operator still matches the plain key.
    /// </summary>
    private char[] delimiters = {'(', ')', '[', ']', '<', '>'};

    /// <summary>
    /// Copies the raw entry found under the index-16 key of the resources, without resolving a
    /// reference, into a one-item dictionary; returns an empty dictionary when resources is null or
    /// the entry is missing.
    /// </summary>
    private Dictionary<string, object> CollectResourceEntry(PdfDictionary resources, PdfPageBase page)
    {
        PdfObject entry = null;
        Dictionary<string, object> dictionary = new Dictionary<string, object>();
        if (resources != null)
        {
            // The same decoded key is used both to look up the entry and as the key of the
            // returned dictionary.
            entry = resources.Get(PdfNamedAction.DecodeString("n2nXDssX", 16));
            if (entry != null)
            {
                dictionary.Add(PdfNamedAction.DecodeString("n2nXDssX", 16), entry);
            }
        }
        return dictionary;
    }

    /// <summary>
    /// Wraps each named entry of the resources' index-14 dictionary in a ColorSpaceDefinition, then
    /// adds the entries of the page's own index-14 dictionary reached through an
    /// InheritableDictionary. Dictionary.Add throws if a name appears in both sets. A null
    /// resources argument returns an empty dictionary before the page is consulted at all.
    /// </summary>
    private Dictionary<string, object> CollectColorSpaces(PdfDictionary resources, PdfPageBase page)
    {
        Dictionary<string, object> dictionary = new Dictionary<string, object>();
        // Keyed by the resolved target object, so two names that point to the same indirect object
        // share one ColorSpaceDefinition; the cache lives only for this call.
        Dictionary<PdfObject, ColorSpaceDefinition> cache = new Dictionary<PdfObject, ColorSpaceDefinition>();
        if (resources == null)
        {
            return dictionary;
        }
        PdfObject entry = resources.Get(PdfNamedAction.DecodeString("n2nXDssX", 14));
        if (entry != null)
        {
            PdfDictionary colorSpaces = null;
            // The container may be an indirect reference or an inline dictionary; anything else
            // leaves colorSpaces null and the loop is skipped.
            if (entry is PdfReference)
            {
                colorSpaces = ((PdfReference)entry).GetObject() as PdfDictionary;
            }
            else
            {
                colorSpaces = entry as PdfDictionary;
            }
            if (colorSpaces != null)
            {
                foreach (KeyValuePair<PdfName, PdfObject> item in colorSpaces.GetItems())
                {
                    if (item.Value is PdfReference)
                    {
                        PdfReference reference = (PdfReference)item.Value;
                        // A cache hit adds the earlier definition under the new name and skips
                        // normalising the target again.
                        if (cache.ContainsKey(reference.GetObject()))
                        {
                            dictionary.Add(item.Key.GetValue(), cache[reference.GetObject()]);
                            continue;
                        }
                        PdfDictionary resolved = reference.GetObject() as PdfDictionary;
                        // The resolved target is normalised before the definition is built from
                        // it; it is cast to PdfDictionary, so the target is expected to be a
                        // dictionary.
                        resolved.Normalize();
                        ColorSpaceDefinition definition = new ColorSpaceDefinition(page, reference.GetObject());
                        dictionary.Add(item.Key.GetValue(), definition);
                        cache.Add(reference.GetObject(), definition);
                    }
                    else
                    {
                        // Inline values are wrapped directly and are not cached, so equal inline
                        // values get separate definitions.
                        dictionary.Add(item.Key.GetValue(), new ColorSpaceDefinition(page, item.Value));
                    }
                }
            }
        }
        // The page's own entry is read from the page dictionary, not from the resources, and is
        // treated as an indirect reference on the next step.
        PdfObject pageEntry = page.Dictionary.Get(PdfNamedAction.DecodeString("n2nXDssX", 14));
        if (pageEntry == null)
        {
            return dictionary;
        }
        // InheritableDictionary is asked for the same index-14 key inside the resolved dictionary,
        // and the lookup stops quietly when no dictionary is found.
        entry = new InheritableDictionary((pageEntry as PdfReference).GetObject() as PdfDictionary).Get(PdfNamedAction.DecodeString("n2nXDssX", 14));
        if (entry == null)
        {
            return dictionary;
        }
        PdfDictionary inherited = entry as PdfDictionary;
        if (inherited == null)
        {
            return dictionary;
        }
        foreach (KeyValuePair<PdfName, PdfObject> item2 in inherited.GetItems())
        {
            // Unlike the first loop, a referenced entry here is stored as the resolved raw object
            // rather than as a ColorSpaceDefinition, so callers can receive either type from this
            // method.
            if (item2.Value is PdfReference)
            {
                dictionary.Add(item2.Key.GetValue(), ((PdfReference)item2.Value).GetObject());
            }
            else
            {
                dictionary.Add(item2.Key.GetValue(), new ColorSpaceDefinition(page, item2.Value));
            }
        }
        return dictionary;
    }

    /// <summary>
    /// Wraps every entry of the resources' index-1 dictionary in a ColorSpaceDefinition, resolving
    /// one level of reference first. If the container is neither a dictionary nor a reference to
    /// one, the result is empty.
    /// </summary>
    internal static Dictionary<string, object> CollectAnnotations(PdfDictionary resources, PdfPageBase page)
    {
        Dictionary<string, object> dictionary = new Dictionary<string, object>();
        PdfDictionary entries = null;
        if (resources != null)
        {
            PdfObject entry = resources.Get(PdfNamedAction.DecodeString("n2nXDssX", 1));
            if (entry is PdfDictionary)
            {
                entries = (PdfDictionary)entry;
            }
            else if (entry is PdfReference && ((PdfReference)entry).GetObject() is PdfDictionary)
            {
                entries = (PdfDictionary)((PdfReference)entry).GetObject();
            }
            if (entries != null)
            {
                // Keys come from the PdfName values; a duplicate name would make Dictionary.Add
                // throw.
                foreach (KeyValuePair<PdfName, PdfObject> item in entries.GetItems())
                {
                    if (item.Value is PdfReference)
                    {
                        dictionary.Add(item.Key.GetValue(), new ColorSpaceDefinition(page, ((PdfReference)item.Value).GetObject()));
                    }
                    else
                    {
                        dictionary.Add(item.Key.GetValue(), new ColorSpaceDefinition(page, item.Value));
                    }
                }
            }
        }
        return dictionary;
    }

    /// <summary>
    /// Builds a FormRenderer for each named entry of the resources' index-7 dictionary, passing the
    /// entry's name along with its dictionary. Referenced entries also carry the reference's flags
    /// into the renderer.
    /// </summary>
    internal static Dictionary<string, object> CollectFieldEntries(PdfDictionary resources)
    {
        Dictionary<string, object> dictionary = new Dictionary<string, object>();
        if (resources != null && resources.ContainsKey(PdfNamedAction.DecodeString("n2nXDssX", 7)))
        {
            PdfObject container = null;
            // A non-dictionary entry is assumed to be a reference and resolved once; the result is
            // used only if it is a dictionary.
            if (resources.Get(PdfNamedAction.DecodeString("n2nXDssX", 7)) is PdfDictionary)
            {
                container = resources.Get(PdfNamedAction.DecodeString("n2nXDssX", 7));
            }
            else
            {
                container = (resources.Get(PdfNamedAction.DecodeString("n2nXDssX", 7)) as PdfReference).GetObject();
            }
            if (container is PdfDictionary)
            {
                foreach (KeyValuePair<PdfName, PdfObject> item in ((PdfDictionary)container).GetItems())
                {
                    PdfReference reference = null;
                    PdfDictionary field = null;
                    FormRenderer renderer = null;
                    // An inline value that is not a dictionary becomes null through the as cast
                    // and is still passed to FormRenderer.
                    if (!(item.Value is PdfReference))
                    {
                        field = item.Value as PdfDictionary;
                        dictionary.Add(item.Key.GetValue(), new FormRenderer(field, item.Key.GetValue()));
                        continue;
                    }
                    reference = item.Value as PdfReference;
                    field = reference.GetObject() as PdfDictionary;
                    renderer = new FormRenderer(field, item.Key.GetValue());
                    // Flags are copied only when PdfFlags.NotEqual reports the reference's flags
                    // differ from null; the nullable value is narrowed to int.
                    if (PdfFlags.NotEqual(reference.GetFlags(), null))
                    {
                        renderer.SetFlags((int)reference.GetFlags().Value);
                    }
                    dictionary.Add(item.Key.GetValue(), renderer);
                }
            }
        }
        return dictionary;
    }

    /// <summary>
    /// Builds a FormRenderer for each entry of the index-19 dictionary of parent, resolving
    /// references up to two levels deep. An entry whose reference cannot be resolved to a
    /// dictionary gets a FormRenderer over a fresh empty dictionary.
    /// </summary>
    internal Dictionary<string, object> CollectKidFields(PdfDictionary parent)
    {
        Dictionary<string, object> dictionary = new Dictionary<string, object>();
        Dictionary<PdfName, PdfObject> items = null;
        if (parent != null && parent.ContainsKey(PdfNamedAction.DecodeString("n2nXDssX", 19)))
        {
            PdfObject container = null;
            if (parent.Get(PdfNamedAction.DecodeString("n2nXDssX", 19)) is PdfDictionary)
            {
                container = parent.Get(PdfNamedAction.DecodeString("n2nXDssX", 19));
            }
            else
            {
                container = (parent.Get(PdfNamedAction.DecodeString("n2nXDssX", 19)) as PdfReference).GetObject();
            }
            if (container is PdfDictionary)
            {
                items = ((PdfDictionary)container).GetItems();
                foreach (KeyValuePair<PdfName, PdfObject> item in items)
                {
                    PdfReference reference = null;
                    // Starts as an empty dictionary so that a reference with a negative object
                    // number, or one resolving to something else, still yields a renderer.
                    PdfDictionary field = new PdfDictionary();
                    PdfObject resolved = null;
                    if (!(item.Value is PdfReference))
                    {
                        field = item.Value as PdfDictionary;
                        dictionary.Add(item.Key.GetValue(), new FormRenderer(field, item.Key.GetValue()));
                        continue;
                    }
                    reference = item.Value as PdfReference;
                    // Only references with a non-negative object number are resolved; the others
                    // keep the empty dictionary set above.
                    if (reference.ObjectNumber >= 0)
                    {
                        resolved = reference.GetObject();
                        if (resolved is PdfDictionary)
                        {
                            field = resolved as PdfDictionary;
                        }
                        else if (resolved is PdfReference)
                        {
                            field = ((PdfReference)resolved).GetObject() as PdfDictionary;
                        }
                    }
                    // Inline entries were handled by the continue branch above, so every entry
                    // reaching this point came from a reference.
                    dictionary.Add(item.Key.GetValue(), new FormRenderer(field, item.Key.GetValue()));
                }
            }
        }
        return dictionary;
    }

    /// <summary>
    /// Like CollectKidFields but for the index-10 key: inline entries are skipped, and every
    /// reference is resolved without an object-number check, up to two levels.
    /// </summary>
    internal Dictionary<string, object> CollectChildFields(PdfDictionary parent)
    {
        Dictionary<string, object> dictionary = new Dictionary<string, object>();
        Dictionary<PdfName, PdfObject> items = null;
        if (parent != null && parent.ContainsKey(PdfNamedAction.DecodeString("n2nXDssX", 10)))
        {
            PdfObject container = null;
            if (parent.Get(PdfNamedAction.DecodeString("n2nXDssX", 10)) is PdfDictionary)
            {
                container = parent.Get(PdfNamedAction.DecodeString("n2nXDssX", 10));
            }
            else
            {
                container = (parent.Get(PdfNamedAction.DecodeString("n2nXDssX", 10)) as PdfReference).GetObject();
            }
            if (container is PdfDictionary)
            {
                items = ((PdfDictionary)container).GetItems();
                foreach (KeyValuePair<PdfName, PdfObject> item in items)
                {
                    PdfReference reference = null;
                    PdfDictionary field = new PdfDictionary();
                    PdfObject resolved = null;
                    // Only indirect references produce a renderer here, so inline values never
                    // appear in the result.
                    if (!(item.Value is PdfReference))
                    {
                        continue;
                    }
                    reference = item.Value as PdfReference;
                    // If the resolved object is neither a dictionary nor a reference, field keeps
                    // its fresh empty dictionary.
                    resolved = reference.GetObject();
                    if (resolved is PdfDictionary)
                    {
                        field = resolved as PdfDictionary;
                    }
                    else if (resolved is PdfReference)
                    {
                        field = ((PdfReference)resolved).GetObject() as PdfDictionary;
                    }
                    dictionary.Add(item.Key.GetValue(), new FormRenderer(field, item.Key.GetValue()));
                }
            }
        }
        return dictionary;
    }

    /// <summary>
    /// Collects the page resources and, when the form needs appearances, creates a default appearance for each field
    /// </summary>
    public ResourceDictionary BuildAppearance(PdfPageBase page)
    {
        // Every collector below adds into this single instance; MergeInto returns the same object
        // it is given.
        ResourceDictionary result = new ResourceDictionary();
        PdfDictionary resources = page.GetResources();
        PdfArray annotations = page.GetAnnotationsArray();
        // Appearance generation runs before the merges, so the flag it adds to result comes before
        // every collected entry.
        if (page.Document is PdfLoadedDocument && page.Document.Form != null && page.Document.Form.NeedAppearances)
        {
            this.GenerateFieldAppearances(annotations, page.Document.Catalog, result);
        }
        // The first three collectors read the page resources; the last two are also handed the
        // resources dictionary as their parent.
        result = MergeInto(result, CollectResourceEntry(resources, page));
        result = MergeInto(result, CollectColorSpaces(resources, page));
        result = MergeInto(result, CollectAnnotations(resources, page));
        result = MergeInto(result, CollectKidFields(resources));
        result = MergeInto(result, CollectChildFields(resources));
        // The page's annotation array is added under the same index-16 key that
        // CollectResourceEntry may also have used.
        if (annotations != null)
        {
            result.Add(PdfNamedAction.DecodeString("n2nXDssX", 16), annotations);
        }
        // Records each resources dictionary walked, so a chain that loops back stops instead of
        // repeating forever.
        HashSet<PdfDictionary> visited = new HashSet<PdfDictionary>();
        // Walks a chain: each round resolves the index-16 entry of resources, reads nested
        // resources from its items, then moves to that entry's own index-16 dictionary. Example:
        // resources A points to B, B's entry points to C; C becomes the next resources, and if C
        // were A the HashSet.Add check would end the loop.
        while (resources != null && visited.Add(resources) && resources.ContainsKey(PdfNamedAction.DecodeString("n2nXDssX", 16)))
        {
            PdfDictionary objects = null;
            if (resources.Get(PdfNamedAction.DecodeString("n2nXDssX", 16)) is PdfReference)
            {
                objects = ((PdfReference)resources.Get(PdfNamedAction.DecodeString("n2nXDssX", 16))).GetObject() as PdfDictionary;
            }
            else
            {
                objects = resources.Get(PdfNamedAction.DecodeString("n2nXDssX", 16)) as PdfDictionary;
            }
            // The next link is taken before the items are scanned; a missing or non-dictionary
            // entry sets resources to null and ends the loop after this round.
            resources = objects.Get(PdfNamedAction.DecodeString("n2nXDssX", 16)) as PdfDictionary;
            // Each item is resolved once if referenced; only items holding their own index-16
            // entry are scanned further.
            foreach (KeyValuePair<PdfName, PdfObject> item in objects.GetItems())
            {
                PdfDictionary element = null;
                if (item.Value is PdfReference)
                {
                    element = ((PdfReference)item.Value).GetObject() as PdfDictionary;
                }
                else
                {
                    element = item.Value as PdfDictionary;
                }
                if (!element.ContainsKey(PdfNamedAction.DecodeString("n2nXDssX", 16)))
                {
                    continue;
                }
                PdfDictionary nestedResources = null;
                if (element.Get(PdfNamedAction.DecodeString("n2nXDssX", 16)) is PdfReference)
                {
                    nestedResources = ((PdfReference)element.Get(PdfNamedAction.DecodeString("n2nXDssX", 16))).GetObject() as PdfDictionary;
                }
                else
                {
                    nestedResources = element.Get(PdfNamedAction.DecodeString("n2nXDssX", 16)) as PdfDictionary;
                }
                // Nested color spaces and field entries are merged with the same page, so names
                // already added earlier end up in result a second time through MergeInto.
                result = MergeInto(result, CollectColorSpaces(nestedResources, page));
                result = MergeInto(result, CollectFieldEntries(nestedResources));
            }
        }
        return result;
    }

    /// <summary>
    /// Tokenises an appearance string as a content stream and records, for recognised operators,
    /// their operands as PdfString values in a new dictionary. Depending on which key the cleaned
    /// operator matches, it keeps the first operand, all operands joined with a decoded separator,
    /// or the first two operands. Unrecognised operators are ignored, and an empty string yields an
    /// empty dictionary.
    /// </summary>
    private PdfDictionary ParseDefaultAppearance(string appearance)
    {
        PdfDictionary dictionary = new PdfDictionary();
        // Bytes are produced with the platform default encoding, so characters outside that code
        // page may change before parsing.
        ContentStream contentStream = new ContentStream(Encoding.Default.GetBytes(appearance));
        ContentElementList elements = contentStream.GetElements();
        foreach (ContentToken item in elements)
        {
            string text = item.GetOperator();
            string[] operands = item.GetOperands();
            // The token is reset only after its operator and operands have been read into locals.
            item.Reset();
            char[] separators = this.delimiters;
            for (int i = 0; i < separators.Length; i++)
            {
                char c = separators[i];
                if (text.Contains(c.ToString()))
                {
                    text = text.Replace(c.ToString(), "");
                }
            }
            // After removing the delimiters, surrounding whitespace is trimmed so that padding
            // does not stop a match.
            string trimmed = text.Trim();
            if (trimmed == PdfNamedAction.DecodeString("n2nXDssX", 0))
            {
                // Operand-count checks stop index errors: one operand is needed for the first case
                // and two for the third.
                if (operands.Length > 0)
                {
                    dictionary.SetItem(new PdfName(PdfNamedAction.DecodeString("n2nXDssX", 0)), new PdfString(operands[0]));
                }
            }
            else if (trimmed == PdfNamedAction.DecodeString("n2nXDssX", 0))
            {
                dictionary.SetItem(new PdfName(PdfNamedAction.DecodeString("n2nXDssX", 0)), new PdfString(string.Join(PdfNamedAction.DecodeString("n2nXDssX", 0), operands)));
            }
            else if (trimmed == PdfNamedAction.DecodeString("n2nXDssX", 0))
            {
                if (operands.Length > 1)
                {
                    dictionary.SetItem(new PdfName(PdfNamedAction.DecodeString("n2nXDssX", 0)), new PdfString(operands[0]));
                    dictionary.SetItem(new PdfName(PdfNamedAction.DecodeString("n2nXDssX", 0)), new PdfString(operands[1]));
                }
            }
        }
        return dictionary;
    }

    /// <summary>
    /// Converts 1, 3 or 4 numeric strings to a Color; values of 1 or less are treated as fractions
    /// and scaled by 255. Any other count leaves the colour opaque black.
    /// </summary>
    private Color ParseColor(string[] components)
    {
        float[] values = new float[components.Length];
        for (int i = 0; i < components.Length; i++)
        {
            // float.Parse uses the current culture, so a decimal point may fail to parse where the
            // culture uses a comma; a non-numeric part throws.
            values[i] = float.Parse(components[i]);
        }
        int alpha = 255;
        int red = 0;
        int green = 0;
        int blue = 0;
        // One value is grey: "0.5" becomes 127.5, is truncated to 127, and sets red, green and
        // blue to 127.
        if (values.Length == 1)
        {
            if (values[0] <= 1f)
            {
                values[0] *= 255f;
            }
            int gray = (int)values[0];
            blue = gray;
            green = gray;
            red = gray;
        }
        // Three values are red, green, blue; they are scaled only when all three are at most 1, so
        // "1 0 0" becomes 255, 0, 0 while "128 64 32" is used as is.
        if (values.Length == 3)
        {
            if (values[0] <= 1f && values[1] <= 1f && values[2] <= 1f)
            {
                values[0] *= 255f;
                values[1] *= 255f;
                values[2] *= 255f;
            }
            red = (int)values[0];
            green = (int)values[1];
            blue = (int)values[2];
        }
        // Four values are read as alpha first, then red, green and blue, with the same all-or-none
        // scaling rule.
        if (values.Length == 4)
        {
            if (values[0] <= 1f && values[1] <= 1f && values[2] <= 1f && values[3] <= 1f)
            {
                values[0] *= 255f;
                values[1] *= 255f;
                values[2] *= 255f;
                values[3] *= 255f;
            }
            alpha = (int)values[0];
            red = (int)values[1];
            green = (int)values[2];
            blue = (int)values[3];
        }
        // Color.FromArgb throws for any component outside 0 to 255, such as an unscaled value of
        // 300.
        return Color.FromArgb(alpha, red, green, blue);
    }

    /// <summary>
    /// For each annotation that passes the type checks, it works out text, alignment, font and
    /// colour, then draws the text into a PdfTemplate and attaches it to the annotation as a new
    /// appearance dictionary. The form-level default appearance sets the fallback font name and
    /// colour; a field's own appearance string overrides the font name, size and colour.
    /// Annotations without a rectangle, with zero height, or without usable text or font are left
    /// unchanged.
    /// </summary>
    private void GenerateFieldAppearances(PdfArray annotations, PdfCatalog catalog, ResourceDictionary resources)
    {
        // No annotations means nothing is drawn and resources does not receive the flag added
        // below.
        if (annotations == null || annotations.GetCount() == 0)
        {
            return;
        }
        PdfDictionary acroForm = null;
        // The form dictionary may sit inline in the catalog or behind a reference; in other cases
        // it stays null.
        if (catalog.Get(PdfNamedAction.DecodeString("n2nXDssX", 4)) is PdfDictionary)
        {
            acroForm = catalog.Get(PdfNamedAction.DecodeString("n2nXDssX", 4)) as PdfDictionary;
        }
        else if (catalog.Get(PdfNamedAction.DecodeString("n2nXDssX", 4)) is PdfReference)
        {
            acroForm = ((PdfReference)catalog.Get(PdfNamedAction.DecodeString("n2nXDssX", 4))).GetObject() as PdfDictionary;
        }
        // When the form has no such string, defaultAppearance keeps whatever a previous call
        // stored in this instance.
        if (acroForm != null && acroForm.Get(PdfNamedAction.DecodeString("n2nXDssX", 4)) is PdfString)
        {
            defaultAppearance = ((PdfString)acroForm.Get(PdfNamedAction.DecodeString("n2nXDssX", 4))).GetValue();
        }
        // A PdfBoolean true is recorded in the output resources whenever there is at least one
        // annotation, even if nothing is drawn later.
        if (resources != null)
        {
            resources.Add(PdfNamedAction.DecodeString("n2nXDssX", 4), new PdfBoolean(true));
        }
        // Parsing the empty string yields an empty dictionary, which leaves the default font name
        // empty and the default colour Color.Empty.
        PdfDictionary formAppearance = this.ParseDefaultAppearance(defaultAppearance);
        PdfDictionary fieldAppearance = null;
        string defaultFontName = string.Empty;
        // A leading slash is trimmed so the font name can be passed to System.Drawing.Font.
        if (formAppearance.Get(PdfNamedAction.DecodeString("n2nXDssX", 4)) is PdfString)
        {
            defaultFontName = ((PdfString)formAppearance.Get(PdfNamedAction.DecodeString("n2nXDssX", 4))).GetValue().TrimStart('/');
        }
        Color defaultColor = Color.Empty;
        // The colour operands are split on single spaces; a double space yields an empty part and
        // float.Parse throws.
        if (formAppearance.Get(PdfNamedAction.DecodeString("n2nXDssX", 4)) is PdfString)
        {
            string[] components = ((PdfString)formAppearance.Get(PdfNamedAction.DecodeString("n2nXDssX", 4))).GetValue().Split(' ');
            defaultColor = this.ParseColor(components);
        }
        string text = string.Empty;
        string fontSize = PdfNamedAction.DecodeString("n2nXDssX", 4);
        Color fontColor = Color.Black;
        string fontName = string.Empty;
        RectangleF bounds = RectangleF.Empty;
        // One format object serves every annotation, so an alignment set for one field carries
        // into the next unless overwritten.
        PdfStringFormat pdfStringFormat = new PdfStringFormat();
        pdfStringFormat.LineAlignment = PdfVerticalAlignment.Middle;
        PdfStringFormat format = pdfStringFormat;
        int flags = 0;
        // Items are resolved one reference level; each is then used as a dictionary without a null
        // check.
        for (int i = 0; i < annotations.GetCount(); i++)
        {
            PdfDictionary field = null;
            if (annotations.GetItem(i) is PdfReference)
            {
                field = ((PdfReference)annotations.GetItem(i)).GetObject() as PdfDictionary;
            }
            else
            {
                field = annotations.GetItem(i) as PdfDictionary;
            }
            // Annotations whose index-4 name entry is missing or has a different value are
            // skipped.
            if (!(field.Get(PdfNamedAction.DecodeString("n2nXDssX", 4)) is PdfName) || ((PdfName)field.Get(PdfNamedAction.DecodeString("n2nXDssX", 4))).GetValue() != PdfNamedAction.DecodeString("n2nXDssX", 4))
            {
                continue;
            }
            if (!(field.Get(PdfNamedAction.DecodeString("n2nXDssX", 4)) is PdfName))
            {
                continue;
            }
            // When the name matches, the text comes from the field's string entry; a field without
            // it is skipped.
            if (((PdfName)field.Get(PdfNamedAction.DecodeString("n2nXDssX", 4))).GetValue() == PdfNamedAction.DecodeString("n2nXDssX", 4))
            {
                if (!(field.Get(PdfNamedAction.DecodeString("n2nXDssX", 4)) is PdfString))
                {
                    continue;
                }
                text = ((PdfString)field.Get(PdfNamedAction.DecodeString("n2nXDssX", 4))).GetValue();
            }
            // Quadding 0, 1 and 2 map to left, centre and right; any other number leaves the
            // alignment of the previous field.
            int quadding = 0;
            if (field.ContainsKey(PdfNamedAction.DecodeString("n2nXDssX", 4)) && field.Get(PdfNamedAction.DecodeString("n2nXDssX", 4)) is PdfNumber)
            {
                quadding = ((PdfNumber)field.Get(PdfNamedAction.DecodeString("n2nXDssX", 4))).GetIntValue();
            }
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
            // Flags are read when present as a number and kept in the shared variable across
            // iterations.
            if (field.ContainsKey(PdfNamedAction.DecodeString("n2nXDssX", 4)) && field.Get(PdfNamedAction.DecodeString("n2nXDssX", 4)) is PdfNumber)
            {
                flags = ((PdfNumber)field.Get(PdfNamedAction.DecodeString("n2nXDssX", 4))).GetIntValue();
                // Bit 4096 moves the text to the top; middle alignment is never restored for later
                // fields in this call.
                if ((flags & 4096) == 4096)
                {
                    format.LineAlignment = PdfVerticalAlignment.Top;
                }
            }
            // For matching fields, the selected value is looked up in the options table and, when
            // found, replaces the text with the option's paired value, or with empty text if that
            // value is not a string.
            if ((field.Get(PdfNamedAction.DecodeString("n2nXDssX", 4)) as PdfName).GetValue() == PdfNamedAction.DecodeString("n2nXDssX", 4))
            {
                string selected = string.Empty;
                Dictionary<string, PdfObject> options = null;
                if (field.Get(PdfNamedAction.DecodeString("n2nXDssX", 4)) is PdfString)
                {
                    selected = ((PdfString)field.Get(PdfNamedAction.DecodeString("n2nXDssX", 4))).GetValue();
                }
                else if (field.Get(PdfNamedAction.DecodeString("n2nXDssX", 4)) is PdfReference)
                {
                    selected = (((PdfReference)field.Get(PdfNamedAction.DecodeString("n2nXDssX", 4))).GetObject() as PdfString).GetValue();
                }
                if (!string.IsNullOrEmpty(selected))
                {
                    // ParseOptions turns the options array into a map from each pair's first
                    // string to its second item.
                    options = this.ParseOptions(field.Get(PdfNamedAction.DecodeString("n2nXDssX", 4)));
                    if (options != null && options.ContainsKey(selected))
                    {
                        if (options[selected] is PdfString)
                        {
                            text = ((PdfString)options[selected]).GetValue();
                        }
                        else
                        {
                            text = string.Empty;
                        }
                    }
                }
            }
            // The field's rectangle array is required; without it no appearance is drawn.
            if (!(field.Get(PdfNamedAction.DecodeString("n2nXDssX", 4)) is PdfArray))
            {
                continue;
            }
            // A rectangle with zero height is skipped, because the default font size below is
            // derived from it.
            bounds = ((PdfArray)field.Get(PdfNamedAction.DecodeString("n2nXDssX", 4))).ToRectangle();
            if (bounds.Size.Height == 0f)
            {
                continue;
            }
            // A field's own appearance string is parsed; the result stays in fieldAppearance for
            // later fields too.
            if (field.Get(PdfNamedAction.DecodeString("n2nXDssX", 4)) is PdfString)
            {
                string appearanceString = ((PdfString)field.Get(PdfNamedAction.DecodeString("n2nXDssX", 4))).GetValue();
                fieldAppearance = this.ParseDefaultAppearance(appearanceString);
            }
            // Each parsed value is cast with as and used at once, so a missing entry throws here.
            if (fieldAppearance != null)
            {
                fontName = (fieldAppearance.Get(PdfNamedAction.DecodeString("n2nXDssX", 4)) as PdfString).GetValue().TrimStart('/');
                fontSize = (fieldAppearance.Get(PdfNamedAction.DecodeString("n2nXDssX", 4)) as PdfString).GetValue();
                fontColor = this.ParseColor((fieldAppearance.Get(PdfNamedAction.DecodeString("n2nXDssX", 4)) as PdfString).GetValue().Split(' '));
            }
            Font font = null;
            PdfSolidBrush brush = new PdfSolidBrush(new PdfRGBColor(defaultColor));
            // With an appearance string, the parsed size is used; a size that parses to 0 leaves
            // font null, which stops drawing below.
            if (field.Get(PdfNamedAction.DecodeString("n2nXDssX", 4)) is PdfString)
            {
                if (float.Parse(fontSize) != 0f)
                {
                    font = new Font(fontName, float.Parse(fontSize));
                }
                brush = new PdfSolidBrush(new PdfRGBColor(fontColor));
            }
            else
            {
                // Without an appearance string the size is 85% of the rectangle height: a height
                // of 20 gives a 17-point font.
                font = new Font(defaultFontName, bounds.Size.Height * 0.85f);
                brush = new PdfSolidBrush(new PdfRGBColor(defaultColor));
            }
            // The drawing box starts at the template origin and is 2.1 units taller than the
            // field: a height of 20 gives 22.1.
            RectangleF rect = new RectangleF(0f, 0f, bounds.Width, bounds.Height + 2.1f);
            // Drawing needs text, a font name and a size; fontName is set only from a parsed field
            // appearance.
            if (!string.IsNullOrEmpty(text) && !string.IsNullOrEmpty(fontName) && !string.IsNullOrEmpty(fontSize) && font != null)
            {
                // A PdfTrueTypeFont is built from the System.Drawing font before the text is drawn
                // into a template the size of the rectangle.
                PdfTrueTypeFont trueTypeFont = new PdfTrueTypeFont(font, true);
                PdfTemplate pdfTemplate = new PdfTemplate(bounds.Size, false);
                pdfTemplate.Graphics.StreamWriter.BeginMarkedContent(PdfNamedAction.DecodeString("n2nXDssX", 4));
                pdfTemplate.Graphics.SaveGraphicsState();
                pdfTemplate.Graphics.DrawString(text, trueTypeFont, brush, rect, format);
                pdfTemplate.Graphics.StreamWriter.EndMarkedContent();
                PdfDictionary appearance = new PdfDictionary();
                // The template is wrapped in a PdfReference inside a new dictionary, which
                // replaces the field's existing entry under that key.
                appearance.SetItem(PdfNamedAction.DecodeString("n2nXDssX", 4), new PdfReference((IPdfContainer)pdfTemplate));
                field.SetItem(PdfNamedAction.DecodeString("n2nXDssX", 4), appearance);
            }
            // Per-field values are cleared so the next annotation does not reuse this field's
            // text, font name, size or colour.
            text = string.Empty;
            fontName = string.Empty;
            fontSize = string.Empty;
            fontColor = Color.Empty;
            // The System.Drawing font is disposed after the template has been drawn.
            if (font != null)
            {
                font.Dispose();
            }
        }
    }

    /// <summary>
    /// Turns an options array into a map from each inner pair's first string to its second item. A
    /// missing, empty or non-array input yields an empty map.
    /// </summary>
    private Dictionary<string, PdfObject> ParseOptions(PdfObject options)
    {
        Dictionary<string, PdfObject> dictionary = new Dictionary<string, PdfObject>();
        PdfArray array = null;
        if (options is PdfReference)
        {
            array = ((PdfReference)options).GetObject() as PdfArray;
        }
        else if (options is PdfArray)
        {
            array = options as PdfArray;
        }
        if (array == null || array.GetCount() <= 0)
        {
            return dictionary;
        }
        for (int i = 0; i < array.GetCount(); i++)
        {
            // Only nested arrays count; plain strings in the options array are skipped. Example:
            // [[(a) (Apple)]] maps "a" to the PdfString Apple.
            if (array.GetItem(i) is PdfArray)
            {
                PdfArray pair = array.GetItem(i) as PdfArray;
                // The inner array must hold a string first and a second item; Dictionary.Add
                // throws if two pairs share the same first string.
                dictionary.Add((pair.GetItem(0) as PdfString).GetValue(), pair.GetItem(1));
            }
        }
        return dictionary;
    }

    /// <summary>
    /// Adds every entry to the target and returns the same target, so calls can be chained as in
    /// BuildAppearance.
    /// </summary>
    internal static ResourceDictionary MergeInto(ResourceDictionary target, Dictionary<string, object> entries)
    {
        foreach (KeyValuePair<string, object> item in entries)
        {
            target.Add(item.Key, item.Value);
        }
        return target;
    }

    #region Singleton

    /// <summary>
    /// Returns the shared instance, creating it on first use.
    /// </summary>
    public static FormAppearanceBuilder GetInstance()
    {
        // The null check happens before the lock is taken, and the assignment happens inside it.
        if (instance == null)
        {
            bool lockTaken = false;
            try
            {
                // lockTaken records whether Monitor.Enter succeeded, so the finally block releases
                // only a lock that was actually taken.
                Monitor.Enter(syncRoot, ref lockTaken);
                instance = new FormAppearanceBuilder();
            }
            finally
            {
                if (lockTaken)
                {
                    Monitor.Exit(syncRoot);
                }
            }
        }
        return instance;
    }

    #endregion
}
