/// <summary>
/// Pairs a PdfName with an IFlagHolder in two public, writable fields.
/// </summary>
internal struct ValuePair
{
    public PdfName First;

    public IFlagHolder Second;

    internal ValuePair(PdfName first, IFlagHolder second)
    {
        this.First = first;
        this.Second = second;
    }
}
