[System.CLSCompliant(false)]
[RecordType(MellaRio.Core.Parser.Biff_Records.TBIFFRecord.TextObject)]
internal partial class TextObjectFormat : RawDataRecord
{
    public MellaRio.CommentHAlignType HorizontalAlignment()
    {
        // The option word keeps horizontal alignment in bits 1 to 3 (mask 14). For example, 0x0006
        // masks to 6 and shifts to 3.
        return (MellaRio.CommentHAlignType)(MellaRio.Core.Parser.Biff_Records.BiffRecordRaw.GetBits(agzs,
            (ushort)14) >> 1);
    }
    public void SetHorizontalAlignment(MellaRio.CommentHAlignType value)
    {
        MellaRio.Core.Parser.Biff_Records.BiffRecordRaw.SetBits(ref agzs,
            (ushort)14, (ushort)(((int)value) << 1));
    }
    public MellaRio.CommentVAlignType VerticalAlignment()
    {
        // Vertical alignment sits in bits 4 to 6 (mask 112). For example, 0x0030 masks to 48 and
        // shifts to 3.
        return (MellaRio.CommentVAlignType)(MellaRio.Core.Parser.Biff_Records.BiffRecordRaw.GetBits(agzs,
            (ushort)112) >> 4);
    }
    public void SetVerticalAlignment(MellaRio.CommentVAlignType value)
    {
        // The value is shifted into place before SetBits applies the mask, so the bits outside 4
        // to 6 keep their values.
        MellaRio.Core.Parser.Biff_Records.BiffRecordRaw.SetBits(ref agzs,
            (ushort)112, (ushort)(((int)value) << 4));
    }
    public bool IsFlagSet()
    {
        return agzt;
    }
    public void SetFlagSet(bool value)
    {
        agzt = value;
    }
    public MellaRio.TextRotationType Rotation()
    {
        return (MellaRio.TextRotationType)agzu;
    }
    public void SetRotation(MellaRio.TextRotationType value)
    {
        agzu = (ushort)value;
    }
    public ushort ReservedOffset10()
    {
        return agzx;
    }
    public void SetReservedOffset10(ushort value)
    {
        agzx = value;
    }
    public ushort ReservedOffset12()
    {
        return agzy;
    }
    public void SetReservedOffset12(ushort value)
    {
        agzy = value;
    }
    public uint ReservedOffset4()
    {
        return agzv;
    }
    public ushort ReservedOffset8()
    {
        return agzw;
    }
    public uint ReservedOffset14()
    {
        return agzz;
    }
    public int GetRecordDataSize()
    {
        // 18 is the sum of the fixed fields: 2 + 2 + 4 + 2 + 2 + 2 + 4, at offsets 0, 2, 4, 8, 10,
        // 12 and 14.
        return 18;
    }
    public int GetMinimumRecordSize()
    {
        return 18;
    }

    public TextObjectFormat()
    {
    }
    public TextObjectFormat(System.IO.Stream stream, out int itemSize) : base(stream, out itemSize)
    {
    }
    public TextObjectFormat(int iReserve) : base(iReserve)
    {
    }

    public override void AfterDataLoaded()
    {
        // Every field is read at a fixed offset. The raw buffer is then cleared because the fields
        // now hold the content, and InfillInternalData builds the buffer again before the record
        // is written.
        agzs = __n6b51d431df5d7f141cbececc(0);
        agzt = __n6b86b273ff34fce19d6b804e(1, 1);
        agzu = __n6b51d431df5d7f141cbececc(2);
        agzv = eqz(4);
        agzw = __n6b51d431df5d7f141cbececc(8);
        agzx = __n6b51d431df5d7f141cbececc(10);
        agzy = __n6b51d431df5d7f141cbececc(12);
        agzz = eqz(14);

        eqs = new byte[0];
    }

    public override void InfillInternalData(MellaRio.ExcelVersion version)
    {
        // The buffer is rebuilt at the minimum size of 18, and each field is written back at the
        // offset it was read from.
        m_iLength = MinimumRecordSize;
        eqs = new byte[m_iLength];

        this.__n5feceb66ffc86f38d952786c(0, agzs);
        // Offset 1 lies inside the 16-bit word just written at 0, so the flag is written after
        // agzs; if the order were reversed, agzs would overwrite it.
        this.__n5feceb66ffc86f38d952786c(1, agzt, 2);
        this.__n5feceb66ffc86f38d952786c(1, agzt, 1);
        this.__n5feceb66ffc86f38d952786c(2, agzu);
        this.__n5feceb66ffc86f38d952786c(4, agzv);
        this.__n5feceb66ffc86f38d952786c(8, agzw);
        this.__n5feceb66ffc86f38d952786c(10, agzx);
        this.__n5feceb66ffc86f38d952786c(12, agzy);
        this.__n5feceb66ffc86f38d952786c(14, agzz);
    }
}
