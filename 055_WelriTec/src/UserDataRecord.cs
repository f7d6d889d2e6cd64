/*
 * A record whose body is a 16-byte GUID, a 4-byte length and then the data bytes. Read discards
 * the GUID it reads, while Write always emits the static recordGuid set once by the static
 * constructor.
 */
using System;
using System.IO;
using WelriTec.Collections;

internal class UserDataRecord : SerializableRecord
{
    private byte[] data;

    private static Guid recordGuid;

    internal UserDataRecord(int type, int length)
        : base(type, length)
    { }

    internal UserDataRecord(int type, byte[] data)
        : base(type, data.Length + 20)
    {
        this.data = data;
    }

    internal override void Read(BinaryReader reader)
    {
        new Guid(reader.ReadBytes(16));
        int length = reader.ReadInt32();
        data = reader.ReadBytes(length);
    }

    internal override void Write(BinaryWriter writer)
    {
        writer.Write(recordGuid.ToByteArray());
        writer.Write(data.Length);
        writer.Write(data);
    }

    internal byte[] Data
    {
        get
        {
            return data;
        }
    }

    static UserDataRecord()
    {
        recordGuid = new Guid(ColumnCollection.DecryptString("", 1));
    }
}
