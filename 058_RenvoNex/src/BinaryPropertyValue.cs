/// <summary>
/// Skips a fixed seven-byte header without reading its contents, makes new instances of itself, and
/// reports a fixed name and size.
/// </summary>
internal class BinaryPropertyValue : PropertySetData
{
    public override void ReadHeader(PropertyWriter2 writer, byte[] bytes, ref int position)
    {
        int length = bytes.Length;
        PropertySetData.AdvancePosition(ref position, 7, length);
    }

    public override PropertyValue CreateEntry()
    {
        // Each call returns a new instance, not this one.
        return new BinaryPropertyValue();
    }

    public override string Name()
    {
        return "AttachPropertySet";
    }

    public override long Size()
    {
        return 9223372036854774803L;
    }

    public BinaryPropertyValue()
    {
    }
}
