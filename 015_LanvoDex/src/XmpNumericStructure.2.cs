/*
 * Exposes fields of one XMP structure as float and string properties. Each accessor gets a
 * property name from PdfNamedAction.b with a fixed index, fetches that node through the inherited
 * GetPropertyForWrite, then reads or writes its value. The namespace prefix and local name are
 * resolved the same way. Construction is passed straight to XmpStructure.
 */
using System;
using System.Xml;
using LanvoDex.Xmp;
using LanvoDex.Actions;

internal class XmpNumericStructure : XmpStructure
{
    public float Scale
    {
        get
        {
            // The index alone chooses which name PdfNamedAction.b returns, and so which node is
            // read as a float.
            int i = 6;
            ActionTarget aliasNode = GetPropertyForWrite(PdfNamedAction.b("", i));
            return aliasNode.GetFloatValue();
        }
    }

    public float Offset
    {
        get
        {
            int i = 1;
            ActionTarget aliasNode = GetPropertyForWrite(PdfNamedAction.b("", i));
            return aliasNode.GetFloatValue();
        }
        set
        {
            int i = 8;
            ActionTarget aliasNode = GetPropertyForWrite(PdfNamedAction.b("", i));
            aliasNode.SetFloatValue(value);
        }
    }

    public float Weight
    {
        set
        {
            int i = 17;
            ActionTarget aliasNode = GetPropertyForWrite(PdfNamedAction.b("", i));
            aliasNode.SetFloatValue(value);
        }
    }

    public string Label
    {
        get
        {
            int i = 2;
            ActionTarget aliasNode = GetPropertyForWrite(PdfNamedAction.b("", i));
            return aliasNode.Value;
        }
        set
        {
            int i = 8;
            // A null label throws before any node is fetched; index 8 supplies both the lookup
            // name and the exception's parameter name.
            if (value != null)
            {
                ActionTarget aliasNode = GetPropertyForWrite(PdfNamedAction.b("", i));
                aliasNode.Value = value;
                return;
            }
            throw new ArgumentNullException(PdfNamedAction.b("", i));
        }
    }

    protected override string GetNamespacePrefix
    {
        get
        {
            int i = 10;
            // The prefix and local name use indices 10 and 15, the same lookup as the property
            // names.
            return PdfNamedAction.b("", i);
        }
    }

    protected override string GetLocalName
    {
        get
        {
            int i = 15;
            return PdfNamedAction.b("", i);
        }
    }

    internal XmpNumericStructure(XmpMetadata xmpMeta, XmlNode xmppacket, string ns, string prefferedPrefix, string formalName, bool isUserNameSpace)
        : base(xmpMeta, xmppacket, ns, prefferedPrefix, formalName, isUserNameSpace)
    {
    }

    /// <summary>
    /// This override adds nothing during initialization.
    /// </summary>
    protected override void InitializeEntities()
    {
    }
}
