/*
 * Reads and writes a shape container of Escher drawing records. ParseRecord walks the record
 * headers within a given byte length, keeping the shape table, the property list and the last
 * anchor it meets. WriteContainer emits a fixed container made of a shape record, a property
 * record built by InitProperties, and a client anchor. Property records are laid out with all
 * fixed 6-byte entries first, then the extra data of flagged entries. GetPropertiesSize sizes them
 * the same way, both for the property header and for PayloadSize.
 */
using System.Collections.Generic;
using System.IO;
using WelriTec.Core.Escher;

internal class EscherDrawingWriter : BinaryIoHelper
{
    private const int RecordHeaderSize = 8;
    private const int PropertyHeaderSize = 8;
    private const int PropertyEntrySize = 6;
    private const int AnchorSize = 4;

    private EscherPropertyTable shapeProperties;
    private List<EscherProperty> properties;
    /// <summary>
    /// Set by ParseRecord to the last anchor-type record read, and replaced by WriteContainer. It
    /// is null until either of them runs.
    /// </summary>
    private EscherRecord anchor;
    private List<EscherHeader> headers;

    public EscherDrawingWriter()
    {
        properties = new List<EscherProperty>();
    }

    public EscherRecord ShapeRecord
    {
        get
        {
            return anchor;
        }
    }

    public int PayloadSize
    {
        get
        {
            // The container payload is 16 bytes for the shape record, plus the property record
            // size, plus 12 bytes for the client anchor header and its 4-byte body.
            int result = 0x10;
            result += GetPropertiesSize();
            result += 12;
            return result;
        }
    }

    public void ParseRecord(Stream stream, uint length)
    {
        headers = new List<EscherHeader>();
        // The end position is absolute. A stream at position 100 with length 40 stops parsing at
        // position 140.
        uint pos = (uint)stream.Position + length;
        while (stream.Position < pos)
        {
            EscherHeader node = new EscherHeader();
            node.vez(stream);
            headers.Add(node);
            switch (node.vfb())
            {
                case MSOFBT.msofbtSp:
                    shapeProperties = new EscherPropertyTable();
                    shapeProperties.pte(stream);
                    break;
                case MSOFBT.msofbtOPT:
                    ReadProperties(stream, node);
                    break;
                case MSOFBT.msofbtTextbox:
                case MSOFBT.msofbtClientTextbox:
                    // Textbox records are skipped by advancing past the body length given by
                    // vfc().
                    stream.Position += node.vfc();
                    break;
                case MSOFBT.msofbtAnchor:
                case MSOFBT.msofbtChildAnchor:
                case MSOFBT.msofbtClientAnchor:
                    // Each anchor-type record replaces the previous one, so the last one read is
                    // kept.
                    anchor = new EscherRecord();
                    anchor.jvn(stream);
                    break;
                default:
                    break;
            }
        }
    }

    public void WriteContainer(Stream stream)
    {
        // Called first so that PayloadSize, which is computed for the container header, counts the
        // four properties written below.
        InitProperties();
        EscherHeader container = new EscherHeader();
        container.vfa(MSOFBT.msofbtSpContainer);
        container.vfa((uint)0x0);
        container.vez((uint)PayloadSize);
        container.vfb(0xf);

        container.vfa(stream);

        WriteShape(stream);

        WriteProperties(stream);


        // The anchor written is a fresh record set with jvq(120), not one read by ParseRecord. It
        // becomes the new ShapeRecord.
        anchor = new EscherRecord();
        anchor.jvq(120);

        container = new EscherHeader();
        container.vfa(MSOFBT.msofbtClientAnchor);
        container.vez((uint)0x4);
        container.vfa((uint)0x00000000);
        container.vfb((uint)0x0);
        container.vfa(stream);
        anchor.jvq(stream);
    }

    private void ReadProperties(Stream stream, EscherHeader header)
    {
        // Each fixed entry is 6 bytes, so a body length of 18 allows at most three entries. The
        // loop also stops once the bytes read reach the body length.
        int numProp = (int)header.vfc() / 6;
        int dataProp = 0;
        int k1 = 0;

        while (k1 < numProp && dataProp < header.vfc())
        {
            EscherProperty p = new EscherProperty();
            dataProp += p.vfk(stream);
            properties.Add(p);
            k1++;
        }

        // Extra data follows all the fixed entries, so it is read in a second pass. That pass goes
        // in list order and only covers entries flagged by vfk().
        for (int i = 0; i < properties.Count; i++)
        {
            if (properties[i].vfk())
                stream.Read(properties[i].vfm(), 0, properties[i].vfm().Length);

        }
    }

    private void WriteProperties(Stream stream)
    {
        EscherHeader ancestor;

        ancestor = new EscherHeader();
        ancestor.vfa(MSOFBT.msofbtOPT);
        ancestor.vez((uint)GetPropertiesSize());
        ancestor.vfa((uint)0x00000004);
        ancestor.vfb((uint)0x00000003);

        ancestor.vfa(stream);

        // Fixed entries are written first and flagged data after, the same order ReadProperties
        // reads them.
        for (int j = 0; j < properties.Count; j++)
        {
            properties[j].vfi(stream);
        }

        for (int i = 0; i < properties.Count; i++)
        {
            if (properties[i].vfk())
                stream.Write(properties[i].vfm(), 0, properties[i].vfm().Length);
        }
    }

    private int GetPropertiesSize()
    {
        int size = 0;
        // The size is an 8-byte record header plus 6 bytes per entry, plus vfl() more bytes for
        // each flagged entry. One flagged entry with vfl() of 8 and one plain entry give 8 + 14 +
        // 6 = 28.
        if (properties != null)
        {
            size += 8;

            for (int i = 0; i < properties.Count; i++)
            {
                if (properties[i].vfk())
                {
                    size += (int)properties[i].vfl() + 6;
                }
                else
                    size += 6;
            }
        }
        return size;
    }

    private void InitProperties()
    {
        // Replaces any parsed properties, so WriteContainer always writes this fixed set of four.
        properties = new List<EscherProperty>();

        EscherProperty property = new EscherProperty();
        property.vfk(true);
        property.vfi(false);
        property.vfi((ushort)0x0104);
        property.vfi((uint)0x00000001);
        properties.Add(property);

        property = new EscherProperty();

        property.vfk(true);
        property.vfi(true);
        property.vfi((ushort)0x0105);
        // The UTF-16 encoding of the four-character text is 8 bytes, and that length is stored
        // with the property.
        property.vfi(System.Text.Encoding.Unicode.GetBytes("TxBx"));
        property.vfi((uint)(property.vfm().Length));
        properties.Add(property);

        property = new EscherProperty();
        property.vfk(false);
        property.vfi(false);
        property.vfi((ushort)0x0106);
        property.vfi((uint)0x00000002);
        properties.Add(property);

        property = new EscherProperty();
        property.vfk(false);
        property.vfi(false);
        property.vfi((ushort)0x01ff);
        property.vfi((uint)0x00080000);
        properties.Add(property);
    }

    private void WriteShape(Stream stream)
    {
        EscherHeader container = new EscherHeader();
        container.vfa(MSOFBT.msofbtSp);
        container.vfa((uint)0x0000004B);
        container.vfb((uint)0x00000002);
        // Body length 8 plus the header makes up the 16 bytes that PayloadSize reserves for this
        // record.
        container.vez((uint)0x8);
        container.vfa(stream);

        EscherPropertyTable shapeProp = new EscherPropertyTable();
        shapeProp.ptf(0x402);
        shapeProp.pte(0x0A00);
        shapeProp.ptf(stream);
    }
}
