/// <summary>
/// Holds a two-child structure whose first child is an object identifier and whose second is any
/// element. One constructor builds the children from an OID string and an element. The other wraps
/// an already parsed element. Both then read children 0 and 1, so the element needs at least two.
/// DecodedIdentifier runs the OID through OidCodec on every read.
/// </summary>
internal class Asn1Sequence : Asn1Element {
    private string identifier;
    private Asn1Element value;

    public string Identifier
    {
        get
        {
            return identifier;
        }
    }

    public string DecodedIdentifier
    {
        get
        {
            return OidCodec.LookupActionName(identifier);
        }
    }

    public Asn1Element Value
    {
        get
        {
            return value;
        }
    }

    public Asn1Sequence(string objectIdentifier, Asn1Element element)
        : base()
    {
        klk = 48;
        kls(new Asn1Element(LanvoDex.Security.ASN1Tag.OBJECT_IDENTIFIER, OidCodec.EncodeObjectIdentifier(objectIdentifier)));
        kls(element);
        identifier = this.klr(0).kly();
        value = this.klr(1);
    }

    public Asn1Sequence(Asn1Element element)
        : base(element)
    {
        identifier = this.klr(0).kly();
        value = this.klr(1);
    }
}
