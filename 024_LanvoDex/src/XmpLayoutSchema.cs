/*
 * Reads and writes values on one XMP structure node whose setup is handled entirely by the
 * XmpStructure base class. Each accessor looks up an XmpAltCollection with GetPropertyString,
 * using a key produced by PdfNamedAction.DecodeString from an empty string and a small integer. It
 * then reads or assigns that collection's Number as a float or its Text as a string. Setters that
 * take text reject null before the lookup. No state is kept here beyond what the base holds, so
 * calls can come in any order after construction.
 */
using System;
using System.Xml;
using LanvoDex.Actions;
using LanvoDex.Xmp;

internal class XmpLayoutSchema : XmpStructure
{
    /// <summary>
    /// Passes every argument unchanged to the base constructor; createNew is interpreted there, not
    /// in this class.
    /// </summary>
    internal XmpLayoutSchema(XmpMetadata metadata, XmlNode parentNode, string prefix, string localName, string namespaceUri, bool createNew)
        : base(metadata, parentNode, prefix, localName, namespaceUri, createNew)
    {
    }

    #region properties
    /// <summary>
    /// The base class calls this override; the result comes straight from DecodeString with index
    /// 10 and is not cached, so each call decodes again.
    /// </summary>
    protected override string Title()
    {
        return PdfNamedAction.DecodeString("", 10);
    }

    /// <summary>
    /// Like Title, this returns a freshly decoded string, here for index 14, to the base class.
    /// </summary>
    protected override string Extent()
    {
        return PdfNamedAction.DecodeString("", 14);
    }
    #endregion

    #region numeric properties
    /// <summary>
    /// Each numeric accessor follows this shape: decode a key, fetch the collection for it, then
    /// read or assign Number. The fetched collection is not kept, so every call repeats the lookup.
    /// </summary>
    public float Length()
    {
        XmpAltCollection col = GetPropertyString(PdfNamedAction.DecodeString("", 18));
        return col.Number;
    }

    /// <summary>
    /// The setter writes straight into the collection's Number, with no range or NaN check here.
    /// </summary>
    public void Label(float value)
    {
        XmpAltCollection col = GetPropertyString(PdfNamedAction.DecodeString("", 19));
        col.Number = value;
    }

    public float Offset()
    {
        XmpAltCollection col = GetPropertyString(PdfNamedAction.DecodeString("", 16));
        return col.Number;
    }

    /// <summary>
    /// C# tells Depth(float) apart from Depth() by its parameter list; the two decode different
    /// indices, 13 and 17.
    /// </summary>
    public void Depth(float value)
    {
        XmpAltCollection col = GetPropertyString(PdfNamedAction.DecodeString("", 13));
        col.Number = value;
    }

    public float Depth()
    {
        XmpAltCollection col = GetPropertyString(PdfNamedAction.DecodeString("", 17));
        return col.Number;
    }

    /// <summary>
    /// Width has three overloads: a float setter, a float getter and a string setter.
    /// </summary>
    public void Width(float value)
    {
        XmpAltCollection col = GetPropertyString(PdfNamedAction.DecodeString("", 7));
        col.Number = value;
    }

    public float Ratio()
    {
        XmpAltCollection col = GetPropertyString(PdfNamedAction.DecodeString("", 2));
        return col.Number;
    }

    public void Offset(float value)
    {
        XmpAltCollection col = GetPropertyString(PdfNamedAction.DecodeString("", 13));
        col.Number = value;
    }

    public float Scale()
    {
        XmpAltCollection col = GetPropertyString(PdfNamedAction.DecodeString("", 8));
        return col.Number;
    }

    public void Caption(float value)
    {
        XmpAltCollection col = GetPropertyString(PdfNamedAction.DecodeString("", 11));
        col.Number = value;
    }

    public float Width()
    {
        XmpAltCollection col = GetPropertyString(PdfNamedAction.DecodeString("", 6));
        return col.Number;
    }

    public void Title(float value)
    {
        XmpAltCollection col = GetPropertyString(PdfNamedAction.DecodeString("", 12));
        col.Number = value;
    }

    public float Height()
    {
        XmpAltCollection col = GetPropertyString(PdfNamedAction.DecodeString("", 10));
        return col.Number;
    }

    public void Height(float value)
    {
        XmpAltCollection col = GetPropertyString(PdfNamedAction.DecodeString("", 14));
        col.Number = value;
    }

    public float Spacing()
    {
        XmpAltCollection col = GetPropertyString(PdfNamedAction.DecodeString("", 14));
        return col.Number;
    }

    public void Angle(float value)
    {
        XmpAltCollection col = GetPropertyString(PdfNamedAction.DecodeString("", 15));
        col.Number = value;
    }

    public float Angle()
    {
        XmpAltCollection col = GetPropertyString(PdfNamedAction.DecodeString("", 5));
        return col.Number;
    }

    public void Scale(float value)
    {
        XmpAltCollection col = GetPropertyString(PdfNamedAction.DecodeString("", 4));
        col.Number = value;
    }

    public float Margin()
    {
        XmpAltCollection col = GetPropertyString(PdfNamedAction.DecodeString("", 4));
        return col.Number;
    }

    public void Tag(float value)
    {
        XmpAltCollection col = GetPropertyString(PdfNamedAction.DecodeString("", 15));
        col.Number = value;
    }
    #endregion

    #region text properties
    /// <summary>
    /// The text accessors mirror the numeric ones but use the collection's Text instead of Number.
    /// </summary>
    public string Label()
    {
        XmpAltCollection col = GetPropertyString(PdfNamedAction.DecodeString("", 3));
        return col.Text;
    }

    public void Width(string value)
    {
        // Null is rejected before GetPropertyString runs, so a failed call leaves the collection
        // untouched; the exception's parameter name is decoded from index 4, the same index as the
        // lookup.
        if (value == null)
            throw new ArgumentNullException(PdfNamedAction.DecodeString("", 4));

        XmpAltCollection col = GetPropertyString(PdfNamedAction.DecodeString("", 4));
        col.Text = value;
    }

    public string Tag()
    {
        XmpAltCollection col = GetPropertyString(PdfNamedAction.DecodeString("", 19));
        return col.Text;
    }

    public void Height(string value)
    {
        // The null check here also runs before the lookup, and both decode index 2.
        if (value == null)
            throw new ArgumentNullException(PdfNamedAction.DecodeString("", 2));

        XmpAltCollection col = GetPropertyString(PdfNamedAction.DecodeString("", 2));
        col.Text = value;
    }

    public string Caption()
    {
        XmpAltCollection col = GetPropertyString(PdfNamedAction.DecodeString("", 9));
        return col.Text;
    }

    public void Depth(string value)
    {
        if (value == null)
            throw new ArgumentNullException(PdfNamedAction.DecodeString("", 4));

        XmpAltCollection col = GetPropertyString(PdfNamedAction.DecodeString("", 4));
        col.Text = value;
    }
    #endregion

    #region overrides
    /// <summary>
    /// This override is empty, so the structure adds no entities of its own beyond whatever the
    /// base class sets up.
    /// </summary>
    protected override void InitializeEntities()
    {
    }
    #endregion
}
