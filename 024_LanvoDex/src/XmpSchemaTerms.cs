/*
 * Gives typed access to XMP properties. XmpBasicSchema maps the XMP Basic schema's fields onto the
 * base class's GetSimple and GetArray lookups. Dates and URIs are converted on the returned value
 * objects, and the string and Uri setters reject null. PdfXmpStructure does the same for a
 * structure with Tint, Amount and Label, taking each key from PdfResetAction.b. Each get or set
 * looks its entry up again by key rather than keeping a reference to it.
 */
using System;
using System.Xml;
using LanvoDex.Actions;
using LanvoDex.Xmp;

#region XmpBasicSchema
internal class XmpBasicSchema : XmpSchema
{
    // Properties
    public DateTime CreateDate
    {
        // The value is converted by ToDate on every read, and the setter writes back through
        // WriteDate on a fresh lookup of the same key.
        get
        {
            XmpSimpleValue simple = base.GetSimple(XmpDefine.CreateDate);
            return simple.ToDate();
        }
        set
        {
            XmpSimpleValue simple = base.GetSimple(XmpDefine.CreateDate);
            simple.WriteDate(value);
        }

    }
    public string CreatorTool
    {
        get
        {
            XmpSimpleValue simple = base.GetSimple(XmpDefine.CreatorTool);
            return simple.Value;
        }
        set
        {
            // The null check comes before the lookup, so a rejected set never touches the entry.
            if (value == null)
                throw new ArgumentNullException("value");
            XmpSimpleValue simple = base.GetSimple(XmpDefine.CreatorTool);
            simple.Value = value;
        }
    }
    public XmpArrayValue Category
    {
        get
        {
            // Category, Keywords and Identifier are requested as Bag arrays, which XMP treats as
            // unordered collections.
            XmpArrayValue bag = base.GetArray(XmpDefine.Category, XmpArrayType.Bag);
            return bag;
        }
    }
    public XmpArrayValue Keywords
    {
        get
        {
            XmpArrayValue bag = base.GetArray(XmpDefine.Keywords, XmpArrayType.Bag);
            return bag;
        }
    }
	public Uri Source
	{
		get { return GetSimple(XmpDefine.Source).ToUri(); }
		set
		{
			if (value == null)
				throw new ArgumentNullException("value");
			GetSimple(XmpDefine.Source).WriteUri(value);
		}
	}
	public string Title
	{
		get { return GetSimple(XmpDefine.Title).Value; }
		set
		{
			if (value == null)
				throw new ArgumentNullException("value");
			GetSimple(XmpDefine.Title).Value = value;
		}
	}
	public string BaseURL
	{
		get { return GetSimple(XmpDefine.BaseUrl).Value; }
		set
		{
			if (value == null)
				throw new ArgumentNullException("value");
			GetSimple(XmpDefine.BaseUrl).Value = value;
		}
	}
    public DateTime ModifyDate
    {
        get { return GetSimple(XmpDefine.ModifyDate).ToDate(); }
        set { GetSimple(XmpDefine.ModifyDate).WriteDate(value); }
    }
    /// <summary>
    /// Rating is requested as an Alt array rather than a simple value, and it has no setter here.
    /// </summary>
    public XmpArrayValue Rating
    {
        get { return GetArray(XmpDefine.Rating, XmpArrayType.Alt); }
    }
    public DateTime MetadataDate
    {
        get { return GetSimple(XmpDefine.MetadataDate).ToDate(); }
        set { GetSimple(XmpDefine.MetadataDate).WriteDate(value); }
    }

    public XmpArrayValue Identifier
    {
        get { return GetArray(XmpDefine.Identifier, XmpArrayType.Bag); }
    }
    protected override string NameSpaceURI
    {
        get
        {
            // The XMP Basic namespace that qualifies every property this schema reads or writes.
            return "http://ns.adobe.com/xap/1.0/";
        }
    }

    protected override string NameSpaceDefPrefer
    {
        get
        {
            // The prefix returned is XmpDefine.BasicSchemaPre whether or not the metadata XML text
            // already contains it.
            if (this.Xmp.XmlData.InnerXml.ToString().Contains(XmpDefine.BasicSchemaPre))
            {
                return XmpDefine.BasicSchemaPre;
            }
            else
            {
                return XmpDefine.BasicSchemaPre;
            }
        }
    }

    /// <summary>
    /// Identifies this schema to callers that switch on XmpSchemaType rather than on the class.
    /// </summary>
    public override XmpSchemaType SchemaType { get { return XmpSchemaType.BasicSchema; } }

    #region Constructor

    /// <summary>
    /// Only subclasses or code in this assembly can create it, and the metadata model is handed
    /// straight to XmpSchema.
    /// </summary>
    protected internal XmpBasicSchema(XmpMetadata model) :
        base(model)
    {
    }
    #endregion
}
#endregion XmpBasicSchema

#region PdfXmpStructure
/// <summary>
/// Each key, the element name and the namespace come from PdfResetAction.b, called with an empty
/// string and a number, so the number chosen in each accessor decides which string is used.
/// </summary>
internal class PdfXmpStructure : XmpStructure
{
    public float Tint
    {
        get
        {
            XmpSimpleValue simple;
            int num = 7;
            simple = GetSimple(PdfResetAction.b("", num));
            // ToFloat converts the stored text on each read; the setter stores through WriteFloat.
            return simple.ToFloat();
        }
        set
        {
            XmpSimpleValue simple;
            int num = 13;
            simple = GetSimple(PdfResetAction.b("", num));
            simple.WriteFloat(value);
            return;
        }
    }
    public float Amount
    {
        get
        {
            XmpSimpleValue simple;
            int num = 6;
            simple = GetSimple(PdfResetAction.b("", num));
            return simple.ToFloat();
        }
        set
        {
            XmpSimpleValue simple;
            int num = 1;
            simple = GetSimple(PdfResetAction.b("", num));
            simple.WriteFloat(value);
            return;
        }
    }
    public string Label
    {
        get
        {
            XmpSimpleValue simple;
            int num = 11;
            simple = GetSimple(PdfResetAction.b("", num)); return simple.Value;
        }
        set
        {
            XmpSimpleValue simple;
            int num = 4;
            // As with the schema's setters, null is rejected before GetSimple runs, so the
            // existing Label is left as it was.
            if (value == null)
            {
                throw new ArgumentNullException(PdfResetAction.b("", num));
            }
            simple = GetSimple(PdfResetAction.b("", num)); simple.Value = value;
        }
    }

    protected override string ElementName
    {
        get
        {
            int num = 6;
            return PdfResetAction.b("", num);
        }
    }
    protected override string NamespaceUri
    {
        get
        {
            int num = 11;
            return PdfResetAction.b("", num);
        }
    }

    /// <summary>
    /// The node, part, prefix, namespace URI and the isnew flag all pass unchanged to XmpStructure.
    /// </summary>
    internal PdfXmpStructure(XmpMetadata attach, XmlNode node, string part, string prifix, string uri, bool isnew)
        : base(attach, node, part, prifix, uri, isnew)
    {

    }

    /// <summary>
    /// Nothing is set up in advance; every property is found by key only when it is accessed.
    /// </summary>
    protected override void InitializeEntities()
    {
    }

}
#endregion
