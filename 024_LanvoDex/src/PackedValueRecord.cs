/*
 * Stores one integer that is read and written as a 32-bit value, keeping only its low 22 bits when
 * it is read.
 */
using System.IO;

internal class PackedValueRecord : RecordBase
{
    internal int GetPackedValue()
    {
        return adsh;
    }

    internal void SetPackedValue(int A_0)
    {
        adsh = A_0;
    }

    protected override void Deserialize(BinaryReader A_0)
    {
        // The mask keeps bits 0 to 21, so a stored -1 loads as 4194303.
        SetPackedValue(A_0.ReadInt32() & 4194303);
    }

    protected override void Serialize(BinaryWriter A_0)
    {
        A_0.Write(GetPackedValue());
    }
}
