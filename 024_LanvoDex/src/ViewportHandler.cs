/// <summary>
/// Renders a viewport with TileRenderer by building a TileRequest whose viewport-derived transform
/// is scaled by the bounds' fixed-point scale and shear, then translated by the bounds offset minus
/// the scaled viewport origin, but only when the document is a TileSource.
/// </summary>
internal class ViewportHandler : VisitorBase
{
	public ViewportHandler(Document3 document)
		: base(document)
	{
	}

	protected override void WriteOutput(Bounds4 bounds, Viewport viewport, Document3 document)
	{
		TileRequest request = CreateTileRequest(viewport, bounds);
		if (request == null)
		{
			return;
		}
		Accumulator rectangle = null;
		// Any other document type returns without rendering.
		if (!(document is TileSource))
		{
			return;
		}
		request.Source = (TileSource)document;
		TileRenderer renderer = new TileRenderer();
		renderer.Render(request, rectangle, 0, 0);
	}

	private TileRequest CreateTileRequest(Viewport viewport, Bounds4 bounds)
	{
		TileRequest request = new TileRequest();
		TransformBuilder builder = new TransformBuilder();
		builder.Initialize(viewport);
		request.Transform = builder.Build();
		Measurements measurements = new Measurements();
		// Each factor is multiplied by 64 and 65536 before truncation to long, so a scale of 1.0
		// becomes 4194304.
		measurements.FirstValue = (long)(bounds.GetScaleX() * 64.0 * 65536.0);
		measurements.ThirdValue = (long)(bounds.GetShearX() * 64.0 * 65536.0);
		measurements.SecondValue = (long)(bounds.GetShearY() * 64.0 * 65536.0);
		measurements.FourthValue = (long)(bounds.GetScaleY() * 64.0 * 65536.0);
		request.Transform.Scale(measurements);
		long num = (long)(viewport.GetOrigin().X - viewport.GetOffset());
		num = FixedMath.Multiply(num, measurements.FirstValue);
		// Only X is shifted by the scaled viewport origin, while Y takes just the bounds offset
		// times 64.
		request.Transform.Translate(0 - num + (long)(bounds.GetOffsetX() * 64.0), (long)(bounds.GetOffsetY() * 64.0));
		return request;
	}
}
