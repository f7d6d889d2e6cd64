/*
 * Keeps a PDF resource dictionary and gives out names for the objects placed in it. ResolveEntry
 * looks up a container's element in entryCache, a reverse map from object to name. BuildEntryCache
 * fills that map lazily from one sub-dictionary. On a miss, ResolveEntry makes a GUID name, caches
 * it and lets Register write a reference into a sub-dictionary chosen by the container's runtime
 * type. A second dictionary, namedEntries, holds name-to-object entries that are written back into
 * this dictionary when changed. AddResource, GetResource and RemoveResource give access to
 * sub-dictionaries by PdfResourceType.
 */
using System;
using System.Collections.Generic;
using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.ColorSpace;
using LanvoDex.Graphics;

internal class PdfResources : PdfDictionary
{
    #region Fields

    /// <summary>
    /// Reverse of the registered sub-dictionary: resolved object to the name it is stored under.
    /// BuildEntryCache builds it on first use and ResolveEntry adds to it.
    /// </summary>
    private Dictionary<PdfObject, PdfName> entryCache;

    /// <summary>
    /// Starts empty unless the constructor adopts an existing entry. SetNamedReference and
    /// RemoveNamedEntry store it back into this dictionary after each change.
    /// </summary>
    private PdfDictionary namedEntries = new PdfDictionary();

    #endregion

    #region Constructors

    internal PdfResources()
    {
    }

    /// <summary>
    /// The as cast leaves namedEntries null when the entry under PdfNamedAction.b("", 4) exists but
    /// is not a dictionary.
    /// </summary>
    internal PdfResources(PdfDictionary baseDictionary) : base(baseDictionary)
    {
        if (baseDictionary.ContainsKey(PdfNamedAction.b("", 4)))
        {
            this.namedEntries = baseDictionary[PdfNamedAction.b("", 4)] as PdfDictionary;
        }
    }

    #endregion

    #region Properties

    /// <summary>
    /// Every read goes through BuildEntryCache, which builds the map only once and then returns the
    /// same instance.
    /// </summary>
    private Dictionary<PdfObject, PdfName> EntryCache
    {
        get
        {
            return this.BuildEntryCache();
        }
    }

    public PdfObject this[string name, PdfResourceType type]
    {
        get
        {
            return this.GetResource(name, type);
        }
    }

    #endregion

    #region Methods

