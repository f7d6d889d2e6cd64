/*
 * Reads a packed integer from a binary stream into a field, and writes that stored value back out.
 */
using System.IO;
internal class FlagsRecord : RecordBase
{
    internal int GetPackedValue() { return agsy; }
    internal void SetPackedValue(int A_0) { agsy = A_0; }
    /// <summary>
    /// The mask keeps only the low 22 bits, so 0xFFFFFFFF is read as 0x3FFFFF.
    /// </summary>
    protected override void Read(BinaryReader A_0) { SetPackedValue(A_0.ReadInt32() & 0x3fffff); }
    protected override void Write(BinaryWriter A_0) { A_0.Write(GetPackedValue()); }}
