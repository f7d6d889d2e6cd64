using System.IO;
using WelriTec.Documents.Converters.BinaryDoc;

/// <summary>
/// Two integers written and read in the same order, so WriteTo and ReadFrom round-trip.
/// </summary>
internal class PairRecord : RecordBase3
{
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
        RecordBase3.cjg(stream, FirstValue);
        RecordBase3.cjg(stream, SecondValue);
    }

    internal void ReadFrom(Stream stream)
    {
        FirstValue = RecordBase3.cjg(stream);
        SecondValue = RecordBase3.cjg(stream);
    }

    internal int FirstValue;

    internal int SecondValue;
}
