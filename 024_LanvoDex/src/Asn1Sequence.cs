/// <summary>
/// Holds up to three ASN.1 elements in fixed positions, filled either from the children of an
/// existing element or from three given elements. BuildSequence turns them back into one
/// constructed SEQUENCE, so a sequence read by the first constructor and then rebuilt keeps its
/// first three children in order.
/// </summary>
internal class Asn1Sequence {
    private Asn1Element first;
    private Asn1Element second;
    private Asn1Element third;
    public Asn1Element First() {
        return first;
    }
    public Asn1Element Second() {
        return second;
    }
    public Asn1Element Third() {
        return third;
    }
    public Asn1Sequence(Asn1Element element) {
        // Only children at indexes 0, 1 and 2 are kept, so an element with five children stores
        // its first three and drops the rest; a null child leaves its slot null.
        for (int i = 0; i < element.GetChildCount(); i++) {
            if (element.GetChild(i) == null) {
                continue;
            }
            switch (i) {
            case 0:
                first = element.GetChild(i);
                break;
            case 1:
                second = element.GetChild(i);
                break;
            case 2:
                third = element.GetChild(i);
                break;
            }
        }
    }
    public Asn1Sequence(Asn1Element first, Asn1Element second, Asn1Element third) {
        this.first = first;
        this.second = second;
        this.third = third;
    }
    public Asn1Element BuildSequence() {
        // The result always has exactly three children in order, with an empty constructed
        // SEQUENCE standing in for each null slot, so each element stays at its position.
        Asn1Element sequence = new Asn1Element(LanvoDex.Security.ASN1Tag.SEQUENCE | LanvoDex.Security.ASN1Tag.CONSTRUCTED);
        if (first == null) {
            sequence.AddChild(new Asn1Element(LanvoDex.Security.ASN1Tag.SEQUENCE | LanvoDex.Security.ASN1Tag.CONSTRUCTED));
        }
        else {
            sequence.AddChild(first);
        }
        if (second == null) {
            sequence.AddChild(new Asn1Element(LanvoDex.Security.ASN1Tag.SEQUENCE | LanvoDex.Security.ASN1Tag.CONSTRUCTED));
        }
        else {
            sequence.AddChild(second);
        }
        if (third == null) {
            sequence.AddChild(new Asn1Element(LanvoDex.Security.ASN1Tag.SEQUENCE | LanvoDex.Security.ASN1Tag.CONSTRUCTED));
        }
        else {
            sequence.AddChild(third);
        }
        return sequence;
    }
}
