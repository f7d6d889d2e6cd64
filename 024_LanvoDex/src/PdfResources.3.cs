/*
 * Assigns and tracks names for the objects a PDF resource dictionary refers to, keeping the named
 * entries in sub-dictionaries stored on this dictionary. GetOrCreateName is the main path: it
 * looks an object up in a lazily built cache that maps resolved objects to names. On a miss it
 * makes a new GUID name, caches it, and AddResourceElement chooses which sub-dictionary gets a
 * reference under that name. A second dictionary, m_rDictionary, is kept under the TypeResources
 * key and is searched by FindNameOf and FindNameByText.
 */
using System;
using System.Collections.Generic;
using LanvoDex.Graphics;
using LanvoDex.ColorSpace;
using LanvoDex.Actions;
using LanvoDex;

internal class PdfResources : PdfDictionary
{
    /// <summary>
    /// Cache from resolved object to its resource name. It stays null until BuildNameCache first
    /// runs, then GetOrCreateName adds to it and RemoveByName removes from it.
    /// </summary>
    private Dictionary<PdfObject, PdfName> m_resources;
    /// <summary>
    /// Starts empty and is replaced in the constructor when the base dictionary already has a
    /// TypeResources entry. AddReference and RemoveEntry write it back after every change.
    /// </summary>
    private PdfDictionary m_rDictionary = new PdfDictionary();

    /// <summary>
    /// Every access goes through BuildNameCache, which fills the cache only once and then returns
    /// the same instance, so reading Names twice in GetOrCreateName costs no rebuild.
    /// </summary>
    private Dictionary<PdfObject, PdfName> Names
    {
        get
        {
            return BuildNameCache();
        }
    }

    /// <summary>
    /// Looks the name up in the sub-dictionary that GetResourceDictionary picks for the type.
    /// </summary>
    public PdfObject this[string name, PdfResourceType type]
    {
        get
        {
            return GetResource(name, type);
        }
    }

    internal PdfResources()
    {
    }

    internal PdfResources(PdfDictionary baseDictionary)
        : base(baseDictionary)
    {
        // The `as` cast leaves m_rDictionary null if the existing entry is not a direct
        // dictionary.
        if (baseDictionary.ContainsKey(PdfDictionary.TypeResources))
        {
            m_rDictionary = baseDictionary[PdfDictionary.TypeResources] as PdfDictionary;
        }
    }

    /// <summary>
    /// Returns the cached name for the wrapper's element when there is one. Otherwise it creates a
    /// name, caches it, and writes the resource entry, so repeated calls with the same element get
    /// the same name and add only one entry.
    /// </summary>
    internal PdfName GetOrCreateName(IPdfWrapper primitive)
    {
        if (primitive == null)
        {
            throw new ArgumentNullException("primitive");
        }
        PdfObject element = primitive.Element;
        PdfName name = null;
        if (this.Names.ContainsKey(element))
        {
            name = this.Names[element];
        }
        // The name is still null here only when the element was not in the cache.
        if (PdfName.AreEqual(name, null))
        {
            string resName = GetResourceName();
            name = new PdfName(resName);
            // The cache is updated before the entry is written, so the name is recorded even when
            // AddResourceElement finds no matching type and adds nothing.
            this.Names[element] = name;
            AddResourceElement(primitive, name);
        }
        return name;
    }

    /// <summary>
    /// Builds the cache on first call by reading only the sub-dictionary under the
    /// PdfNamedAction.b("", 11) key, following a reference to it if needed. If that entry is
    /// missing or not a dictionary, the cache stays empty but non-null, so it is not rebuilt later.
    /// </summary>
    internal Dictionary<PdfObject, PdfName> BuildNameCache()
    {
        if (m_resources == null)
        {
            m_resources = new Dictionary<PdfObject, PdfName>();
            PdfObject obj = this[PdfNamedAction.b("", 11)];
            if (obj != null)
            {
                PdfReference reference = obj as PdfReference;
                PdfDictionary dictionary = obj as PdfDictionary;
                if (reference != null)
                {
                    dictionary = PdfReferenceResolver.Resolve(obj) as PdfDictionary;
                }
                if (dictionary != null)
                {
                    foreach (KeyValuePair<PdfName, PdfObject> kvp in dictionary.Items)
                    {
                        // Values are resolved first so that cache keys are the objects themselves,
                        // matching the elements GetOrCreateName looks up.
                        PdfObject value = PdfReferenceResolver.Resolve(kvp.Value);
                        // If two names point to the same object, the later one in iteration order
                        // overwrites the earlier one.
                        m_resources[value] = kvp.Key;
                    }
                }
            }
        }
        return m_resources;
    }

