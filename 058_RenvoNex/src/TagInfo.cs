/// <summary>
/// The tag part SegmentWriter reports to its callback (a complete name, or a complete name with attributes): the
/// (major, minor) pair of Codec's tag part enums, as AttributeInfo (AttributePart) is for an attribute. Its left-out twin
/// MarkupWriter calls it TagPart; no copy declares it. Written from those constructions.
/// </summary>
internal struct TagInfo
{
	private readonly Codec.TagPartMajor major;

	private readonly Codec.TagPartMinor minor;

	internal TagInfo(Codec.TagPartMajor major, Codec.TagPartMinor minor)
	{
		this.major = major;
		this.minor = minor;
	}

	internal Codec.TagPartMajor Major()
	{
		return major;
	}

	internal Codec.TagPartMinor Minor()
	{
		return minor;
	}
}
