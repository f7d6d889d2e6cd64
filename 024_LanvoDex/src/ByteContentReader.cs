/*
 * Passes a byte array, and optionally an encoding, unchanged to the EncodedByteSource base
 * constructors.
 */
using System;
using System.Text;

internal class ByteContentReader : EncodedByteSource
{
    public ByteContentReader(Byte[] data)
        : base(data)
    {

    }

    public ByteContentReader(Byte[] data, Encoding encoding)
        : base(data, encoding)
    {

    }
}
