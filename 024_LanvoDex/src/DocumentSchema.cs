/*
 * Exposes document-level XMP properties as typed C# properties on top of XmpSchema, and reports
 * itself as XmpSchemaType.BasicSchema. Each accessor gets its property name by calling
 * PdfNamedAction.b with a small integer key. It then passes that name to the base GetSimpleValue
 * or GetArray and reads or writes the value object that comes back. String and Uri setters reject
 * null with ArgumentNullException before any lookup. The constructor hands the owning XmpMetadata
 * to the base, and NamespaceUri later reads that metadata through Xmp.XmlData.
 */
using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.Xmp;
using System;

#pragma warning disable 1591 
// ReSharper disable once CheckNamespace
internal class  DocumentSchema :  XmpSchema 
{

    #region "properties"

    public override XmpSchemaType SchemaType
    {
        get
        {
            return XmpSchemaType.BasicSchema;
        }
    }

    /// <summary>
    /// The prefix comes from key 7, which is also the key used by BagValues and by the Source
    /// setter.
    /// </summary>
    protected override string NamespacePrefix
    {
        get
        {
            int nextEscapeKey = 7;
            return PdfNamedAction.b("", nextEscapeKey);
        }
    }

    /// <summary>
    /// Reads the metadata XML text on every access and searches it for the key 11 string, so each
    /// read costs time in proportion to the size of the XML.
    /// </summary>
    protected override string NamespaceUri
    {
        get
        {
            int nextEscapeKey = 11;

            if (Xmp.XmlData.InnerXml.ToString().Contains(PdfNamedAction.b("", nextEscapeKey)))
            {
                return PdfNamedAction.b("", nextEscapeKey);
            }

            return PdfNamedAction.b("", nextEscapeKey);
        }
    }
    #endregion

    #region "properties"

    /// <summary>
    /// Bag is the XMP unordered array type. This class keeps no copy of the array, so every read
    /// calls GetArray again.
    /// </summary>
    public XmpArrayValue Keywords
    {
        get
        {
            int nextEscapeKey = 17;
            XmpArrayValue _structXmpArray = GetArray(PdfNamedAction.b("", nextEscapeKey), XmpArrayType.Bag);

            return _structXmpArray;
        }
    }

    /// <summary>
    /// Like Keywords, this is requested as an unordered Bag, but under the name from key 2.
    /// </summary>
    public XmpArrayValue Contributors
    {
        get
        {
            int nextEscapeKey = 2;
            XmpArrayValue _structXmpArray = GetArray(PdfNamedAction.b("", nextEscapeKey),
                XmpArrayType.Bag);

            return _structXmpArray;
        }
    }

    /// <summary>
    /// The getter converts the stored value to a string with GetText, and the setter stores the
    /// string with SetValue.
    /// </summary>
    public string Title
    {
        get
        {
            int nextEscapeKey = 10;
            XmpSimpleValue _xmpmeta = GetSimpleValue(PdfNamedAction.b("", nextEscapeKey));

            return _xmpmeta.GetText();
        }
        set
        {
            int nextEscapeKey = 6;

            // Null is refused before GetSimpleValue is called, so a rejected assignment leaves the
            // stored value unchanged.
            if (value == null)
            {
                throw new ArgumentNullException(PdfNamedAction.b("", nextEscapeKey));
            }

            XmpSimpleValue _xmpmeta = GetSimpleValue(PdfNamedAction.b("", nextEscapeKey));
            _xmpmeta.SetValue(value);
        }
    }

    public string Subject
    {
        get
        {
            int nextEscapeKey = 19;
            XmpSimpleValue _xmpmeta = GetSimpleValue(PdfNamedAction.b("", nextEscapeKey));

            return _xmpmeta.GetText();
        }
        set
        {
            int nextEscapeKey = 0;

            if (value == null)
            {
                throw new ArgumentNullException(PdfNamedAction.b("", nextEscapeKey));
            }

            XmpSimpleValue _xmpmeta = GetSimpleValue(PdfNamedAction.b("", nextEscapeKey));
            _xmpmeta.SetValue(value);
        }
    }

