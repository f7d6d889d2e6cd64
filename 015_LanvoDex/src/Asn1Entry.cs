/// <summary>
/// Picks Content from the object's tag byte: 1 wraps it as an Asn1Constructed, 0 or 2 gives a Null
/// object with a one-byte body, and any other tag leaves Content null.
/// </summary>
internal sealed class Asn1Entry
{
	private readonly int tagNumber;

	private readonly Asn1Object content;

	public int TagNumber
	{
		get
		{
			return this.tagNumber;
		}
	}

	public Asn1Object Content
	{
		get
		{
			return this.content;
		}
	}

	public Asn1Entry(Asn1Object obj)
	{
		byte a = obj.GetTagByte();
		switch (a)
		{
		case 1:
			this.content = new Asn1Constructed(obj);
			return;
		case 0:
		case 2:
			this.content = new Asn1Object(LanvoDex.Security.ASN1Tag.Null, new byte[1]);
			return;
		default:
			return;
		}
	}
}
