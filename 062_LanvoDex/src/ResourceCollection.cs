/*
 * Collects the resources that PDF page content refers to. It keeps one sorted list per resource
 * type and writes them out in two passes. The Get methods reuse an existing entry: fonts by name,
 * style and embed flag, graphics states by alpha, and images by a caller-supplied key. The Create
 * methods always add a new entry. Callers add resources while drawing, then call WriteDictionary
 * to emit the name-to-reference map and WriteObjects to emit the objects, and both walk the types
 * in the same fixed order.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

using LanvoDex.Actions;
using LanvoDex.General.Paper.Drawing.Rendering.Internal.Rendering;

internal class ResourceCollection
{
    /// <summary>
    /// Shared context handed to every resource this collection creates.
    /// </summary>
    private FontContext2 context;
    /// <summary>
    /// Shared by all instances; maps each resource type to its dictionary key and name prefix,
    /// filled once by the static constructor.
    /// </summary>
    private static Hashtable resourceNames;
    /// <summary>
    /// Each list is keyed by the resource's GetName value, except fonts, which are keyed by
    /// GetFontKey. SortedList.Add throws on a duplicate key, so keys must be unique within a list.
    /// Enumeration and index order follow key order, not insertion order.
    /// </summary>
    private SortedList fonts = new SortedList();
    private SortedList patterns = new SortedList();
    private SortedList graphicsStates = new SortedList();
    private SortedList images = new SortedList();
    private SortedList shadings = new SortedList();
    /// <summary>
    /// Maps the caller's long image key to the ImageResource made for it, so GetImage returns the
    /// same object for the same key.
    /// </summary>
    private Hashtable imageCache = new Hashtable();

    internal ResourceCollection(FontContext2 context)
    {
        this.context = context;
    }

    internal int GetCount(PdfResourceType type)
    {
        return this.GetList(type).Count;
    }

    /// <summary>
    /// The index runs over the list in sorted key order; valid indexes are 0 to GetCount(type) - 1.
    /// </summary>
    internal PdfObject2 GetResource(PdfResourceType type, int index)
    {
        return (PdfObject2)this.GetList(type).GetByIndex(index);
    }

    internal FontResource GetFont(string fontName, FontStyle style, bool embed)
    {
        // Style is formatted as its integer value, so each distinct name, style and embed
        // combination gets its own font, and a second call with the same three values returns the
        // first FontResource.
        string text = ResourceCollection.GetFontKey(fontName, style, embed);
        SortedList sortedList = this.GetList(PdfResourceType.Font);
        FontResource font = (FontResource)sortedList[text];
        if (font == null)
        {
            font = FontResource.Create(this.context, fontName, style, embed);
            sortedList.Add(text, font);
        }
        return font;
    }

    internal ShadingResource CreateShading(BrushBase brush)
    {
        GradientBrush gradientBrush = brush as GradientBrush;
        // Only gradient brushes produce a shading; for any other brush, including null, nothing is
        // added and null is returned.
        if (gradientBrush == null)
        {
            return null;
        }
        ShadingResource shading = new ShadingResource(this.context, gradientBrush);
        SortedList sortedList = this.GetList(PdfResourceType.Shading);
        sortedList.Add(shading.GetName(), shading);
        return shading;
    }

    internal PatternResource CreatePattern(BrushBase brush)
    {
        // Unlike GetFont, no lookup is done, so each call adds a new pattern under its own name.
        PatternResource pattern = PatternResource.Create(brush, this.context);
        SortedList sortedList = this.GetList(PdfResourceType.Pattern);
        sortedList.Add(pattern.GetName(), pattern);
        return pattern;
    }

    internal GraphicsStateResource CreateGraphicsState()
    {
        GraphicsStateResource graphicsState = new GraphicsStateResource(this.context);
        SortedList sortedList = this.GetList(PdfResourceType.ExtGState);
        sortedList.Add(graphicsState.GetName(), graphicsState);
        return graphicsState;
    }

    internal GraphicsStateResource GetGraphicsState(float alpha, bool stroke)
    {
        SortedList sortedList = this.GetList(PdfResourceType.ExtGState);
        GraphicsStateResource graphicsState = null;
        // Linear search that compares only the alpha for the requested side, using exact float
        // equality: 0.5f matches 0.5f but not a nearby value. States added by CreateGraphicsState
        // are searched too.
        foreach (DictionaryEntry dictionaryEntry in sortedList)
        {
            GraphicsStateResource existing = (GraphicsStateResource)dictionaryEntry.Value;
            if (stroke)
            {
                if (existing.GetStrokeAlpha().Equals(alpha))
                {
                    return existing;
                }
            }
            else if (existing.GetFillAlpha().Equals(alpha))
            {
                return existing;
            }
        }
        // With no match, a new state is built with only the requested alpha set and stored, so the
        // next call with the same alpha and side finds it.
        graphicsState = new GraphicsStateResource(this.context);
        if (stroke)
        {
            graphicsState.SetStrokeAlpha(alpha);
        }
        else
        {
            graphicsState.SetFillAlpha(alpha);
        }
        sortedList.Add(graphicsState.GetName(), graphicsState);
        return graphicsState;
    }

    internal ImageResource CreateImage(ImageSource image)
    {
        // Bypasses imageCache, so passing the same image twice yields two separate XObject
        // entries.
        SortedList sortedList = this.GetList(PdfResourceType.XObject);
        ImageResource imageResource = new ImageResource(this.context, image);
        sortedList.Add(imageResource.GetName(), imageResource);
        return imageResource;
    }

    internal ImageResource GetImage(ImageSource image, long imageKey)
    {
        SortedList sortedList = this.GetList(PdfResourceType.XObject);
        // On a hit the cached resource is returned even if a different image is passed with the
        // same key; the key alone decides reuse.
        if (this.imageCache.ContainsKey(imageKey))
        {
            return (ImageResource)this.imageCache[imageKey];
        }
        ImageResource imageResource = new ImageResource(this.context, image);
        this.imageCache[imageKey] = imageResource;
        sortedList.Add(imageResource.GetName(), imageResource);
        return imageResource;
    }

    /// <summary>
    /// The type order here matches WriteObjects, and a type with no entries writes nothing.
    /// </summary>
    internal void WriteDictionary(CrossReferenceWriter writer)
    {
        this.WriteDictionary(PdfResourceType.Font, writer);
        this.WriteDictionary(PdfResourceType.Shading, writer);
        this.WriteDictionary(PdfResourceType.Pattern, writer);
        this.WriteDictionary(PdfResourceType.ExtGState, writer);
        this.WriteDictionary(PdfResourceType.XObject, writer);
    }

    internal void WriteObjects(CrossReferenceWriter writer)
    {
        this.WriteObjects(PdfResourceType.Font, writer);
        this.WriteObjects(PdfResourceType.Shading, writer);
        this.WriteObjects(PdfResourceType.Pattern, writer);
        this.WriteObjects(PdfResourceType.ExtGState, writer);
        this.WriteObjects(PdfResourceType.XObject, writer);
    }

    private void WriteDictionary(PdfResourceType type, CrossReferenceWriter writer)
    {
        SortedList sortedList = this.GetList(type);
        // For a non-empty list, writes the type's dictionary key, then one entry per resource
        // pairing its formatted name with its object reference, then closes the block.
        if (sortedList.Count > 0)
        {
            writer.WriteFormat(PdfNamedAction.DecryptString("", 4), ResourceCollection.GetDictionaryKey(type));
            writer.WriteDelimiter();
            foreach (DictionaryEntry dictionaryEntry in sortedList)
            {
                PdfObject2 resource = (PdfObject2)dictionaryEntry.Value;
                writer.WriteKeyValue(string.Format(PdfNamedAction.DecryptString("", 4), resource.GetName()), resource.get_ResourceKey());
            }
            writer.WriteSeparator();
        }
    }

    private void WriteObjects(PdfResourceType type, CrossReferenceWriter writer)
    {
        SortedList sortedList = this.GetList(type);
        if (sortedList.Count > 0)
        {
            // Each resource writes its own object, so output order within a type follows the
            // list's key order.
            foreach (DictionaryEntry dictionaryEntry in sortedList)
            {
                ((PdfObject2)dictionaryEntry.Value).Write(writer);
            }
        }
    }

    internal static string GetDictionaryKey(PdfResourceType type)
    {
        // The Hashtable returns null for an unregistered type, so reading Key then throws; the
        // five types registered in the static constructor match those GetList accepts.
        return ((ResourceTypeNames)ResourceCollection.resourceNames[type]).Key;
    }

    internal static string GetNamePrefix(PdfResourceType type)
    {
        return ((ResourceTypeNames)ResourceCollection.resourceNames[type]).Prefix;
    }

    private static string GetFontKey(string fontName, FontStyle style, bool embed)
    {
        return string.Format(PdfNamedAction.DecryptString("", 1), fontName, (int)style, embed);
    }

    /// <summary>
    /// Any type other than these five throws, so every method here that takes a type shares that
    /// precondition.
    /// </summary>
    private SortedList GetList(PdfResourceType type)
    {
        switch (type)
        {
        case PdfResourceType.Font:
            return this.fonts;
        case PdfResourceType.Pattern:
            return this.patterns;
        case PdfResourceType.ExtGState:
            return this.graphicsStates;
        case PdfResourceType.XObject:
            return this.images;
        case PdfResourceType.Shading:
            return this.shadings;
        default:
            throw new Exception(PdfNamedAction.DecryptString("", 13));
        }
    }
    /// <summary>
    /// Runs once before first use and registers a key and prefix for each of the five resource
    /// types.
    /// </summary>
    static ResourceCollection()
    {
        ResourceCollection.resourceNames = new Hashtable();
        ResourceCollection.resourceNames.Add(PdfResourceType.Font, new ResourceTypeNames(PdfNamedAction.DecryptString("", 9), PdfNamedAction.DecryptString("", 9)));
        ResourceCollection.resourceNames.Add(PdfResourceType.Pattern, new ResourceTypeNames(PdfNamedAction.DecryptString("", 9), PdfNamedAction.DecryptString("", 9)));
        ResourceCollection.resourceNames.Add(PdfResourceType.ExtGState, new ResourceTypeNames(PdfNamedAction.DecryptString("", 9), PdfNamedAction.DecryptString("", 9)));
        ResourceCollection.resourceNames.Add(PdfResourceType.XObject, new ResourceTypeNames(PdfNamedAction.DecryptString("", 9), PdfNamedAction.DecryptString("", 9)));
        ResourceCollection.resourceNames.Add(PdfResourceType.Shading, new ResourceTypeNames(PdfNamedAction.DecryptString("", 9), PdfNamedAction.DecryptString("", 9)));
    }
}
