/*
 * Reads and writes a fixed record header: a four-byte length, one packed flags byte, a tag byte
 * and two reserved bytes. Client data follows only when the flags byte says so. The stream
 * constructor and Write use the same field order, so a header that is read and then written keeps
 * its layout.
 */
using System.IO;

internal class EscherRecordHeader : BinaryStreamHelper
{
    internal int length;
    internal int version;
    internal bool hasExtra;
    internal bool hasClientData;
    internal int tag;
    internal int reserved1;
    internal int reserved2;
    internal EscherClientData clientData;

    internal EscherRecordHeader(bool withClientData)
    {
        if (withClientData)
        {
            clientData = new EscherClientData();
        }
    }

    internal EscherRecordHeader(Stream stream)
    {
        length = (int)BinaryStreamHelper.ReadUInt32(stream);
        int num = stream.ReadByte();
        // The low four bits are the version, bit 4 (0x10) is the extra flag and bit 5 (0x20) is
        // the client-data flag; 0x23 gives version 3 with client data.
        version = num & 0xF;
        hasExtra = (num & 0x10) != 0;
        hasClientData = (num & 0x20) != 0;
        tag = stream.ReadByte();
        reserved1 = stream.ReadByte();
        reserved2 = stream.ReadByte();
        if (hasClientData)
        {
            clientData = new EscherClientData(stream);
        }
    }

    internal void Write(Stream stream)
    {
        BinaryStreamHelper.WriteUInt32(stream, (uint)length);
        int num = 0;
        num |= version;
        num |= (hasExtra ? 16 : 0);
        num |= (hasClientData ? 32 : 0);
        stream.WriteByte((byte)num);
        stream.WriteByte((byte)tag);
        stream.WriteByte((byte)reserved1);
        stream.WriteByte((byte)reserved2);
        if (hasClientData)
        {
            clientData.Write(stream);
        }
    }
}
