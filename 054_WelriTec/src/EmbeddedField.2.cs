/*
 * A field paragraph item that reports itself as an embedded field and carries a nesting level and
 * a locked flag. These two values are saved to and restored from the XML attributes "Id" and
 * "CurrentFile", alongside whatever the base field reads and writes.
 */
using WelriTec.Documents;
using WelriTec.Interface;
using WelriTec.Fields;

internal class EmbeddedField : Field, IDocumentObject
{
    protected internal int depth = 0;
    protected internal bool locked = false;

    public override DocumentObjectType ObjectType
    {
        get
        {
            return DocumentObjectType.EmbededField;
        }
    }

    internal EmbeddedField(IDocument doc) : base(doc) 
    {
        // Sets the paragraph item type so the item is handled as an embedded field.
        m_paraItemType = ParagraphItemType.EmbedField;
    }

    internal int NestingLevel
    {
        get
        {
            return this.depth;
        }
        set
        {
            this.depth = value;
        }
    }

    internal bool IsLocked
    {
        get
        {
            return this.locked;
        }
        set
        {
            this.locked = value;
        }
    }

    protected override void InitXDLSHolder()
    {
        base.InitXDLSHolder();
    }

    protected override void ReadXmlAttributes(IXDLSAttributeReader reader)
    {
        base.ReadXmlAttributes(reader);
        // "CurrentFile" is read only when "Id" is present, so the two values are restored together
        // or not at all.
        if (reader.HasAttribute("Id"))
        {            
            this.depth = reader.ReadInt("Id");
            this.locked = reader.ReadBoolean("CurrentFile");
        }
    }

    protected override void WriteXmlAttributes(IXDLSAttributeWriter writer)
    {
        base.WriteXmlAttributes(writer);        
        // Both attributes are skipped when the level is zero or negative, so reading such a field
        // back leaves the defaults of 0 and false.
        if (this.depth > 0)
        {
            writer.WriteValue("Id", this.depth);
            writer.WriteValue("CurrentFile", this.locked);
        }
    }

    protected override object CloneImpl()
    {
        // Adds no per-field work after the base clone.
        EmbeddedField clone = (EmbeddedField)base.CloneImpl();        
        return clone;
    }
}