    /// <summary>
    /// Only a setter is declared. A null value throws before the stored value is reached.
    /// </summary>
    public string Rights
    {
        set
        {
            int nextEscapeKey = 14;

            if (value == null)
            {
                throw new ArgumentNullException(PdfNamedAction.b("", nextEscapeKey));
            }

            XmpSimpleValue _xmpmeta = GetSimpleValue(PdfNamedAction.b("", nextEscapeKey));
            _xmpmeta.SetValue(value);
        }
    }

    /// <summary>
    /// The getter converts the stored text with GetUri, and the setter passes the Uri object to
    /// SetValue.
    /// </summary>
    public Uri Source
    {
        get
        {
            int nextEscapeKey = 9;
            XmpSimpleValue _xmpmeta = GetSimpleValue(PdfNamedAction.b("", nextEscapeKey));

            return _xmpmeta.GetUri();
        }
        set
        {
            int nextEscapeKey = 7;

            if (value == null)
            {
                throw new ArgumentNullException(PdfNamedAction.b("", nextEscapeKey));
            }

            XmpSimpleValue _xmpmeta = GetSimpleValue(PdfNamedAction.b("", nextEscapeKey));
            _xmpmeta.SetValue(value);
        }
    }

    /// <summary>
    /// Read-only: there is no setter, and the text comes back through GetText.
    /// </summary>
    public string Format
    {
        get
        {
            int nextEscapeKey = 12;
            XmpSimpleValue _xmpmeta = GetSimpleValue(PdfNamedAction.b("", nextEscapeKey));

            return _xmpmeta.GetText();
        }
    }

    /// <summary>
    /// DateTime is a value type, so the setter needs no null check and passes the value straight to
    /// SetValue. The getter converts the stored value with GetDate.
    /// </summary>
    public DateTime CreateDate
    {
        get
        {
            int nextEscapeKey = 14;
            XmpSimpleValue _xmpmeta = GetSimpleValue(PdfNamedAction.b("", nextEscapeKey));

            return _xmpmeta.GetDate();
        }
        set
        {
            int nextEscapeKey = 15;

            XmpSimpleValue _xmpmeta = GetSimpleValue(PdfNamedAction.b("", nextEscapeKey));
            _xmpmeta.SetValue(value);
        }
    }

    public DateTime ModifyDate
    {
        get
        {
            int nextEscapeKey = 12;
            XmpSimpleValue _xmpmeta = GetSimpleValue(PdfNamedAction.b("", nextEscapeKey));

            return _xmpmeta.GetDate();
        }
        set
        {
            int nextEscapeKey = 4;

            XmpSimpleValue _xmpmeta = GetSimpleValue(PdfNamedAction.b("", nextEscapeKey));
            _xmpmeta.SetValue(value);
        }
    }

    /// <summary>
    /// This is the same read and write pattern as CreateDate and ModifyDate, with keys 0 and 8.
    /// </summary>
    public DateTime MetadataDate
    {
        get
        {
            int nextEscapeKey = 0;
            XmpSimpleValue _xmpmeta = GetSimpleValue(PdfNamedAction.b("", nextEscapeKey));

            return _xmpmeta.GetDate();
        }
        set
        {
            int nextEscapeKey = 8;

            XmpSimpleValue _xmpmeta = GetSimpleValue(PdfNamedAction.b("", nextEscapeKey));
            _xmpmeta.SetValue(value);
        }
    }

    /// <summary>
    /// Alt is the XMP array type for alternative values of one property, as opposed to the
    /// unordered Bag used below.
    /// </summary>
    public XmpArrayValue AltValues
    {
        get
        {
            int nextEscapeKey = 1;
            XmpArrayValue _structXmpArray = GetArray(PdfNamedAction.b("", nextEscapeKey), XmpArrayType.Alt);

            return _structXmpArray;
        }
    }

    public XmpArrayValue BagValues
    {
        get
        {
            int nextEscapeKey = 7;
            XmpArrayValue _structXmpArray = GetArray(PdfNamedAction.b("", nextEscapeKey), XmpArrayType.Bag);

            return _structXmpArray;
        }
    }

    #endregion

    #region "constructors"

    /// <summary>
    /// Because the constructor is protected internal, only derived classes or code in the same
    /// assembly can create a schema.
    /// </summary>
    protected internal DocumentSchema(XmpMetadata A_0)
        : base(A_0)
    {
    }

    #endregion
}
