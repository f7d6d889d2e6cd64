/// <summary>
/// Stream filter that wraps each stream in a ZipCompressionStream and reports its name from
/// fyf.rap.
/// </summary>
internal class StreamFormatReader : StreamFilter
{
    protected override DelegatingStream CreateStream(System.IO.Stream stream)
    {
        {
            return new ZipCompressionStream(stream);
        }
    }

    protected override string FilterName
    {
        get
        {
            {
                return PdfContentWriter2.fyf.rap;
            }
        }
    }
}
