/// <summary>
/// Supplies an RleEncodingStream wrapped around the given stream, plus a fixed string from
/// PdfNamedAction.b.
/// </summary>
internal class ReaderFactory : ReaderFactoryBase
{
    protected override ByteStreamBase __n5feceb66ffc86f38d952786c(System.IO.Stream stream)
    {
        return new RleEncodingStream(stream);
    }

    protected override string __n5feceb66ffc86f38d952786c()
    {
        return LanvoDex.Actions.PdfNamedAction.b("", 4);
    }
}
