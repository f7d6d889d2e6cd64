/// <summary>
/// After two ifl calls, fills a 256-entry table with one ifk value each; GetMappedByte returns that
/// entry for characters up to U+00FF and 0 for any other.
/// </summary>
internal class ByteMapTable : EncodingBase
{
	private byte[] byteMap;

	public ByteMapTable(ushort platformId, ushort encodingId)
		: base(platformId, encodingId)
	{
	}

	internal override void ReadTable(ByteSource source)
	{
		source.ifl();
		source.ifl();
		byteMap = new byte[256];
		for (int i = 0; i < byteMap.Length; i++)
		{
			byteMap[i] = source.ifk();
		}
		base.ifq(source);
	}

	public override int GetMappedByte(char ch)
	{
		if (ch < '\0' || ch > '\u00ff')
		{
			return 0;
		}
		return byteMap[ch];
	}
}
