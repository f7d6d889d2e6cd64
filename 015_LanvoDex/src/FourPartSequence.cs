/// <summary>
/// Holds four ASN.1 elements, the first an AlgorithmIdentifier. They are either passed in directly
/// or read from a node that the parsing constructor checks through gwg. Encode builds a new
/// constructed SEQUENCE node and hands each element to ᜂ in the order it was read.
/// </summary>
internal sealed class FourPartSequence
{
  private readonly AlgorithmIdentifier firstElement;
  private readonly Asn1Node secondElement;
  private readonly Asn1Node thirdElement;
  private readonly Asn1Node fourthElement;
  public AlgorithmIdentifier FirstElement => this.firstElement;
  public Asn1Node SecondElement => this.secondElement;
  public Asn1Node ThirdElement => this.thirdElement;
  public Asn1Node FourthElement => this.fourthElement;
  public FourPartSequence(AlgorithmIdentifier first, Asn1Node second, Asn1Node third, Asn1Node fourth)
  {
    firstElement = first;
    secondElement = second;
    thirdElement = third;
    fourthElement = fourth;
  }

  public FourPartSequence(Asn1Node node)
  {
    int expectedCount = 4;
    // Any gwg value other than 4 throws before any element is read, so no partly built object is
    // ever produced.
    if (node.gwg() != (long) expectedCount)
      throw new LanvoDex.Exceptions.PdfException(LanvoDex.Actions.PdfNamedAction.b("", expectedCount));
    this.firstElement = new AlgorithmIdentifier(node.ᜁ(0));
    this.secondElement = new Asn1Node(node.ᜁ(1));
    this.thirdElement = new Asn1Node(node.ᜁ(2));
    this.fourthElement = new Asn1Node(node.ᜁ(3));
  }

  public Asn1Node Encode()
  {
    Asn1Node sequence = new Asn1Node(LanvoDex.Security.ASN1Tag.SEQUENCE | LanvoDex.Security.ASN1Tag.CONSTRUCTED);
    // The order here matches indices 0 to 3 in the parsing constructor, so that constructor reads
    // each element back into the same field.
    sequence.ᜂ((Asn1Node) this.firstElement);
    sequence.ᜂ(this.secondElement);
    sequence.ᜂ(this.thirdElement);
    sequence.ᜂ(this.fourthElement);
    return sequence;
  }
}
