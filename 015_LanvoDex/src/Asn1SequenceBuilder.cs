/*
 * Holds up to three ASN.1 objects and wraps them in one constructed SEQUENCE. The elements come
 * either from the first three children of an existing sequence or straight from the three-argument
 * constructor. Encode then adds them in order, putting an empty constructed SEQUENCE in place of
 * any null one, so its result always has exactly three children.
 */
using LanvoDex.Security;

/// <summary>
/// A sequence of up to three ASN.1 elements
/// </summary>
internal class Asn1SequenceBuilder
{
    private Asn1Object firstElement;
    private Asn1Object secondElement;
    private Asn1Object thirdElement;

    public Asn1Object FirstElement
    {
        get
        {
            return firstElement;
        }
    }

    public Asn1Object SecondElement
    {
        get
        {
            return secondElement;
        }
    }

    public Asn1Object ThirdElement
    {
        get
        {
            return thirdElement;
        }
    }

    /// <summary>
    /// take the elements from the children of a sequence
    /// </summary>
    public Asn1SequenceBuilder(Asn1Object sequence)
    {
        // children past index 2 are ignored, and a null child leaves its slot null; for example
        // children [a, null, c, d] give first a, second null, third c, and d is dropped.
        for (int i = 0; i < sequence.GetChildCount(); i++)
        {
            if (sequence.GetChild(i) == null)
            {
                continue;
            }

            switch (i)
            {
                case 0:
                    firstElement = sequence.GetChild(i);
                    break;
                case 1:
                    secondElement = sequence.GetChild(i);
                    break;
                case 2:
                    thirdElement = sequence.GetChild(i);
                    break;
            }
        }
    }

    /// <summary>
    /// nulls are accepted here and filled in by Encode.
    /// </summary>
    public Asn1SequenceBuilder(Asn1Object first, Asn1Object second, Asn1Object third)
    {
        firstElement = first;
        secondElement = second;
        thirdElement = third;
    }

    /// <summary>
    /// build the sequence, a missing element is written as an empty sequence
    /// </summary>
    public Asn1Object Encode()
    {
        Asn1Object sequence = new Asn1Object(ASN1Tag.SEQUENCE | ASN1Tag.CONSTRUCTED);

        // a missing element still takes its slot so that the later elements keep their positions.
        if (firstElement == null)
        {
            sequence.AddChild(new Asn1Object(ASN1Tag.SEQUENCE | ASN1Tag.CONSTRUCTED));
        }
        else
        {
            sequence.AddChild(firstElement);
        }

        if (secondElement == null)
        {
            sequence.AddChild(new Asn1Object(ASN1Tag.SEQUENCE | ASN1Tag.CONSTRUCTED));
        }
        else
        {
            sequence.AddChild(secondElement);
        }

        if (thirdElement == null)
        {
            sequence.AddChild(new Asn1Object(ASN1Tag.SEQUENCE | ASN1Tag.CONSTRUCTED));
        }
        else
        {
            sequence.AddChild(thirdElement);
        }

        return sequence;
    }
}
