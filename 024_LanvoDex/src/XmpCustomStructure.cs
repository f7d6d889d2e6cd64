/*
 * Wraps an XMP structure that exposes float Opacity and Rotation values and a string Label, each
 * read or written through ᜇ with a key string taken from PdfNamedAction.b. The namespace prefix
 * and schema name are supplied to XmpStructure through overrides, and the class holds no state of
 * its own.
 */
using LanvoDex.Actions;
using LanvoDex.Xmp;
using System;
using System.Xml;

#nullable disable

internal class XmpCustomStructure : XmpStructure
{
    public float Opacity
    {
        get
        {
            return ᜇ(PdfNamedAction.b("", 3)).ᜅ();
        }
        set
        {
            ᜇ(PdfNamedAction.b("", 18)).ᜀ(value);
        }
    }

    public float Rotation
    {
        get
        {
            return ᜇ(PdfNamedAction.b("", 19)).ᜅ();
        }
        set
        {
            ᜇ(PdfNamedAction.b("", 2)).ᜀ(value);
        }
    }

    public string Label
    {
        get
        {
            return ᜇ(PdfNamedAction.b("", 7)).ᜆ();
        }
        set
        {
            // A null Label is rejected before ᜇ is called, so this setter never writes null.
            if (value == null)
            {
                throw new ArgumentNullException(PdfNamedAction.b("", 10));
            }

            ᜇ(PdfNamedAction.b("", 10)).ᜀ(value);
        }
    }

    protected override string GetNamespacePrefix()
    {
        return PdfNamedAction.b("", 3);
    }

    protected override string GetSchemaName()
    {
        return PdfNamedAction.b("", 0);
    }

    /// <summary>
    /// All six arguments pass unchanged to the XmpStructure constructor.
    /// </summary>
    internal XmpCustomStructure(XmpMetadata A_0, XmlNode A_1, string A_2, string A_3, string A_4, bool A_5)
        : base(A_0, A_1, A_2, A_3, A_4, A_5)
    {
    }

    /// <summary>
    /// The override is empty, so this type adds no entities of its own.
    /// </summary>
    protected override void InitializeEntities()
    {
    }
}
