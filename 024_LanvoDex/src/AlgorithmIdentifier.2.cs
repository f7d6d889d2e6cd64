/*
 * Wraps an ASN.1 node whose child 0 holds the object identifier and child 1 the parameters; both
 * constructors cache these in fields for the accessors.
 */
using LanvoDex.Security;

internal class AlgorithmIdentifier : Asn1Node
{
    string identifier;
    Asn1Node parameters;
    public string Identifier()
    {
        return identifier;
    }

    public string DecodedIdentifier()
    {
        return spr5617.lyd(identifier);
    }

    public Asn1Node Parameters()
    {
        return parameters;
    }

    public AlgorithmIdentifier(string oid, Asn1Node parameterNode)
    {
        // 48 is the DER tag byte of a constructed SEQUENCE.
        jtl = 48;
        jto(new Asn1Node(ASN1Tag.OBJECT_IDENTIFIER, spr5617.lyf(oid)));
        jto(parameterNode);
        identifier = jts(0).jty();
        parameters = jts(1);
    }

    public AlgorithmIdentifier(Asn1Node node) : base(node)
    {
        identifier = jts(0).jty();
        parameters = jts(1);
    }
}
