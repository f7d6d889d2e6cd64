/// <summary>
/// Never reports itself reversed, and supplies two sections sharing lzb and lza: MarkerElement(3,
/// 10), then LineElement(3, 1).
/// </summary>
internal class DualPartDescriptor : ElementBase
{
	public DualPartDescriptor(DescriptorBase descriptor, int index)
		: base(descriptor, index)
	{
	}

	public override bool IsReversed()
	{
		return false;
	}

	protected override SectionBase[] __nef2d127de37b942baad06145()
	{
		return new SectionBase[] { new MarkerElement(3, 10, lzb, lza), new LineElement(3, 1, lzb, lza) };
	}
}
