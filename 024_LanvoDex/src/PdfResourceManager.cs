/*
 * Keeps the page-level resources (fonts, shadings, patterns, graphics states and images) in five
 * SortedLists and writes them out. The Get and Create methods build each resource and register it
 * in its list. Fonts are reused by a name-style-flag key, graphics states by an opacity key and
 * images by the brush's cache key, while shadings, patterns and states from CreateGraphicsState
 * are new on every call. Images go through the instance returned by host.HostResources(), so one
 * image object serves every manager that shares that host. WriteResources writes the
 * name-to-reference dictionaries, and WriteResourceSet emits the resource objects themselves.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;

internal class PdfResourceManager
{
    private HostAdapterOwner host;
    /// <summary>
    /// The static constructor fills this once with one ResourceTypeInfo per supported type;
    /// GetResourceTypeName reads its uot field and GetResourceTypePrefix reads its uou field.
    /// </summary>
    private static Hashtable resourceTypes;
    private SortedList fonts = new SortedList();
    private SortedList patterns = new SortedList();
    private SortedList graphicsStates = new SortedList();
    private SortedList xObjects = new SortedList();
    private SortedList shadings = new SortedList();
    private Hashtable resourceTable = new Hashtable();
    /// <summary>
    /// Holds graphics states under opacity keys that start with a slash and, on the host's
    /// instance, images under keys that start with imageBrush, so the two kinds never collide.
    /// </summary>
    private Dictionary<string, object> resourceCache = new Dictionary<string, object>();

    internal PdfResourceManager(HostAdapterOwner owner)
    {
        this.host = owner;
    }

    internal int GetResourceCount(LanvoDex.General.Paper.Drawing.Rendering.Internal.Rendering.PdfResourceType type)
    {
        return this.GetResourceList(type).Count;
    }

    internal ResourceObject GetResourceAt(LanvoDex.General.Paper.Drawing.Rendering.Internal.Rendering.PdfResourceType type, int index)
    {
        // The index counts in the list's sorted key order, not in insertion order.
        return (ResourceObject) this.GetResourceList(type).GetByIndex(index);
    }

    internal FontBase GetFont(string name, FontStyle style, bool flag)
    {
        string key = GetFontKey(name, style, flag);
        SortedList list = this.GetResourceList(LanvoDex.General.Paper.Drawing.Rendering.Internal.Rendering.PdfResourceType.Font);
        // The non-generic SortedList indexer yields null for an absent key, and that null drives
        // creation. As a key example, Arial, Bold (1) and true give Arial1True.
        FontBase font = (FontBase) list[key];
        if (font == null)
        {
            font = FontBase.__nb17ef6d19c7a5b1ee83b907c(this.host, name, style, flag);
            list.Add(key, font);
        }
        return font;
    }

    internal ShadingResource2 GetShading(BrushElement brush)
    {
        IRectangularGradientDescriptor gradient = brush as IRectangularGradientDescriptor;
        ShadingResource2 shading = null;
        if (gradient == null)
        {
            return null;
        }
        shading = new ShadingResource2(this.host, gradient);
        SortedList list = this.GetResourceList(LanvoDex.General.Paper.Drawing.Rendering.Internal.Rendering.PdfResourceType.Shading);
        // Add throws on a duplicate key, so each new shading's Name must differ from those already
        // listed; a brush that is not a rectangular gradient registers nothing.
        list.Add(shading.Name, shading);
        return shading;
    }

    internal PatternResource GetPattern(BrushElement brush)
    {
        PatternResource pattern = PatternResource.aewk(brush, this.host);
        SortedList list = this.GetResourceList(LanvoDex.General.Paper.Drawing.Rendering.Internal.Rendering.PdfResourceType.Pattern);
        // Patterns are not cached: every call creates and lists a new one, and a repeated
        // ResourceName makes Add throw.
        list.Add(pattern.ResourceName(), pattern);
        return pattern;
    }

    internal ScaledGraphicsState CreateGraphicsState()
    {
        ScaledGraphicsState state = new ScaledGraphicsState(this.host);
        SortedList list = this.GetResourceList(LanvoDex.General.Paper.Drawing.Rendering.Internal.Rendering.PdfResourceType.ExtGState);
        list.Add(state.Name, state);
        return state;
    }

    internal ScaledGraphicsState GetGraphicsState(float opacity, bool singleValue)
    {
        return this.GetGraphicsStateWith(opacity, singleValue, 1f, false);
    }

    internal ScaledGraphicsState GetGraphicsStateWith(float opacity, bool singleValue, float otherOpacity, bool option)
    {
        string key = string.Empty;
        ScaledGraphicsState state;
        // Opacities are rounded to four places before keying, so 0.50004 and 0.5 share one state,
        // and the number text follows the current culture. With opacity 0.5 and otherOpacity 0.25,
        // the two-value key is /FillOpacity0.25/StrokeOpacity0.5; with singleValue it is
        // /StrokeOpacity0.5/FillOpacity.
        if (!singleValue)
        {
            key = "/FillOpacity" + Math.Round((double) otherOpacity, 4) + "/StrokeOpacity" + Math.Round((double) opacity, 4);
        }
        else
        {
            key = "/StrokeOpacity" + Math.Round((double) opacity, 4) + "/FillOpacity";
        }
        if (this.resourceCache.ContainsKey(key))
        {
            return (this.resourceCache[key] as ScaledGraphicsState);
        }
        state = new ScaledGraphicsState(this.host);
        SortedList list = this.GetResourceList(LanvoDex.General.Paper.Drawing.Rendering.Internal.Rendering.PdfResourceType.ExtGState);
        if (!singleValue)
        {
            // Two-value states put opacity on Y and otherOpacity on X; single-value states put
            // opacity on X and fix Y at 1.
            state.SetScaleY(opacity);
            state.SetScaleX(otherOpacity);
        }
        else
        {
            state.SetScaleX(opacity);
            state.SetScaleY(1f);
        }
        this.resourceCache[key] = state;
        list.Add(state.Name, state);
        return state;
    }

    internal ImageResource3 GetImageResource(PatternBrush2 brush)
    {
        string key = GetImageKey(brush);
        ImageResource3 image = null;
        // The lookup and the first registration both happen on the host's instance, so each
        // distinct key yields one ImageResource3 across managers.
        if (this.host.HostResources().resourceCache.ContainsKey(key))
        {
            image = (ImageResource3) this.host.HostResources().resourceCache[key];
        }
        else
        {
            image = new ImageResource3(this.host, brush);
            this.host.HostResources().resourceCache[key] = image;
            this.host.HostResources().xObjects.Add(image.ResourceName(), image);
        }
        // Lists the shared image here as well; the check also avoids a second Add, which would
        // throw, when this manager is itself the host's instance.
        if (!this.xObjects.ContainsKey(image.ResourceName()))
        {
            this.xObjects.Add(image.ResourceName(), image);
        }
        return image;
    }

    internal ImageResource3 GetImageResourceById(PatternBrush2 brush, long id)
    {
        return this.GetImageResource(brush);
    }

    internal void WriteResources(ContentWriter writer)
    {
        // The order is fixed as Font, Shading, Pattern, ExtGState, XObject, and each type with no
        // entries is left out entirely.
        this.WriteResourceDictionary(LanvoDex.General.Paper.Drawing.Rendering.Internal.Rendering.PdfResourceType.Font, writer);
        this.WriteResourceDictionary(LanvoDex.General.Paper.Drawing.Rendering.Internal.Rendering.PdfResourceType.Shading, writer);
        this.WriteResourceDictionary(LanvoDex.General.Paper.Drawing.Rendering.Internal.Rendering.PdfResourceType.Pattern, writer);
        this.WriteResourceDictionary(LanvoDex.General.Paper.Drawing.Rendering.Internal.Rendering.PdfResourceType.ExtGState, writer);
        this.WriteResourceDictionary(LanvoDex.General.Paper.Drawing.Rendering.Internal.Rendering.PdfResourceType.XObject, writer);
    }

    internal void WriteAllResources(ContentWriter writer)
    {
        this.WriteResourceSet(writer, true);
    }

    /// <summary>
    /// Passing false leaves XObject objects unemitted while still writing the other four types in
    /// the same order.
    /// </summary>
    internal void WriteResourceSet(ContentWriter writer, bool includeXObjects)
    {
        this.EmitResourceObjects(LanvoDex.General.Paper.Drawing.Rendering.Internal.Rendering.PdfResourceType.Font, writer);
        this.EmitResourceObjects(LanvoDex.General.Paper.Drawing.Rendering.Internal.Rendering.PdfResourceType.Shading, writer);
        this.EmitResourceObjects(LanvoDex.General.Paper.Drawing.Rendering.Internal.Rendering.PdfResourceType.Pattern, writer);
        this.EmitResourceObjects(LanvoDex.General.Paper.Drawing.Rendering.Internal.Rendering.PdfResourceType.ExtGState, writer);
        if (includeXObjects)
        {
            this.EmitResourceObjects(LanvoDex.General.Paper.Drawing.Rendering.Internal.Rendering.PdfResourceType.XObject, writer);
        }
    }

    private void WriteResourceDictionary(LanvoDex.General.Paper.Drawing.Rendering.Internal.Rendering.PdfResourceType type, ContentWriter writer)
    {
        SortedList list = this.GetResourceList(type);
        if (list.Count == 0)
        {
            return;
        }
        // Writes the type's uot string as a key, then one entry per resource between adlq and
        // adlo, pairing the resource's Name with its IndexKey. Entries come in sorted key order,
        // and for fonts that key is the font key rather than the Name.
        writer.adlk("/{0} ", (object) GetResourceTypeName(type));
        writer.adlq();
        foreach (DictionaryEntry entry in list)
        {
            ResourceObject resource = (ResourceObject) entry.Value;
            writer.adlp(string.Format("/{0} ", resource.Name), resource.IndexKey());
        }
        writer.adlo();
    }

    private void EmitResourceObjects(LanvoDex.General.Paper.Drawing.Rendering.Internal.Rendering.PdfResourceType type, ContentWriter writer)
    {
        SortedList list = this.GetResourceList(type);
        if (list.Count == 0)
        {
            return;
        }
        foreach (DictionaryEntry entry in list)
        {
            ResourceObject resource = (ResourceObject) entry.Value;
            resource.Emit(writer);
        }
    }

    internal static string GetResourceTypeName(LanvoDex.General.Paper.Drawing.Rendering.Internal.Rendering.PdfResourceType type)
    {
        // Every type the static constructor registers resolves here; any other value finds null
        // and fails on the field access.
        return ((ResourceTypeInfo) resourceTypes[type]).uot;
    }

    internal static string GetResourceTypePrefix(LanvoDex.General.Paper.Drawing.Rendering.Internal.Rendering.PdfResourceType type)
    {
        return ((ResourceTypeInfo) resourceTypes[type]).uou;
    }

    private static string GetFontKey(string name, FontStyle style, bool flag)
    {
        // Concatenates without separators, so Arial, Regular (0) and false give Arial0False.
        return (name + ((int) style) + flag);
    }

    private static string GetImageKey(PatternBrush2 brush)
    {
        return "imageBrush" + brush.GetCacheKey();
    }

    private SortedList GetResourceList(LanvoDex.General.Paper.Drawing.Rendering.Internal.Rendering.PdfResourceType type)
    {
        switch (type)
        {
            case LanvoDex.General.Paper.Drawing.Rendering.Internal.Rendering.PdfResourceType.Font:
                return this.fonts;

            case LanvoDex.General.Paper.Drawing.Rendering.Internal.Rendering.PdfResourceType.Pattern:
                return this.patterns;

            case LanvoDex.General.Paper.Drawing.Rendering.Internal.Rendering.PdfResourceType.ExtGState:
                return this.graphicsStates;

            case LanvoDex.General.Paper.Drawing.Rendering.Internal.Rendering.PdfResourceType.XObject:
                return this.xObjects;

            case LanvoDex.General.Paper.Drawing.Rendering.Internal.Rendering.PdfResourceType.Shading:
                return this.shadings;
        }
        // Any type outside the five handled lists throws, so every caller that passes a type
        // shares this failure.
        throw new Exception("Resource type not supported.");
    }

    static PdfResourceManager()
    {
        // Each entry pairs a one-letter string with a type word, such as F with Font; the two are
        // read back through uot and uou as ResourceTypeInfo assigns them.
        resourceTypes = new Hashtable();
        resourceTypes.Add(LanvoDex.General.Paper.Drawing.Rendering.Internal.Rendering.PdfResourceType.Font, new ResourceTypeInfo("F", "Font"));
        resourceTypes.Add(LanvoDex.General.Paper.Drawing.Rendering.Internal.Rendering.PdfResourceType.Pattern, new ResourceTypeInfo("p", "Pattern"));
        resourceTypes.Add(LanvoDex.General.Paper.Drawing.Rendering.Internal.Rendering.PdfResourceType.ExtGState, new ResourceTypeInfo("a", "ExtGState"));
        resourceTypes.Add(LanvoDex.General.Paper.Drawing.Rendering.Internal.Rendering.PdfResourceType.XObject, new ResourceTypeInfo("i", "XObject"));
        resourceTypes.Add(LanvoDex.General.Paper.Drawing.Rendering.Internal.Rendering.PdfResourceType.Shading, new ResourceTypeInfo("s", "Shading"));
    }
}
