/// <summary>
/// Supplies a FixedSizeReaderContext for reading and reports a constant size of 8.
/// </summary>
internal class FixedSizeElement : Element3
{
    protected override ReaderContext CreateContext()
    {
        return new FixedSizeReaderContext();
    }

    protected override ushort GetSize()
    {
        return 8;
    }

    public FixedSizeElement()
    {
    }
}
