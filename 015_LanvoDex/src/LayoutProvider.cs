/*
 * Renders a metafile image by passing its source and resource context to a FieldLayoutBuilder,
 * which loads the layout at the requested size.
 */
using System.Drawing;

internal class LayoutProvider : MetafileImageRenderer {
	public LayoutProvider(MetafileImage image, PageRecorder recorder)
		: base(image, recorder)
	{
	}

	protected override ChartSeriesElement CreateLayout(SizeF size, RenderingOptions options)
	{
		CaptureBase builder = new FieldLayoutBuilder(Source(), resourceContext);
		return builder.TryLoad(size, options.IsVectorWithFallback);
	}
}
