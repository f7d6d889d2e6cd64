/*
 * Exposes two float properties and one string property of an XMP structure node, each backed by an
 * XmpValue that GetPathElement returns for a key built by PdfNamedAction.b. The float accessors go
 * through FloatValue and have no null check, because float is a value type. The string setter
 * rejects null, and the constructor and the empty InitializeEntities add no state of their own.
 */
using System;
using System.Xml;
using LanvoDex.Actions;
using LanvoDex.Xmp;

internal class MeasureStructure : XmpStructure
{
    public float Width
    {
        get
        {
            XmpValue pathElement;
            int num = 8;
            // The Width getter and setter use the same literal, with 8 and 16 as the second
            // argument.
            pathElement = GetPathElement(PdfNamedAction.b("鿁骸", num));
            return pathElement.FloatValue;
        }
        set
        {
            XmpValue pathElement;
            int num = 16;
            pathElement = GetPathElement(PdfNamedAction.b("鿁骸", num));
            // There is no range check here, so a negative value or NaN goes straight into
            // FloatValue.
            pathElement.FloatValue = value;
        }
    }

    public float Height
    {
        get
        {
            XmpValue pathElement;
            int num = 2;
            // Height uses its own literal, with 2 in the getter and 6 in the setter.
            pathElement = GetPathElement(PdfNamedAction.b("鿄骼鿇列", num));
            return pathElement.FloatValue;
        }
        set
        {
            XmpValue pathElement;
            int num = 6;
            pathElement = GetPathElement(PdfNamedAction.b("鿄骼鿇列", num));
            pathElement.FloatValue = value;
        }
    }

    public string Units
    {
        get
        {
            XmpValue pathElement;
            int num = 18;
            pathElement = GetPathElement(PdfNamedAction.b("", num));
            return pathElement.StringValue;
        }
        set
        {
            XmpValue pathElement;
            int num = 0;
            // Units rejects null before GetPathElement runs, so a failed set leaves the element
            // untouched.
            if (value == null)
            {
                throw new ArgumentNullException(PdfNamedAction.b("", num));
            }
            pathElement = GetPathElement(PdfNamedAction.b("", num));
            pathElement.StringValue = value;
        }
    }

    protected override string XmlNamespace
    {
        get
        {
            int num = 2;
            // The base class uses this namespace and the prefix below to identify the structure in
            // XML.
            return PdfNamedAction.b("鿄骨鿎", num);
        }
    }

    protected override string XmlPrefix
    {
        get
        {
            int num = 7;
            return PdfNamedAction.b("", num);
        }
    }

    /// <summary>
    /// All arguments are forwarded unchanged to XmpStructure.
    /// </summary>
    internal MeasureStructure(XmpMetadata schema, XmlNode xmlNode, string path, string prefix, string field, bool isArrayItem)
        : base(schema, xmlNode, path, prefix, field, isArrayItem)
    {
    }

    /// <summary>
    /// The override is empty, so no entities are set up.
    /// </summary>
    protected override void InitializeEntities()
    {
    }
}
