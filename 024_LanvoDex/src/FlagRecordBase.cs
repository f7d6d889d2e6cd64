/*
 * Reads and writes a record as one 32-bit flag word; subclasses pack and unpack their fields
 * through the two abstract accessors.
 */
using System.IO;

internal abstract class FlagRecordBase : RecordBase
{
    protected override void ReadFrom(System.IO.BinaryReader reader)
    {
        this.SetFlagWord(BinaryHelper.ReadInt32(reader));
    }
    protected override void WriteTo(System.IO.BinaryWriter writer)
    {
        BinaryHelper.WriteInt32(writer, this.GetFlagWord());
    }
    protected abstract int GetFlagWord();
    protected abstract void SetFlagWord(int value);
}
