/// <summary>
/// Pairs a RecordType2 with a byte array; the array is empty unless the constructor supplies one.
/// </summary>
internal class FontData
{
	internal RecordType2 font;

	internal byte[] data = ByteArrayUtil.EmptyBytes;

	internal FontData()
	{
	}

	internal FontData(RecordType2 font, byte[] data)
	{
		this.font = font;
		this.data = data;
	}
}
