/*
 * Builds and maintains a PDF resource dictionary, giving each wrapped object a name that content
 * can refer to. GetResourceName is the entry point: it looks the wrapper's element up in a reverse
 * cache (object to name), and on a miss it creates a new name, stores it in the cache and files
 * the element under the sub-dictionary that fits its kind. CollectEntries fills that cache lazily
 * from an existing sub-dictionary, so lookups also see resources that were already present. Most
 * Add methods reuse a sub-dictionary that is already present, following a reference holder first,
 * and create one only when none exists.
 */
using System;
using System.Collections.Generic;
using LanvoDex.Actions;
using LanvoDex.ColorSpace;
using LanvoDex.Graphics;

internal class PdfResources : PdfDictionary
{
    /// <summary>
    /// Reverse map from resource object to its name. It stays null until CollectEntries first runs,
    /// and after that the same instance is reused.
    /// </summary>
    private Dictionary<PdfObject, PdfName> names;

    /// <summary>
    /// Each read goes through CollectEntries, so the cache is filled on first access.
    /// </summary>
    private Dictionary<PdfObject, PdfName> Names
    {
        get
        {
            return CollectEntries();
        }
    }

    /// <summary>
    /// Collects the entries passed to AddReference. The whole dictionary is stored again under its
    /// key on every call.
    /// </summary>
    private PdfDictionary references = new PdfDictionary();

    internal PdfResources()
        : base()
    {
    }

    internal PdfResources(PdfDictionary dictionary)
        : base(dictionary)
    {
    }

    /// <summary>
    /// Returns the existing name when the element is already cached. Otherwise it creates a
    /// GUID-based name, records it, and adds the element to the matching sub-dictionary, so
    /// repeated calls for one element return the same name. A null wrapper throws
    /// ArgumentNullException.
    /// </summary>
    internal PdfName GetResourceName(IPdfWrapper wrapper)
    {
        PdfObject element = null;
        PdfName name = null;
        if (wrapper == null)
        {
            throw new ArgumentNullException(PdfNamedAction.DecryptString("²¸¾ÀÂÄ", 7));
        }
        element = wrapper.GetElement();
        name = null;
        if (Names.ContainsKey(element))
        {
            name = Names[element];
        }
        // Reached both on a cache miss and when the cached entry holds null. In either case a
        // fresh name replaces it.
        if (name == null)
        {
            string str = GenerateName();
            name = new PdfName(str);
            Names[element] = name;
            AddResource(wrapper, name);
        }
        return name;
    }

    /// <summary>
    /// Inverts one resource sub-dictionary into the cache: each dereferenced value becomes a key
    /// and its name becomes the value. For example, /F1 pointing by reference to object A gives A →
    /// /F1. When two names point to the same object, the later one in enumeration order wins. The
    /// cache is built only once, so later edits to the dictionary are not read back in.
    /// </summary>
    internal Dictionary<PdfObject, PdfName> CollectEntries()
    {
        PdfObject entry = null;
        PdfReferenceHolder reference = null;
        PdfDictionary dictionary = null;
        if (names == null)
        {
            names = new Dictionary<PdfObject, PdfName>();
            entry = base.GetProperty(PdfNamedAction.DecryptString("ĪŬāòź", 9));
            reference = entry as PdfReferenceHolder;
            dictionary = entry as PdfDictionary;
            // A reference holder is followed to its target, and the target is used only if it is a
            // dictionary.
            if (reference != null)
            {
                dictionary = PdfDocumentWriter2.Dereference(entry) as PdfDictionary;
            }
            if (dictionary != null)
            {
                foreach (KeyValuePair<PdfName, PdfObject> item in dictionary.GetItems())
                {
                    PdfObject key = PdfDocumentWriter2.Dereference(item.Value);
                    PdfName value = item.Key;
                    names[key] = value;
                }
            }
        }
        return names;
    }

