/// <summary>
/// Derives a line height from fixed sizes: 1 / (8 / 12) * 12 gives 18.
/// </summary>
internal class TextMetrics
{
	private float baseSize = 12f;

	private float ratio = 1f;

	private float smallSize = 8f;

	private float lineHeight = 14f;

	public TextMetrics(float percentage)
	{
		lineHeight = ratio / (smallSize / baseSize) * baseSize;
	}
}
