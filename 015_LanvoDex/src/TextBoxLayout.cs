/*
 * Pairs a host element source with its own TextMetricsProvider. Width, height and depth are read
 * from the provider's current font on every call, while the size is a separate stored SizeF that
 * nothing here derives from the metrics.
 */
using System.Drawing;

internal class TextBoxLayout
{
	private readonly IElementSource host;

	private readonly TextMetricsProvider metrics;

	private SizeF size;

	public TextBoxLayout(IElementSource host)
	{
		this.host = host;
		// Each layout gets its own provider, so metrics are not shared between layouts.
		metrics = new TextMetricsProvider();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public IElementSource GetHost()
	{
		return host;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public TextMetricsProvider GetMetrics()
	{
		return metrics;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public double GetWidth()
	{
		return GetMetrics().GetFont().GetWidth();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public double GetHeight()
	{
		return GetMetrics().GetFont().GetHeight();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public double GetDepth()
	{
		return GetMetrics().GetFont().GetDepth();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public SizeF GetSize()
	{
		return size;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetSize(SizeF value)
	{
		size = value;
	}
}
