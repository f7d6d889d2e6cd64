/*
 * Saves a subclass's value as a single 32-bit integer: reading passes it to SetValue, and writing
 * takes it from GetValue.
 */
using System.IO;

internal abstract class Payload : RecordBase
{
    protected abstract int GetValue();

    protected abstract void SetValue(int value);

    protected override void ReadFrom(BinaryReader reader)
    {
        SetValue(BinaryHelper.ReadInt32(reader));
    }

    protected override void WriteTo(BinaryWriter writer)
    {
        BinaryHelper.WriteInt32(writer, GetValue());
    }
}
