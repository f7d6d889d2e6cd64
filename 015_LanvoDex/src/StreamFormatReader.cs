internal class StreamFormatReader : StreamFilter
{
    protected override DelegatingStream CreateStream(System.IO.Stream stream)
    {
        {
            return new ZipCompressionStream(stream);
        }
    }

    protected override string __n5feceb66ffc86f38d952786c()
    {
        {
            return PdfContentWriter2.fyf.rap;
        }
    }
}
