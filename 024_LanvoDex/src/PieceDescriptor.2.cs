/*
 * Serializes a descriptor as a marker byte of 2, an offset, and a nested payload built from that
 * offset. Read replaces the payload, and the empty one made by the constructor lets Write run
 * without a prior Read.
 */
using System;
using System.IO;

internal class PieceDescriptor : RecordBase
{
    private long m_Lcb;
    private NestedSprm m_Fldh;

    internal long Offset
    {
        get
        {
            return m_Lcb;
        }
        set
        {
            m_Lcb = value;
        }
    }

    internal NestedSprm Payload
    {
        get
        {
            return m_Fldh;
        }
        set
        {
            m_Fldh = value;
        }
    }

    public PieceDescriptor()
    {
        m_Fldh = new NestedSprm();
    }

    protected override void Read(BinaryReader reader)
    {
        // Any marker other than 2 stops the read before the offset or payload is touched.
        if (2 != reader.ReadByte())
        {
            throw new Exception(LanvoDex.Actions.PdfNamedAction.b("", 15));
        }

        Offset = BinaryHelper.isd(reader);
        Payload = new NestedSprm(Offset);
        Payload.__n5feceb66ffc86f38d952786c(reader);
    }

    protected override void Write(BinaryWriter writer)
    {
        if (Payload == null)
        {
            throw new Exception(LanvoDex.Actions.PdfNamedAction.b("", 11));
        }

        // Write keeps the order Read expects: marker, offset, then payload.
        writer.Write((byte)2);
        BinaryHelper.isc(writer, Offset);
        Payload.__n06de973bb45531d52cdbd483(writer);
    }
}
