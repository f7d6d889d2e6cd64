/// <summary>
/// Builds a four-value header buffer and returns it, converted to a header segment, as this entry's
/// record info.
/// </summary>
internal class DefaultRecordFactory : BaseEntry {
    public static ValueBuffer CreateHeader() {
        ValueBuffer buffer = new ValueBuffer();
        buffer.vmv(1);
        buffer.vmt((short)0);
        buffer.vmt(61449);
        buffer.vms(16L);
        return buffer;
    }

    protected override HeaderSegment CreateRecordInfo() {
        return CreateHeader().vmt();
    }
}
