/// <summary>
/// Holds a font, metrics and an integer size, storing clones of the given font and metrics rather
/// than the caller's instances; a null argument leaves its field null.
/// </summary>
internal class TextLayoutInfo
{
	private readonly ClipPath font;

	private readonly FontMetrics2 metrics;

	private readonly int size;

	public TextLayoutInfo(ClipPath font, FontMetrics2 metrics, int size)
	{
		if (font != null)
		{
			this.font = font.Clone();
		}
		if (metrics != null)
		{
			this.metrics = metrics.Clone();
		}
		this.size = size;
	}

	public int Size
	{
		get
		{
			return size;
		}
	}

	public FontMetrics2 Metrics
	{
		get
		{
			return metrics;
		}
	}

	public ClipPath Font
	{
		get
		{
			return font;
		}
	}
}
