/*
 * Exposes an XMP structure's fields as typed properties. Each one reads or writes a simple value
 * found under a name returned by PdfNamedAction.b. The namespace URI and prefix come from that
 * same lookup. Float and string properties pass straight through the simple value. Data is stored
 * as Base64 text and decoded on every read. The constructor hands all its arguments to
 * XmpStructure, and InitializeEntities adds nothing.
 */
using System;
using System.Xml;
using LanvoDex.Actions;
using LanvoDex.Xmp;

internal class XmpStructureEntry : XmpStructure
{
    protected override string NamespaceUri
    {
        get
        {
            return PdfNamedAction.b("", 18);
        }
    }

    protected override string PrefixName
    {
        get
        {
            return PdfNamedAction.b("", 9);
        }
    }

    public float Left
    {
        get
        {
            XmpSimpleValue entry = GetSimpleValue(PdfNamedAction.b("", 7));
            return entry.GetFloat();
        }
        set
        {
            XmpSimpleValue entry = GetSimpleValue(PdfNamedAction.b("", 13));
            entry.SetValue(value);
        }
    }

    public float Top
    {
        get
        {
            XmpSimpleValue entry = GetSimpleValue(PdfNamedAction.b("", 2));
            return entry.GetFloat();
        }
        set
        {
            XmpSimpleValue entry = GetSimpleValue(PdfNamedAction.b("", 19));
            entry.SetValue(value);
        }
    }

    public string Label
    {
        get
        {
            XmpSimpleValue entry = GetSimpleValue(PdfNamedAction.b("", 17));
            return entry.GetString();
        }
        set
        {
            if (Label == null)
            {
                // The exception's parameter name also comes from PdfNamedAction.b.
                throw new ArgumentNullException(PdfNamedAction.b("", 16));
            }
            XmpSimpleValue entry = GetSimpleValue(PdfNamedAction.b("", 16));
            entry.SetValue(value);
        }
    }

    public byte[] Data
    {
        get
        {
            XmpSimpleValue entry = GetSimpleValue(PdfNamedAction.b("", 11));
            // Convert.FromBase64String throws FormatException if the stored text is not valid
            // Base64.
            return Convert.FromBase64String(entry.GetString());
        }
        set
        {
            if (Data == null)
            {
                throw new ArgumentNullException(PdfNamedAction.b("", 13));
            }
            XmpSimpleValue entry = GetSimpleValue(PdfNamedAction.b("", 13));
            // Convert.ToBase64String throws ArgumentNullException when value is null.
            entry.SetValue(Convert.ToBase64String(value));
        }
    }

    internal XmpStructureEntry(XmpMetadata metadata, XmlNode node, string prefix, string localName, string namespaceUri, bool isRoot) : base(metadata, node, prefix, localName, namespaceUri, isRoot)
    {
    }

    protected override void InitializeEntities()
    {
    }
}
