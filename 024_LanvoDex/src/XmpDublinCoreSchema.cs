/*
 * Exposes the Dublin Core schema of an XmpMetadata document as properties. Multi-valued entries
 * are returned as XMP arrays: Bag arrays for unordered sets and Seq arrays for ordered lists.
 * Language-alternative entries come through GetLangArray, and single values are plain string
 * leaves. Every element name is produced by PdfNamedAction.b. String setters reject null before
 * touching any node. CreateEntity extends base creation by writing one fixed leaf value.
 */
using LanvoDex.Actions;
using LanvoDex.Xmp;
using System;

internal class XmpDublinCoreSchema : XmpSchema
{
    /// <summary>
    /// Returns a constant, so callers can identify this schema's kind without inspecting its
    /// namespace.
    /// </summary>
    public override XmpSchemaType SchemaType
    {
        get
        {
            return XmpSchemaType.DublinCoreSchema;
        }
    }

    protected override string Prefix
    {
        get
        {
            int a = 18;
            return PdfNamedAction.b("", a);
        }
    }

    protected override string NamespaceUri
    {
        get
        {
            int a = 8;
            return PdfNamedAction.b("", a);
        }
    }

    /// <summary>
    /// Each array property calls GetArray on every access instead of keeping the returned node, so
    /// the result always reflects the current XML.
    /// </summary>
    public XmpArrayNode Contributor
    {
        get
        {
            XmpArrayNode array;
            array = GetArray(PdfNamedAction.b("", 5), XmpArrayType.Bag);
            return array;
        }
    }

    public string Coverage
    {
        get
        {
            XmpLeafNode node;
            node = GetLeafNode(PdfNamedAction.b("", 13));
            return node.GetString();
        }
        set
        {
            XmpLeafNode node;
            string text = PdfNamedAction.b("", 5);
            // The ArgumentNullException is thrown before GetLeafNode runs, so a null value leaves
            // the XML unchanged. The parameter name reported in the exception is the same text
            // that is used as the node name.
            if (value == null)
            {
                throw new ArgumentNullException(text);
            }
            node = GetLeafNode(text);
            node.SetValue(value);
        }
    }

    public XmpArrayNode Creator
    {
        get
        {
            XmpArrayNode result;
            int num = 8;
            // InnerXml is the serialized markup of this schema's children, and Contains is a plain
            // substring test. A match anywhere in that markup, whether in an element name, an
            // attribute or text, selects a Bag. When there is no match, a Seq is returned instead.
            if (XmlData.InnerXml.Contains(PdfNamedAction.b("", num)))
            {
                result = GetArray(PdfNamedAction.b("", num), XmpArrayType.Bag);
            }
            else
            {
                result = GetArray(PdfNamedAction.b("", num), XmpArrayType.Seq);
            }
            return result;
        }
    }

    /// <summary>
    /// A Seq is used here, so the order of the stored entries is preserved.
    /// </summary>
    public XmpArrayNode Date
    {
        get
        {
            XmpArrayNode array;
            array = GetArray(PdfNamedAction.b("", 6), XmpArrayType.Seq);
            return array;
        }
    }

    /// <summary>
    /// The XmpLangArray holds alternative values of the same text, so one description can exist in
    /// several languages.
    /// </summary>
    public XmpLangArray Description
    {
        get
        {
            XmpLangArray array;
            array = GetLangArray(PdfNamedAction.b("", 14));
            return array;
        }
    }

    public string Format
    {
        get
        {
            XmpLeafNode node;
            node = GetLeafNode(PdfNamedAction.b("", 17));
            return node.GetString();
        }
        // This follows the same pattern as the Coverage setter: a null value is rejected with
        // ArgumentNullException, and otherwise the named leaf is fetched and overwritten.
        set
        {
            XmpLeafNode node;
            string text = PdfNamedAction.b("", 3);
            if (value == null)
            {
                throw new ArgumentNullException(text);
            }
            node = GetLeafNode(text);
            node.SetValue(value);
        }
    }

    public XmpArrayNode Language
    {
        get
        {
            XmpArrayNode array;
            array = GetArray(PdfNamedAction.b("", 16), XmpArrayType.Bag);
            return array;
        }
    }

    public XmpArrayNode Publisher
    {
        get
        {
            XmpArrayNode array;
            array = GetArray(PdfNamedAction.b("", 12), XmpArrayType.Bag);
            return array;
        }
    }

    public XmpLangArray Rights
    {
        get
        {
            XmpLangArray array;
            array = GetLangArray(PdfNamedAction.b("", 15));
            return array;
        }
    }

    public string Source
    {
        get
        {
            XmpLeafNode node;
            node = GetLeafNode(PdfNamedAction.b("", 10));
            return node.GetString();
        }
        set
        {
            XmpLeafNode node;
            string text = PdfNamedAction.b("", 16);
            if (value == null)
            {
                throw new ArgumentNullException(text);
            }
            node = GetLeafNode(text);
            node.SetValue(value);
        }
    }

    public XmpArrayNode Subject
    {
        get
        {
            XmpArrayNode array;
            array = GetArray(PdfNamedAction.b("", 11), XmpArrayType.Bag);
            return array;
        }
    }

    public XmpLangArray Title
    {
        get
        {
            XmpLangArray array;
            array = GetLangArray(PdfNamedAction.b("", 10));
            return array;
        }
    }

    public XmpArrayNode Type
    {
        get
        {
            XmpArrayNode array;
            array = GetArray(PdfNamedAction.b("", 0), XmpArrayType.Bag);
            return array;
        }
    }

    /// <summary>
    /// The constructor is protected internal, so the schema is created within this assembly or by
    /// subclasses. It passes only the owning metadata to XmpSchema.
    /// </summary>
    protected internal XmpDublinCoreSchema(XmpMetadata metadata)
        : base(metadata)
    {
    }

    protected override void CreateEntity()
    {
        // Base creation runs first, and then one extra leaf is written. The node name and the
        // stored value come from identical PdfNamedAction.b calls with the same index.
        base.CreateEntity();
        XmpLeafNode node = GetLeafNode(PdfNamedAction.b("", 14));
        node.SetValue(PdfNamedAction.b("", 14));
    }
}
