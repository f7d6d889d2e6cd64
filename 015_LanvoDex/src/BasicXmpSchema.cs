/*
 * Exposes one metadata schema as typed properties: each accessor asks the base class for a simple
 * value or an array under a fixed key, then reads or writes it as text, a Uri or a DateTime. The
 * XmpMetadata instance passed in is handed to the base constructor, and Description reaches its
 * XML data through Xmp. No state is kept here, so every get or set fetches the property from the
 * base again.
 */
using System;
using LanvoDex.Xmp;

internal class BasicXmpSchema : LanvoDex.Xmp.XmpSchema {
    #region Variables

    #endregion

    #region Properties

    public override XmpSchemaType SchemaType {
        get { return XmpSchemaType.BasicSchema; }
    }

    protected override string NamespacePrefix {
        get { return "xmp"; }
    }

    protected override string Description {
        get {
            // Both branches return an empty string, so the result is the same either way; the call
            // still dereferences Xmp and XmlData, which throws if either is null.
            if (Xmp.XmlData.InnerXml.ToString().Contains("<rdf:RDF")) {
                return "";
            }
            return "";
        }
    }

    #endregion

    #region Methods

    /// <summary>
    /// Only forwards the metadata object to the base constructor; nothing else is set up here.
    /// </summary>
    protected internal BasicXmpSchema(LanvoDex.Xmp.XmpMetadata att_Attribute)
        : base(att_Attribute) {
    }

    /// <summary>
    /// Fetched afresh on every read as a Bag, the unordered XMP array kind.
    /// </summary>
    public XmpArray Contributors {
        get { return GetArrayProperty("xmp13", XmpArrayType.Bag); }
    }

    public XmpArray Subjects {
        get { return GetArrayProperty("xmp118", XmpArrayType.Bag); }
    }

    public string Rights {
        get {
            XmpValueProperty att_StringValue = GetSimpleProperty(("xmp113"));
            return att_StringValue.GetText();
        }
        // Null is rejected before the property is looked up, so this setter can replace a value
        // but never clear it.
        set {
            if (value == null) {
                throw new ArgumentNullException("xmp7");
            }

            XmpValueProperty att_StringValue = GetSimpleProperty(("xmp7"));
            att_StringValue.SetText(value);
        }
    }

    public string Identifier {
        get {
            XmpValueProperty att_BasicJobTicketStringValue = GetSimpleProperty(("xmp118"));
            return att_BasicJobTicketStringValue.GetText();
        }
    }

    /// <summary>
    /// Write-only, as is Publisher, while Identifier and Language are read-only, so each of these
    /// works in one direction only through this class.
    /// </summary>
    public string Format {
        set {
            if (value == null) {
                throw new ArgumentNullException("xmp2");
            }
            XmpValueProperty att_StringValue = GetSimpleProperty(("xmp2"));
            att_StringValue.SetText(value);
        }
    }

    public Uri Source {
        get {
            XmpValueProperty att_StringValue = GetSimpleProperty(("xmp3"));
            return att_StringValue.GetUri();
        }
        set {
            if (value == null) {
                throw new ArgumentNullException("xmp2");
            }

            XmpValueProperty att_StringValue = GetSimpleProperty(("xmp3"));
            att_StringValue.SetUri(value);
        }
    }

    public string Language {
        get {
            XmpValueProperty att_StringValue = GetSimpleProperty(("xmp5"));
            return att_StringValue.GetText();
        }
    }

    public string Publisher {
        set {
            if (value == null) {
                throw new ArgumentNullException("xmp19");
            }

            XmpValueProperty att_StringValue = GetSimpleProperty(("xmp19"));
            att_StringValue.SetText(value);
        }
    }

    /// <summary>
    /// No null check is possible or needed because DateTime is a value type; conversion to and from
    /// the stored form is left to GetDateTime and SetDateTime.
    /// </summary>
    public DateTime ModifyDate {
        get {
            XmpValueProperty att_DateTimeValue = GetSimpleProperty(("xmp4"));
            return att_DateTimeValue.GetDateTime();
        }
        set {
            XmpValueProperty att_DateTimeValue = GetSimpleProperty(("xmp4"));
            att_DateTimeValue.SetDateTime(value);
        }
    }

    public DateTime CreateDate {
        get {
            XmpValueProperty att_DateTimeValue = GetSimpleProperty(("xmp1"));
            return att_DateTimeValue.GetDateTime();
        }
        set {
            XmpValueProperty att_DateTimeValue = GetSimpleProperty(("xmp1"));
            att_DateTimeValue.SetDateTime(value);
        }
    }

    public DateTime MetadataDate {
        get {
            XmpValueProperty att_DateTimeValue = GetSimpleProperty(("xmp17"));
            return att_DateTimeValue.GetDateTime();
        }
        set {
            XmpValueProperty att_DateTimeValue = GetSimpleProperty(("xmp19"));
            att_DateTimeValue.SetDateTime(value);
        }
    }

    /// <summary>
    /// Asked for as Alt, the XMP kind for alternative values, whereas the other arrays here are
    /// Bags.
    /// </summary>
    public XmpArray Descriptions {
        get { return GetArrayProperty("xmp117", XmpArrayType.Alt); }
    }

    public XmpArray Tags {
        get { return GetArrayProperty("xmp117", XmpArrayType.Bag); }
    }

    #endregion
}
