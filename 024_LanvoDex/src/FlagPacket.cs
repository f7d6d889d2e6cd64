/*
 * Reads and writes a four-byte record: a 16-bit word with four flags in bits 0–3 and a 12-bit
 * value above them, then two padding bytes; both methods use the same bit layout.
 */
using System.IO;
using System.Windows.Forms;

class FlagPacket : RecordBase
{
    private bool enabled;
    private bool secondFlag;
    private bool thirdFlag;
    private bool fourthFlag;
    private ushort highBits;

    public bool IsEnabled
    {
        get
        {
            return enabled;
        }
        set
        {
            enabled = value;
        }
    }
    protected override void ReadState(BinaryReader reader)
    {
        ushort packed = reader.ReadUInt16();
        enabled = (packed & 0x01) == 0x01;
        secondFlag = (packed & 0x02) == 0x02;
        thirdFlag = (packed & 0x04) == 0x04;
        fourthFlag = (packed & 0x08) == 0x08;
        // Keeps bits 4–15; for example, packed 0x1235 gives highBits 0x123 with enabled and
        // thirdFlag set.
        highBits = (ushort)(packed >> 4);
        // The two trailing bytes are read past and discarded.
        reader.ReadBytes(0x0002);
    }
    protected override void WriteState(BinaryWriter writer)
    {
        ushort packed = (ushort)((highBits << 4) | (enabled ? 0x01 : 0x00) | (secondFlag ? 0x02 : 0x00) | (thirdFlag ? 0x04 : 0x00) | (fourthFlag ? 0x08 : 0x00));
        writer.Write(packed);
        // Zeros stand in for the discarded padding bytes.
        writer.Write((ushort)0x0000);
    }
}