    /// <summary>
    /// Returns the same name for an element on every call and registers the element only the first
    /// time. For example, the first call with element E misses the cache, makes a GUID name, stores
    /// E under it and registers it. A second call with E returns that name unchanged. Keys are
    /// matched with Dictionary's default comparison of PdfObject.
    /// </summary>
    internal PdfName ResolveEntry(IPdfContainer container)
    {
        if (container == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 9));
        }

        PdfObject element = container.Element;
        PdfName name = null;
        if (this.EntryCache.ContainsKey(element))
        {
            name = this.EntryCache[element];
        }

        if (name == null)
        {
            // Each call gives a fresh GUID string, so the new name does not clash with names
            // already in the sub-dictionaries.
            string id = this.GenerateName();
            name = new PdfName(id);
            this.EntryCache[element] = name;
            // A container matching none of Register's types still keeps its cached name, but
            // nothing is written for it.
            this.Register(container, name);
        }

        return name;
    }

    /// <summary>
    /// The entry may be a direct dictionary or a reference to one. Each value is resolved before it
    /// is used as a key, so keys are the target objects rather than references. If two names point
    /// to the same object, the later name in iteration order wins.
    /// </summary>
    internal Dictionary<PdfObject, PdfName> BuildEntryCache()
    {
        if (this.entryCache == null)
        {
            this.entryCache = new Dictionary<PdfObject, PdfName>();
            PdfObject entries = this[PdfNamedAction.b("", 18)];
            if (entries != null)
            {
                PdfReference reference = entries as PdfReference;
                PdfDictionary dictionary = entries as PdfDictionary;
                if (reference != null)
                {
                    // When resolution gives no dictionary, the cache stays empty but is still
                    // kept, so it is not rebuilt.
                    dictionary = PdfObjectResolver.Resolve(entries) as PdfDictionary;
                }

                if (dictionary != null)
                {
                    foreach (KeyValuePair<PdfName, PdfObject> pair in dictionary.Items)
                    {
                        PdfObject value = PdfObjectResolver.Resolve(pair.Value);
                        this.entryCache[value] = pair.Key;
                    }
                }
            }
        }

        return this.entryCache;
    }

    /// <summary>
    /// Adds name to the array under PdfNamedAction.b("", 1). A missing or non-array entry is
    /// replaced by a new array, and a name already present is not added twice.
    /// </summary>
    internal void CreateNamedArrayEntry(string name)
    {
        if (name == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 1));
        }

        PdfArray array = this[PdfNamedAction.b("", 1)] as PdfArray;
        if (array == null)
        {
            array = new PdfArray();
            base[PdfNamedAction.b("", 1)] = array;
        }

        PdfName entryName = new PdfName(name);
        if (!array.Contains(entryName))
        {
            array.Add(entryName);
        }
    }

    internal PdfObject GetResource(string name, PdfResourceType type)
    {
        PdfDictionary dictionary = this.GetResourceDictionary(type);
        return dictionary[name];
    }

    /// <summary>
    /// Skips a resource that is already present as the same instance. Otherwise it stores the
    /// resource under a new GUID name; entryCache is not updated here.
    /// </summary>
    internal void AddResource(PdfObject resource, PdfResourceType type)
    {
        if (this.ContainsResource(resource, type))
        {
            return;
        }

        PdfDictionary dictionary = this.GetResourceDictionary(type);
        string name = this.GenerateName();
        dictionary[name] = resource;
    }

    internal void RemoveResource(string name, PdfResourceType type)
    {
        PdfDictionary dictionary = this.GetResourceDictionary(type);
        dictionary.Remove(name);
    }

    /// <summary>
    /// Values are resolved first, and the casts to object force a reference-identity comparison
    /// rather than any overloaded == operator.
    /// </summary>
    private bool ContainsResource(PdfObject resource, PdfResourceType type)
    {
        PdfDictionary dictionary = this.GetResourceDictionary(type);
        foreach (KeyValuePair<PdfName, PdfObject> pair in dictionary.Items)
        {
            PdfObject value = PdfObjectResolver.Resolve(pair.Value);
            if ((object)resource == (object)value)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Each listed type reads an entry of this dictionary through an as cast, so a missing or
    /// non-dictionary entry yields null. Enum values not listed throw ArgumentException.
    /// </summary>
    private PdfDictionary GetResourceDictionary(PdfResourceType type)
    {
        switch (type)
        {
            case PdfResourceType.ExtGState:
                return this[PdfNamedAction.b("", 11)] as PdfDictionary;
            case PdfResourceType.ColorSpace:
                return this[PdfNamedAction.b("", 11)] as PdfDictionary;
            case PdfResourceType.Pattern:
                return this[PdfNamedAction.b("", 11)] as PdfDictionary;
            case PdfResourceType.Shading:
                return this[PdfNamedAction.b("", 11)] as PdfDictionary;
            case PdfResourceType.XObject:
                return this[PdfNamedAction.b("", 11)] as PdfDictionary;
            case PdfResourceType.Font:
                return this[PdfNamedAction.b("", 11)] as PdfDictionary;
            case PdfResourceType.Properties:
                return this[PdfNamedAction.b("", 11)] as PdfDictionary;
            default:
                throw new ArgumentException(PdfNamedAction.b("", 11));
        }
    }

    private string GenerateName()
    {
        return Guid.NewGuid().ToString();
    }

    /// <summary>
    /// The first type that matches wins, so the order of checks decides where an object that is
    /// several of these types goes. A font whose name is empty or all whitespace skips font
    /// registration and falls through to the later checks.
    /// </summary>
    private void Register(IPdfContainer container, PdfName name)
    {
        PdfFontBase font = container as PdfFontBase;
        if (font != null && font.Name.Trim().Length > 0)
        {
            this.RegisterFont(font, name);
            return;
        }

        PdfTemplate template = container as PdfTemplate;
        if (template != null)
        {
            this.RegisterTemplate(template, name);
            return;
        }

        PdfImage image = container as PdfImage;
        if (image != null)
        {
            this.RegisterImage(image, name);
            return;
        }

        PdfBrush brush = container as PdfBrush;
        if (brush != null)
        {
            this.RegisterBrush(brush, name);
            return;
        }

        ResourceEntry entry = container as ResourceEntry;
        if (entry != null)
        {
            this.RegisterEntry(entry, name);
            return;
        }

        PdfColorSpaces colorSpace = container as PdfColorSpaces;
        if (colorSpace != null)
        {
            this.RegisterColorSpace(colorSpace, name);
            return;
        }

        PatternResource pattern = container as PatternResource;
        if (pattern != null)
        {
            this.RegisterPattern(pattern, name);
            return;
        }

        PdfDictionary dictionary = container as PdfDictionary;
        if (dictionary != null)
        {
            this.RegisterDictionary(dictionary, name);
        }
    }

    /// <summary>
    /// Creates the sub-dictionary when absent and follows a reference when the entry is one. It
    /// then stores a new reference to the font's element under name.
    /// </summary>
    internal void RegisterFont(PdfFontBase font, PdfName name)
    {
        PdfDictionary fonts = null;
        PdfObject value = this[PdfNamedAction.b("", 5)];
        if (value == null)
        {
            fonts = new PdfDictionary();
            base[PdfNamedAction.b("", 5)] = fonts;
        }
        else
        {
            PdfReference reference = value as PdfReference;
            fonts = value as PdfDictionary;
            if (reference != null)
            {
                fonts = PdfObjectResolver.Resolve(value) as PdfDictionary;
            }
        }

        fonts[name] = new PdfReference(((IPdfContainer)font).Element);
    }

    /// <summary>
    /// Writing namedEntries back under PdfNamedAction.b("", 1) makes a namedEntries dictionary that
    /// started empty part of this dictionary.
    /// </summary>
    internal void SetNamedReference(string name, PdfReference reference)
    {
        this.namedEntries[name] = reference;
        base[PdfNamedAction.b("", 1)] = this.namedEntries;
    }

    internal void RemoveNamedEntry(string name)
    {
        this.namedEntries.Remove(name);
        base[PdfNamedAction.b("", 7)] = this.namedEntries;
    }

    /// <summary>
    /// Returns the key of the first entry whose value Equals value, or an empty string when none
    /// does.
    /// </summary>
    internal string LookupNameOf(PdfObject value)
    {
        string result = "";
        foreach (PdfName key in this.namedEntries.Keys)
        {
            if (this.namedEntries[key].Equals(value))
            {
                result = key.Value;
                break;
            }
        }

        return result;
    }

    /// <summary>
    /// Values can be direct dictionaries or references, which are followed through their Object
    /// property. The match is an exact, case-sensitive string comparison, and the first matching
    /// key is returned.
    /// </summary>
    internal string FindNameByText(string text)
    {
        string result = "";
        foreach (PdfName key in this.namedEntries.Keys)
        {
            PdfObject value = this.namedEntries[key];
            PdfDictionary dictionary = null;
            if (value is PdfDictionary)
            {
                dictionary = value as PdfDictionary;
            }
            else if (value is PdfReference)
            {
                dictionary = (value as PdfReference).Object as PdfDictionary;
            }

            if (dictionary != null
                && dictionary[PdfNamedAction.b("", 13)] is PdfString
                && (dictionary[PdfNamedAction.b("", 13)] as PdfString).Value == text)
            {
                result = key.Value;
                break;
            }
        }

        return result;
    }

    /// <summary>
    /// When the entry is a reference, the new item goes into the referenced dictionary. When the
    /// entry is neither a reference nor a dictionary, a new direct dictionary takes its place.
    /// </summary>
    private void RegisterTemplate(PdfTemplate template, PdfName name)
    {
        PdfDictionary xObjects;
        if (this[PdfNamedAction.b("", 19)] is PdfReference)
        {
            xObjects = (this[PdfNamedAction.b("", 19)] as PdfReference).Object as PdfDictionary;
        }
        else
        {
            xObjects = this[PdfNamedAction.b("", 19)] as PdfDictionary;
        }

        if (xObjects == null)
        {
            xObjects = new PdfDictionary();
            base[PdfNamedAction.b("", 19)] = xObjects;
        }

        xObjects[name] = new PdfReference(((IPdfContainer)template).Element);
    }

    /// <summary>
    /// When the entry is only a reference, the referenced dictionary's items are copied into a new
    /// direct dictionary, which replaces the reference in this dictionary. Example: a reference to
    /// {A: r1} becomes a direct {A: r1, guid: r2} after registering an image.
    /// </summary>
    private void RegisterImage(PdfImage image, PdfName name)
    {
        PdfDictionary xObjects = this[PdfNamedAction.b("", 19)] as PdfDictionary;
        PdfReference reference = this[PdfNamedAction.b("", 19)] as PdfReference;
        PdfDictionary referenced = new PdfDictionary();
        if (xObjects == null && reference != null)
        {
            referenced = reference.Object as PdfDictionary;
        }

        if (xObjects == null)
        {
            xObjects = new PdfDictionary();
            base[PdfNamedAction.b("", 19)] = xObjects;
            foreach (KeyValuePair<PdfName, PdfObject> pair in referenced.Items)
            {
                xObjects[pair.Key] = pair.Value as PdfReference;
            }
        }

        xObjects[name] = new PdfReference(((IPdfContainer)image).Element);
    }

    /// <summary>
    /// Same copy-in scheme as RegisterImage, applied to the entry under PdfNamedAction.b("", 4).
    /// </summary>
    private void RegisterPattern(PatternResource pattern, PdfName name)
    {
        PdfDictionary patterns = this[PdfNamedAction.b("", 4)] as PdfDictionary;
        PdfReference reference = this[PdfNamedAction.b("", 4)] as PdfReference;
        PdfDictionary referenced = new PdfDictionary();
        if (patterns == null && reference != null)
        {
            referenced = reference.Object as PdfDictionary;
        }

        if (patterns == null)
        {
            patterns = new PdfDictionary();
            base[PdfNamedAction.b("", 4)] = patterns;
            foreach (KeyValuePair<PdfName, PdfObject> pair in referenced.Items)
            {
                patterns[pair.Key] = pair.Value as PdfReference;
            }
        }

        patterns[name] = new PdfReference(((IPdfContainer)pattern).Element);
    }

    /// <summary>
    /// Brushes with no element are ignored. If the entry is not a direct dictionary, a new empty
    /// one takes its place before the reference is added.
    /// </summary>
    private void RegisterBrush(PdfBrush brush, PdfName name)
    {
        PdfObject element = (brush as IPdfContainer).Element;
        if (element == null)
        {
            return;
        }

        PdfDictionary patterns = this[PdfNamedAction.b("", 12)] as PdfDictionary;
        if (patterns == null)
        {
            patterns = new PdfDictionary();
            base[PdfNamedAction.b("", 12)] = patterns;
        }

        patterns[name] = new PdfReference(element);
    }

    /// <summary>
    /// Writes under the same key BuildEntryCache reads, so entries added here are the ones a later
    /// instance rebuilds its cache from.
    /// </summary>
    private void RegisterEntry(ResourceEntry entry, PdfName name)
    {
        PdfObject element = ((IPdfContainer)entry).Element;
        if (element == null)
        {
            return;
        }

        PdfDictionary entries = this[PdfNamedAction.b("", 18)] as PdfDictionary;
        if (entries == null)
        {
            entries = new PdfDictionary();
            base[PdfNamedAction.b("", 18)] = entries;
        }

        entries[name] = new PdfReference(element);
    }

    /// <summary>
    /// Follows the same create-or-resolve steps as RegisterFont for the entry under
    /// PdfNamedAction.b("", 9).
    /// </summary>
    internal void RegisterColorSpace(PdfColorSpaces colorSpace, PdfName name)
    {
        PdfDictionary colorSpaces = null;
        PdfObject value = this[PdfNamedAction.b("", 9)];
        if (value == null)
        {
            colorSpaces = new PdfDictionary();
            base[PdfNamedAction.b("", 9)] = colorSpaces;
        }
        else
        {
            PdfReference reference = value as PdfReference;
            colorSpaces = value as PdfDictionary;
            if (reference != null)
            {
                colorSpaces = PdfObjectResolver.Resolve(value) as PdfDictionary;
            }
        }

        colorSpaces[name] = new PdfReference(((IPdfContainer)colorSpace).Element);
    }

    /// <summary>
    /// The cast through object lets a PdfDictionary be treated as IPdfContainer; Register only
    /// calls this for containers, so the cast holds there.
    /// </summary>
    internal void RegisterDictionary(PdfDictionary dictionary, PdfName name)
    {
        PdfDictionary entries = null;
        PdfObject value = this[PdfNamedAction.b("", 15)];
        if (value == null)
        {
            entries = new PdfDictionary();
            base[PdfNamedAction.b("", 15)] = entries;
        }
        else
        {
            PdfReference reference = value as PdfReference;
            entries = value as PdfDictionary;
            if (reference != null)
            {
                entries = PdfObjectResolver.Resolve(value) as PdfDictionary;
            }
        }

        entries[name] = new PdfReference(((IPdfContainer)(object)dictionary).Element);
    }

    /// <summary>
    /// Scans for the first cached name equal to name by PdfName's == operator and removes that key;
    /// nothing changes when none matches. It reads the field directly, so the cache must already
    /// have been built through EntryCache, and the sub-dictionary entry itself is left in place.
    /// </summary>
    internal void ForgetCachedEntry(string name)
    {
        PdfObject key = null;
        foreach (KeyValuePair<PdfObject, PdfName> pair in this.entryCache)
        {
            if (pair.Value == new PdfName(name))
            {
                key = pair.Key;
                break;
            }
        }

        if (key != null)
        {
            this.entryCache.Remove(key);
        }
    }

    #endregion
}