    /// <summary>
    /// Keeps a list of names in an array under the PdfNamedAction.b("", 14) key. The array is
    /// created on first use, and a name that is already present is not added again.
    /// </summary>
    internal void AddNameEntry(string name)
    {
        if (name == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 14));
        }
        PdfArray mResources = this[PdfNamedAction.b("", 14)] as PdfArray;
        if (mResources == null)
        {
            mResources = new PdfArray();
            this.SetItem(PdfNamedAction.b("", 14), mResources);
        }
        PdfName pdfName = new PdfName(name);
        if (!mResources.Contains(pdfName))
        {
            mResources.Add(pdfName);
        }
    }

    /// <summary>
    /// internal object GetResource
    /// </summary>
    internal PdfObject GetResource(string name, PdfResourceType type)
    {
        // GetResourceDictionary returns null when the sub-dictionary is absent or is not held as a
        // direct dictionary, so callers need that entry to exist.
        PdfDictionary resources = GetResourceDictionary(type);
        return resources[name];
    }

    /// <summary>
    /// Adds the object under a new GUID name unless the same instance is already in that type's
    /// sub-dictionary. This path does not touch the name cache, so GetOrCreateName will not know
    /// about the entry.
    /// </summary>
    internal void AddResource(PdfObject primitive, PdfResourceType type)
    {
        if (HasKey(primitive, type))
            return;
        PdfDictionary childDictionary = GetResourceDictionary(type);
        string resName = GetResourceName();
        childDictionary.SetItem(resName, primitive);
    }

    internal void RemoveResource(string name, PdfResourceType type)
    {
        PdfDictionary dict = GetResourceDictionary(type);
        dict.Remove(name);
    }

    #region Private Methods
    #region Resources

    /// <summary>
    /// private bool HasKey
    /// </summary>
    private bool HasKey(PdfObject primitive, PdfResourceType type)
    {
        PdfObject res = null;
        bool unknown = false;
        PdfDictionary resDict = GetResourceDictionary(type);
        // Each value is resolved before the comparison, so an entry held as a reference still
        // matches the object it points to.
        foreach (KeyValuePair<PdfName, PdfObject> kvp in resDict.Items)
        {
            res = PdfReferenceResolver.Resolve(kvp.Value);
            // The casts to object force a reference-identity check, so two equal-looking but
            // separate objects do not count as a match.
            if ((object)primitive == (object)res)
            {
                unknown = true;
                break;
            }
        }
        return unknown;
    }

    /// <summary>
    /// private PdfDictionary GetResourceDictionary
    /// </summary>
    private PdfDictionary GetResourceDictionary(PdfResourceType type)
    {
        PdfDictionary rDictionary = null;
        // Each type maps to one key on this dictionary, with None using the PdfNamedAction.b("",
        // 4) key. A type outside these cases throws ArgumentException.
        switch (type)
        {
            case PdfResourceType.None:
                rDictionary = this[PdfNamedAction.b("", 4)] as PdfDictionary;
                break;
            case PdfResourceType.ColorSpace:
                rDictionary = this[PdfDictionary.TypeColorSpace] as PdfDictionary;
                break;
            case PdfResourceType.Font:
                rDictionary = this[PdfDictionary.TypeFont] as PdfDictionary;
                break;
            case PdfResourceType.Pattern:
                rDictionary = this[PdfDictionary.TypePattern] as PdfDictionary;
                break;
            case PdfResourceType.Properties:
                rDictionary = this[PdfDictionary.TypeProperties] as PdfDictionary;
                break;
            case PdfResourceType.Shading:
                rDictionary = this[PdfDictionary.TypeShading] as PdfDictionary;
                break;
            case PdfResourceType.XObject:
                rDictionary = this[PdfDictionary.TypeXObject] as PdfDictionary;
                break;
            default:
                throw new ArgumentException("type");
        }
        return rDictionary;
    }

    private string GetResourceName()
    {
        // A fresh GUID string is used as each name, so new names do not collide with existing
        // ones.
        string name = Guid.NewGuid().ToString();
        return name;
    }

    /// <summary>
    /// private void AddResourceElement
    /// </summary>
    private void AddResourceElement(IPdfWrapper primitive, PdfName name)
    {
        // The checks run in order and the first match wins. A font whose name is blank after
        // trimming is not treated as a font and falls through to the later checks.
        PdfFontBase font = primitive as PdfFontBase;
        if (font != null && font.Name.Trim().Length > 0)
        {
            AddFontResource(font, name);
        }
        else if (primitive is PdfTemplate)
        {
            AddTemplate(primitive as PdfTemplate, name);
        }
        else if (primitive is PdfImage)
        {
            AddImage(primitive as PdfImage, name);
        }
        else if (primitive is PdfBrush)
        {
            AddBrush(primitive as PdfBrush, name);
        }
        else if (primitive is PdfPatternHolder)
        {
            AddPattern(primitive as PdfPatternHolder, name);
        }
        else if (primitive is PdfColorSpaces)
        {
            PdfColorSpaces clr = primitive as PdfColorSpaces;
            AddColorSpaceResource(clr, name);
        }
        else if (primitive is PdfFormXObject)
        {
            AddFormXObject(primitive as PdfFormXObject, name);
        }
        else if (primitive is PdfDictionary)
        {
            AddDictionaryResource(primitive as PdfDictionary, name);
        }
    }

    /// <summary>
    /// internal void AddFontResource
    /// </summary>
    internal void AddFontResource(PdfFontBase font, PdfName name)
    {
        // Uses the existing Font entry, following a reference if there is one, or creates and
        // stores an empty Font dictionary when the entry is missing.
        PdfDictionary fontDict = null;
        PdfObject obj = this[PdfDictionary.TypeFont];
        if (obj == null)
        {
            fontDict = new PdfDictionary();
            this.SetItem(PdfDictionary.TypeFont, fontDict);
        }
        else
        {
            PdfReference reference = obj as PdfReference;
            fontDict = obj as PdfDictionary;
            if (reference != null)
            {
                fontDict = PdfReferenceResolver.Resolve(obj) as PdfDictionary;
            }
        }
        // The font is stored as a reference to its element, not as the element itself.
        fontDict.SetItem(name, new PdfReference(((IPdfWrapper)font).Element));
    }

    #endregion

    /// <summary>
    /// After the change, m_rDictionary is stored again under TypeResources, so the entry is there
    /// even when the constructor found none.
    /// </summary>
    internal void AddReference(string firstKey, PdfReference value)
    {
        m_rDictionary.SetItem(firstKey, value);
        this.SetItem(PdfDictionary.TypeResources, m_rDictionary);
    }

    internal void RemoveEntry(string firstKey)
    {
        m_rDictionary.Remove(firstKey);
        this.SetItem(PdfDictionary.TypeResources, m_rDictionary);
    }

    internal string FindNameOf(PdfObject primitive)
    {
        // Returns the encoded name of the first key whose value equals the object, or an empty
        // string when none does. Values are compared as stored, without resolving references.
        string name = "";
        foreach (PdfName key in m_rDictionary.Keys)
        {
            if (m_rDictionary[key].Equals(primitive))
            {
                name = key.EncodedName;
                break;
            }
        }
        return name;
    }

    internal string FindNameByText(string text)
    {
        // Looks at each entry of m_rDictionary, either a direct dictionary or one reached through
        // a reference's Object. It returns the encoded key of the first one whose
        // PdfNamedAction.b("", 17) value is a PdfString equal to the text, or an empty string when
        // there is no match.
        string name = "";
        foreach (PdfName key in m_rDictionary.Keys)
        {
            PdfObject value = m_rDictionary[key];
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
                && dictionary[PdfNamedAction.b("", 17)] is PdfString
                && (dictionary[PdfNamedAction.b("", 17)] as PdfString).Value == text)
            {
                name = key.EncodedName;
                break;
            }
        }
        return name;
    }

    private void AddTemplate(PdfTemplate template, PdfName name)
    {
        PdfDictionary xObjectResources;
        // When XObject is a reference, the template is added to the dictionary it points to, in
        // place.
        if (this[PdfDictionary.TypeXObject] is PdfReference)
        {
            xObjectResources = (this[PdfDictionary.TypeXObject] as PdfReference).Object as PdfDictionary;
        }
        else
        {
            xObjectResources = this[PdfDictionary.TypeXObject] as PdfDictionary;
        }
        if (xObjectResources == null)
        {
            xObjectResources = new PdfDictionary();
            this.SetItem(PdfDictionary.TypeXObject, xObjectResources);
        }
        xObjectResources.SetItem(name, new PdfReference(((IPdfWrapper)template).Element));
    }

    private void AddImage(PdfImage image, PdfName name)
    {
        // Set XObject
        PdfDictionary xObjectResources = this[PdfDictionary.TypeXObject] as PdfDictionary;
        PdfReference xObjects = this[PdfDictionary.TypeXObject] as PdfReference;
        PdfDictionary existing = new PdfDictionary();
        // When XObject is held as a reference, its entries are read so they can be copied into a
        // new direct dictionary that replaces it. When there is no entry at all, the copy loop
        // runs over an empty dictionary.
        if (xObjectResources == null && xObjects != null)
        {
            existing = xObjects.Object as PdfDictionary;
        }
        if (xObjectResources == null)
        {
            xObjectResources = new PdfDictionary();
            this.SetItem(PdfDictionary.TypeXObject, xObjectResources);
            // The copy runs only when a new dictionary was just created, so an existing direct
            // XObject dictionary is never rebuilt.
            foreach (KeyValuePair<PdfName, PdfObject> kvp in existing.Items)
            {
                xObjectResources.SetItem(kvp.Key, kvp.Value as PdfReference);
            }
        }
        xObjectResources.SetItem(name, new PdfReference(((IPdfWrapper)image).Element));
    }

    /// <summary>
    /// Follows the same steps as AddImage: it turns a referenced XObject dictionary into a direct
    /// copy, then adds the form under the given name.
    /// </summary>
    private void AddFormXObject(PdfFormXObject res, PdfName name)
    {
        PdfDictionary xObjectResources = this[PdfDictionary.TypeXObject] as PdfDictionary;
        PdfReference xobjects = this[PdfDictionary.TypeXObject] as PdfReference;
        PdfDictionary existing = new PdfDictionary();
        if (xObjectResources == null && xobjects != null)
        {
            existing = xobjects.Object as PdfDictionary;
        }
        if (xObjectResources == null)
        {
            xObjectResources = new PdfDictionary();
            this.SetItem(PdfDictionary.TypeXObject, xObjectResources);
            foreach (KeyValuePair<PdfName, PdfObject> kvp in existing.Items)
            {
                xObjectResources.SetItem(kvp.Key, kvp.Value as PdfReference);
            }
        }
        xObjectResources.SetItem(name, new PdfReference(((IPdfWrapper)res).Element));
    }

    private void AddBrush(PdfBrush brush, PdfName name)
    {
        PdfDictionary xObjectResources = null;
        PdfObject element = ((IPdfWrapper)brush).Element;
        // A brush with no element adds no entry, although GetOrCreateName has already cached the
        // name for it.
        if (element == null)
        {
            return;
        }
        xObjectResources = this[PdfDictionary.TypeXObject] as PdfDictionary;
        if (xObjectResources == null)
        {
            xObjectResources = new PdfDictionary();
            this.SetItem(PdfDictionary.TypeXObject, xObjectResources);
        }
        xObjectResources.SetItem(name, new PdfReference(element));
    }

    private void AddPattern(PdfPatternHolder shading, PdfName name)
    {
        PdfDictionary xObjectResources;
        // Patterns are written under the XObject key, the same place brushes go, and a pattern
        // with no element adds no entry.
        PdfObject element = ((IPdfWrapper)shading).Element;
        if (element == null)
        {
            return;
        }
        xObjectResources = this[PdfDictionary.TypeXObject] as PdfDictionary;
        if (xObjectResources == null)
        {
            xObjectResources = new PdfDictionary();
            this.SetItem(PdfDictionary.TypeXObject, xObjectResources);
        }
        xObjectResources.SetItem(name, new PdfReference(element));
    }

    internal void AddColorSpaceResource(PdfColorSpaces colorSpaces, PdfName name)
    {
        PdfDictionary colorResources = null;
        // Uses the existing ColorSpace entry, following a reference if there is one, or creates it
        // when missing, as AddFontResource does for fonts.
        PdfObject holder = this[PdfDictionary.TypeColorSpace];
        if (holder == null)
        {
            colorResources = new PdfDictionary();
            this.SetItem(PdfDictionary.TypeColorSpace, colorResources);
        }
        else
        {
            PdfReference reference = holder as PdfReference;
            colorResources = holder as PdfDictionary;
            if (reference != null)
            {
                colorResources = PdfReferenceResolver.Resolve(holder) as PdfDictionary;
            }
        }
        colorResources.SetItem(name, new PdfReference(((IPdfWrapper)colorSpaces).Element));
    }

    internal void AddDictionaryResource(PdfDictionary dictionary, PdfName name)
    {
        PdfDictionary resources = null;
        // Writes under the same key that BuildNameCache reads, so these entries are picked up
        // whenever the cache is built after they were added.
        PdfObject holder = this[PdfNamedAction.b("", 11)];
        if (holder == null)
        {
            resources = new PdfDictionary();
            this.SetItem(PdfNamedAction.b("", 11), resources);
        }
        else
        {
            PdfReference reference = holder as PdfReference;
            resources = holder as PdfDictionary;
            if (reference != null)
            {
                resources = PdfReferenceResolver.Resolve(holder) as PdfDictionary;
            }
        }
        resources.SetItem(name, new PdfReference(((IPdfWrapper)(object)dictionary).Element));
    }

    /// <summary>
    /// Removes only the first cache entry whose name matches. The resource dictionaries are left
    /// unchanged, so a later GetOrCreateName for that object creates a new name and a second entry.
    /// </summary>
    internal void RemoveByName(string name)
    {
        PdfObject key = null;
        foreach (KeyValuePair<PdfObject, PdfName> kvp in m_resources)
        {
            if (PdfName.AreEqual(kvp.Value, new PdfName(name)))
            {
                key = kvp.Key;
                break;
            }
        }
        if (key != null)
        {
            m_resources.Remove(key);
        }
    }
    #endregion
}
