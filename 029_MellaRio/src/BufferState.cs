/*
 * Holds a payload and flag byte set at construction, plus a completion flag, a byte array with
 * offset and length fields, and an owner token.
 */
using System;

internal class BufferState
{
    internal object Payload;

    internal byte Flags;

    internal bool IsComplete;

    internal byte[] Data;

    internal int Offset;

    internal int Length;

    internal CellRef OwnerToken;

    internal BufferState(object payload, byte flags)
    {
        Payload = payload;
        Flags = flags;
    }
}
