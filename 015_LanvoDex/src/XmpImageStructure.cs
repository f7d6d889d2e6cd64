/*
 * Exposes an XMP structure node's image properties as typed values. Each accessor looks up a
 * simple child node by a name that PdfNamedAction.DecryptString returns and reads or writes its
 * float or string value. The default prefix and namespace come from the same call, and the
 * constructor passes every argument unchanged to XmpStructure. Thumbnail bytes are kept in the
 * node as Base64 text.
 */
using System;
using System.Xml;
using LanvoDex.Actions;
using LanvoDex.Xmp;

internal class XmpImageStructure : XmpStructure
{
    internal XmpImageStructure(XmpMetadata metadata, XmlNode node, string prefix, string name, string namespaceUri, bool isNew)
        : base(metadata, node, prefix, name, namespaceUri, isNew)
    {
    }

    protected override string DefaultPrefix
    {
        get { return PdfNamedAction.DecryptString("", 1); }
    }

    protected override string DefaultNamespace
    {
        get { return PdfNamedAction.DecryptString("", 8); }
    }

    public float Opacity
    {
        get
        {
            XmpSimpleNode node = GetSimpleNode(PdfNamedAction.DecryptString("", 10));
            return node.FloatValue;
        }
        set
        {
            XmpSimpleNode node = GetSimpleNode(PdfNamedAction.DecryptString("", 7));
            node.FloatValue = value;
        }
    }

    public float Scale
    {
        get
        {
            XmpSimpleNode node = GetSimpleNode(PdfNamedAction.DecryptString("", 8));
            return node.FloatValue;
        }
        set
        {
            XmpSimpleNode node = GetSimpleNode(PdfNamedAction.DecryptString("", 18));
            node.FloatValue = value;
        }
    }

    public string Label
    {
        get
        {
            XmpSimpleNode node = GetSimpleNode(PdfNamedAction.DecryptString("", 3));
            return node.Value;
        }
        set
        {
            if (Label == null)
            {
                throw new ArgumentNullException(PdfNamedAction.DecryptString("", 17));
            }
            XmpSimpleNode node = GetSimpleNode(PdfNamedAction.DecryptString("", 17));
            node.Value = value;
        }
    }

    public byte[] Thumbnail
    {
        get
        {
            XmpSimpleNode node = GetSimpleNode(PdfNamedAction.DecryptString("", 4));
            // Convert.FromBase64String throws FormatException when the stored text is not valid
            // Base64, and ArgumentNullException when it is null.
            return Convert.FromBase64String(node.Value);
        }
        set
        {
            if (Thumbnail == null)
            {
                throw new ArgumentNullException(PdfNamedAction.DecryptString("", 0));
            }
            XmpSimpleNode node = GetSimpleNode(PdfNamedAction.DecryptString("", 0));
            // The bytes are encoded with Convert.ToBase64String so that the node holds plain text.
            node.Value = Convert.ToBase64String(value);
        }
    }

    /// <summary>
    /// Nothing is set up here, because child nodes are fetched when needed through GetSimpleNode.
    /// </summary>
    protected override void InitializeEntities()
    {
    }
}
