/// <summary>
/// Holds three ASN.1 objects and assembles them into a constructed SEQUENCE. Build makes a new
/// outer object on each call and appends the three children in order, putting an empty constructed
/// SEQUENCE in any slot that is null, so the result always has exactly three children.
/// </summary>
internal class Asn1Sequence {

    private Asn1Object first = null;
    private Asn1Object second = null;
    private Asn1Object third = null;

    public Asn1Object First { get { return first; } }
    public Asn1Object Second { get { return second; } }
    public Asn1Object Third { get { return third; } }

    public Asn1Sequence(Asn1Object first, Asn1Object second, Asn1Object third)
    {
        this.first = first;
        this.second = second;
        this.third = third;
    }
    public Asn1Object Build()
    {
        var sequence = new Asn1Object(LanvoDex.Security.ASN1Tag.SEQUENCE | LanvoDex.Security.ASN1Tag.CONSTRUCTED);

        // The empty placeholder keeps each slot in its position, so a null first element does not
        // shift the second and third forward.
        if (first != null)
            sequence.AddChild(first);
        else
            sequence.AddChild(new Asn1Object(LanvoDex.Security.ASN1Tag.SEQUENCE | LanvoDex.Security.ASN1Tag.CONSTRUCTED));

        if (second != null)
            sequence.AddChild(second);
        else
            sequence.AddChild(new Asn1Object(LanvoDex.Security.ASN1Tag.SEQUENCE | LanvoDex.Security.ASN1Tag.CONSTRUCTED));

        if (third != null)
            sequence.AddChild(third);
        else
            sequence.AddChild(new Asn1Object(LanvoDex.Security.ASN1Tag.SEQUENCE | LanvoDex.Security.ASN1Tag.CONSTRUCTED));

        return sequence;
    }
}
