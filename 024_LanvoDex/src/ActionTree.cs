/*
 * Keeps one scope's PDF resources (fonts, shadings, patterns, graphics states and images) in
 * sorted lists, creating each on demand and later writing it out. Drawing code asks for a resource
 * through the Get or Create methods, which register it so the later writing steps find it. Fonts
 * and alpha graphics states are reused by a lookup key, while shadings, patterns and
 * CreateExtGState make a new object on each call. Images are shared document-wide through the
 * context's document-level instance. After drawing, WriteAllResources writes the name-to-reference
 * dictionaries and WriteResources writes the objects themselves, both in the same fixed type
 * order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Internal.Rendering;

internal class ActionTree
{
    private PdfWriterContext _context;
    /// <summary>
    /// Shared by all instances; maps each resource type to its name and key, and is filled once by
    /// the static constructor.
    /// </summary>
    private static Hashtable _typeInfos;

    /// <summary>
    /// Fonts are keyed by the string from GetFontKey, while the other four lists are keyed by
    /// object number, and enumeration follows that sorted key order.
    /// </summary>
    private SortedList _fonts = new SortedList();

    private SortedList _patterns = new SortedList();

    private SortedList _extGStates = new SortedList();

    private SortedList _xObjects = new SortedList();

    private SortedList _shadings = new SortedList();

    private Hashtable _objects = new Hashtable();

    /// <summary>
    /// Holds both graphics-state keys, which start with "2:" or ":", and image keys, which start
    /// with "@", so the two kinds never collide in one dictionary. Image entries are only read and
    /// written on the document-level instance.
    /// </summary>
    private Dictionary<string, Object> _cache = new Dictionary<string, Object>();

    internal ActionTree(PdfWriterContext context)
    {
        _context = context;
    }

    internal int GetResourceCount(PdfResourceType type)
    {
        return GetResources(type).Count;
    }

    internal PdfObject GetResourceAt(PdfResourceType type, int index)
    {
        // The index follows the sorted key order of the list, not the order in which resources
        // were added.
        return (PdfObject)GetResources(type).GetByIndex(index);
    }

    internal FontBase2 GetFont(string fontName, FontStyle fontStyle, bool unicode)
    {
        // For example, Arial in bold with unicode gives "Arial:1:True", since FontStyle.Bold is 1.
        string key = GetFontKey(fontName, fontStyle, unicode);
        SortedList oResources = GetResources(PdfResourceType.Font);
        // The SortedList indexer yields null for an unknown key, and that null is what triggers
        // creation of the font.
        FontBase2 oResource = (FontBase2)oResources[key];
        if (oResource == null)
        {
            oResource = FontBase2.Create(_context, fontName, fontStyle, unicode);
            oResources.Add(key, oResource);
        }
        return oResource;
    }

    internal ResourceWriter GetShading(BrushRecord brush)
    {
        ArcElement shading = brush as ArcElement;
        // Only ArcElement brushes produce a shading; any other brush returns null and registers
        // nothing.
        if (shading == null) return null;
        ResourceWriter shadingResource = new ResourceWriter(_context, shading);
        SortedList resources = GetResources(PdfResourceType.Shading);
        // SortedList.Add throws if the object number is already present, so each call must produce
        // a new object.
        resources.Add(shadingResource.GetObjectNumber(), shadingResource);
        return shadingResource;
    }

    internal PatternResource GetPattern(BrushRecord brush)
    {
        // No lookup is done, so each call creates and registers a fresh pattern.
        PatternResource patternResource = PatternResource.Create(brush, _context);

        SortedList resources = GetResources(PdfResourceType.Pattern);
        resources.Add(patternResource.GetObjectNumber(), patternResource);
        return patternResource;
    }

    internal PatternColor CreateExtGState()
    {
        PatternColor oBlendMode = new PatternColor(_context);

        SortedList resources = GetResources(PdfResourceType.ExtGState);
        resources.Add(oBlendMode.GetObjectNumber(), oBlendMode);
        return oBlendMode;
    }

    internal PatternColor GetExtGStateByAlpha(float alphaFill, bool blending)
    {
        // This shortcut fixes the stroke alpha at 1.
        return GetOrCreateExtGState(alphaFill, blending, 1, false);
    }

    internal PatternColor GetOrCreateExtGState(float alphaFill, bool blending, float alphaStroke, bool isstroke)
    {
        PatternColor resource;
        SortedList resources;
        string key;
        key = string.Empty;
        // Alpha values are rounded to four decimals in the key, so nearly equal alphas share one
        // graphics state. Without blending, alphaStroke 1 and alphaFill 0.5 give the key
        // "2:1:0.5"; with blending only alphaFill goes into the key, as ":0.5:".
        if (!blending)
        {
            key = string.Concat("2:", Math.Round((double)alphaStroke, 4), ":", Math.Round((double)alphaFill, 4));
        }
        else
        {
            key = string.Concat(":", Math.Round((double)alphaFill, 4), ":");
        }

        if (_cache.ContainsKey(key))
        {
            resource = _cache[key] as PatternColor;
            return resource;
        }

        resource = new PatternColor(_context);

        resources = GetResources(PdfResourceType.ExtGState);

        if (!blending)
        {
            resource.SetFillAlpha(alphaFill);

            resource.SetStrokeAlpha(alphaStroke);
        }
        else
        {
            // In blending mode the given alpha is applied to stroking, while filling stays fully
            // opaque.
            resource.SetStrokeAlpha(alphaFill);

            resource.SetFillAlpha(1f);
        }

        // The resource is cached before it is registered, so later calls with the same key return
        // this instance without adding a duplicate to the list.
        _cache[key] = resource;

        resources.Add(resource.GetObjectNumber(), resource);
        return resource;
    }

    internal EmbeddedImageWriter GetXObject(BrushImageBase image)
    {
        EmbeddedImageWriter resource = null;

        // Images are cached in the document-level instance, so one image object is written once
        // even when many pages draw it.
        ActionTree oDocument = _context.GetDocumentResources();

        string key = GetImageKey(image);
        if (oDocument._cache.ContainsKey(key))
        {
            resource = (EmbeddedImageWriter)oDocument._cache[key];
        }
        else
        {
            resource = new EmbeddedImageWriter(_context, image);
            oDocument._cache[key] = resource;

            oDocument._xObjects.Add(resource.GetObjectNumber(), resource);
        }
        // Each scope also lists the image so its own resource dictionary can reference it. The
        // check prevents a duplicate Add, which matters when this instance is the document-level
        // one itself.
        if (!_xObjects.ContainsKey(resource.GetObjectNumber()))
        {
            _xObjects.Add(resource.GetObjectNumber(), resource);
        }
        return resource;
    }

    internal EmbeddedImageWriter GetXObjectAt(BrushImageBase image, long objectCollectionIndex)
    {
        return GetXObject(image);
    }

    /// <summary>
    /// Writes only the name-to-reference dictionaries, in the fixed order Font, Shading, Pattern,
    /// ExtGState, XObject.
    /// </summary>
    internal void WriteAllResources(ContentWriter writer)
    {
        WriteResourceDictionary(PdfResourceType.Font, writer);
        WriteResourceDictionary(PdfResourceType.Shading, writer);
        WriteResourceDictionary(PdfResourceType.Pattern, writer);
        WriteResourceDictionary(PdfResourceType.ExtGState, writer);
        WriteResourceDictionary(PdfResourceType.XObject, writer);
    }

    internal void WriteResources(ContentWriter writer)
    {
        WriteResourcesOptional(writer, true);
    }

    /// <summary>
    /// Writes the full data of each resource object in the same type order, and passing false
    /// leaves the images out.
    /// </summary>
    internal void WriteResourcesOptional(ContentWriter writer, bool includeXObjects)
    {
        WriteResourceObjects(PdfResourceType.Font, writer);
        WriteResourceObjects(PdfResourceType.Shading, writer);
        WriteResourceObjects(PdfResourceType.Pattern, writer);
        WriteResourceObjects(PdfResourceType.ExtGState, writer);
        if (includeXObjects)
        {
            WriteResourceObjects(PdfResourceType.XObject, writer);
        }
    }

    private void WriteResourceDictionary(PdfResourceType type, ContentWriter writer)
    {
        SortedList resources = GetResources(type);
        // A type with no resources writes nothing at all, not even an empty dictionary.
        if (resources.Count == 0)
            return;
        writer.WriteEntry("", GetResourceName(type));
        writer.BeginDictionary();
        foreach (DictionaryEntry e in resources)
        {
            PdfObject resource = (PdfObject)e.Value;
            // Each entry is named "n" followed by the object number, so object 12 becomes n12.
            writer.WriteEntry(string.Format("n{0}", resource.GetObjectNumber()), resource.GetReference());
        }
        writer.EndDictionary();
    }

    private void WriteResourceObjects(PdfResourceType type, ContentWriter writer)
    {
        SortedList resources = GetResources(type);
        if (resources.Count == 0)
            return;

        foreach (DictionaryEntry e in resources)
        {
            PdfObject resource = (PdfObject)e.Value;
            resource.WriteData(writer);
        }
    }

    internal static string GetResourceName(PdfResourceType resourceType)
    {
        return ((Holder)_typeInfos[resourceType]).Name;
    }

    internal static string GetResourceKey(PdfResourceType resourceType)
    {
        return ((Holder)_typeInfos[resourceType]).Key;
    }

    private static string GetFontKey(string fontName, FontStyle fontStyle, bool unicode)
    {
        return string.Format("{0}:{1}:{2}", fontName, (int)fontStyle, unicode);
    }

    private static string GetImageKey(BrushImageBase image)
    {
        string key;
        key = "@" + image.GetImageId();
        return key;
    }

    private SortedList GetResources(PdfResourceType type)
    {
        switch(type)
        {
            case PdfResourceType.Font:
                return _fonts;
            case PdfResourceType.Pattern:
                return _patterns;
            case PdfResourceType.ExtGState:
                return _extGStates;
            case PdfResourceType.XObject:
                return _xObjects;
            case PdfResourceType.Shading:
                return _shadings;
            default:
                // Any type outside the five handled here is rejected.
                throw new Exception("Invalid resource type");
        }
    }

    static ActionTree()
    {
        _typeInfos = new Hashtable();
        _typeInfos.Add(PdfResourceType.Font, new Holder("Font", "F"));
        _typeInfos.Add(PdfResourceType.Pattern, new Holder("Pattern", "P"));
        _typeInfos.Add(PdfResourceType.ExtGState, new Holder("ExtGState", "GS"));
        _typeInfos.Add(PdfResourceType.XObject, new Holder("XObject", "XObj"));
        _typeInfos.Add(PdfResourceType.Shading, new Holder("Shading", "Sh"));
    }
}
