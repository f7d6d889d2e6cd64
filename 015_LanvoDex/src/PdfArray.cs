/// <summary>
/// Wraps a constructed Asn1Object whose children GetItem reads as AlgorithmIdentifier, returning
/// null past the last child. The copying constructor throws when the source is not constructed, and
/// the default constructor passes a fixed tag byte to the base.
/// </summary>
internal class PdfArray : Asn1Object
{
    public AlgorithmIdentifier GetItem(int index)
    {
        AlgorithmIdentifier item;
        if (index >= this.GetChildCount())
        {
            item = null;
        }
        else
        {
            item = new AlgorithmIdentifier(this.GetChild(index));
        }
        return item;
    }

    public PdfArray()
    :
    base((byte)49)
    {
    }

    public PdfArray(Asn1Object source)
        :
        base(source)
    {
        int key = 13;
        if (!source.IsConstructed())
        {
            throw new System.Exception(LanvoDex.Actions.PdfNamedAction.b("aqvdgi,,,", key));
        }
    }
}
