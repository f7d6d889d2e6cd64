/*
 * Packs four boolean flags into bits 0 to 3 of a 16-bit word and a value into bits 4 to 15,
 * followed by two padding bytes.
 */
using System.IO;

internal partial class FlagsRecord : RecordBase
{
    public bool IsEnabled
    {
        get { return enabled; }
        set { enabled = value; }
    }

    protected override void ReadBody(BinaryReader reader)
    {
        ushort flags = reader.ReadUInt16();

        // For example, flags 0x0035 sets enabled and thirdFlag, clears the other two flags, and
        // gives value 3.
        enabled = (flags & 1) == 1;
        secondFlag = (flags & 2) == 2;
        thirdFlag = (flags & 4) == 4;
        fourthFlag = (flags & 8) == 8;
        value = (ushort) (flags >> 4);
        reader.ReadBytes(2);
    }

    protected override void WriteBody(BinaryWriter writer)
    {
        ushort flags = (ushort) (value << 4 | (enabled ? 1 : 0) | (secondFlag ? 2 : 0) | (thirdFlag ? 4 : 0) | (fourthFlag ? 8 : 0));

        writer.Write(flags);
        writer.Write((ushort) 0);
    }
}