    internal void RequireProcSet(string value)
    {
        RegisterName(value);
    }

    /// <summary>
    /// Keeps an array of names under a fixed key and adds each name at most once. The array is
    /// created on first use. A null value throws ArgumentNullException.
    /// </summary>
    internal void RegisterName(string value)
    {
        PdfArray array = null;
        PdfName name = null;
        if (value == null)
        {
            throw new ArgumentNullException(PdfNamedAction.DecryptString("łĩħĥĞĝ", 17));
        }
        array = base.GetProperty(PdfNamedAction.DecryptString("łĩħĥĞĝ", 17)) as PdfArray;
        if (array == null)
        {
            array = new PdfArray();
            base.SetProperty(PdfNamedAction.DecryptString("łĩħĥĞĝ", 17), array);
        }
        name = new PdfName(value);
        // The check keeps the array free of duplicate names when the same value is registered
        // repeatedly.
        if (!array.Contains(name))
        {
            array.Add(name);
        }
    }

    /// <summary>
    /// Produces a new GUID in its default hyphenated form, 36 characters long, so generated names
    /// are unique in practice.
    /// </summary>
    private string GenerateName()
    {
        Guid guid = default(Guid);
        string result = null;
        guid = Guid.NewGuid();
        result = guid.ToString();
        return result;
    }

