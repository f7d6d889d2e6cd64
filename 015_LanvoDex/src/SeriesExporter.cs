/*
 * Applies a series' image effects to a brush's image, then stores the result back on the brush as
 * PNG bytes.
 */
using System.Collections;

using LanvoDex.General.Paper.Base;

internal class SeriesExporter : IRecordWriter
{
	#region Methods

	#region Public

    public void Write(TextureBrush2 brush, ChartSeries2 series, ArrayList effects)
	{
		ICollection items = ItemDeduplicator.Deduplicate(effects);
		// When no effects remain after deduplication, the brush's image data is left as it was.
		if (items.Count == 0)
		{
			return;
		}

		// The format is detected from the original bytes, before any effect changes them.
		FileFormat format = ImageLoader.DetectFormat(brush.ImageData);
		IChainable chain = series.GetChain();
		ImageExporter exporter = new ImageExporter(brush);

		try
		{
			foreach (IEffectSource effect in items)
			{
				effect.Apply(exporter, format, chain);
			}

			// Pending metadata is applied last, so that its effects reach the saved bytes.
			exporter.ApplyMetadata();
			brush.ImageData = exporter.ToPngBytes();
		}
        finally
		{
			if (exporter != null)
			{
				exporter.Dispose();
			}
		}
	}
	#endregion

	#endregion
}
