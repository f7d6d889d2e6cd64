/// <summary>
/// Represents an ASN.1 SEQUENCE (tag 48, 0x30) that holds an algorithm's object identifier and its
/// parameters, and keeps both in fields. One constructor encodes an OID string into an
/// OBJECT_IDENTIFIER child and then appends the given parameters. The other builds on an existing
/// element through the base constructor. Both read the OID back from child 0 and the parameters
/// from child 1, so they expect those two children in that order.
/// </summary>
internal class AlgorithmIdentifier : Asn1Element
{
    private string oid;

    private Asn1Element parameters;

    public string Oid()
    {
        return this.oid;
    }

    public string OidName()
    {
        return ObjectIdentifiers.GetOidName(this.oid);
    }

    public Asn1Element Parameters()
    {
        return this.parameters;
    }

    public AlgorithmIdentifier(string objectIdentifier, Asn1Element algorithmParameters)
    {
        this.tag = 48;
        Asn1Element objA = new Asn1Element(LanvoDex.Security.ASN1Tag.OBJECT_IDENTIFIER, ObjectIdentifiers.EncodeObjectIdentifier(objectIdentifier));
        this.AddChild(objA);
        this.AddChild(algorithmParameters);
        this.oid = this.GetChild(0).GetObjectIdentifier();
        this.parameters = this.GetChild(1);
    }

    public AlgorithmIdentifier(Asn1Element element)
            : base(element)
    {
        this.oid = this.GetChild(0).GetObjectIdentifier();
        this.parameters = this.GetChild(1);
    }
}
