/*
 * Holds a byte payload as a binary record laid out as a 16-byte identifier, a 32-bit length and
 * the payload bytes; Read and Write follow that same layout.
 */
using System;

internal class EmbeddedBlobRecord : BinaryRecord

{

private byte[] data; private static Guid recordId = new Guid("9776674A-1242-4c00-9D59-350DDB1B4015");

internal EmbeddedBlobRecord(int recordType, int length) : base(recordType, length)

{

}

/// <summary>
/// The extra 20 bytes are the identifier and length prefix that Write emits.
/// </summary>
internal EmbeddedBlobRecord(int recordType, byte[] payload) : base(recordType, (int)payload.LongLength + 20)

{

data = payload;

}

internal override void Read(System.IO.BinaryReader reader)

{

Guid guid = new Guid(reader.ReadBytes(16));

int i = reader.ReadInt32();

data = reader.ReadBytes(i);

}

internal override void Write(System.IO.BinaryWriter writer)

{

writer.Write(recordId.ToByteArray());

writer.Write((int)data.Length);

writer.Write(((byte[])data));

}

[System.Runtime.CompilerServices.SpecialName]

internal byte[] Payload()

{

return data;

}

}
