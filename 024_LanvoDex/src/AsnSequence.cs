/*
 * Wraps four ASN.1 elements, the first held as an object identifier, and converts between them and
 * one constructed sequence. One constructor takes the four parts directly; the other splits an
 * existing element into its four children. Encode rebuilds a sequence element from the fields in
 * the same order, so decoding then encoding keeps each child in its place.
 */
using LanvoDex.Actions;
using LanvoDex.Exceptions;
using LanvoDex.Security;

internal sealed class AsnSequence
{
    private readonly AsnObjectId objectId;

    private readonly AsnElement secondElement;

    private readonly AsnElement thirdElement;

    private readonly AsnElement fourthElement;

    public AsnObjectId First()
    {
        return objectId;
    }

    public AsnElement Second()
    {
        return secondElement;
    }

    public AsnElement Third()
    {
        return thirdElement;
    }

    public AsnElement Fourth()
    {
        return fourthElement;
    }

    public AsnSequence(AsnObjectId id, AsnElement second, AsnElement third, AsnElement fourth)
    {
        objectId = id;
        secondElement = second;
        thirdElement = third;
        fourthElement = fourth;
    }

    public AsnSequence(AsnElement element)
    {
        int messageKey = 17;
        // The element must have exactly four children, counted by jta(); any other count throws
        // before a field is set.
        if (element.jta() != 4)
        {
            throw new PdfException(PdfNamedAction.b("", messageKey));
        }
        objectId = new AsnObjectId(element.jsz(0));
        secondElement = new AsnElement(element.jsz(1));
        thirdElement = new AsnElement(element.jsz(2));
        fourthElement = new AsnElement(element.jsz(3));
    }

    public AsnElement Encode()
    {
        // The tag combines SEQUENCE with the CONSTRUCTED bit, and children are appended first to
        // fourth, matching the order the element constructor reads them back.
        AsnElement sequence = new AsnElement(ASN1Tag.SEQUENCE | ASN1Tag.CONSTRUCTED);
        sequence.jsv((AsnElement)objectId);
        sequence.jsv(secondElement);
        sequence.jsv(thirdElement);
        sequence.jsv(fourthElement);
        return sequence;
    }
}
