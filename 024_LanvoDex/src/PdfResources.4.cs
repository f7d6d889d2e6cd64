/*
 * Keeps a PDF resource dictionary that names and stores wrapped objects. GetOrCreateResourceName
 * is the main entry. It looks the object up in a cached object-to-name map that BuildResourceMap
 * builds from one sub-dictionary. On a miss it makes a GUID name, records it, and passes the
 * wrapper to AddResourceObject. AddResourceObject picks an Add helper by the wrapper's runtime
 * type, and that helper writes a PdfReference into the matching sub-dictionary, creating that
 * sub-dictionary first if needed. A separate dictionary, iObjectResources, backs
 * AddReferenceEntry, RemoveEntry, FindKeyOf and FindFontKey.
 */
using LanvoDex.Actions;
using LanvoDex.ColorSpace;
using LanvoDex.Graphics;
using System;
using System.Collections.Generic;

/// This is the entity for PDF Resource Dictionary.<br />
internal class PdfResources : PdfDictionary
{
    /// <summary>
    /// Shared by AddReferenceEntry, RemoveEntry, FindKeyOf and FindFontKey. The dictionary
    /// constructor may replace it with a value read from the source, and the as cast makes it null
    /// when that value is not a PdfDictionary.
    /// </summary>
    private PdfDictionary iObjectResources = new PdfDictionary();

    /// <summary>
    /// Null until BuildResourceMap first runs. After that it is reused, and GetOrCreateResourceName
    /// and RemoveByName update it.
    /// </summary>
    private Dictionary<PdfObject2, PdfName> fObjectRelationship;

    /// <summary>
    /// Every read calls BuildResourceMap, which returns the same cached instance after the first
    /// call, so writes made through this property persist.
    /// </summary>
    private Dictionary<PdfObject2, PdfName> ObjectNames
    {
        get
        {
            return BuildResourceMap();
        }
    }

    /// <summary>
    /// Indexer form of GetResource, looking up name in the sub-dictionary that GetSpecialResources
    /// picks for type.
    /// </summary>
    public PdfObject2 this[string name, LanvoDex.PdfResourceType type]
    {
        get
        {
            return GetResource(name, type);
        }
    }

    /// Initializes a new instance of the <see cref="PdfResources" /> class.<br></br>
    internal PdfResources()
    {
    }

    /// <summary>
    /// The base constructor takes the source dictionary. The entry tested with kla becomes
    /// iObjectResources only when present; otherwise the empty dictionary from the field
    /// initializer stays.
    /// </summary>
    internal PdfResources(PdfDictionary dictionary)
        : base(dictionary)
    {
        if (dictionary.kla(PdfNamedAction.b("", 3)))
        {
            iObjectResources = dictionary.kkq(PdfNamedAction.b("", 3)) as PdfDictionary;
        }
    }

