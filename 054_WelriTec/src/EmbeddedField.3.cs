/*
 * Paragraph item for an embedded field that carries an integer type and an embedded flag. It adds
 * these two values to the base Field's XDLS attribute reading and writing and reports its own
 * document object type.
 */
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Interface;

internal class EmbeddedField : Field, IDocumentObject
{
    // Fields
    protected internal int embedType;
    protected internal bool isEmbedded;

    // Methods
    internal EmbeddedField(IDocument document) : base(document)
    {
        // Tags the item so paragraph code can recognise it by item type.
        this.m_paraItemType = ParagraphItemType.EmbedField;
        return;
    }

    protected override object CloneImpl()
    {
        // The cast throws if the base clone is of another type.
        return ((EmbeddedField) base.CloneImpl());
    }

    protected override void InitXDLSHolder()
    {
        base.InitXDLSHolder();
        return;
    }

    protected override void ReadXmlAttributes(IXDLSAttributeReader reader)
    {
        base.ReadXmlAttributes(reader);
        // Both values are read only when the reader holds the key checked here; otherwise they
        // keep 0 and false.
        if (reader.HasAttribute(spr3552.xyb(spr4743.wa8c9cc210e10efae2dea6975387fcf5a.__tz00000044(1946832308)).wf706a1299c25f9cea7650d16f8c2ce52()))
        {
            this.embedType = reader.ReadInt(spr3552.xyb(spr4743.wa8c9cc210e10efae2dea6975387fcf5a.__tz00000044(1946832256)).wf706a1299c25f9cea7650d16f8c2ce52());
            this.isEmbedded = reader.ReadBoolean(spr3552.xyb(spr4743.wa8c9cc210e10efae2dea6975387fcf5a.__tz00000044(1946832256)).wf706a1299c25f9cea7650d16f8c2ce52());
        }
        return;
    }

    protected override void WriteXmlAttributes(IXDLSAttributeWriter writer)
    {
        base.WriteXmlAttributes(writer);
        // A zero or negative type writes neither value, so such an item reads back with embedType
        // 0 and isEmbedded false whatever its flag was.
        if (this.embedType > 0)
        {
            writer.WriteValue(spr3552.xyb(spr4743.wa8c9cc210e10efae2dea6975387fcf5a.__tz00000044(1748562156)).wf706a1299c25f9cea7650d16f8c2ce52(), this.embedType);
            writer.WriteValue(spr3552.xyb(spr4743.wa8c9cc210e10efae2dea6975387fcf5a.__tz00000044(1748562156)).wf706a1299c25f9cea7650d16f8c2ce52(), this.isEmbedded);
        }
        return;
    }

    // Properties
    public override DocumentObjectType DocumentObjectType
    {
        get
        {
            return DocumentObjectType.EmbededField;
        }
    }

    internal int EmbedType
    {
        get
        {
            return this.embedType;
        }
        set
        {
            this.embedType = value;
        }
    }

    internal bool IsEmbedded
    {
        get
        {
            return this.isEmbedded;
        }
        set
        {
            this.isEmbedded = value;
        }
    }
}
