/*
 * Wraps a byte array and reports a count of zero when no array is set.
 */
using System;

internal class Payload
{
    private byte[] bytes;
    internal byte[] GetBytes() => bytes;
    internal void SetBytes(byte[] value) => bytes = value;

    internal Int32 GetByteCount() => GetBytes() != null ? GetBytes().Length : 0;
}
