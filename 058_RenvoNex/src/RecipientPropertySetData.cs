/// <summary>
/// Reads recipient property sets, whose header is just skipped. Advancing 7 leaves position on byte
/// 7, so the first entry starts at byte 8.
/// </summary>
internal class RecipientPropertySetData : PropertySetData
{
    public override void ReadHeader(PropertyWriter2 writer, byte[] data, ref int position)
    {
        int length = data.Length;
        PropertySetData.AdvancePosition(ref position, 7, length);
    }

    public override PropertyValue CreateEntry()
    {
        return new RecipientPropertySetData();
    }

    public override string Name()
    {
        return "RecipPropertySet";
    }

    public override long Size()
    {
        return 9223372036854774804L;
    }

    public RecipientPropertySetData()
    {
    }
}
