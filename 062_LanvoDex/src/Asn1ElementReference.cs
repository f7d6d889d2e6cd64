/// <summary>
/// Wraps another Asn1Element and keeps it, unchanged, for reading through Source.
/// </summary>
internal sealed class Asn1ElementReference : Asn1Element
{
	private readonly Asn1Element source;

	public Asn1ElementReference(Asn1Element A_0)
	{
		this.source = A_0;
	}

	public Asn1Element Source
	{
		get
		{
			return this.source;
		}
	}
}