    /// Returns the resource name of the object and registers
    /// the object under a new name when it has none yet.
    internal PdfName GetOrCreateResourceName(IPdfWrapper wrapper)
    {
        if (wrapper == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 5));
        }
        // The map is keyed by the object the wrapper returns, so a repeat call for the same key
        // returns the stored name instead of making another.
        PdfObject2 num = wrapper.__n6b86b273ff34fce19d6b804e();
        PdfName name = null;
        if (ObjectNames.ContainsKey(num))
        {
            name = ObjectNames[num];
        }
        // A name is made only when the lookup missed. It is stored in the map before
        // AddResourceObject runs, so the map entry exists even when no Add helper handles the
        // wrapper.
        if (PdfName.aefj(name, (PdfName)null))
        {
            // CreateName returns a new GUID string of 36 characters (32 hex digits and 4 hyphens).
            name = new PdfName(CreateName());
            ObjectNames[num] = name;
            AddResourceObject(wrapper, name);
        }
        return name;
    }

    /// Gets the map from the resource objects to their names.<br />
    internal Dictionary<PdfObject2, PdfName> BuildResourceMap()
    {
        // Once built, the cached map is returned as is; later entries reach it only through
        // GetOrCreateResourceName.
        if (this.fObjectRelationship != null)
        {
            return this.fObjectRelationship;
        }
        // The cache is assigned before reading, so an absent or non-dictionary entry leaves an
        // empty map that later calls reuse without reading again.
        this.fObjectRelationship = new Dictionary<PdfObject2, PdfName>();

        PdfObject2 relationship = kkq(PdfNamedAction.b("", 4));
        if (relationship == null)
        {
            return fObjectRelationship;
        }
        PdfReference reference = relationship as PdfReference;
        PdfDictionary items = relationship as PdfDictionary;
        // A reference is resolved with ObjectResolver2.aicp; a direct dictionary is used as is.
        if (PdfReference.__n5feceb66ffc86f38d952786c(reference, (PdfReference)null))
        {
            items = ObjectResolver2.aicp(relationship) as PdfDictionary;
        }
        if (items == null)
        {
            return fObjectRelationship;
        }
        foreach (KeyValuePair<PdfName, PdfObject2> element in items.kkz())
        {
            // The map is the inverse of the dictionary, from resolved object to name. When two
            // names resolve to the same object, the name enumerated last is kept.
            this.fObjectRelationship[ObjectResolver2.aicp(element.Value)] = element.Key;
        }
        return fObjectRelationship;
    }

    /// Adds the name to the name array unless it is already there.
    internal void AddToNameArray(string name)
    {
        if (name == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 16));
        }
        // The array is created and stored on first use, so later calls append to the same
        // instance.
        PdfArray array = kkq(PdfNamedAction.b("", 16)) as PdfArray;
        if (array == null)
        {
            array = new PdfArray();
            kkp(PdfNamedAction.b("", 16), array);
        }
        PdfName item = new PdfName(name);
        // ContainsItem keeps names unique, so adding the same name twice leaves one entry.
        if (!array.ContainsItem(item))
        {
            array.Add(item);
        }
    }

    /// Gets the resource with the specified name from the dictionary of the given type.
    internal PdfObject2 GetResource(string name, LanvoDex.PdfResourceType type)
    {
        // GetSpecialResources throws ArgumentException for a type it does not handle, so that
        // exception surfaces here as well.
        PdfDictionary dict = GetSpecialResources(type);
        return dict.kkq(name);
    }

    /// Adds the object to the dictionary of the given type unless it is already there.
    internal void AddResource(PdfObject2 resource, LanvoDex.PdfResourceType type)
    {
        // ContainsResource matches by instance, so an equal but distinct object is added again
        // under a new name.
        if (ContainsResource(resource, type))
        {
            return;
        }
        PdfDictionary dict = GetSpecialResources(type);
        // The generated name is not returned; callers find it later only by enumerating the
        // dictionary.
        string tmp = CreateName();
        dict.kkp(tmp, resource);
    }

    /// Remove a resource from corresponding Resource Dictionary
    /// Based on the Type of the Resource,Eg.FontResource to font section
    /// ColorSpaceResource to ColorSpace Section.
    /// <param name="name">Name of the resource.</param>
    /// <param name="type">PdfResourceType.</param>
    internal void RemoveResource(string name, LanvoDex.PdfResourceType type)
    {
        PdfDictionary dict = GetSpecialResources(type);
        dict.klb(name);
    }

    private bool ContainsResource(PdfObject2 resource, LanvoDex.PdfResourceType type)
    {
        PdfDictionary dict = GetSpecialResources(type);
        foreach (KeyValuePair<PdfName, PdfObject2> current in dict.kkz())
        {
            PdfObject2 value = ObjectResolver2.aicp(current.Value);
            // The casts to object force a reference comparison that bypasses any overloaded
            // operator or Equals. Only the same instance, after resolving references, counts as
            // present.
            if ((object)resource == (object)value)
            {
                return true;
            }
        }
        return false;
    }

    /// Obtain the Specific Resource for Each
    /// <param name="type">PdfResourceType</param>
    private PdfDictionary GetSpecialResources(LanvoDex.PdfResourceType type)
    {
        // Seven enum values are handled. Each returns the kkq result cast to PdfDictionary, which
        // is null when that result is absent or of another type; any other value throws
        // ArgumentException.
        if (LanvoDex.PdfResourceType.Font == type)
        {
            PdfDictionary dict_1 = kkq(PdfNamedAction.b("", 12)) as PdfDictionary;
            return dict_1;
        }
        else if (LanvoDex.PdfResourceType.ColorSpace == type)
        {
            PdfDictionary dict_2 = kkq(PdfNamedAction.b("", 12)) as PdfDictionary;
            return dict_2;
        }
        else if (LanvoDex.PdfResourceType.Pattern == type)
        {
            PdfDictionary dict_3 = kkq(PdfNamedAction.b("", 12)) as PdfDictionary;
            return dict_3;
        }
        else if (LanvoDex.PdfResourceType.Shading == type)
        {
            PdfDictionary dict_4 = kkq(PdfNamedAction.b("", 12)) as PdfDictionary;
            return dict_4;
        }
        else if (LanvoDex.PdfResourceType.XObject == type)
        {
            PdfDictionary dict_5 = kkq(PdfNamedAction.b("", 12)) as PdfDictionary;
            return dict_5;
        }
        else if (LanvoDex.PdfResourceType.ExtGState == type)
        {
            PdfDictionary dict_6 = kkq(PdfNamedAction.b("", 12)) as PdfDictionary;
            return dict_6;
        }
        else if (LanvoDex.PdfResourceType.Properties == type)
        {
            PdfDictionary dict_7 = kkq(PdfNamedAction.b("", 12)) as PdfDictionary;
            return dict_7;
        }
        else
        {
            throw new ArgumentException(PdfNamedAction.b("", 12));
        }
    }

    /// Creates new Name for resource object.
    private string CreateName()
    {
        // Each call yields a new GUID, and no check against existing names is made.
        string name = System.Guid.NewGuid().ToString();
        return name;
    }

    /// Adds the object to the dictionary that matches its kind.
    /// <param name="wrapper"> object to add</param>
    /// <param name="name"> name of the resource</param>
    private void AddResourceObject(IPdfWrapper wrapper, PdfName name)
    {
        // Checks run in order and the first match wins. A font with a blank or whitespace-only
        // Name falls through to the later checks.
        PdfFontBase fb = wrapper as PdfFontBase;
        if (fb != null && fb.Name.Trim().Length > 0)
        {
            AddFont(fb, name);
            return;
        }
        PdfTemplate te = wrapper as PdfTemplate;
        if (te != null)
        {
            AddTemplate(te, name);
            return;
        }
        PdfImage image = wrapper as PdfImage;
        if (image != null)
        {
            AddImage(image, name);
            return;
        }
        PdfBrush br = wrapper as PdfBrush;
        if (br != null)
        {
            AddBrush(br, name);
            return;
        }
        PdfShading shading = wrapper as PdfShading;
        if (shading != null)
        {
            AddShading(shading, name);
            return;
        }
        PdfColorSpaces cs = wrapper as PdfColorSpaces;
        if (cs != null)
        {
            AddColorSpace(cs, name);
            return;
        }
        FormTemplate pt = wrapper as FormTemplate;
        if (pt != null)
        {
            AddFormTemplate(pt, name);
            return;
        }
        // Last case: a wrapper that matches none of the types adds no entry.
        PdfDictionary sd = wrapper as PdfDictionary;
        if (sd != null)
        {
            AddSubDictionary(sd, name);
        }
    }

    /// Adds the font to the font dictionary.
    /// <param name="font"> font</param>
    /// <param name="name"> name of the resource</param>
    internal void AddFont(PdfFontBase font, PdfName name)
    {
        PdfDictionary reses = null;
        PdfObject2 obj = kkq(PdfNamedAction.b("", 15));
        // When absent, a new dictionary is created and stored. Otherwise a reference is resolved
        // first, so the write lands in the referenced dictionary.
        if (obj == null)
        {
            reses = new PdfDictionary();
            kkp(PdfNamedAction.b("", 15), reses);
        }
        else
        {
            PdfReference reference = obj as PdfReference;
            reses = obj as PdfDictionary;
            if (PdfReference.__n5feceb66ffc86f38d952786c(reference, (PdfReference)null))
            {
                reses = ObjectResolver2.aicp(obj) as PdfDictionary;
            }
        }
        // The value is a new PdfReference to the wrapped object, not the object itself.
        reses.kkp(name, new PdfReference(((IPdfWrapper)font).__n6b86b273ff34fce19d6b804e()));
    }

    /// Adds the specified graphics state.
    internal void AddReferenceEntry(string name, PdfReference reference)
    {
        // iObjectResources is stored back on this dictionary after each write, so a dictionary
        // created by the field initializer gets attached on first use.
        iObjectResources.kkp(name, (PdfObject2)reference);
        kkp(PdfNamedAction.b("", 12), iObjectResources);
    }

    /// Removes a  resource.
    internal void RemoveEntry(string name)
    {
        iObjectResources.klb(name);
        // After removal, iObjectResources is stored again on this dictionary.
        kkp(PdfNamedAction.b("", 19), iObjectResources);
    }

    //Get the resource name by object.
    internal string FindKeyOf(PdfObject2 obj)
    {
        // Returns an empty string when nothing matches; the first match in enumeration order wins.
        string result = "";
        foreach (PdfName obj1 in iObjectResources.kky())
        {
            // Uses the stored value's Equals without resolving references, unlike FindFontKey,
            // which resolves them with ambg.
            if (iObjectResources.kko(obj1).Equals(obj))
            {
                result = obj1.aefj();
                break;
            }
        }
        return result;
    }

    /// Finds the name of the resource whose dictionary holds the given value.
    internal string FindFontKey(string value)
    {
        string result = "";
        foreach (PdfName obj1 in iObjectResources.kky())
        {
            PdfObject2 obj2 = iObjectResources.kko(obj1);
            PdfDictionary d = null;
            // Entries may be direct dictionaries or references resolved with ambg. Any other entry
            // leaves d null and is skipped.
            if (obj2 is PdfDictionary)
            {
                d = obj2 as PdfDictionary;
            }
            else if (obj2 is PdfReference)
            {
                d = (obj2 as PdfReference).ambg() as PdfDictionary;
            }
            // A match needs that entry to be a PdfString whose GetValue equals value exactly,
            // using ordinal, case-sensitive string ==.
            if (d != null
                && d.kkq(PdfNamedAction.b("", 1)) is PdfString
                && (d.kkq(PdfNamedAction.b("", 1)) as PdfString).GetValue() == value)
            {
                result = obj1.aefj();
                break;
            }
        }
        return result;
    }

    private void AddTemplate(PdfTemplate template, PdfName reference)
    {
        PdfDictionary res;
        // The entry may be a reference resolved with ambg or a direct dictionary. If neither
        // yields a dictionary, a new one is created and replaces the old entry.
        if (kkq(PdfNamedAction.b("", 13)) is PdfReference)
        {
            res = (kkq(PdfNamedAction.b("", 13)) as PdfReference).ambg() as PdfDictionary;
        }
        else
        {
            res = kkq(PdfNamedAction.b("", 13)) as PdfDictionary;
        }

        if (res == null)
        {
            res = new PdfDictionary();
            this.kkp(PdfNamedAction.b("", 13), res);
        }

        res.kkp(reference, new PdfReference(((IPdfWrapper)template).__n6b86b273ff34fce19d6b804e()));
    }

    private void AddImage(PdfImage image, PdfName reference)
    {
        PdfDictionary res = kkq(PdfNamedAction.b("", 15)) as PdfDictionary;
        PdfReference resReference = kkq(PdfNamedAction.b("", 15)) as PdfReference;
        PdfDictionary referenced = new PdfDictionary();
        // When the entry is not a direct dictionary, a new direct dictionary replaces it. Entries
        // of a previously referenced dictionary are copied into it so existing names survive.
        if (res == null)
        {
            if (PdfReference.__n5feceb66ffc86f38d952786c(resReference, (PdfReference)null))
            {
                referenced = resReference.ambg() as PdfDictionary;
            }
            res = new PdfDictionary();
            this.kkp(PdfNamedAction.b("", 15), res);
            // With no reference, referenced stays the empty dictionary created above and the loop
            // copies nothing.
            foreach (KeyValuePair<PdfName, PdfObject2> element in referenced.kkz())
            {
                res.kkp(element.Key, (PdfObject2)(element.Value as PdfReference));
            }
        }
        res.kkp(reference, new PdfReference(((IPdfWrapper)image).__n6b86b273ff34fce19d6b804e()));
    }

    private void AddFormTemplate(FormTemplate template, PdfName reference)
    {
        PdfDictionary res = kkq(PdfNamedAction.b("", 15)) as PdfDictionary;
        PdfReference resReference = kkq(PdfNamedAction.b("", 15)) as PdfReference;
        PdfDictionary referenced = new PdfDictionary();
        if (res == null)
        {
            // Same replacement as AddImage: a referenced dictionary's entries are copied into a
            // new direct dictionary before the template is added.
            if (PdfReference.__n5feceb66ffc86f38d952786c(resReference, (PdfReference)null))
            {
                referenced = resReference.ambg() as PdfDictionary;
            }
            res = new PdfDictionary();
            this.kkp(PdfNamedAction.b("", 15), res);
            foreach (KeyValuePair<PdfName, PdfObject2> element in referenced.kkz())
            {
                res.kkp(element.Key, (PdfObject2)(element.Value as PdfReference));
            }
        }
        res.kkp(reference, new PdfReference(((IPdfWrapper)template).__n6b86b273ff34fce19d6b804e()));
    }

    private void AddBrush(PdfBrush brush, PdfName reference)
    {
        // When the brush wraps no object, no entry is written, but the name already stored by
        // GetOrCreateResourceName remains in the map.
        PdfObject2 element = (brush as IPdfWrapper).__n6b86b273ff34fce19d6b804e();
        if (element == null)
        {
            return;
        }
        // A reference stored here is not resolved: the as cast yields null and a new direct
        // dictionary replaces the entry.
        PdfDictionary res = kkq(PdfNamedAction.b("", 2)) as PdfDictionary;
        if (res == null)
        {
            res = new PdfDictionary();
            this.kkp(PdfNamedAction.b("", 2), res);
        }
        res.kkp(reference, new PdfReference(element));
    }

    private void AddShading(PdfShading shading, PdfName reference)
    {
        PdfObject2 element = ((IPdfWrapper)shading).__n6b86b273ff34fce19d6b804e();
        if (element == null)
        {
            return;
        }
        // As in AddBrush, only a direct dictionary is reused; anything else is replaced by a new
        // empty one.
        PdfDictionary res = kkq(PdfNamedAction.b("", 15)) as PdfDictionary;
        if (res == null)
        {
            res = new PdfDictionary();
            this.kkp(PdfNamedAction.b("", 15), res);
        }
        res.kkp(reference, new PdfReference(element));
    }

    /// Adds the Color space.
    /// <param name="colorSpace"> color space</param>
    /// <param name="name"> name of the resource</param>
    internal void AddColorSpace(LanvoDex.ColorSpace.PdfColorSpaces colorSpace, PdfName name)
    {
        PdfDictionary reses = null;
        // Same pattern as AddFont: create when absent, otherwise resolve a reference before
        // writing.
        PdfObject2 resordict = kkq(PdfNamedAction.b("", 10));
        if (resordict == null)
        {
            reses = new PdfDictionary();
            kkp(PdfNamedAction.b("", 10), reses);
        }
        else
        {
            PdfReference reference = resordict as PdfReference;
            reses = resordict as PdfDictionary;
            if (PdfReference.__n5feceb66ffc86f38d952786c(reference, (PdfReference)null))
            {
                reses = ObjectResolver2.aicp(resordict) as PdfDictionary;
            }
        }
        reses.kkp(name, new PdfReference(((IPdfWrapper)colorSpace).__n6b86b273ff34fce19d6b804e()));
    }

    internal void AddSubDictionary(PdfDictionary dictionary, PdfName name)
    {
        PdfDictionary reses = null;
        PdfObject2 resordict = kkq(PdfNamedAction.b("", 5));
        if (resordict == null)
        {
            reses = new PdfDictionary();
            kkp(PdfNamedAction.b("", 5), reses);
        }
        else
        {
            PdfReference reference = resordict as PdfReference;
            reses = resordict as PdfDictionary;
            if (PdfReference.__n5feceb66ffc86f38d952786c(reference, (PdfReference)null))
            {
                reses = ObjectResolver2.aicp(resordict) as PdfDictionary;
            }
        }
        // The cast through object compiles for any dictionary but throws InvalidCastException at
        // run time unless the instance implements IPdfWrapper.
        reses.kkp(name, new PdfReference(((IPdfWrapper)(object)dictionary).__n6b86b273ff34fce19d6b804e()));
    }

    //Remove the object registered under the given name from the object map.
    internal void RemoveByName(string name)
    {
        PdfObject2 reference = null;
        // Finds the first entry whose name matches under PdfName.aefj. Removal waits until after
        // the loop, because changing a Dictionary during foreach invalidates the enumerator.
        foreach (KeyValuePair<PdfObject2, PdfName> enu in fObjectRelationship)
        {
            if (PdfName.aefj(enu.Value, new PdfName(name)))
            {
                reference = enu.Key;
                break;
            }
        }

        if (reference != null)
        {
            fObjectRelationship.Remove(reference);
        }
    }
}
