/*
 * Keeps a PDF page's resources dictionary and gives each registered object a generated name,
 * writing an indirect reference to it into a matching subdictionary. GetResourceName is the main
 * path. It looks the object's element up in a reverse map from resolved values to names, which is
 * built lazily. On a miss it makes a GUID-based name, stores it in that map and passes the object
 * to a Register method chosen by its runtime type. AddResource, GetResource and RemoveResource
 * work on per-type subdictionaries picked by GetResourceDictionary. AddReference, RemoveEntry and
 * the two Find methods work on a separate dictionary field, which is written back into this
 * dictionary after each change.
 */
using System;
using System.Collections.Generic;
using LanvoDex;
using LanvoDex.ColorSpace;
using LanvoDex.Graphics;

internal class PageResources : PdfDictionary
{
    /// <summary>
    /// Cache from resolved resource object to its name. It is null until BuildReverseMap first runs
    /// and is reused after that, so entries written later by AddResource or by calling a Register
    /// method directly do not appear in it.
    /// </summary>
    private Dictionary<PdfObject2, PdfName2> m_dicNames = null;

    /// <summary>
    /// Every read goes through BuildReverseMap, so each access after the first returns the same
    /// instance; GetResourceName relies on that when it writes new names into the map.
    /// </summary>
    private Dictionary<PdfObject2, PdfName2> ResourceNames
    {
	get
	{
	    return BuildReverseMap();
	}
    }

    /// <summary>
    /// Looks a name up in the subdictionary for the type; an unsupported type throws
    /// ArgumentException from GetResourceDictionary.
    /// </summary>
    public PdfObject2 this[string name, PdfResourceType type]
    {
	get
	{
	    return GetResource(name, type);
	}
    }

    /// <summary>
    /// Backing dictionary for AddReference, RemoveEntry, FindNameOf and FindResourceName; it starts
    /// empty and the constructor may replace it.
    /// </summary>
    private PdfDictionary m_resourceDictionary = new PdfDictionary();


