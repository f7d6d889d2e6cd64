/*
 * Holds a code, a flag, a position and a weight, and packs them into eight bytes. The first two
 * bytes carry the code and flag, the next four the position, and the last two the weight.
 */
using System.IO;
using LanvoDex.Graphics;
internal partial class PackedHeader : SerializableBase
{
    #region Properties

    public short GetCode()
    {
        return this.uoh;
    }

    public void SetCode(short value)
    {
        this.uoh = value;
    }

    public bool GetFlagged()
    {
        return this.uoi;
    }

    public void SetFlagged(bool value)
    {
        this.uoi = value;
    }

    public uint GetPosition()
    {
        return this.uoj;
    }

    public void SetPosition(uint value)
    {
        this.uoj = value;
    }

    public short GetWeight()
    {
        return this.uok;
    }

    public void SetWeight(short value)
    {
        this.uok = value;
    }

    #endregion

    #region Methods

    /// <summary>
    /// Reads data from the specified reader.
    /// </summary>
    /// <param name="reader">BinaryReader.</param>
    protected override void ReadFields(BinaryReader reader)
    {
        ushort number = reader.ReadUInt16();
        // The code takes the low 12 bits and the flag bit 12, while bits 13 to 15 are dropped. For
        // example, 0x1ABC gives code 0xABC with the flag set.
        this.uoh = (short)(number & 0xFFF);
        this.uoi = (number & 0x1000) >> 12 == 1;
        this.uoj = reader.ReadUInt32();
        number = reader.ReadUInt16();
        // The weight sits in the upper 12 bits, so the result is 0 to 4095.
        this.uok = (short)(number >> 4);
    }

    /// <summary>
    /// Writes data to the specified writer.
    /// </summary>
    /// <param name="writer">BinaryWriter.</param>
    protected override void WriteFields(BinaryWriter writer)
    {
        // The code is not masked, so only values 0 to 0xFFF round-trip unchanged through
        // ReadFields.
        ushort number = (ushort)(this.uoh | (this.uoi ? 0x1000 : 0));
        writer.Write(number);
        writer.Write(this.uoj);
        // Weights 0 to 0xFFF round-trip, since ReadFields shifts right by the same 4 bits.
        writer.Write((ushort)(this.uok << 4));
    }

    #endregion Methods
}
