/*
 * Reads fixed-name entries from a wrapped PDF dictionary and resolves its value entry to a color
 * space. Each getter checks ContainsName before fetching with izy, so an absent entry yields null
 * or false. GetColorSpace resolves the value entry once and caches the result.
 */
using LanvoDex.General.Render.ViewLayer.IndependentLayer;
using LanvoDex.General.Render.ColorSpace;

internal class ColorSpaceReader : PdfObjectDictionary
{
    public const string SubtypeKey = "S";
    public const string InterpolateKey = "I";
    public const string ColorSpaceKey = "CS";
    public const string CcittKey = "K";

    /// <summary>
    /// Cached result of GetColorSpace; it stays null while the value entry is missing, so each such
    /// call retries the lookup.
    /// </summary>
    private IColorSpace colorSpace;

    public ColorSpaceReader(PdfObjectDictionary dictionary)
        : base(dictionary)
    {
    }

    public string GetName()
    {
        string key = "NameEntry";
        if (ContainsName(key))
            return (izy(key) as PdfString).GetText();
        return null;
    }

    public IEnabledState GetValueObject()
    {
        string key = "ValueEntry";
        IEnabledState value = null;
        if (ContainsName(key))
            value = izy(key);
        return value;
    }

    /// <summary>
    /// Returns false when the entry is absent rather than throwing.
    /// </summary>
    public bool GetBooleanEntry()
    {
        string key = "FlagEntry";
        if (ContainsName(key))
            return (izy(key) as PdfActionState).Enabled();
        return false;
    }

    public bool GetBooleanOverride()
    {
        string key = "OverrideEntry";
        if (ContainsName(key))
            return (izy(key) as PdfActionState).Enabled();
        return false;
    }

    /// <summary>
    /// The Is- forms delegate to the Get- forms and always give the same result.
    /// </summary>
    public bool IsBooleanEntry()
    {
        return GetBooleanEntry();
    }

    public bool IsBooleanOverride()
    {
        return GetBooleanOverride();
    }

    public PDFColorSpace GetColorSpace()
    {
        // Resolution happens only on the first call that finds a value entry; later calls return
        // the cached instance without reading the dictionary again.
        if (colorSpace == null && GetValueObject() != null)
        {
            // A name value is looked up by its encoded form; any other object goes to aqwt with a
            // null dictionary argument.
            if (GetValueObject() is PdfName)
            {
                string name = (GetValueObject() as PdfName).Encoded();
                colorSpace = PDFColorSpace.GetColorSpace(name);
            }
            else
            {
                colorSpace = PDFColorSpace.aqwt(GetValueObject(), (PdfObjectDictionary)null);
            }
        }
        return (PDFColorSpace)colorSpace;
    }
}
