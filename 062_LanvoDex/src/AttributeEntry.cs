// Written from its caller (062 SignatureUtilities.SignedData verification): one OCSP SingleResponse (RFC 6960 4.2.1) of a signed attribute.
// The same reader stands as 062 OcspSingleResponse (over Asn1Node, CertificateId, CertificateStatus, held nowhere), 024 SignedAttribute and
// 015 TbsCertificate: certID, certStatus, thisUpdate, [0] nextUpdate, [1] singleExtensions; the caller only asks for the status.
internal sealed class AttributeEntry
{
	private readonly int status;

	public AttributeEntry(Asn1Element element)
	{
		// CertStatus ::= CHOICE { good [0], revoked [1], unknown [2] }: the status is the context tag number
		this.status = element.GetChild(1).ReadTagNumber();
	}

	// true when the certificate is not reported good (revoked or unknown)
	public bool Parse()
	{
		return this.status != 0;
	}
}
