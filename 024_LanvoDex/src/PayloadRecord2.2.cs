/*
 * Reads and writes a six-byte payload: an unsigned 32-bit value, then a signed 16-bit value.
 */
using System.IO;
using System.Drawing.Drawing2D;
using System.Windows;

internal class PayloadRecord2 : RecordBase
{
    private uint firstValue;
    private short secondValue;
    protected override void ReadContent(BinaryReader reader)
    {
        firstValue = reader.ReadUInt32();
        secondValue = reader.ReadInt16();
    }
    protected override void WriteContent(BinaryWriter writer)
    {
        // Fields are written in the same order ReadContent reads them, so the bytes round-trip.
        writer.Write(firstValue);
        writer.Write(secondValue);
    }
}
