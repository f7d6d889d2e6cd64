/*
 * ASN.1 element with tag 0x31, a constructed SET, whose children are read as AlgorithmIdentifier
 * values. GetItemAt returns null at or past the child count.
 */
using LanvoDex.Actions;

internal class DigestAlgorithmSet : Asn1Element
{
	public AlgorithmIdentifier GetItemAt(int index)
	{
		if (index >= GetChildCount())
		{
			return null;
		}
		return new AlgorithmIdentifier(this.GetChild(index));
	}

	public DigestAlgorithmSet()
		: base((byte)49)
	{
	}

	public DigestAlgorithmSet(Asn1Element element)
		: base(element)
	{
		if (!element.IsConstructed())
		{
			throw new System.Exception(PdfNamedAction.b("", 9));
		}
	}
}
