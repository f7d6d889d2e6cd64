/*
 * Reads and writes a four-byte record: a 16-bit word whose low four bits are four flags and whose
 * top twelve bits are kept as a number, then two unused bytes. Serialize rebuilds the same word,
 * so a read-then-write keeps the bits.
 */
using System.Windows.Forms;
using System.IO;


internal class FlagsRecord2 : sprḭ
{
    #region Fields
    private bool firstFlag;
    private bool secondFlag;
    private bool thirdFlag;
    private bool fourthFlag;
    private ushort upperBits;
    #endregion

    #region Instance Properties
    public bool GetFirstFlag()
    {
        return firstFlag;
    }
    public void SetFirstFlag(bool value)
    {
        this.firstFlag = value;
    }
    #endregion
    #region Overrides
    protected override void Deserialize(BinaryReader reader)
    {
        ushort packed = reader.ReadUInt16();
        this.firstFlag = (packed & 1) == 1;
        this.secondFlag = (packed & 2) == 2;
        this.thirdFlag = (packed & 4) == 4;
        this.fourthFlag = (packed & 8) == 8;
        // Example: 0x0035 sets the first and third flags and leaves 3 here.
        this.upperBits = (ushort)(packed >> 4);
        // Skips the two trailing bytes, which Serialize writes as zero.
        reader.ReadBytes(2);
    }
    protected override void Serialize(BinaryWriter writer)
    {
        ushort packed = (ushort)((this.upperBits << 4) | (this.firstFlag ? 1 : 0) | (this.secondFlag ? 2 : 0) | (this.thirdFlag ? 4 : 0) | (this.fourthFlag ? 8 : 0));

        writer.Write(packed);
        writer.Write((ushort)0x00);

    }
    #endregion
}
