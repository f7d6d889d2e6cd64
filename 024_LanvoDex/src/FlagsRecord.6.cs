/*
 * Reads and writes a four-byte flags field: a 16-bit word with four boolean bits at the bottom and
 * a 12-bit value above them, then two reserved bytes.
 */
using System.IO;

internal class FlagsRecord : RecordBase2
{
    #region Properties

    public bool IsEnabled
    {
        get
        {
            return aggg;
        }
        set
        {
            aggg = value;
        }
    }

    #endregion

    #region Methods

    protected override void ReadFlags(BinaryReader reader)
    {
        ushort a = reader.ReadUInt16();
        aggg = ((a & 1) == 1);
        aggh = ((a & 2) == 2);
        aggi = ((a & 4) == 4);
        aggj = ((a & 8) == 8);
        aggk = (ushort)(a >> 4);
        // Skips the two reserved bytes so the reader ends after the whole field.
        reader.ReadBytes(2);
    }
    protected override void WriteFlags(BinaryWriter writer)
    {
        // For example, aggk=3 with aggg and aggi set gives 0x35.
        ushort a = (ushort)(aggk << 4 | (aggg ? 1 : 0) | (aggh ? 2 : 0) | (aggi ? 4 : 0) | (aggj ? 8 : 0));
        writer.Write(a);
        writer.Write((ushort)0); //Reserved.
    }

    #endregion
}
