/*
 * Stores one attribute as a kind byte, a 32-bit code, a length-prefixed byte payload and a 16-bit
 * trailing value, and moves it to and from a binary stream. The reading constructor and Write use
 * the same field order, so a record written by Write can be read back by the stream constructor.
 * The other constructor and SetData keep the length and the trailing value in step with the
 * payload.
 */
using System;
using System.IO;

/// <summary>
/// A record holding a code, a type and its data, readable from and writable to a binary stream.
/// </summary>
internal sealed class AttributeRecord
{
    #region Field Region

    private const int AttributeDataLength = 65536;
    private Win32ErrorCode type;
    private byte[] data;
    private int length;
    private ushort encodeLength;
    private MoveDirection ext;

    #endregion

    #region Constructor Region

    public AttributeRecord(BinaryReader reader)
    {
        if (reader == null)
        {
            throw new ArgumentNullException("reader");
        }

        ext = (MoveDirection)reader.ReadByte();
        type = (Win32ErrorCode)reader.ReadUInt32();
        length = reader.ReadInt32();
        data = reader.ReadBytes(length);
        encodeLength = reader.ReadUInt16();
    }

    public AttributeRecord(Win32ErrorCode type, MoveDirection ext, byte[] data)
    {
        if (data == null)
        {
            throw new ArgumentNullException("data");
        }

        this.type = type;
        this.ext = ext;
        SetData(data);
    }

    #endregion

    #region Property Region

    public Win32ErrorCode GetAttributeCode()
    {
        return this.type;
    }

    public byte[] GetAttributeData()
    {
        return data;
    }

    public MoveDirection GetAttributeType()
    {
        return ext;
    }

    public void SetData(byte[] value)
    {
        if (value == null)
        {
            throw new ArgumentNullException("attrData");
        }
        data = value;
        length = value.Length;
        // The trailing value is the payload length modulo 65536, so it fits a ushort: a 70000-byte
        // payload gives 70000 - 65536 = 4464, while any payload under 65536 bytes gives its own
        // length.
        encodeLength = (ushort)(value.Length % AttributeDataLength);
    }
    #endregion

    #region Method Region

    public void Write(BinaryWriter writer)
    {
        if (writer == null)
        {
            throw new ArgumentNullException("writer");
        }

        writer.Write((byte)ext);
        writer.Write((uint)type);
        writer.Write(length);
        writer.Write(data);
        writer.Write(encodeLength);
    }
    #endregion

}
