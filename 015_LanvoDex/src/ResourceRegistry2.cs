/*
 * Keeps the named resources of a render context in one sorted list per resource type and writes
 * them out. Each add method builds a resource, which takes its name from CountOf for its type, and
 * then adds it, so the next resource of that type gets the following number. Output is two passes
 * in the fixed order Font, Shading, Pattern, ExtGState, XObject. WriteAllDictionaries writes the
 * name-to-key dictionaries, and WriteAllEntries has each resource write its own object.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Internal.Rendering;
using System;
using System.Collections;
using System.Drawing;

internal class ResourceRegistry2
{
    private RenderContext context;

    /// <summary>
    /// Fonts are keyed by MakeFontKey, so a repeated font request finds the existing entry; the
    /// other lists are keyed by each resource's Name(). Lists order string keys with the default
    /// comparer, so for the same prefix a name ending in 10 sorts before one ending in 2. Writing
    /// and GetAt follow that sorted order, not insertion order.
    /// </summary>
    private SortedList fonts = new SortedList();

    private SortedList patterns = new SortedList();

    private SortedList extGStates = new SortedList();

    private SortedList xObjects = new SortedList();

    private SortedList shadings = new SortedList();

    /// <summary>
    /// Maps a caller-supplied id to the image writer built for it, so GetOrAddXObjectById gives one
    /// XObject per id, while AddXObject always adds a new one.
    /// </summary>
    private Hashtable xObjectsById = new Hashtable();

    /// <summary>
    /// Filled once by the static constructor with a NamePair for each of the five resource types;
    /// None has no entry.
    /// </summary>
    private static Hashtable typeNames;

    internal ResourceRegistry2(RenderContext context)
    {
        this.context = context;
    }

    /// <summary>
    /// Throws through GetList for None or any type outside the five lists, which is why
    /// NamedResource calls it only for typed resources.
    /// </summary>
    internal int CountOf(PdfResourceType type)
    {
        return this.GetList(type).Count;
    }

    /// <summary>
    /// The index counts positions in the list's sorted key order.
    /// </summary>
    internal NamedResource GetAt(PdfResourceType type, int index)
    {
        return (NamedResource)this.GetList(type).GetByIndex(index);
    }

    internal FontResource GetOrAddFont(string fontName, FontStyle style, bool embed)
    {
        string key = ResourceRegistry2.MakeFontKey(fontName, style, embed);
        SortedList sortedList = this.GetList(PdfResourceType.Font);
        // SortedList's indexer returns null for a missing key, which selects the create-and-add
        // branch.
        FontResource font = (FontResource)sortedList[key];
        if (font == null)
        {
            font = FontResource.Create(this.context, fontName, style, embed);
            sortedList.Add(key, font);
        }
        return font;
    }

    internal ShadingResource GetOrAddShading(PsBrush brush)
    {
        // Brushes other than LinearGradientBrush2 give null and add nothing; each gradient brush
        // builds and adds a new shading without looking for an equal one.
        LinearGradientBrush2 gradient = brush as LinearGradientBrush2;
        if (gradient == null)
        {
            return null;
        }
        ShadingResource shading = new ShadingResource(this.context, gradient);
        this.GetList(PdfResourceType.Shading).Add(shading.Name(), shading);
        return shading;
    }

    internal BrushPatternBase GetOrAddPattern(PsBrush brush)
    {
        // Every call adds a new pattern; SortedList.Add throws if its Name() is already a key.
        BrushPatternBase pattern = BrushPatternBase.CreateFromSource(brush, this.context);
        this.GetList(PdfResourceType.Pattern).Add(pattern.Name(), pattern);
        return pattern;
    }

    internal ExtGStateResource CreateExtGState()
    {
        ExtGStateResource state = new ExtGStateResource(this.context);
        this.GetList(PdfResourceType.ExtGState).Add(state.Name(), state);
        return state;
    }

    /// <summary>
    /// Looks for a state whose ScaleX, or ScaleY when useScaleX is false, equals value by
    /// float.Equals, and returns it without adding anything; only the chosen axis is compared.
    /// Otherwise a new state gets value on that axis and is added. float.Equals treats NaN as equal
    /// to NaN, so a NaN request reuses an earlier NaN state.
    /// </summary>
    internal ExtGStateResource FindExtGState(float value, bool useScaleX)
    {
        ExtGStateResource state = null;
        SortedList sortedList = this.GetList(PdfResourceType.ExtGState);
        IEnumerator enumerator = sortedList.GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                ExtGStateResource candidate = (ExtGStateResource)((DictionaryEntry)enumerator.Current).Value;
                if (useScaleX && value.Equals(candidate.ScaleX()))
                {
                    state = candidate;
                    return state;
                }
                if (!useScaleX && value.Equals(candidate.ScaleY()))
                {
                    state = candidate;
                    return state;
                }
            }
        }
        finally
        {
            IDisposable disposable = enumerator as IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }
        }
        if (state == null)
        {
            state = new ExtGStateResource(this.context);
        }
        if (useScaleX)
        {
            state.ScaleX(value);
        }
        else
        {
            state.ScaleY(value);
        }
        // Reached only when no existing state matched, so only the new state is added here.
        sortedList.Add(state.Name(), state);
        return state;
    }

    internal ImageObjectWriter AddXObject(ImageData2 image)
    {
        SortedList sortedList = this.GetList(PdfResourceType.XObject);
        ImageObjectWriter xObject = new ImageObjectWriter(this.context, image);
        sortedList.Add(xObject.Name(), xObject);
        return xObject;
    }

    internal ImageObjectWriter GetOrAddXObjectById(ImageData2 image, long id)
    {
        SortedList sortedList = this.GetList(PdfResourceType.XObject);
        // The first request for an id builds the writer, stores it under the id and adds it by
        // name. Later requests return the stored writer even if a different image is passed.
        if (!this.xObjectsById.ContainsKey(id))
        {
            ImageObjectWriter xObject = new ImageObjectWriter(this.context, image);
            this.xObjectsById[id] = xObject;
            sortedList.Add(xObject.Name(), xObject);
            return xObject;
        }
        return (ImageObjectWriter)this.xObjectsById[id];
    }

    internal void WriteAllDictionaries(XrefWriter writer)
    {
        this.WriteDictionary(PdfResourceType.Font, writer);
        this.WriteDictionary(PdfResourceType.Shading, writer);
        this.WriteDictionary(PdfResourceType.Pattern, writer);
        this.WriteDictionary(PdfResourceType.ExtGState, writer);
        this.WriteDictionary(PdfResourceType.XObject, writer);
    }

    internal void WriteAllEntries(XrefWriter writer)
    {
        this.WriteEntries(PdfResourceType.Font, writer);
        this.WriteEntries(PdfResourceType.Shading, writer);
        this.WriteEntries(PdfResourceType.Pattern, writer);
        this.WriteEntries(PdfResourceType.ExtGState, writer);
        this.WriteEntries(PdfResourceType.XObject, writer);
    }

    private void WriteDictionary(PdfResourceType type, XrefWriter writer)
    {
        SortedList sortedList = this.GetList(type);
        // A type with no resources writes nothing, not even an empty dictionary.
        if (sortedList.Count == 0)
        {
            return;
        }
        writer.WriteFormatted(LanvoDex.Actions.PdfNamedAction.b("", 12), ResourceRegistry2.GetTypeName(type));
        writer.WriteStartObject();
        foreach (DictionaryEntry dictionaryEntry in sortedList)
        {
            NamedResource resource = (NamedResource)dictionaryEntry.Value;
            // Each entry maps the resource's formatted name to its Key(), the index-based string
            // from NamedResource.
            writer.WriteNamedValue(string.Format(LanvoDex.Actions.PdfNamedAction.b("", 12), resource.Name()), resource.Key());
        }
        writer.WriteEndObject();
    }

    private void WriteEntries(PdfResourceType type, XrefWriter writer)
    {
        SortedList sortedList = this.GetList(type);
        if (sortedList.Count == 0)
        {
            return;
        }
        IEnumerator enumerator = sortedList.GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                NamedResource resource = (NamedResource)((DictionaryEntry)enumerator.Current).Value;
                resource.WriteTo(writer);
            }
        }
        finally
        {
            IDisposable disposable = enumerator as IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }
        }
    }

    internal static string GetTypeName(PdfResourceType type)
    {
        // The cast needs an entry for the type, and only the five types added in the static
        // constructor have one.
        return ((NamePair)ResourceRegistry2.typeNames[type]).Key;
    }

    internal static string GetTypePrefix(PdfResourceType type)
    {
        return ((NamePair)ResourceRegistry2.typeNames[type]).Value;
    }

    private static string MakeFontKey(string fontName, FontStyle style, bool embed)
    {
        // Style goes in as its integer value and embed as a flag, so the same font name with
        // another style or embed setting gets its own resource.
        return string.Format(LanvoDex.Actions.PdfNamedAction.b("", 17), fontName, (int)style, embed);
    }

    private SortedList GetList(PdfResourceType type)
    {
        switch (type)
        {
            case PdfResourceType.Font:
                return this.fonts;
            case PdfResourceType.Pattern:
                return this.patterns;
            case PdfResourceType.ExtGState:
                return this.extGStates;
            case PdfResourceType.XObject:
                return this.xObjects;
            case PdfResourceType.Shading:
                return this.shadings;
            default:
                throw new Exception(LanvoDex.Actions.PdfNamedAction.b("", 9));
        }
    }

    /// <summary>
    /// Runs before the first use of ResourceRegistry2, so GetTypePrefix is ready when NamedResource
    /// names a resource.
    /// </summary>
    static ResourceRegistry2()
    {
        ResourceRegistry2.typeNames = new Hashtable();
        ResourceRegistry2.typeNames.Add(PdfResourceType.Font, new NamePair(LanvoDex.Actions.PdfNamedAction.b("", 12), LanvoDex.Actions.PdfNamedAction.b("", 12)));
        ResourceRegistry2.typeNames.Add(PdfResourceType.Pattern, new NamePair(LanvoDex.Actions.PdfNamedAction.b("", 12), LanvoDex.Actions.PdfNamedAction.b("", 12)));
        ResourceRegistry2.typeNames.Add(PdfResourceType.ExtGState, new NamePair(LanvoDex.Actions.PdfNamedAction.b("", 12), LanvoDex.Actions.PdfNamedAction.b("", 12)));
        ResourceRegistry2.typeNames.Add(PdfResourceType.XObject, new NamePair(LanvoDex.Actions.PdfNamedAction.b("", 12), LanvoDex.Actions.PdfNamedAction.b("", 12)));
        ResourceRegistry2.typeNames.Add(PdfResourceType.Shading, new NamePair(LanvoDex.Actions.PdfNamedAction.b("", 12), LanvoDex.Actions.PdfNamedAction.b("", 12)));
    }
}
