/*
 * Exposes document information metadata as properties of an XMP structure. Each accessor fetches a
 * node through GetSimpleProperty, using a key produced by PdfDocumentActions.b from a numeric
 * index, and then reads or writes that node's value. Every string setter rejects null with an
 * ArgumentNullException whose parameter name comes from the same index as its property key. The
 * element's local name and namespace URI come from the same indexed lookup. GetCreatorArray is the
 * only member that builds an array rather than a simple property.
 */
using System;
using System.Xml;
using LanvoDex.Actions;
using LanvoDex.Xmp;

internal class XmpDocumentInfoStructure : LanvoDex.Xmp.XmpStructure
{
    protected override string GetLocalName()
    {
        return PdfDocumentActions.b("", 0x13);
    }

    /// <summary>
    /// The namespace URI is produced by the same indexed lookup, at the index just below the one
    /// used for the local name.
    /// </summary>
    protected override string GetNamespaceUri()
    {
        return PdfDocumentActions.b("", 0x12);
    }

    public string GetSubject()
    {
        // Getters look up the node again on every call, and this class keeps no cached values.
        XmpValueNode node = GetSimpleProperty(PdfDocumentActions.b("", 14));
        return node.GetValue();
    }

    public void SetTitle(string value)
    {
        // The null check runs before the node is fetched, so a rejected call leaves the stored
        // value untouched.
        if (value == null)
        {
            throw new ArgumentNullException(PdfDocumentActions.b("", 3));
        }
        XmpValueNode node = GetSimpleProperty(PdfDocumentActions.b("", 3));
        node.SetValue(value);
    }

    public string GetKeywords()
    {
        XmpValueNode node = GetSimpleProperty(PdfDocumentActions.b("", 9));
        return node.GetValue();
    }

    public void SetKeywords(string value)
    {
        if (value == null)
        {
            throw new ArgumentNullException(PdfDocumentActions.b("", 9));
        }
        XmpValueNode node = GetSimpleProperty(PdfDocumentActions.b("", 9));
        node.SetValue(value);
    }

    public string GetCreator()
    {
        XmpValueNode node = GetSimpleProperty(PdfDocumentActions.b("", 5));
        return node.GetValue();
    }

    public void SetProducer(string value)
    {
        if (value == null)
        {
            throw new ArgumentNullException(PdfDocumentActions.b("", 8));
        }
        XmpValueNode node = GetSimpleProperty(PdfDocumentActions.b("", 8));
        node.SetValue(value);
    }

    public string GetAuthor()
    {
        XmpValueNode node = GetSimpleProperty(PdfDocumentActions.b("", 1));
        return node.GetValue();
    }

    public void SetCreator(string value)
    {
        if (value == null)
        {
            throw new ArgumentNullException(PdfDocumentActions.b("", 4));
        }
        XmpValueNode node = GetSimpleProperty(PdfDocumentActions.b("", 4));
        node.SetValue(value);
    }

    public string GetProducer()
    {
        XmpValueNode node = GetSimpleProperty(PdfDocumentActions.b("", 7));
        return node.GetValue();
    }

    public void SetSubject(string value)
    {
        if (value == null)
        {
            throw new ArgumentNullException(PdfDocumentActions.b("", 15));
        }
        XmpValueNode node = GetSimpleProperty(PdfDocumentActions.b("", 15));
        node.SetValue(value);
    }

    public bool GetIsTrapped()
    {
        XmpValueNode node = GetSimpleProperty(PdfDocumentActions.b("", 17));
        // The node's content is read as a boolean through GetBool rather than returned as text.
        return node.GetBool();
    }

    public void SetIsTrapped(bool value)
    {
        // No null check is needed here because the value is a bool.
        XmpValueNode node = GetSimpleProperty(PdfDocumentActions.b("", 17));
        node.SetBool(value);
    }

    public string GetProducerName()
    {
        // This reads the key at index 8, which is the same key SetProducer writes; GetProducer
        // reads index 7.
        XmpValueNode node = GetSimpleProperty(PdfDocumentActions.b("", 8));
        return node.GetValue();
    }

    public void SetModifiedDate(string value)
    {
        if (value == null)
        {
            throw new ArgumentNullException(PdfDocumentActions.b("", 12));
        }
        XmpValueNode node = GetSimpleProperty(PdfDocumentActions.b("", 12));
        node.SetValue(value);
    }

    public XmpArrayNode GetCreatorArray()
    {
        // The creator is requested as an ordered Seq array under index 4, which is the same key
        // SetCreator writes as a simple value.
        XmpArrayNode array = CreateArray(PdfDocumentActions.b("", 4), XmpArrayType.Seq);
        return array;
    }

    /// <summary>
    /// All constructor arguments are passed to the base XmpStructure unchanged, and this class adds
    /// no state of its own.
    /// </summary>
    internal XmpDocumentInfoStructure(LanvoDex.Xmp.XmpMetadata metadata, XmlNode baseNode, string namespaceUri, string shortName, string longName, bool isArrayItem)
        : base(metadata, baseNode, namespaceUri, shortName, longName, isArrayItem)
    { }

    /// <summary>
    /// No entities are registered here; every property is reached on demand through
    /// GetSimpleProperty or CreateArray.
    /// </summary>
    protected override void InitializeEntities()
    {
    }
}
