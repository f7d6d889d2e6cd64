/*
 * Stores two 64-bit values and serializes them through BinaryHelper, first and then second. Read
 * and write must use the same order for a record to round-trip.
 */
using System.IO;



internal partial class LongPairRecord : RecordBase
{
    #region Методы

    [System.Runtime.CompilerServices.SpecialName]
    internal long GetSecond()
    {
        return this.second;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void SetSecond(long value)
    {
        this.second = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal long GetFirst()
    {
        return this.first;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void SetFirst(long value)
    {
        this.first = value;
    }

    protected override void ReadData(BinaryReader reader)
    {
        // This order mirrors WriteData; swapping either side would exchange the two values on
        // reload.
        this.SetFirst(BinaryHelper.ReadLong(reader));
        this.SetSecond(BinaryHelper.ReadLong(reader));
    }

    protected override void WriteData(BinaryWriter writer)
    {
        BinaryHelper.Write(writer, this.GetFirst());
        BinaryHelper.Write(writer, this.GetSecond());
    }

    #endregion
}
