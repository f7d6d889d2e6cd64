/*
 * WmfMetafileRenderer renders a metafile image. In compatibility mode it may first rebuild the
 * metafile bytes, and its layouts are built with MetafilePlayer2.
 */
using System.Drawing;

internal class WmfMetafileRenderer : MetafileImageRenderer
{
	public WmfMetafileRenderer(MetafileImage image, PageRecorder recorder) : base(image, recorder)
	{
	}

	/// <summary>
	/// In compatibility mode, the bytes from EscapeRecordCopier are rendered by a new renderer from
	/// MetafileImageRenderer.Create. If those bytes are null, it falls back to base.Render.
	/// </summary>
	public override ChartSeriesElement Render(SizeF size, RenderingOptions options)
	{
		byte[] array = null;
		if (!options.UseCompatibility)
		{
			return base.Render(size, options);
		}
		EscapeRecordCopier copier = new EscapeRecordCopier(this.Source());
		array = copier.ToBytes();
		if (array == null)
		{
			return base.Render(size, options);
		}
		MetafileImageRenderer renderer = MetafileImageRenderer.Create(array, this.resourceContext);
		return renderer.Render(size, options);
	}

	protected override ChartSeriesElement CreateLayout(SizeF size, RenderingOptions options)
	{
		MetafilePlayer2 player = new MetafilePlayer2(this.Source(), this.resourceContext);
		return player.TryLoad(size, options.IsVectorWithFallback);
	}
}
