/// <summary>
/// Shape writer whose encoder is a scale operation built from its geometry's scale; geometry starts
/// as a new FontSize2.
/// </summary>
internal class ShapeEncoder : ShapeWriterBase
{
	private FontSize2 geometry;

	public FontSize2 Geometry
	{
		get { return geometry; }
		set { geometry = value; }
	}

	public override IMetricProvider CreateEncoder()
	{
		return new ScaleOperation(geometry.Scale());
	}

	public ShapeEncoder()
	{
		geometry = new FontSize2();
	}
}
