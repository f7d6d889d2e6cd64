/// <summary>
/// Mutable pair tying a PdfName header to its IStatusHolder body.
/// </summary>
internal struct EntryPair
{
    public PdfName Header;

    public IStatusHolder Body;

    internal EntryPair(PdfName A_0, IStatusHolder A_1)
    {
        this.Header = A_0;
        this.Body = A_1;
    }
}
