/*
 * Escher record whose constructors pass raw bytes (whole, from an offset, or offset and length) or
 * a stream and length straight to BinaryHelper. Its Parse hands the same arguments to the base
 * ParseData.
 */
using System;
using System.IO;


[CLSCompliant(false)]
internal class EscherStreamRecord : BinaryHelper
{
    internal EscherStreamRecord()
    {
    }

    internal EscherStreamRecord(byte[] data)
        : base(data)
    {
    }

    internal EscherStreamRecord(byte[] data, int offset)
        : base(data, offset)
    {
    }

    internal EscherStreamRecord(byte[] data, int offset, int length)
        : base(data, offset, length)
    {
    }

    internal EscherStreamRecord(Stream stream, int length)
        : base(stream, length)
    {
    }

    internal override void Parse(byte[] data, int offset, int length)
    {
        base.ParseData(data, offset, length);
    }
}
