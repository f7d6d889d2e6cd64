using System.Drawing;

internal class ImageRenderer : MetafileRenderer
{
	public ImageRenderer(MetafileImage image, PageRecorder recorder) : base(image, recorder)
	{
	}

	public override ChartSeriesElement RenderCached(SizeF size, RenderingOptions options)
	{
		byte[] array = null;
		if (!options.UseCompatibility())
		{
			return base.Render(size, options);
		}
		EscapeRecordCopier copier = new EscapeRecordCopier(this.Source());
		array = copier.ToBytes();
		if (array == null)
		{
			return base.Render(size, options);
		}
		MetafileRenderer renderer = MetafileRenderer.Create(array, this.resourceContext);
		return renderer.Render(size, options);
	}

	protected override ChartSeriesElement RenderDirect(SizeF size, RenderingOptions options)
	{
		MetafilePlayer2 player = new MetafilePlayer2(this.Source(), this.resourceContext);
		return player.TryCapture(size, options.IsVectorWithFallback());
	}
}
