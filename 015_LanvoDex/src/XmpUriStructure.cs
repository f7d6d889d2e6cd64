/*
 * Wraps an XMP structure with two text properties and one Uri property, each of which looks up a
 * value node by a fixed key through fnz. Text is read with lfp, the Uri with lft, and all values
 * are stored with lfq. Every setter throws ArgumentNullException on null before it touches a node.
 */
using System;
using System.Xml;
using LanvoDex.Xmp;

internal class XmpUriStructure : XmpStructure
{
    /// <summary>
    /// Title reads one key and writes the other key that Label reads, so Title and Label mirror
    /// each other crosswise.
    /// </summary>
    public string Title
    {
        get
        {
            XmpSchemaValue node = fnz("float");
            return node.lfp();
        }
        set
        {
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }
            XmpSchemaValue node = fnz("colorants");
            node.lfq(value);
        }
    }

    public string Label
    {
        get
        {
            XmpSchemaValue node = fnz("colorants");
            return node.lfp();
        }
        set
        {
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }
            XmpSchemaValue node = fnz("float");
            node.lfq(value);
        }
    }

    public Uri Link
    {
        get
        {
            // Link uses the same key for reading and writing, so a value that is set can be read
            // back.
            XmpSchemaValue node = fnz("and");
            return node.lft();
        }
        set
        {
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }
            XmpSchemaValue node = fnz("and");
            node.lfq(value);
        }
    }

    protected override string GetNamespaceUri()
    {
        return "rgb";
    }

    protected override string GetPrefix()
    {
        return "Colorant [email protected]";
    }

    internal XmpUriStructure(XmpMetadata metadata, XmlNode node, string prefix, string name, string namespaceUri, bool isNew) : base(metadata, node, prefix, name, namespaceUri, isNew) { }

    /// <summary>
    /// No entities are set up, so values come only from the key lookups in the properties.
    /// </summary>
    protected override void InitializeEntities()
    {
    }
}
