/*
 * Embedded-field paragraph item that carries an integer Index and a boolean flag, also exposed as
 * LayoutIdX and GUID. It moves both values through XDLS attribute reading and writing, on top of
 * the base field's own attributes.
 */
using System;
using WelriTec;
using WelriTec.Fields;
using WelriTec.Interface;
using WelriTec.Documents;

internal class EmbeddedField : Field, IDocumentObject
{
    internal protected int Index;
    internal protected bool IsEnabled;

    public override DocumentObjectType DocumentObjectType
    {
        get { return DocumentObjectType.EmbededField; }
    }

    internal int LayoutIdX
    {
        get
        {
            return Index;
        }
        set
        {
            Index = value;
        }
    }


    internal bool GUID
    {
        get
        {
            return IsEnabled;
        }
        set
        {
            IsEnabled = value;
        }
    }

    internal EmbeddedField(IDocument doc)
        : base(doc)
    {
        m_paraItemType = ParagraphItemType.EmbedField;
    }

    protected override void InitXDLSHolder()
    {
        base.InitXDLSHolder();
    }


    protected override void ReadXmlAttributes(IXDLSAttributeReader reader)
    {
        base.ReadXmlAttributes(reader);
        // Both values are read only when the attribute is present; otherwise Index and IsEnabled
        // keep their defaults of 0 and false.
        if (reader.HasAttribute(BookmarkStart.b("⡙츗⊛ء", 11)))
        {
            Index = reader.ReadInt(BookmarkStart.b("⡙츗⊛ء", 11));
            IsEnabled = reader.ReadBoolean(BookmarkStart.b("⡙츗⊛ء", 11));
        }
    }

    protected override void WriteXmlAttributes(IXDLSAttributeWriter writer)
    {
        base.WriteXmlAttributes(writer);
        // With an Index of 0 or less neither value is written, so the flag is saved only together
        // with a positive index.
        if (Index > 0)
        {
            writer.WriteValue(BookmarkStart.b("⡙츗⊛ॐᢛୖ、໱ࠧ", 16), Index);
            writer.WriteValue(BookmarkStart.b("⡙츗⊛ॐᢛୖ、໱ࠧ", 16), IsEnabled);
        }
    }

    protected override object CloneImpl()
    {
        // Adds nothing to the base clone beyond the cast.
        EmbeddedField field = (EmbeddedField)base.CloneImpl();
        return field;
    }
}
