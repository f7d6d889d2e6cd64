[System.CLSCompliant(false)]
internal partial class CheckBoxObject : ObjSubRecordBase
{
    public MellaRio.CheckState CheckState()
    {
        // The check state is the raw first body byte cast straight to the enum, with no range
        // check, so a byte that matches no named state is returned as an unnamed enum value.
        return (MellaRio.CheckState)ahbx;
    }
    public void SetCheckState(MellaRio.CheckState value)
    {
        ahbx = (byte)value;
    }
    public bool IsChecked()
    {
        return ahby;
    }
    public void SetIsChecked(bool value)
    {
        ahby = value;
    }

    public CheckBoxObject()
        : base(MellaRio.Core.Parser.Biff_Records.ObjRecords.TObjSubRecordType.ftCblsData)
    {
    }
    public CheckBoxObject(MellaRio.Core.Parser.Biff_Records.ObjRecords.TObjSubRecordType type, ushort length, byte[] buffer)
        : base(type, length, buffer)
    {
    }

    protected override void ParseBits(byte[] data)
    {
        if (data == null)
            throw new System.ArgumentNullException("data");

        ahbx = data[0];
        // Only the value 3 at body offset 6 means unchecked and any other value counts as checked;
        // WriteBody writes 2 for checked, so a loaded 1 comes back out as 2.
        ahby = data[6] != 3 ? true : false;
    }
    public override void WriteBody(MellaRio.Core.Parser.Biff_Records.DataProvider provider, int offset)
    {
        provider.WriteInt16(offset, (short)eqg());
        offset += 2;

        // The size field leaves out the 4-byte type and size header: GetStoreSize gives 12, so 8
        // is written, which matches the 8 body bytes written below.
        short iSubSize = (short)(__n5feceb66ffc86f38d952786c(MellaRio.ExcelVersion.Version97to2003) - 4);
        provider.WriteInt16(offset, iSubSize);
        offset += 2;

        // Body layout: state at 0, four zero bytes at 1 to 4, zero at 5, checked flag at 6 (the
        // byte ParseBits reads), zero at 7.
        provider.WriteByte(offset, ahbx);
        offset++;
        provider.WriteInt32(offset, 0);
        offset += 4;
        provider.WriteByte(offset, 0);
        offset++;

        byte val = ahby ? (byte)2 : (byte)3;

        provider.WriteByte(offset, val);
        offset++;
        provider.WriteByte(offset, 0);
        offset++;
    }
    public override int GetStoreSize(MellaRio.ExcelVersion version)
    {
        return 12;
    }
}
