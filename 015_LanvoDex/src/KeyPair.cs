/// <summary>
/// Pairs a PdfName with an IEnabledState in two public mutable fields.
/// </summary>
internal struct KeyPair
{
	public PdfName First;

	public IEnabledState Second;

	internal KeyPair(PdfName first, IEnabledState second)
	{
		this.First = first;
		this.Second = second;
	}
}
