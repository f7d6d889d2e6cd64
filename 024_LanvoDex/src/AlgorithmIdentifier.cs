/*
 * Models an ASN.1 element whose first child is an object identifier and whose second is its
 * parameters, built either from an OID string or from already parsed content.
 */
#region Using directives
#endregion

#pragma warning disable 1591

internal class AlgorithmIdentifier : Asn1Element
{
    private string oid;
    private Asn1Element parameters;

    public string RawOid { get { return this.oid; } }
    public string Oid { get { return OidCodec.lyv(this.oid); } }
    public Asn1Element Parameters { get { return this.parameters; } }

    public AlgorithmIdentifier(string oid, Asn1Element parameters)
    {
        this.jtu = 48;
        this.jtx(new Asn1Element(LanvoDex.Security.ASN1Tag.OBJECT_IDENTIFIER, OidCodec.lyw(oid)));
        this.jtx(parameters);
        // Both fields are read back from the children, not taken from the arguments.
        this.oid = this.jub(0).juh();
        this.parameters = this.jub(1);
    }

    public AlgorithmIdentifier(Asn1Element content)
        : base(content)
    {
        this.oid = this.jub(0).juh();
        this.parameters = this.jub(1);
    }
}
