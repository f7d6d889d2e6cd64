/// <summary>
/// Holds an array of FontItem entries that starts empty rather than null.
/// </summary>
internal class FontCollection
{
	public FontItem[] Fonts;

	public FontCollection()
	{
		this.Fonts = new FontItem[0];
	}
}
