/// <summary>
/// Pairs a tag string with the 16-bit value read after it.
/// </summary>
internal class TagRecord
{
	public string Text;

	public ushort Length;

	public TagRecord(string text, ushort length)
	{
		Length = length;
		Text = text;
	}
}
