/*
 * Gathers a page's resources for flattening and, when the document's form asks for regenerated
 * appearances, first draws new appearance templates for qualifying fields. FlattenFormFields is
 * the entry point: it may call DrawFieldAppearances, then runs five collectors over the page's
 * resource dictionary and merges their name-to-object maps into one ResourceSet, then walks a
 * chain of nested dictionaries and merges the entries found in their children. Each collector
 * reads one entry chosen by the name PdfNamedAction.b returns for a fixed number, resolves
 * references where needed, and wraps each value as PathData or ContentStream2.
 * DrawFieldAppearances relies on ParseAppearance and ParseColor, and it keeps the form-level
 * default appearance in an instance field that later calls reuse.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.Graphics;

internal sealed class FormFlattener
{
    /// <summary>
    /// Shared instance handed out by Instance; it stays null until the first call.
    /// </summary>
    private static FormFlattener instance;
    /// <summary>
    /// Lock object for Instance, created by the static constructor before any call can use it.
    /// </summary>
    private static object syncRoot;

    /// <summary>
    /// Default appearance string taken from the form dictionary. It is only overwritten when a form
    /// supplies a string, so a later document without one reuses the previous value.
    /// </summary>
    private string defaultAppearance = string.Empty;
    /// <summary>
    /// Characters removed from every operator name in ParseAppearance before the name is compared.
    /// </summary>
    private char[] bracketCharacters = new char[] { '(', ')', '[', ']', '<', '>' };

    public FormFlattener()
    {
    }

    static FormFlattener()
    {
        syncRoot = new object();
    }

    /// <summary>
    /// Takes the lock and builds the instance only on a call that sees it null, and returns the
    /// same object from then on.
    /// </summary>
    public static FormFlattener Instance()
    {
        if (instance == null)
        {
            lock (syncRoot)
            {
                instance = new FormFlattener();
            }
        }
        return instance;
    }

    /// <summary>
    /// Returns at most one entry: the raw value stored under the key-7 name, keyed by that same
    /// name and not unwrapped. The map is empty when the dictionary is null or has no such entry.
    /// </summary>
    private Dictionary<string, object> CollectDirectEntry(PdfDictionary dictionary, PdfPageBase page)
    {
        int key = 7;
        Dictionary<string, object> entries = new Dictionary<string, object>();
        if (dictionary == null)
        {
            return entries;
        }
        PdfObject2 value = dictionary.kjc(PdfNamedAction.b("", key));
        if (value == null)
        {
            return entries;
        }
        entries.Add(PdfNamedAction.b("", key), value);
        return entries;
    }

    /// <summary>
    /// Works in two phases. First it resolves the key-3 entry of the given dictionary (directly or
    /// through one reference) and wraps each item in PathData for the page. Then it looks the same
    /// key up in the page's own dictionary, wraps that value in PageResources and adds each item
    /// found there under the key again.
    /// </summary>
    private Dictionary<string, object> CollectPageEntries(PdfDictionary dictionary, PdfPageBase page)
    {
        int key = 3;
        Dictionary<string, object> entries = new Dictionary<string, object>();
        // Maps each resolved target object to its PathData, so that names A and B both referencing
        // object X receive the same PathData instance.
        Dictionary<PdfObject2, PathData> shared = new Dictionary<PdfObject2, PathData>();
        if (dictionary == null)
        {
            return entries;
        }
        PdfObject2 value = dictionary.kjc(PdfNamedAction.b("", key));
        if (value != null)
        {
            PdfDictionary items = value is PdfReference
                ? (value as PdfReference).amal() as PdfDictionary
                : value as PdfDictionary;
            if (items != null)
            {
                foreach (KeyValuePair<PdfName2, PdfObject2> item in items.Entries())
                {
                    if (!(item.Value is PdfReference))
                    {
                        entries.Add(item.Key.aeem(), new PathData(page, item.Value));
                        continue;
                    }
                    PdfReference reference = item.Value as PdfReference;
                    if (shared.ContainsKey(reference.amal()))
                    {
                        entries.Add(item.Key.aeem(), shared[reference.amal()]);
                        continue;
                    }
                    PdfDictionary target = reference.amal() as PdfDictionary;
                    // OnChanged runs only the first time a given target is seen, because later
                    // names pointing at it take the shared branch above.
                    target.OnChanged();
                    PathData data = new PathData(page, reference.amal());
                    entries.Add(item.Key.aeem(), data);
                    shared.Add(reference.amal(), data);
                }
            }
        }
        PdfObject2 pageValue = page.Dictionary.kjc(PdfNamedAction.b("", key));
        if (pageValue == null)
        {
            return entries;
        }
        // The page-level value is treated as a reference. It is resolved, wrapped in PageResources
        // and queried for the key again.
        value = new PageResources((pageValue as PdfReference).amal() as PdfDictionary).kjc(PdfNamedAction.b("", key));
        if (value == null)
        {
            return entries;
        }
        PdfDictionary pageItems = value as PdfDictionary;
        if (pageItems == null)
        {
            return entries;
        }
        // Both phases add to one map, and Dictionary.Add throws if a name from the first phase
        // appears here too.
        foreach (KeyValuePair<PdfName2, PdfObject2> item in pageItems.Entries())
        {
            if (item.Value is PdfDictionary)
            {
                entries.Add(item.Key.aeem(), (item.Value as PdfReference).amal());
            }
            entries.Add(item.Key.aeem(), new PathData(page, item.Value));
        }
        return entries;
    }

    /// <summary>
    /// Same lookup as the first phase of CollectPageEntries, but under the key-7 name. Every
    /// referenced item is resolved and wrapped on its own, with no sharing between names and no
    /// OnChanged call.
    /// </summary>
    internal static Dictionary<string, object> WrapKidEntries(PdfDictionary dictionary, PdfPageBase page)
    {
        int key = 7;
        Dictionary<string, object> entries = new Dictionary<string, object>();
        if (dictionary == null)
        {
            return entries;
        }
        PdfObject2 value = dictionary.kjc(PdfNamedAction.b("", key));
        if (value == null)
        {
            return entries;
        }
        PdfDictionary items = value is PdfReference
            ? (value as PdfReference).amal() as PdfDictionary
            : value as PdfDictionary;
        if (items == null)
        {
            return entries;
        }
        foreach (KeyValuePair<PdfName2, PdfObject2> item in items.Entries())
        {
            if (item.Value is PdfReference)
            {
                entries.Add(item.Key.aeem(), new PathData(page, (item.Value as PdfReference).amal()));
            }
            else
            {
                entries.Add(item.Key.aeem(), new PathData(page, item.Value));
            }
        }
        return entries;
    }

    /// <summary>
    /// Wraps each item of the key-18 entry in a ContentStream2 carrying the item's name. For
    /// referenced items whose aman() is non-null, its alzz value is passed to xzt as an int before
    /// the stream is added.
    /// </summary>
    internal static Dictionary<string, object> CollectTextEntries(PdfDictionary dictionary)
    {
        int key = 18;
        Dictionary<string, object> entries = new Dictionary<string, object>();
        if (dictionary == null)
        {
            return entries;
        }
        if (!dictionary.HasKey(PdfNamedAction.b("", key)))
        {
            return entries;
        }
        // A direct dictionary is used as it stands. Otherwise the value is treated as a reference
        // and resolved once.
        PdfObject2 value = dictionary.kjc(PdfNamedAction.b("", key)) is PdfDictionary
            ? dictionary.kjc(PdfNamedAction.b("", key))
            : (dictionary.kjc(PdfNamedAction.b("", key)) as PdfReference).amal();
        if (!(value is PdfDictionary))
        {
            return entries;
        }
        foreach (KeyValuePair<PdfName2, PdfObject2> item in ((PdfDictionary)value).Entries())
        {
            if (!(item.Value is PdfReference))
            {
                PdfDictionary content = item.Value as PdfDictionary;
                entries.Add(item.Key.aeem(), new ContentStream2(content, item.Key.aeem()));
                continue;
            }
            PdfReference reference = item.Value as PdfReference;
            PdfDictionary target = reference.amal() as PdfDictionary;
            ContentStream2 stream = new ContentStream2(target, item.Key.aeem());
            if (reference.aman() != (PdfName)null)
            {
                stream.xzt((int)reference.aman().alzz);
            }
            entries.Add(item.Key.aeem(), stream);
        }
        return entries;
    }

    /// <summary>
    /// Direct items are wrapped as they stand. Referenced items are resolved only when amah is zero
    /// or more, following up to two levels of reference.
    /// </summary>
    internal Dictionary<string, object> CollectNestedEntries(PdfDictionary dictionary)
    {
        int key = 17;
        Dictionary<string, object> entries = new Dictionary<string, object>();
        if (dictionary == null)
        {
            return entries;
        }
        if (!dictionary.HasKey(PdfNamedAction.b("", key)))
        {
            return entries;
        }
        PdfObject2 value = dictionary.kjc(PdfNamedAction.b("", key)) is PdfDictionary
            ? dictionary.kjc(PdfNamedAction.b("", key))
            : (dictionary.kjc(PdfNamedAction.b("", key)) as PdfReference).amal();
        if (!(value is PdfDictionary))
        {
            return entries;
        }
        Dictionary<PdfName2, PdfObject2> items = ((PdfDictionary)value).Entries();
        foreach (KeyValuePair<PdfName2, PdfObject2> item in items)
        {
            // This empty dictionary is what gets wrapped when a reference has a negative amah.
            // When the target is neither a dictionary nor a reference it is also used.
            PdfDictionary content = new PdfDictionary();
            if (!(item.Value is PdfReference))
            {
                content = item.Value as PdfDictionary;
                entries.Add(item.Key.aeem(), new ContentStream2(content, item.Key.aeem()));
                continue;
            }
            // Example: a reference with amah of -1 is not resolved, so its name maps to a
            // ContentStream2 over an empty dictionary.
            if ((item.Value as PdfReference).amah >= 0)
            {
                PdfObject2 target = (item.Value as PdfReference).amal();
                if (target is PdfDictionary)
                {
                    content = target as PdfDictionary;
                }
                else if (target is PdfReference)
                {
                    content = (target as PdfReference).amal() as PdfDictionary;
                }
            }
            entries.Add(item.Key.aeem(), new ContentStream2(content, item.Key.aeem()));
        }
        return entries;
    }

    /// <summary>
    /// Keeps only the items that are references, skipping direct values. Each target is resolved
    /// through up to two levels, with no amah check.
    /// </summary>
    internal Dictionary<string, object> CollectKidEntries(PdfDictionary dictionary)
    {
        int key = 13;
        Dictionary<string, object> entries = new Dictionary<string, object>();
        if (dictionary == null)
        {
            return entries;
        }
        if (!dictionary.HasKey(PdfNamedAction.b("", key)))
        {
            return entries;
        }
        PdfObject2 value = dictionary.kjc(PdfNamedAction.b("", key)) is PdfDictionary
            ? dictionary.kjc(PdfNamedAction.b("", key))
            : (dictionary.kjc(PdfNamedAction.b("", key)) as PdfReference).amal();
        if (!(value is PdfDictionary))
        {
            return entries;
        }
        Dictionary<PdfName2, PdfObject2> items = ((PdfDictionary)value).Entries();
        foreach (KeyValuePair<PdfName2, PdfObject2> item in items)
        {
            PdfDictionary content = new PdfDictionary();
            if (!(item.Value is PdfReference))
            {
                // Direct values never reach the result map here, unlike in CollectNestedEntries.
                continue;
            }
            PdfObject2 target = (item.Value as PdfReference).amal();
            if (target is PdfDictionary)
            {
                content = target as PdfDictionary;
            }
            else if (target is PdfReference)
            {
                content = (target as PdfReference).amal() as PdfDictionary;
            }
            entries.Add(item.Key.aeem(), new ContentStream2(content, item.Key.aeem()));
        }
        return entries;
    }

    /// <summary>
    /// The fixed merge order matters if anxw overwrites existing names, since a later collector's
    /// entry would then win. Only the page and text collectors run again for the nested children
    /// below.
    /// </summary>
    public ResourceSet FlattenFormFields(PdfPageBase page)
    {
        int key = 8;
        ResourceSet resourceSet = new ResourceSet();
        PdfDictionary resources = page.GetResources();
        PdfArray fields = page.bqg();
        // Appearances are regenerated only for PdfDocumentFile documents whose Form has
        // NeedAppearances set. That call also writes a true flag into resourceSet.
        if (page.Document is PdfDocumentFile && page.Document.Form != null && page.Document.Form.NeedAppearances)
        {
            this.DrawFieldAppearances(fields, page.Document.Catalog, resourceSet);
        }
        resourceSet = MergeEntries(resourceSet, CollectDirectEntry(resources, page));
        resourceSet = MergeEntries(resourceSet, CollectPageEntries(resources, page));
        resourceSet = MergeEntries(resourceSet, CollectTextEntries(resources));
        resourceSet = MergeEntries(resourceSet, CollectNestedEntries(resources));
        resourceSet = MergeEntries(resourceSet, CollectKidEntries(resources));
        if (fields != null)
        {
            // The page's field array, when there is one, goes into the set under the key-8 name.
            resourceSet.anxw(PdfNamedAction.b("", key), fields);
        }
        // Each pass resolves the key-8 entry into parent, advances resources to parent's own key-8
        // entry, and collects from every child of parent that has the key. The next link must be a
        // direct dictionary; anything else makes resources null and ends the loop.
        while (resources != null && resources.HasKey(PdfNamedAction.b("", key)))
        {
            PdfDictionary parent = resources.kjc(PdfNamedAction.b("", key)) is PdfReference
                ? (resources.kjc(PdfNamedAction.b("", key)) as PdfReference).amal() as PdfDictionary
                : resources.kjc(PdfNamedAction.b("", key)) as PdfDictionary;
            resources = parent.kjc(PdfNamedAction.b("", key)) as PdfDictionary;
            foreach (KeyValuePair<PdfName2, PdfObject2> item in parent.Entries())
            {
                PdfDictionary child = item.Value is PdfReference
                    ? (item.Value as PdfReference).amal() as PdfDictionary
                    : item.Value as PdfDictionary;
                // Children without a key-8 entry add nothing.
                if (!child.HasKey(PdfNamedAction.b("", key)))
                {
                    continue;
                }
                PdfDictionary childResources = child.kjc(PdfNamedAction.b("", key)) is PdfReference
                    ? (child.kjc(PdfNamedAction.b("", key)) as PdfReference).amal() as PdfDictionary
                    : child.kjc(PdfNamedAction.b("", key)) as PdfDictionary;
                resourceSet = MergeEntries(resourceSet, CollectPageEntries(childResources, page));
                resourceSet = MergeEntries(resourceSet, CollectTextEntries(childResources));
            }
        }
        return resourceSet;
    }

    /// <summary>
    /// Parses the appearance text as a content stream using Encoding.Default bytes. It matches each
    /// cleaned operator name against the key-14 names and stores the operands in the result. One
    /// branch stores the first operand, one joins all operands with a separator, and one stores the
    /// first two under two names. The matching branch needs that many operands.
    /// </summary>
    private PdfDictionary ParseAppearance(string appearance)
    {
        int key = 14;
        PdfDictionary result = new PdfDictionary();
        ContentStreamParser parser = new ContentStreamParser(Encoding.Default.GetBytes(appearance));
        ContentElementCollection elements = parser.ParseContent();
        foreach (ContentOperator element in elements)
        {
            string name = element.yal();
            string[] operands = element.yak();
            element.yam();
            char[] brackets = bracketCharacters;
            // Strips each bracket character from the name, so that "<ab>" becomes "ab" before
            // trimming.
            for (int index = 0; index < brackets.Length; index++)
            {
                char bracket = brackets[index];
                if (name.Contains(bracket.ToString()))
                {
                    name = name.Replace(bracket.ToString(), "");
                }
            }
            string operatorName = name.Trim();
            if (operatorName == PdfNamedAction.b("", key))
            {
                result.kjb(new PdfName2(PdfNamedAction.b("", key)), new PdfString(operands[0]));
            }
            else if (operatorName == PdfNamedAction.b("", key))
            {
                result.kjb(new PdfName2(PdfNamedAction.b("", key)), new PdfString(string.Join(PdfNamedAction.b("", key), operands)));
            }
            else if (operatorName == PdfNamedAction.b("", key))
            {
                result.kjb(new PdfName2(PdfNamedAction.b("", key)), new PdfString(operands[0]));
                result.kjb(new PdfName2(PdfNamedAction.b("", key)), new PdfString(operands[1]));
            }
        }
        return result;
    }

    /// <summary>
    /// Parses each part with float.Parse in the current culture. One value is read as gray, three
    /// as red, green and blue, and four as alpha, red, green and blue. Any other count gives opaque
    /// black.
    /// </summary>
    private Color ParseColor(string[] parts)
    {
        float[] values = new float[parts.Length];
        for (int index = 0; index < parts.Length; index++)
        {
            values[index] = float.Parse(parts[index]);
        }
        int alpha = 255;
        int red = 0;
        int green = 0;
        int blue = 0;
        if (values.Length == 1)
        {
            // Values of 1 or less are treated as fractions. For example "0.5" becomes 127.5 and
            // then gray 127, and "1" becomes white.
            if (values[0] <= 1f)
            {
                values[0] = values[0] * 255f;
            }
            int gray = (int)values[0];
            blue = gray;
            green = gray;
            red = gray;
        }
        else if (values.Length == 3)
        {
            // Components are only scaled when all of them are 1 or less. For example "1 0.5 128"
            // is not scaled and yields red 1, green 0 and blue 128.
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
        else if (values.Length == 4)
        {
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
        // Color.FromArgb throws when a component falls outside 0 to 255, as it would for "300".
        return Color.FromArgb(alpha, red, green, blue);
    }

    /// <summary>
    /// Reads the form dictionary from the catalog (direct or referenced) and records its appearance
    /// string. It marks resourceSet with true and takes the form-level font name and color from the
    /// parsed defaults. For each field that passes the name checks and has a rectangle of non-zero
    /// height, it builds a font and brush, draws the text into a PdfTemplate and stores a reference
    /// to it on the field.
    /// </summary>
    private void DrawFieldAppearances(PdfArray fields, DocumentCatalog catalog, ResourceSet resourceSet)
    {
        int key = 5;
        if (fields == null)
        {
            return;
        }
        if (fields.GetCount() == 0)
        {
            return;
        }
        PdfDictionary form = null;
        if (catalog.kjc(PdfNamedAction.b("", key)) is PdfDictionary)
        {
            form = catalog.kjc(PdfNamedAction.b("", key)) as PdfDictionary;
        }
        else if (catalog.kjc(PdfNamedAction.b("", key)) is PdfReference)
        {
            form = (catalog.kjc(PdfNamedAction.b("", key)) as PdfReference).amal() as PdfDictionary;
        }
        if (form != null && form.kjc(PdfNamedAction.b("", key)) is PdfString)
        {
            defaultAppearance = (form.kjc(PdfNamedAction.b("", key)) as PdfString).mqn();
        }
        if (resourceSet != null)
        {
            resourceSet.anxw(PdfNamedAction.b("", key), new PdfBoolean(true));
        }
        // Parsing still runs when defaultAppearance is empty. Then no entries are found, so
        // formFontName stays empty and formColor stays Color.Empty.
        PdfDictionary formAppearance = this.ParseAppearance(defaultAppearance);
        PdfDictionary fieldAppearance = null;
        string formFontName = string.Empty;
        if (formAppearance.kjc(PdfNamedAction.b("", key)) is PdfString)
        {
            formFontName = (formAppearance.kjc(PdfNamedAction.b("", key)) as PdfString).mqn().TrimStart(new char[] { '/' });
        }
        Color formColor = Color.Empty;
        if (formAppearance.kjc(PdfNamedAction.b("", key)) is PdfString)
        {
            string[] colorParts = (formAppearance.kjc(PdfNamedAction.b("", key)) as PdfString).mqn().Split(new char[] { ' ' });
            formColor = this.ParseColor(colorParts);
        }
        string text = string.Empty;
        string fontSize = PdfNamedAction.b("", key);
        Color textColor = Color.Black;
        string fontName = string.Empty;
        RectangleF bounds = RectangleF.Empty;
        // A single format object is shared by all fields. LineAlignment starts at Middle and is
        // never set back, so once one field switches it to Top, later fields keep Top.
        PdfStringFormat format = new PdfStringFormat();
        format.LineAlignment = PdfVerticalAlignment.Middle;
        for (int index = 0; index < fields.GetCount(); index++)
        {
            // A field entry may be a direct dictionary or a reference to one.
            PdfDictionary field = fields.apov(index) is PdfReference
                ? (fields.apov(index) as PdfReference).amal() as PdfDictionary
                : fields.apov(index) as PdfDictionary;
            // Fields whose name entries are missing or don't match are skipped without drawing.
            if (!(field.kjc(PdfNamedAction.b("", key)) is PdfName2))
            {
                continue;
            }
            if (!((field.kjc(PdfNamedAction.b("", key)) as PdfName2).aeem() == PdfNamedAction.b("", key)))
            {
                continue;
            }
            if (!(field.kjc(PdfNamedAction.b("", key)) is PdfName2))
            {
                continue;
            }
            // When this check fails, text stays empty because it was cleared at the end of the
            // previous field.
            if ((field.kjc(PdfNamedAction.b("", key)) as PdfName2).aeem() == PdfNamedAction.b("", key))
            {
                if (!(field.kjc(PdfNamedAction.b("", key)) is PdfString))
                {
                    continue;
                }
                text = (field.kjc(PdfNamedAction.b("", key)) as PdfString).mqn();
            }
            int alignment = 0;
            if (field.HasKey(PdfNamedAction.b("", key)) && field.kjc(PdfNamedAction.b("", key)) is PdfNumber)
            {
                alignment = (field.kjc(PdfNamedAction.b("", key)) as PdfNumber).aeea();
            }
            // Values 0, 1 and 2 map to left, center and right. Any other value leaves the
            // alignment from the previous field.
            switch (alignment)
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
            if (field.HasKey(PdfNamedAction.b("", key)) && field.kjc(PdfNamedAction.b("", key)) is PdfNumber)
            {
                int flags = (field.kjc(PdfNamedAction.b("", key)) as PdfNumber).aeea();
                // 4096 is 1 << 12, so only that single bit of the flags is tested.
                if ((flags & 4096) == 4096)
                {
                    format.LineAlignment = PdfVerticalAlignment.Top;
                }
            }
            // The field's value, either a direct string or a referenced one, is looked up in the
            // option pairs. For example, options [["a","Alpha"]] with value "a" change the text to
            // "Alpha", and a non-string display value gives empty text.
            if ((field.kjc(PdfNamedAction.b("", key)) as PdfName2).aeem() == PdfNamedAction.b("", key))
            {
                string value = string.Empty;
                if (field.kjc(PdfNamedAction.b("", key)) is PdfString)
                {
                    value = (field.kjc(PdfNamedAction.b("", key)) as PdfString).mqn();
                }
                else if (field.kjc(PdfNamedAction.b("", key)) is PdfReference)
                {
                    value = ((field.kjc(PdfNamedAction.b("", key)) as PdfReference).amal() as PdfString).mqn();
                }
                if (!string.IsNullOrEmpty(value))
                {
                    Dictionary<string, PdfObject2> options = this.GetOptions(field.kjc(PdfNamedAction.b("", key)));
                    if (options != null && options.ContainsKey(value))
                    {
                        text = options[value] is PdfString ? (options[value] as PdfString).mqn() : string.Empty;
                    }
                }
            }
            if (!(field.kjc(PdfNamedAction.b("", key)) is PdfArray))
            {
                continue;
            }
            // Fields with no rectangle array, or with a rectangle of zero height, are skipped
            // before any font is created.
            bounds = (field.kjc(PdfNamedAction.b("", key)) as PdfArray).ToRectangle();
            SizeF size = bounds.Size;
            if (size.Height == 0f)
            {
                continue;
            }
            if (field.kjc(PdfNamedAction.b("", key)) is PdfString)
            {
                fieldAppearance = this.ParseAppearance((field.kjc(PdfNamedAction.b("", key)) as PdfString).mqn());
            }
            // fieldAppearance is not cleared between fields, so a field without its own string
            // reuses the previous field's parsed entries. All three entries are read as strings.
            if (fieldAppearance != null)
            {
                fontName = (fieldAppearance.kjc(PdfNamedAction.b("", key)) as PdfString).mqn().TrimStart(new char[] { '/' });
                fontSize = (fieldAppearance.kjc(PdfNamedAction.b("", key)) as PdfString).mqn();
                textColor = this.ParseColor((fieldAppearance.kjc(PdfNamedAction.b("", key)) as PdfString).mqn().Split(new char[] { ' ' }));
            }
            Font font = null;
            PdfSolidBrush brush;
            // With a field-level string, a font is made only for a non-zero size. Otherwise the
            // form font is sized to 85% of the rectangle height (20 gives 17) and uses the form
            // color.
            if (field.kjc(PdfNamedAction.b("", key)) is PdfString)
            {
                if (float.Parse(fontSize) != 0f)
                {
                    font = new Font(fontName, float.Parse(fontSize));
                }
                brush = new PdfSolidBrush(new PdfRGBColor(textColor));
            }
            else
            {
                font = new Font(formFontName, bounds.Size.Height * 0.85f);
                brush = new PdfSolidBrush(new PdfRGBColor(formColor));
            }
            // The layout starts at the template origin and is 2.1 taller than the field, so a
            // height of 20 gives 22.1.
            RectangleF layout = new RectangleF(0f, 0f, bounds.Width, bounds.Height + 2.1f);
            // Drawing happens only when text, font name and size are all non-empty and a font
            // exists. In the form-font branch an empty fontName therefore prevents drawing.
            if (!string.IsNullOrEmpty(text) && !string.IsNullOrEmpty(fontName) && !string.IsNullOrEmpty(fontSize) && font != null)
            {
                PdfTrueTypeFont trueTypeFont = new PdfTrueTypeFont(font, true);
                PdfTemplate template = new PdfTemplate(bounds.Size, false);
                // xln with a name and xln() without one bracket the reset and DrawString calls on
                // the template's stream writer.
                template.Graphics.StreamWriter.xln(PdfNamedAction.b("", key));
                template.Graphics.awxu();
                template.Graphics.DrawString(text, trueTypeFont, brush, layout, format);
                template.Graphics.StreamWriter.xln();
                PdfDictionary appearance = new PdfDictionary();
                // The new dictionary holds a reference to the template and replaces the field's
                // existing entry under that name.
                appearance.SetValue(PdfNamedAction.b("", key), new PdfReference(template));
                field.SetValue(PdfNamedAction.b("", key), appearance);
            }
            // Per-field text, font name, size and color are cleared so the next field does not
            // inherit them. The font is disposed once the template has been drawn.
            text = string.Empty;
            fontName = string.Empty;
            fontSize = string.Empty;
            textColor = Color.Empty;
            if (font != null)
            {
                font.Dispose();
            }
        }
    }

    /// <summary>
    /// Builds a lookup from an option array given directly or through a reference. Only items that
    /// are arrays count: the first element's string is the key and the second element is the value.
    /// Each pair needs two elements, and a repeated key makes Dictionary.Add throw.
    /// </summary>
    private Dictionary<string, PdfObject2> GetOptions(PdfObject2 value)
    {
        Dictionary<string, PdfObject2> options = new Dictionary<string, PdfObject2>();
        PdfArray items = null;
        if (value is PdfReference)
        {
            items = (value as PdfReference).amal() as PdfArray;
        }
        else if (value is PdfArray)
        {
            items = value as PdfArray;
        }
        if (items == null)
        {
            return options;
        }
        if (items.GetCount() <= 0)
        {
            return options;
        }
        for (int index = 0; index < items.GetCount(); index++)
        {
            if (!(items.apov(index) is PdfArray))
            {
                continue;
            }
            PdfArray pair = items.apov(index) as PdfArray;
            options.Add((pair.apov(0) as PdfString).mqn(), pair.apov(1));
        }
        return options;
    }

    /// <summary>
    /// Passes every entry to anxw in enumeration order and returns the same ResourceSet object it
    /// was given, so callers' reassignments keep one instance.
    /// </summary>
    internal static ResourceSet MergeEntries(ResourceSet resourceSet, Dictionary<string, object> entries)
    {
        foreach (KeyValuePair<string, object> entry in entries)
        {
            resourceSet.anxw(entry.Key, entry.Value);
        }
        return resourceSet;
    }
}