    /// <summary>
    /// Sends the wrapper to the first Add method whose type matches. Fonts are checked first, then
    /// templates, images, brushes, transparency states, color spaces and plain dictionaries. A font
    /// whose name is empty or only whitespace is not added as a font and falls through to the later
    /// checks. A wrapper that matches no type is not filed anywhere, although GetResourceName has
    /// already cached its name.
    /// </summary>
    private void AddResource(IPdfWrapper wrapper, PdfName name)
    {
        PdfFontBase pdfFontBase = null;
        PdfTemplate pdfTemplate = null;
        PdfImage pdfImage = null;
        PdfBrush pdfBrush = null;
        PdfTransparencyState transparencyState = null;
        PdfColorSpaces pdfColorSpaces = null;
        PdfDictionary dictionary = null;
        pdfFontBase = (wrapper as PdfFontBase);
        if (pdfFontBase != null)
        {
            if (pdfFontBase.Name.Trim().Length > 0)
            {
                AddFont(pdfFontBase, name);
                return;
            }
        }
        pdfTemplate = (wrapper as PdfTemplate);
        if (pdfTemplate != null)
        {
            AddTemplate(pdfTemplate, name);
        }
        else
        {
            pdfImage = (wrapper as PdfImage);
            if (pdfImage != null)
            {
                AddImage(pdfImage, name);
            }
            else
            {
                pdfBrush = (wrapper as PdfBrush);
                if (pdfBrush != null)
                {
                    AddBrush(pdfBrush, name);
                }
                else
                {
                    transparencyState = (wrapper as PdfTransparencyState);
                    if (transparencyState != null)
                    {
                        AddTransparencyState(transparencyState, name);
                    }
                    else
                    {
                        pdfColorSpaces = (wrapper as PdfColorSpaces);
                        if (pdfColorSpaces != null)
                        {
                            AddColorSpace(pdfColorSpaces, name);
                        }
                        else
                        {
                            dictionary = (wrapper as PdfDictionary);
                            if (dictionary != null)
                            {
                                AddDictionary(dictionary, name);
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Stores a reference to the font element under the given name. The font sub-dictionary is
    /// created if it is missing, or taken through its reference holder if it is one.
    /// </summary>
    internal void AddFont(PdfFontBase font, PdfName name)
    {
        PdfReferenceHolder reference = null;
        PdfDictionary dictionary = null;
        PdfObject entry = null;
        entry = base.GetProperty(PdfNamedAction.DecryptString("őĨłīĴģĢģİĸİĹ", 19));
        if (entry == null)
        {
            dictionary = new PdfDictionary();
            base.SetProperty(PdfNamedAction.DecryptString("őĨłīĴģĢģİĸİĹ", 19), dictionary);
        }
        else
        {
            reference = entry as PdfReferenceHolder;
            dictionary = entry as PdfDictionary;
            if (reference != null)
            {
                dictionary = PdfDocumentWriter2.Dereference(entry) as PdfDictionary;
            }
        }
        dictionary.SetProperty(name, new PdfReferenceHolder(font.GetElement()));
    }

    /// <summary>
    /// Adds an entry to the references dictionary and then stores that dictionary, with all earlier
    /// entries, on this resource dictionary.
    /// </summary>
    internal void AddReference(string name, PdfReferenceHolder reference)
    {
        references.SetProperty(name, reference);
        base.SetProperty(PdfNamedAction.DecryptString("őĨłīĴģĢģİĸİĹ", 14), references);
    }

    /// <summary>
    /// Resolves a reference holder with GetObject. When the entry is missing, or does not resolve
    /// to a dictionary, a new empty dictionary is stored in its place before the template reference
    /// is added.
    /// </summary>
    private void AddTemplate(PdfTemplate template, PdfName name)
    {
        PdfDictionary dictionary = null;
        if (base.GetProperty(PdfNamedAction.DecryptString("ĸıŰœšŠş", 4)) is PdfReferenceHolder)
        {
            dictionary = ((PdfReferenceHolder)base.GetProperty(PdfNamedAction.DecryptString("ĸıŰœšŠş", 4))).GetObject() as PdfDictionary;
        }
        else
        {
            dictionary = base.GetProperty(PdfNamedAction.DecryptString("ĸıŰœšŠş", 4)) as PdfDictionary;
        }
        if (dictionary == null)
        {
            dictionary = new PdfDictionary();
            base.SetProperty(PdfNamedAction.DecryptString("ĸıŰœšŠş", 4), dictionary);
        }
        dictionary.SetProperty(name, new PdfReferenceHolder(template.GetElement()));
    }

    /// <summary>
    /// When the entry is only a reference holder, its target's entries are copied into a new direct
    /// dictionary, and that new dictionary replaces the reference. Each copied value is cast to
    /// PdfReferenceHolder.
    /// </summary>
    private void AddImage(PdfImage image, PdfName name)
    {
        PdfDictionary dictionary = null;
        PdfReferenceHolder reference = null;
        PdfDictionary source = null;
        dictionary = base.GetProperty(PdfNamedAction.DecryptString("řīŦŪŨŶ", 17)) as PdfDictionary;
        reference = (base.GetProperty(PdfNamedAction.DecryptString("řīŦŪŨŶ", 17)) as PdfReferenceHolder);
        source = new PdfDictionary();
        // A direct dictionary already stored is reused as it is, so the copy happens only once.
        if (dictionary == null)
        {
            if (reference != null)
            {
                source = reference.GetObject() as PdfDictionary;
            }
            dictionary = new PdfDictionary();
            base.SetProperty(PdfNamedAction.DecryptString("řīŦŪŨŶ", 17), dictionary);
            foreach (KeyValuePair<PdfName, PdfObject> item in source.GetItems())
            {
                dictionary.SetProperty(item.Key, item.Value as PdfReferenceHolder);
            }
        }
        dictionary.SetProperty(name, new PdfReferenceHolder(image.GetElement()));
    }

    /// <summary>
    /// Nothing is added when the brush has no element. Only a direct dictionary under the key is
    /// reused; a missing entry, or one that is not a dictionary, is replaced by a new empty
    /// dictionary.
    /// </summary>
    private void AddBrush(PdfBrush brush, PdfName name)
    {
        PdfDictionary dictionary = null;
        PdfObject element = (brush as IPdfWrapper).GetElement();
        if (element != null)
        {
            dictionary = (base.GetProperty(PdfNamedAction.DecryptString("ŧůŪŤūŬ", 8)) as PdfDictionary);
            if (dictionary == null)
            {
                dictionary = new PdfDictionary();
                base.SetProperty(PdfNamedAction.DecryptString("ŧůŪŤūŬ", 8), dictionary);
            }
            dictionary.SetProperty(name, new PdfReferenceHolder(element));
        }
    }

    /// <summary>
    /// Works the same way as AddBrush: it is skipped when the state has no element, and it reuses
    /// only a direct dictionary.
    /// </summary>
    private void AddTransparencyState(PdfTransparencyState state, PdfName name)
    {
        PdfDictionary dictionary = null;
        PdfObject element = state.GetElement();
        if (element != null)
        {
            dictionary = (base.GetProperty(PdfNamedAction.DecryptString("ĩIJīĬȬȭ", 1)) as PdfDictionary);
            if (dictionary == null)
            {
                dictionary = new PdfDictionary();
                base.SetProperty(PdfNamedAction.DecryptString("ĩIJīĬȬȭ", 1), dictionary);
            }
            dictionary.SetProperty(name, new PdfReferenceHolder(element));
        }
    }

    /// <summary>
    /// Uses the same lookup as AddFont: create the sub-dictionary when absent, follow a reference
    /// holder, then add a reference to the color space element.
    /// </summary>
    internal void AddColorSpace(PdfColorSpaces colorSpace, PdfName name)
    {
        PdfReferenceHolder reference = null;
        PdfDictionary dictionary = null;
        PdfObject entry = null;
        entry = base.GetProperty(PdfNamedAction.DecryptString("Ũųũůŭūũŧ", 4));
        if (entry == null)
        {
            dictionary = new PdfDictionary();
            base.SetProperty(PdfNamedAction.DecryptString("Ũųũůŭūũŧ", 4), dictionary);
        }
        else
        {
            reference = entry as PdfReferenceHolder;
            dictionary = entry as PdfDictionary;
            if (reference != null)
            {
                dictionary = PdfDocumentWriter2.Dereference(entry) as PdfDictionary;
            }
        }
        dictionary.SetProperty(name, new PdfReferenceHolder(colorSpace.GetElement()));
    }

    /// <summary>
    /// Uses the same lookup as AddFont, with the dictionary's own element referenced through
    /// IPdfWrapper.
    /// </summary>
    internal void AddDictionary(PdfDictionary value, PdfName name)
    {
        PdfReferenceHolder reference = null;
        PdfDictionary dictionary = null;
        PdfObject entry = null;
        entry = base.GetProperty(PdfNamedAction.DecryptString("ōũŧũŷőŪŤŤŨŮŪ", 10));
        if (entry == null)
        {
            dictionary = new PdfDictionary();
            base.SetProperty(PdfNamedAction.DecryptString("ōũŧũŷőŪŤŤŨŮŪ", 10), dictionary);
        }
        else
        {
            reference = entry as PdfReferenceHolder;
            dictionary = entry as PdfDictionary;
            if (reference != null)
            {
                dictionary = PdfDocumentWriter2.Dereference(entry) as PdfDictionary;
            }
        }
        dictionary.SetProperty(name, new PdfReferenceHolder(((IPdfWrapper)value).GetElement()));
    }

    /// <summary>
    /// Removes the first cached mapping whose name compares equal, using ==, to the given value. It
    /// edits only the cache and leaves the resource sub-dictionaries unchanged. It reads the field
    /// directly, so the cache must already have been built by CollectEntries.
    /// </summary>
    internal void RemoveResourceName(string value)
    {
        PdfObject element = null;
        foreach (KeyValuePair<PdfObject, PdfName> item in names)
        {
            if (item.Value == new PdfName(value))
            {
                element = item.Key;
                break;
            }
        }
        // Removal happens after the loop because changing a Dictionary while enumerating it
        // throws.
        if (element != null)
        {
            names.Remove(element);
        }
    }
}
