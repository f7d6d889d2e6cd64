using System.Drawing;

internal class LayoutProvider : MetafileRenderer {
	public LayoutProvider(MetafileImage image, PageRecorder recorder)
		: base(image, recorder)
	{
	}

	protected override ChartSeriesElement CreateLayout(SizeF size, RenderingOptions options)
	{
		CaptureBase builder = new FieldLayoutBuilder(Source(), resourceContext);
		return builder.TryCapture(size, options.IsVectorWithFallback());
	}
}
