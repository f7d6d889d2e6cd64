/*
 * Stores a picture-formula sub-record as three parts: a 14-byte leading block (anmc), a 16-bit
 * string name (anme) and whatever bytes follow the name (anmd). The default constructor fills the
 * two blocks from the static templates anma and anmb. WriteBody emits type and length, then the
 * three parts in parse order.
 */
using System;
using System.Runtime.CompilerServices;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.ObjRecords;

[CLSCompliant(false)]
internal partial class PictureFormulaSubRecord : ObjSubRecord, ICloneable
{
    [SpecialName]
    public String PictureName()
    {
        return anme;
    }

    [SpecialName]
    public void SetPictureName(String value)
    {
        anme = value;
    }

    public PictureFormulaSubRecord()
        : base(TObjSubRecordType.ftPictFmla)
    {
        // Copies the templates so edits to one instance's blocks never reach the shared static
        // arrays.
        int length = anma.Length;

        anmc = new byte[length];
        System.Buffer.BlockCopy(anma, 0, anmc, 0, length);

        length = anmb.Length;

        anmd = new byte[length];
        System.Buffer.BlockCopy(anmb, 0, anmd, 0, length);
    }

    public PictureFormulaSubRecord(TObjSubRecordType type, ushort length, byte[] data)
        : base(type, length, data)
    {
    }

    protected override void ParseBits(byte[] data)
    {
        // The name always starts at byte 14; data shorter than that makes BlockCopy throw.
        int length = 14;

        anmc = new byte[length];
        System.Buffer.BlockCopy(data, 0, anmc, 0, length);

        int offset = length;
        anme = BiffRecordRaw.GetString16BitUpdateOffset(data, ref offset);

        // Everything after the string, possibly zero bytes, goes to anmd.
        length = data.Length - offset;

        anmd = new byte[length];
        System.Buffer.BlockCopy(data, offset, anmd, 0, length);
    }

    public override void WriteBody(DataProvider provider, int offset)
    {
        provider.WriteInt16(offset, (short)SubRecordType());
        offset += 2;

        int length = __n5feceb66ffc86f38d952786c(ExcelVersion.Version97to2003) - 4;
        provider.WriteInt16(offset, (short)length);
        offset += 2;

        length = anmc.Length;

        provider.WriteBytes(offset, anmc, 0, length);
        offset += length;

        offset += provider.WriteString16Bit(offset, anme, false);

        length = anmd.Length;

        provider.WriteBytes(offset, anmd, 0, length);
        offset += length;
    }

    public override object Clone()
    {
        PictureFormulaSubRecord retval = (PictureFormulaSubRecord)base.Clone();

        retval.anmc = ArrayCloner.CloneByteArray(anmc);
        retval.anmd = ArrayCloner.CloneByteArray(anmd);

        return retval;
    }

    public override int GetStoreSize(ExcelVersion version)
    {
        // Counts the header, both blocks, 3 more bytes and one byte per name character. With the
        // default blocks and a 5-character name this gives 4 + 16 + 14 + 3 + 5 = 42.
        return 4 + anmd.Length + anmc.Length + 3 + anme.Length;
    }

    static PictureFormulaSubRecord()
    {
        anma = new byte[]{ 0x1E, 0x00, 5, 0x00, 0x0C, 0x97, 0x41, 0x07, 0x02, 0x08, 0x08, 0xE8, 0x07, 0x03 };

        byte [] temp = new byte[16];

        temp[4] = 0x44;

        anmb = temp;
    }
}
