/*
 * Exposes the properties of one XMP schema as typed getters and setters built on the base class's
 * item lookup. Every item key, the prefix and the resolved name come from
 * PdfNamedAction.DecodeString with an empty first argument and a numeric id, so the id alone
 * chooses each member's target. Scalar members fetch an item with GetSchemaItem and read or write
 * it as a string, Uri or DateTime. Array members pass a key and an array kind to WriteSimpleArray
 * and return its result. Setters that take a reference type reject null before any lookup.
 */
using System;
using System.Linq;
using System.Text;
using LanvoDex.Actions;
using LanvoDex.Xmp;

/// <summary>
/// Provides access to the properties of the basic schema.
/// </summary>
internal class BasicXmpSchema : XmpSchema
{
    /// <summary>
    /// Gets the schema type.
    /// </summary>
    public override XmpSchemaType SchemaType()
    {
        return XmpSchemaType.BasicSchema;
    }

    /// <summary>
    /// Gets the prefix name of the schema.
    /// </summary>
    protected override string PrefixName()
    {
        // Id 17 is also the key GetLabel reads, so the prefix and that item's key are the same
        // decoded text.
        int stringId = 17;
        return PdfNamedAction.DecodeString("", stringId);
    }

    /// <summary>
    /// Gets the name of the schema as found in the metadata.
    /// </summary>
    protected override string ResolvedName()
    {
        int stringId = 9;
        // The metadata's inner XML is searched for the id 9 string, and either branch returns that
        // same string.
        if (Xmp.XmlData.InnerXml.ToString().Contains(PdfNamedAction.DecodeString("", stringId)))
        {
            return PdfNamedAction.DecodeString("", stringId);
        }

        return PdfNamedAction.DecodeString("", stringId);
    }

    public XmpValueArray GetBagArray()
    {
        XmpValueArray valueArray;
        int stringId = 5;
        // Bag marks an unordered array; the key and kind go to WriteSimpleArray and its result is
        // returned unchanged.
        valueArray = WriteSimpleArray(PdfNamedAction.DecodeString("", stringId), XmpArrayType.Bag);
        return valueArray;
    }

    public XmpValueArray GetSecondBagArray()
    {
        XmpValueArray valueArray;
        int stringId = 13;
        valueArray = WriteSimpleArray(PdfNamedAction.DecodeString("", stringId), XmpArrayType.Bag);
        return valueArray;
    }

    public string GetTextValue()
    {
        XmpSchemaItem schemaItem;
        int stringId = 11;
        // Id 11 is the same key GetCaption reads and SetCaption writes, so these calls share one
        // item.
        schemaItem = GetSchemaItem(PdfNamedAction.DecodeString("", stringId));
        return schemaItem.GetString();
    }

    public void SetTextValue(string value)
    {
        XmpSchemaItem schemaItem;
        int stringId = 6;
        // The null check runs before the lookup, and the decoded id 6 string serves as both the
        // exception's parameter name and the item key.
        if (value == null)
            throw new ArgumentNullException(PdfNamedAction.DecodeString("", stringId));
        schemaItem = GetSchemaItem(PdfNamedAction.DecodeString("", stringId));
        schemaItem.SetValue(value);
    }

    public string GetLabel()
    {
        XmpSchemaItem schemaItem;
        int stringId = 17;
        schemaItem = GetSchemaItem(PdfNamedAction.DecodeString("", stringId));
        return schemaItem.GetString();
    }

    public void SetTitle(string value)
    {
        XmpSchemaItem schemaItem;
        int stringId = 10;
        if (value == null)
            throw new ArgumentNullException(PdfNamedAction.DecodeString("", stringId));
        schemaItem = GetSchemaItem(PdfNamedAction.DecodeString("", stringId));
        schemaItem.SetValue(value);
    }

    public Uri GetLink()
    {
        XmpSchemaItem schemaItem;
        int stringId = 16;
        schemaItem = GetSchemaItem(PdfNamedAction.DecodeString("", stringId));
        // Id 16 is also the key GetCreated reads; here the item is read through GetUri instead of
        // GetDateTime.
        return schemaItem.GetUri();
    }

    public void SetLink(Uri value)
    {
        XmpSchemaItem schemaItem;
        int stringId = 8;
        // Casting null to Uri makes the comparison use Uri's equality operator rather than a plain
        // reference check.
        if ((Uri) null == value)
            throw new ArgumentNullException(PdfNamedAction.DecodeString("", stringId));
        schemaItem = GetSchemaItem(PdfNamedAction.DecodeString("", stringId));
        schemaItem.SetValue(value);
    }

    public string GetCaption()
    {
        XmpSchemaItem schemaItem;
        int stringId = 11;
        schemaItem = GetSchemaItem(PdfNamedAction.DecodeString("", stringId));
        return schemaItem.GetString();
    }

    public void SetCaption(string value)
    {
        XmpSchemaItem schemaItem;
        int stringId = 11;
        if (value == null)
            throw new ArgumentNullException(PdfNamedAction.DecodeString("", stringId));
        schemaItem = GetSchemaItem(PdfNamedAction.DecodeString("", stringId));
        schemaItem.SetValue(value);
    }

    public DateTime GetCreated()
    {
        XmpSchemaItem schemaItem;
        int stringId = 16;
        schemaItem = GetSchemaItem(PdfNamedAction.DecodeString("", stringId));
        return schemaItem.GetDateTime();
    }

    public void SetCreated(DateTime value)
    {
        XmpSchemaItem schemaItem;
        int stringId = 10;
        // DateTime is a value type, so unlike the string and Uri setters this one has no null
        // check.
        schemaItem = GetSchemaItem(PdfNamedAction.DecodeString("", stringId));
        schemaItem.SetValue(value);
    }

    public DateTime GetDefaultDate()
    {
        XmpSchemaItem schemaItem;
        int stringId = 0;
        schemaItem = GetSchemaItem(PdfNamedAction.DecodeString("", stringId));
        return schemaItem.GetDateTime();
    }

    public void SetModified(DateTime value)
    {
        XmpSchemaItem schemaItem;
        int stringId = 12;
        schemaItem = GetSchemaItem(PdfNamedAction.DecodeString("", stringId));
        schemaItem.SetValue(value);
    }

    public DateTime GetModified()
    {
        XmpSchemaItem schemaItem;
        int stringId = 15;
        schemaItem = GetSchemaItem(PdfNamedAction.DecodeString("", stringId));
        return schemaItem.GetDateTime();
    }

    public void SetAccessed(DateTime value)
    {
        XmpSchemaItem schemaItem;
        int stringId = 8;
        schemaItem = GetSchemaItem(PdfNamedAction.DecodeString("", stringId));
        schemaItem.SetValue(value);
    }

    public XmpValueArray GetAltArray()
    {
        XmpValueArray valueArray;
        int stringId = 8;
        // Alt marks an array of alternatives, unlike the Bag arrays that the other array getters
        // request.
        valueArray = WriteSimpleArray(PdfNamedAction.DecodeString("", stringId), XmpArrayType.Alt);
        return valueArray;
    }

    public XmpValueArray GetKeywordsBag()
    {
        XmpValueArray valueArray;
        int stringId = 7;
        valueArray = WriteSimpleArray(PdfNamedAction.DecodeString("", stringId), XmpArrayType.Bag);
        return valueArray;
    }

    /// <summary>
    /// No state of its own is set here; every member works only through what the base constructor
    /// receives.
    /// </summary>
    protected internal BasicXmpSchema(XmpMetadata metadata)
      : base(metadata)
    {
    }
}
