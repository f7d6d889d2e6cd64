/*
 * Holds two integers and reads or writes them on a binary stream in one fixed order: First, then
 * Second, each as a four-byte Int32.
 */
using System;
using System.IO;

internal class IntPair
{
    internal Int32 First;
    internal Int32 Second;

    internal IntPair(Int32 first, Int32 second)
    {
        First = first;
        Second = second;
    }

    internal IntPair(BinaryReader reader)
    {
        First = reader.ReadInt32();
        Second = reader.ReadInt32();
    }

    internal void WriteTo(BinaryWriter writer)
    {
        writer.Write(First);
        writer.Write(Second);
    }
}
