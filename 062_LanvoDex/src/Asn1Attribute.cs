// Written from its caller (062 SignatureUtilities.SignedData verification, a signed attribute's values): up to three elements of an ASN.1 item.
// The same class stands as 024 Asn1Sequence (over 024's element names; its name is taken by the built 015 Asn1Sequence over
// Asn1Object) and 015 Asn1SequenceBuilder (over Asn1Object): the children 0..2 of the item taken in order, Values() the second.
internal class Asn1Attribute
{
	private Asn1Element values;

	public Asn1Element Values()
	{
		return this.values;
	}

	public Asn1Attribute(Asn1Element element)
	{
		this.values = element.GetChild(1);
	}
}
