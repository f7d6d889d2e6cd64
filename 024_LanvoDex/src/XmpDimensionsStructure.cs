/*
 * Gives typed get and set access to properties of an XMP structure. Each accessor fetches one
 * XmpSimple from the base class by a name built with PdfNamedAction.b, then reads or writes it.
 * Numeric properties go through GetSingleValue and SetSingleValue as floats, and string properties
 * go through GetXmlContent and SetXmlContent. String setters reject null before any lookup. The
 * namespace URI and prefix overrides supply the remaining strings the base class asks for, and the
 * constructor passes all its arguments, including the create flag, straight to XmpStructure.
 */
using System;
using System.Xml;
using LanvoDex.Actions;
using LanvoDex.Xmp;

internal class XmpDimensionsStructure : XmpStructure
{
    // Properties
    [System.Runtime.CompilerServices.SpecialName]
    public float GetPaddingLeft()
    {
        int num = 1;
        // Each accessor looks up its XmpSimple by name on every call; the class declares no
        // fields, so all state lives in what the base class returns.
        XmpSimple simple = this.GetSimpleProperty(PdfNamedAction.b("", num));
        // Getters do no null check on the looked-up property and pass its content straight through
        // GetSingleValue to produce the float result.
        return simple.GetSingleValue();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetMarginRight(float value)
    {
        int num = 7;
        XmpSimple simple = this.GetSimpleProperty(PdfNamedAction.b("", num));
        // Numeric setters hand any float, including negative values or NaN, to SetSingleValue;
        // this class applies no range check of its own.
        simple.SetSingleValue(value);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetText(string value)
    {
        int num = 8;
        // The null check runs before the property lookup, so a rejected value leaves the structure
        // unchanged. The exception's parameter name comes from the same PdfNamedAction.b call as
        // the property name.
        if (value == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", num));
        }
        XmpSimple simple = this.GetSimpleProperty(PdfNamedAction.b("", num));
        // String properties are written as XML content rather than as a single value, which is why
        // the three string pairs use the XmlContent methods while the float pairs use the
        // SingleValue methods.
        simple.SetXmlContent(value);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public float GetPaddingRight()
    {
        int num = 0;
        XmpSimple simple = this.GetSimpleProperty(PdfNamedAction.b("", num));
        return simple.GetSingleValue();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetPaddingRight(float value)
    {
        int num = 3;
        XmpSimple simple = this.GetSimpleProperty(PdfNamedAction.b("", num));
        simple.SetSingleValue(value);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetName(string value)
    {
        int num = 2;
        if (value == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", num));
        }
        XmpSimple simple = this.GetSimpleProperty(PdfNamedAction.b("", num));
        simple.SetXmlContent(value);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public float GetMarginRight()
    {
        int num = 5;
        XmpSimple simple = this.GetSimpleProperty(PdfNamedAction.b("", num));
        return simple.GetSingleValue();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetMarginLeft(float value)
    {
        int num = 17;
        XmpSimple simple = this.GetSimpleProperty(PdfNamedAction.b("", num));
        simple.SetSingleValue(value);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetValue(string value)
    {
        int num = 0;
        if (value == null)
        {
            // An empty string passes this check and is stored as content; only null is refused.
            throw new ArgumentNullException(PdfNamedAction.b("", num));
        }
        XmpSimple simple = this.GetSimpleProperty(PdfNamedAction.b("", num));
        simple.SetXmlContent(value);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public float GetMarginLeft()
    {
        int num = 4;
        XmpSimple simple = this.GetSimpleProperty(PdfNamedAction.b("", num));
        return simple.GetSingleValue();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetMarginBottom(float value)
    {
        int num = 13;
        XmpSimple simple = this.GetSimpleProperty(PdfNamedAction.b("", num));
        simple.SetSingleValue(value);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public string GetText()
    {
        int num = 2;
        XmpSimple simple = this.GetSimpleProperty(PdfNamedAction.b("", num));
        // The content from GetXmlContent is returned as is; no trimming, conversion or null
        // substitution happens in this class.
        return simple.GetXmlContent();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetMarginTop(float value)
    {
        int num = 16;
        XmpSimple simple = this.GetSimpleProperty(PdfNamedAction.b("", num));
        simple.SetSingleValue(value);
    }

    [System.Runtime.CompilerServices.SpecialName]
    protected override string GetNamespaceUri()
    {
        // Overrides the XmpStructure hook for the namespace URI; the string is produced on each
        // call rather than kept in a field.
        int num = 13;
        return PdfNamedAction.b("", num);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetPaddingBottom(float value)
    {
        int num = 12;
        XmpSimple simple = this.GetSimpleProperty(PdfNamedAction.b("", num));
        simple.SetSingleValue(value);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public float GetWidth()
    {
        int num = 10;
        XmpSimple simple = this.GetSimpleProperty(PdfNamedAction.b("", num));
        return simple.GetSingleValue();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetPaddingLeft(float value)
    {
        int num = 14;
        XmpSimple simple = this.GetSimpleProperty(PdfNamedAction.b("", num));
        simple.SetSingleValue(value);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public string GetValue()
    {
        int num = 1;
        XmpSimple simple = this.GetSimpleProperty(PdfNamedAction.b("", num));
        return simple.GetXmlContent();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetPaddingTop(float value)
    {
        int num = 0;
        XmpSimple simple = this.GetSimpleProperty(PdfNamedAction.b("", num));
        simple.SetSingleValue(value);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetWidth(float value)
    {
        int num = 0;
        XmpSimple simple = this.GetSimpleProperty(PdfNamedAction.b("", num));
        simple.SetSingleValue(value);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public float GetPaddingTop()
    {
        int num = 19;
        XmpSimple simple = this.GetSimpleProperty(PdfNamedAction.b("", num));
        return simple.GetSingleValue();
    }

    [System.Runtime.CompilerServices.SpecialName]
    protected override string GetPrefix()
    {
        int num = 13;
        // Supplies the prefix override in the same way as GetNamespaceUri, computing the string on
        // every call with nothing cached.
        return PdfNamedAction.b("", num);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public float GetMarginBottom()
    {
        int num = 10;
        XmpSimple simple = this.GetSimpleProperty(PdfNamedAction.b("", num));
        return simple.GetSingleValue();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public float GetMarginTop()
    {
        int num = 1;
        XmpSimple simple = this.GetSimpleProperty(PdfNamedAction.b("", num));
        return simple.GetSingleValue();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public string GetName()
    {
        int num = 6;
        XmpSimple simple = this.GetSimpleProperty(PdfNamedAction.b("", num));
        return simple.GetXmlContent();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public float GetPaddingBottom()
    {
        int num = 17;
        XmpSimple simple = this.GetSimpleProperty(PdfNamedAction.b("", num));
        return simple.GetSingleValue();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public float GetHeight()
    {
        int num = 16;
        XmpSimple simple = this.GetSimpleProperty(PdfNamedAction.b("", num));
        return simple.GetSingleValue();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetHeight(float value)
    {
        int num = 13;
        XmpSimple simple = this.GetSimpleProperty(PdfNamedAction.b("", num));
        simple.SetSingleValue(value);
    }

    // Methods
    internal XmpDimensionsStructure(XmpMetadata metadata, XmlNode node, string prefix, string localName, string namespaceUri, bool create) : base(metadata, node, prefix, localName, namespaceUri, create)
    {
    }

    /// <summary>
    /// This override adds no setup of its own beyond what the base constructor does. Properties are
    /// only fetched when one of the accessors above runs.
    /// </summary>
    protected override void InitializeEntities()
    {
    }
}
