/*
 * Exposes PDF properties held in XMP metadata on top of the XmpSchema base. The constructor only
 * passes the metadata object to the base, and the overrides report the schema type, prefix and
 * URI. Each accessor gets a field name from PdfNamedAction.Decrypt with an integer index, fetches
 * the field through GetSimpleField, then reads its text or sets a string on it. No state is kept
 * in this class, so every call goes straight through the base.
 */
using System;
using LanvoDex.Actions;
using LanvoDex.Xmp;

internal class PdfXmpSchema : XmpSchema
{
    #region Constructors
    protected internal PdfXmpSchema(XmpMetadata xmp)
        : base(xmp)
    {
    }
    #endregion

    #region Schema description
    /// <summary>
    /// Reports the enum value that the base and its callers can use to tell this schema apart from
    /// other XmpSchema subclasses.
    /// </summary>
    public override XmpSchemaType GetSchemaType()
    {
        return XmpSchemaType.PDFSchema;
    }

    protected override string GetSchemaPrefix()
    {
        return PdfNamedAction.Decrypt("", 2);
    }

    protected override string GetSchemaUri()
    {
        return PdfNamedAction.Decrypt("", 2);
    }
    #endregion

    #region Xmp field accessors
    public string ReadAuthor()
    {
        // The text is returned unchanged, so how an empty or absent field reads is left to
        // XmpSimpleField.GetText.
        XmpSimpleField field = GetSimpleField(PdfNamedAction.Decrypt("", 19));
        return field.GetText();
    }

    public void WriteAuthor(string value)
    {
        // Check the parameters
        if (value == null)
        {
            // Null is rejected before any lookup, so a failed call leaves the stored value as it
            // was.
            throw new ArgumentNullException(PdfNamedAction.Decrypt("", 0));
        }

        XmpSimpleField field = GetSimpleField(PdfNamedAction.Decrypt("", 0));
        field.SetValue(value);
    }

    public string ReadKeywords()
    {
        XmpSimpleField field = GetSimpleField(PdfNamedAction.Decrypt("", 13));
        return field.GetText();
    }

    public void WriteKeywords(string value)
    {
        // Check the parameters
        if (value == null)
        {
            throw new ArgumentNullException(PdfNamedAction.Decrypt("", 0));
        }

        XmpSimpleField field = GetSimpleField(PdfNamedAction.Decrypt("", 0));
        field.SetValue(value);
    }

    public string ReadProducer()
    {
        XmpSimpleField field = GetSimpleField(PdfNamedAction.Decrypt("", 16));
        return field.GetText();
    }

    public void WriteProducer(string value)
    {
        // Check the parameters
        if (value == null)
        {
            throw new ArgumentNullException(PdfNamedAction.Decrypt("", 1));
        }

        XmpSimpleField field = GetSimpleField(PdfNamedAction.Decrypt("", 1));
        field.SetValue(value);
    }
    #endregion
}
