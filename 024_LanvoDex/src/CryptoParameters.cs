/// <summary>
/// Wraps four ASN.1 elements, the first held as an Asn1Sequence and the other three as plain
/// Asn1Objects. They can be set directly or taken in order from a sequence of exactly four
/// children. ToAsn1 writes them back as a constructed SEQUENCE in the same order, so parsing and
/// re-encoding keep the child order.
/// </summary>
internal sealed class CryptoParameters
{
	private readonly Asn1Sequence identifier;

	private readonly Asn1Object firstField;

	private readonly Asn1Object secondField;

	private readonly Asn1Object thirdField;

	[System.Runtime.CompilerServices.SpecialName]
	public Asn1Sequence Identifier()
	{
		return this.identifier;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public Asn1Object FirstField()
	{
		return this.firstField;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public Asn1Object SecondField()
	{
		return this.secondField;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public Asn1Object ThirdField()
	{
		return this.thirdField;
	}

	public CryptoParameters(Asn1Sequence identifier, Asn1Object firstField, Asn1Object secondField, Asn1Object thirdField)
	{
		this.identifier = identifier;
		this.firstField = firstField;
		this.secondField = secondField;
		this.thirdField = thirdField;
	}

	public CryptoParameters(Asn1Object sequence)
	{
		// Any child count other than four throws a PdfException before any field is assigned.
		if (sequence.ChildCount() != 4L)
		{
			throw new LanvoDex.Exceptions.PdfException("AlgorithmIdentifier sequence wrong size!");
		}
		this.identifier = new Asn1Sequence(sequence.knf(0));
		this.firstField = new Asn1Object(sequence.knf(1));
		this.secondField = new Asn1Object(sequence.knf(2));
		this.thirdField = new Asn1Object(sequence.knf(3));
	}

	public Asn1Object ToAsn1()
	{
		// Children are added in the same order the parsing constructor reads them, positions 0 to
		// 3.
		Asn1Object result = new Asn1Object(LanvoDex.Security.ASN1Tag.SEQUENCE | LanvoDex.Security.ASN1Tag.CONSTRUCTED);
		result.AddChild(this.identifier);
		result.AddChild(this.firstField);
		result.AddChild(this.secondField);
		result.AddChild(this.thirdField);
		return result;
	}
}
