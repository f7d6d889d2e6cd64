/*
 * Stores two 32-bit integers that are read and written as eight bytes in the same order,
 * FirstValue first.
 */
using System.IO;
using WelriTec.Documents.Converters.BinaryDoc;

internal class PairRecord : RecordBase3
{
    /// <summary>
    /// This constructor reads those eight bytes at once from the stream's current position.
    /// </summary>
    internal PairRecord(Stream stream)
    {
        ReadFrom(stream);
    }

    internal PairRecord(int firstValue, int secondValue)
    {
        FirstValue = firstValue;
        SecondValue = secondValue;
    }

    internal void WriteTo(Stream stream)
    {
        BinaryIoHelper.WriteInt32(stream, FirstValue);
        BinaryIoHelper.WriteInt32(stream, SecondValue);
    }

    internal void ReadFrom(Stream stream)
    {
        FirstValue = BinaryIoHelper.ReadInt32(stream);
        SecondValue = BinaryIoHelper.ReadInt32(stream);
    }

    internal int FirstValue;

    internal int SecondValue;
}
