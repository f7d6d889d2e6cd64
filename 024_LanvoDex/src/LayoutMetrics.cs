/// <summary>
/// Holds fixed layout sizes; the constructor derives line height as 1 / (8 / 12) * 12 = 18.
/// </summary>
internal class LayoutMetrics
{
	private float baseSize = 12f;

	private float scale = 1f;

	private float unitSize = 8f;

	private float lineHeight = 14f;

	public LayoutMetrics(float value)
	{
		lineHeight = scale / (unitSize / baseSize) * baseSize;
	}
}
