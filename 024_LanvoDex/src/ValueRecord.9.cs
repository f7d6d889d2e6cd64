/// <summary>
/// Reads and writes four 32-bit integers. They are stored in the order second, fourth, third, first
/// rather than in name order, and ReadBody and WriteBody must keep that same order. BinaryReader
/// and BinaryWriter use little-endian format, so the body is always 16 bytes.
/// </summary>
internal class ValueRecord : EntryBase
{
private System.Int32 firstValue;
private System.Int32 secondValue;
private System.Int32 thirdValue;
private System.Int32 fourthValue;
internal System.Int32 GetFirstValue() { return firstValue; }
internal void SetFirstValue(System.Int32 value) { firstValue = value; }
internal System.Int32 GetSecondValue() { return secondValue; }
internal void SetSecondValue(System.Int32 value) { secondValue = value; }
internal System.Int32 GetThirdValue() { return thirdValue; }
internal void SetThirdValue(System.Int32 value) { thirdValue = value; }
internal System.Int32 GetFourthValue() { return fourthValue; }
internal void SetFourthValue(System.Int32 value) { fourthValue = value; }
protected override void ReadBody(System.IO.BinaryReader reader)
{ SetSecondValue(reader.ReadInt32()); SetFourthValue(reader.ReadInt32()); SetThirdValue(reader.ReadInt32()); SetFirstValue(reader.ReadInt32()); }
protected override void WriteBody(System.IO.BinaryWriter writer)
{ writer.Write(GetSecondValue()); writer.Write(GetFourthValue()); writer.Write(GetThirdValue()); writer.Write(GetFirstValue()); }
}
