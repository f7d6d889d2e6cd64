/// <summary>
/// Multiplies an extent's length magnitude by the settings' scale while keeping its origin, so
/// magnitude 4 at scale 2 becomes 8.
/// </summary>
internal class ScaleTransformer : PointTransform
{
	public ScaleTransformer()
	{
	}

	public override Extent Transform(Extent extent)
	{
		LengthValue length = new LengthValue(extent);
		length.SetMagnitude(length.GetMagnitude() * GetSettings().GetScale());
		return new Extent(extent.GetOrigin(), length.ToLength());
	}

	protected override PointTransform CreateInstance()
	{
		return new ScaleTransformer();
	}
}
