/*
 * Wraps an XMP structure whose properties each fetch a value node by a fixed key through fnz.
 * Floats are read with lfr, text with lfp, and values are stored with lfq. Scale can only be set,
 * and only Label rejects null.
 */
using System;
using System.Xml;
using LanvoDex.Xmp;

internal class XmpNumericStructure : XmpStructure
{
    public float Angle
    {
        get
        {
            XmpSchemaValue node = fnz("MiterLimit");
            return node.lfr();
        }
    }

    /// <summary>
    /// The getter and setter use different keys, so a value that is set is not read back here.
    /// </summary>
    public float Offset
    {
        get
        {
            XmpSchemaValue node = fnz("xphase");
            return node.lfr();
        }
        set
        {
            XmpSchemaValue node = fnz("MiterLimit");
            node.lfq(value);
        }
    }

    public float Scale
    {
        set
        {
            XmpSchemaValue node = fnz("xphase");
            node.lfq(value);
        }
    }

    public string Label
    {
        get
        {
            XmpSchemaValue node = fnz("inks");
            return node.lfp();
        }
        set
        {
            // Null is rejected before any node is looked up, so the structure stays unchanged.
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }
            XmpSchemaValue node = fnz("inks");
            node.lfq(value);
        }
    }

    protected override string GetNamespaceUri() { return "LineWidth"; }
    protected override string GetFormatName() { return "MiterLimit"; }

    internal XmpNumericStructure(XmpMetadata metadata, XmlNode node, string prefix, string name, string namespaceUri, bool isNew) : base(metadata, node, prefix, name, namespaceUri, isNew) { }

    /// <summary>
    /// No entities are set up, so this structure relies only on the key lookups in its properties.
    /// </summary>
    protected override void InitializeEntities()
    {
    }
}