    /// <summary>
    /// Initializes a new instance of the <see cref="PageResources"/> class.
    /// </summary>
    internal PageResources()
    {   
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="PageResources"/> class.
    /// </summary>
    /// <param name="dictionary"><see cref="PdfDictionary"/> class.</param>
    internal PageResources(PdfDictionary dictionary)
        : base(dictionary)
    {
	// The field is replaced only when the source has the key; because of the as cast, an entry
	// that is not a direct dictionary leaves the field null.
	if (dictionary.HasKey(spr2490.spr10014))
        {
            m_resourceDictionary = dictionary[spr2490.spr4038[55]] as PdfDictionary;
        }
    }

    /// <summary>
    /// Returns the name already mapped to the object's element, or creates and registers one, so
    /// repeated calls with the same element give the same name.
    /// </summary>
    internal PdfName2 GetResourceName(DestinationObject obj)
    {
        if (obj == null)
        {
            throw new ArgumentNullException(spr2490.spr4038[56]);
        }

        // The wrapped element is the lookup key, matching the map built from resolved values; a
        // match depends on PdfObject2 equality.
        PdfObject2 pdfKey = obj.Element;
        PdfName2 resourceName = null;
        if (ResourceNames.ContainsKey(pdfKey))
        {
            resourceName = ResourceNames[pdfKey];
        }

        if (resourceName == null)
        {
            // New names are GUID strings, so they do not clash with names already present.
            string resId = NewResourceName();
            resourceName = new PdfName2(resId);
            // The name is cached before registration, so a later request for the same element
            // reuses it even when RegisterObject writes nothing, for example for a font with a
            // blank name.
            ResourceNames[pdfKey] = resourceName;

            RegisterObject(obj, resourceName);
        }

        return resourceName;
    }

    /// <summary>
    /// Fills the cache once from the entries of the subdictionary under the looked-up key. Each
    /// value is resolved before it is used as a key; if two names resolve to the same object, the
    /// later one in enumeration order wins.
    /// </summary>
    internal Dictionary<PdfObject2, PdfName2> BuildReverseMap()
    {
        if (m_dicNames == null)
        {
            m_dicNames = new Dictionary<PdfObject2, PdfName2>();
            // The entry may be a direct dictionary or an indirect reference; the reference is
            // resolved so both forms give a dictionary to scan.
            PdfObject2 resourcesObj = this[spr2490.spr4038[57]];
            if (resourcesObj != null)
            {
			PdfReference proxy = resourcesObj as PdfReference;
                PdfDictionary pdfResources = resourcesObj as PdfDictionary;
                if (proxy != null)
                {
                    pdfResources = ObjectResolver.Resolve(resourcesObj) as PdfDictionary;
                }

                if (pdfResources != null)
                {
                    foreach (System.Collections.Generic.KeyValuePair<PdfName2, PdfObject2> item in pdfResources.Entries)
                    {
                        PdfObject2 keyName0 = ObjectResolver.Resolve(item.Value);
                        PdfName2 keyName1 = item.Key;
                        m_dicNames[keyName0] = keyName1;
                    }
                }
            }
        }
        return m_dicNames;
    }

    /// <summary>
    /// Appends a name to an array entry and creates the array on first use. The Contains check on a
    /// new PdfName2 skips duplicates, as far as PdfName2 equality allows.
    /// </summary>
    internal void AddName(string name)
    {
        if (name == null)
        {
            throw new ArgumentNullException(spr2490.spr4038[58]);
        }

        PdfArray namesArray = null;
        namesArray = this[spr2490.spr4038[59]] as PdfArray;
        if (namesArray == null)
        {
            namesArray = new PdfArray();
            // The same array instance is stored and then filled, so the Add below lands in the
            // stored entry.
            this[spr2490.spr4038[60]] = namesArray;
        }

        PdfName2 pdfName = new PdfName2(name);
        if (namesArray.Contains(pdfName))
        {
            return;
        }
        namesArray.Add(pdfName);
    }

    internal PdfObject2 GetResource(string name, PdfResourceType type)
    {
        PdfDictionary pdfResource = GetResourceDictionary(type);
        return pdfResource[name];
    }

    /// <summary>
    /// Adds the object under a new GUID name unless it is already present; the generated name is
    /// not returned, and the reverse map is not updated.
    /// </summary>
    internal void AddResource(PdfObject2 pdfObject, PdfResourceType type)
    {
        if (ContainsResource(pdfObject, type))
        {
            return;
        }
        PdfDictionary pdfResource = GetResourceDictionary(type);
        string key = NewResourceName();
        pdfResource[key] = pdfObject;
    }

    /// <summary>
    /// Removes only the subdictionary entry; a cached reverse-map entry for the same object stays.
    /// </summary>
    internal void RemoveResource(string name, PdfResourceType type)
    {
        PdfDictionary pdfResource = GetResourceDictionary(type);
        pdfResource.RemoveKey(name);
    }

    /// <summary>
    /// Checks whether the pdf object has already been added to the resource
    /// dictionary of the given type.
    /// </summary>
    /// <param name="pdfKey">The pdf object to look for.</param>
    /// <param name="type">The resource type.</param>
    /// <returns>true if the object is present; otherwise false.</returns>
    private bool ContainsResource(PdfObject2 pdfKey, PdfResourceType type)
    {
        PdfDictionary pdfResource = GetResourceDictionary(type);
        // Values are resolved before comparison, so an entry stored as an indirect reference still
        // matches the object it points to.
        foreach (System.Collections.Generic.KeyValuePair<PdfName2, PdfObject2> item in pdfResource.Entries)
        {
            PdfObject2 tmpKey = ObjectResolver.Resolve(item.Value);
            if (pdfKey == tmpKey)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Maps each of the seven supported types to its key. The as cast gives null when the entry is
    /// missing or not a direct dictionary. Any other enum value falls through to the
    /// ArgumentException.
    /// </summary>
    private PdfDictionary GetResourceDictionary(PdfResourceType type)
    {
        switch (type)
        {
            case LanvoDex.PdfResourceType.ExtGState:
                return this[spr2490.spr4038[61]] as PdfDictionary;
            case LanvoDex.PdfResourceType.ColorSpace:
                return this[spr2490.spr4038[62]] as PdfDictionary;
            case LanvoDex.PdfResourceType.Pattern:
                return this[spr2490.spr4038[63]] as PdfDictionary;
            case LanvoDex.PdfResourceType.Shading:
                return this[spr2490.spr4038[64]] as PdfDictionary;
            case LanvoDex.PdfResourceType.XObject:
                return this[spr2490.spr4038[65]] as PdfDictionary;
            case LanvoDex.PdfResourceType.Font:
                return this[spr2490.spr4038[66]] as PdfDictionary;
            case LanvoDex.PdfResourceType.Properties:
                return this[spr2490.spr4038[67]] as PdfDictionary;
            default:
                break;
        }
        throw new ArgumentException(spr2490.spr4038[68]);
    }

    /// <summary>
    /// Guid.ToString() uses the default format, 32 hex digits with four hyphens, 36 characters in
    /// all.
    /// </summary>
    private string NewResourceName()
    {
        string resId = Guid.NewGuid().ToString();
        return resId;
    }

    /// <summary>
    /// Checks run in a fixed order and the first match wins. A font whose name is empty or only
    /// whitespace falls through to the later checks, and an object matching none is not written
    /// anywhere.
    /// </summary>
    private void RegisterObject(DestinationObject obj, PdfName2 name)
    {
        PdfFontBase pdfFont = obj as PdfFontBase;
        PdfFontObject fontObject = obj as PdfFontObject;
        PdfColorSpaces colorSpace = obj as PdfColorSpaces;
        PdfImage pdfImage = obj as PdfImage;
        PdfBrush pdfBrush = obj as PdfBrush;
        PdfTemplate pdfTemplate = obj as PdfTemplate;

        PdfPatternObject pdfPattern = obj as PdfPatternObject;
        PdfDictionary pdfResources = obj as PdfDictionary;

        if (pdfFont != null)
        {
            // Trim makes a whitespace-only name count as empty, so such a font is not registered
            // as a font.
            if (pdfFont.Name.Trim().Length > 0)
            {
                RegisterFont(pdfFont, name);
                return;
            }
        }

        if (pdfTemplate != null)
        {
            RegisterTemplate(pdfTemplate, name);
            return;
        }

        if (pdfImage != null)
        {
            RegisterImage(pdfImage, name);
            return;
        }

        if (pdfBrush != null)
        {
            RegisterBrush(pdfBrush, name);
            return;
        }

        if (fontObject != null)
        {
            RegisterFontObject(fontObject, name);
            return;
        }

        if (colorSpace != null)
        {
            RegisterColorSpace(colorSpace, name);
            return;
        }

        if (pdfPattern != null)
        {
            RegisterPattern(pdfPattern, name);
            return;
        }

        if (pdfResources != null)
        {
            RegisterResources(pdfResources, name);
            return;
        }
    }

    /// <summary>
    /// Gets or creates the font subdictionary; an indirect reference is resolved so the new name is
    /// written into the referenced dictionary itself. The value stored is a new reference to the
    /// font's element.
    /// </summary>
    internal void RegisterFont(LanvoDex.Graphics.PdfFontBase font, PdfName2 name)
    {
        PdfDictionary pdfResource = null;
        PdfObject2 fontRes = this[spr2490.spr4038[69]];
        if (fontRes == null)
        {
            pdfResource = new PdfDictionary();
            this[spr2490.spr4038[70]] = pdfResource;
        }
        else
        {
            PdfReference proxy = fontRes as PdfReference;
            if (proxy != null)
            {
                pdfResource = ObjectResolver.Resolve(fontRes) as PdfDictionary;
            }
            else
            {
                pdfResource = fontRes as PdfDictionary;
            }
        }
        pdfResource[name] = new PdfReference(((DestinationObject)font).Element);
    }

    /// <summary>
    /// Writing the field back after each change keeps this dictionary pointing at it even when the
    /// field is a fresh instance.
    /// </summary>
    internal void AddReference(string name, PdfReference reference)
    {
        m_resourceDictionary[name] = reference;
        this[spr2490.spr4038[72]] = m_resourceDictionary;
    }

    /// <summary>
    /// Mirrors AddReference: changes the field, then stores it again under the key.
    /// </summary>
    internal void RemoveEntry(string name)
    {
        m_resourceDictionary.RemoveKey(name);
        this[spr2490.spr4038[74]] = m_resourceDictionary;
    }

    /// <summary>
    /// get the resource name to which the pdf key is mapped in PDF resource
    /// dictionary.
    /// </summary>
    /// <param name="pdfKey">pdf key</param>
    /// <returns>the resource name is founded, or empty string if not founded.
    /// </returns>
    internal string FindNameOf(PdfObject2 pdfKey)
    {
        string resName = "";

        // Linear scan in key order that returns the first name whose stored value equals the key;
        // values are compared as stored, without resolving references.
        foreach (PdfName2 name in m_resourceDictionary.Keys)
        {
            if (m_resourceDictionary[name].Equals(pdfKey))
            {
                resName = name.Value;
                break;
            }
        }
        return resName;
    }

    /// <summary>
    /// Finds the first entry whose dictionary, direct or reached through a reference, holds a
    /// PdfString equal to value under the looked-up key. Entries without such a string are skipped,
    /// and the result is an empty string if nothing matches.
    /// </summary>
    internal string FindResourceName(string value)
    {
        string resName = "";

        foreach (PdfName2 name in m_resourceDictionary.Keys)
        {
            PdfObject2 pdfElement = m_resourceDictionary[name];
            PdfDictionary pdfResource = null;
            if (pdfElement is PdfDictionary)
            {
                pdfResource = pdfElement as PdfDictionary;
            }
            else if (pdfElement is PdfReference)
            {
                pdfResource = (pdfElement as PdfReference).Object as PdfDictionary;
            }

            if (pdfResource == null)
            {
                continue;
            }

            if (!(pdfResource[spr2490.spr4038[79]] is PdfString))
            {
                continue;
            }

            if ((pdfResource[spr2490.spr4038[80]] as PdfString).Value == value)
            {
                resName = name.Value;
                break;
            }
        }
        return resName;
    }

    /// <summary>
    /// Follows a reference to the existing subdictionary; if there is none, or it is not a
    /// dictionary, a new empty one is stored under the key.
    /// </summary>
    private void RegisterTemplate(PdfTemplate template, PdfName2 name)
    {
        PdfDictionary formsRes = null;
        if (this[spr2490.spr4038[84]] is PdfReference)
        {
            formsRes = (this[spr2490.spr4038[85]] as PdfReference).Object as PdfDictionary;
        }
        else
        {
            formsRes = this[spr2490.spr4038[86]] as PdfDictionary;
        }
        if (formsRes == null)
        {
            formsRes = new PdfDictionary();
            this[spr2490.spr4038[87]] = formsRes;
        }

        formsRes[name] = new PdfReference(((DestinationObject)template).Element);
    }

    /// <summary>
    /// When no direct dictionary exists, the entries of a referenced dictionary are copied into a
    /// new direct one stored in this dictionary. Values that are not PdfReference become null
    /// through the as cast. Later calls find the direct dictionary and skip the copy.
    /// </summary>
    private void RegisterImage(PdfImage image, PdfName2 name)
    {
        PdfDictionary resourceEx = this[spr2490.spr4038[88]] as PdfDictionary;
        PdfReference ex_XRef = this[spr2490.spr4038[89]] as PdfReference;
        PdfDictionary resXObject = new PdfDictionary();

        if (resourceEx == null)
        {
            if (ex_XRef != null)
            {
                resXObject = ex_XRef.Object as PdfDictionary;
            }

            resourceEx = new PdfDictionary();
            this[spr2490.spr4038[90]] = resourceEx;

            foreach (System.Collections.Generic.KeyValuePair<PdfName2, PdfObject2> item in resXObject.Entries)
            {
                resourceEx[item.Key] = item.Value as PdfReference;
            }
        }

        resourceEx[name] = new PdfReference(((DestinationObject)image).Element);
    }

    /// <summary>
    /// Same copy-on-first-use scheme as RegisterImage: referenced entries move into a new direct
    /// dictionary before the pattern is added.
    /// </summary>
    private void RegisterPattern(PdfPatternObject pattern, PdfName2 name)
    {
        PdfDictionary resources = this[spr2490.spr4038[92]] as PdfDictionary;
        PdfReference ptnObj = this[spr2490.spr4038[91]] as PdfReference;
        PdfDictionary oldResource = new PdfDictionary();
        if (resources == null)
        {
            if (ptnObj != null)
            {
                oldResource = ptnObj.Object as PdfDictionary;
            }

            resources = new PdfDictionary();
            this[spr2490.spr4038[93]] = resources;
            foreach (System.Collections.Generic.KeyValuePair<PdfName2, PdfObject2> item in oldResource.Entries)
            {
                resources[item.Key] = item.Value as PdfReference;
            }
        }
        resources[name] = new PdfReference(((DestinationObject)pattern).Element);
    }

    /// <summary>
    /// Registers nothing when the brush has no element. Only a direct dictionary is reused; any
    /// other value under the key is replaced by a new empty dictionary.
    /// </summary>
    private void RegisterBrush(PdfBrush brush, PdfName2 name)
    {
        PdfDictionary resource = null;
        PdfObject2 shaObj = (brush as DestinationObject).Element;
        if (shaObj == null)
        {
            return;
        }

        resource = this[spr2490.spr4038[96]] as PdfDictionary;
        if (resource == null)
        {
            resource = new PdfDictionary();
            this[spr2490.spr4038[95]] = resource;
        }
        resource[name] = new PdfReference(shaObj);
    }

    /// <summary>
    /// Same as RegisterBrush: skipped when there is no element, and a value that is not a direct
    /// dictionary is replaced by a new one.
    /// </summary>
    private void RegisterFontObject(PdfFontObject fontObject, PdfName2 name)
    {
        PdfDictionary resource = null;
        PdfObject2 proObj = ((DestinationObject)fontObject).Element;

        if (proObj == null)
        {
            return;
        }

        resource = this[spr2490.spr4038[99]] as PdfDictionary;
        if (resource == null)
        {
            resource = new PdfDictionary();
            this[spr2490.spr4038[98]] = resource;
        }
        resource[name] = new PdfReference(proObj);
    }

    /// <summary>
    /// Follows the RegisterFont scheme, resolving a referenced subdictionary so the name is added
    /// to it in place.
    /// </summary>
    internal void RegisterColorSpace(PdfColorSpaces colorSpace, PdfName2 name)
    {
        PdfDictionary resource = null;
        PdfObject2 colorspObj = this[spr2490.spr4038[100]];
        if (colorspObj == null)
        {
            resource = new PdfDictionary();
            this[spr2490.spr4038[101]] = resource;
        }
        else
        {
            PdfReference proxy = colorspObj as PdfReference;
            if (proxy != null)
            {
                resource = ObjectResolver.Resolve(colorspObj) as PdfDictionary;
            }
            else
            {
                resource = colorspObj as PdfDictionary;
            }
        }
        resource[name] = new PdfReference(((DestinationObject)colorSpace).Element);
    }

    /// <summary>
    /// Same resolve-or-create scheme as RegisterColorSpace, storing a reference to the dictionary's
    /// element.
    /// </summary>
    internal void RegisterResources(PdfDictionary dictionary, PdfName2 name)
    {
        PdfDictionary resource = null;
        PdfObject2 cstObj = this[spr2490.spr4038[102]];
        
        if (cstObj == null)
        {
            resource = new PdfDictionary();
            this[spr2490.spr4038[103]] = resource;
        }
        else
        {
            PdfReference proxy = cstObj as PdfReference;
            if (proxy != null)
            {
                resource = ObjectResolver.Resolve(cstObj) as PdfDictionary;
            }
            else
            {
                resource = cstObj as PdfDictionary;
            }
        }
        resource[name] = new PdfReference(((DestinationObject)dictionary).Element);
    }

    /// <summary>
    /// Removes the first cached entry whose name matches, using PdfName2's == operator. Only the
    /// reverse map changes; the resources dictionary keeps the entry.
    /// </summary>
    internal void RemoveByValue(string name)
    {
        PdfObject2 resId = null;
        foreach (KeyValuePair<PdfObject2, PdfName2> item in m_dicNames)
        {
            if (item.Value == new PdfName2(name))
            {
                resId = item.Key;
                break;
            }
        }
        if (resId != null)
        {
            m_dicNames.Remove(resId);
        }
    }
}
