/// <summary>
/// Returns a new node under the same key whose scale is the old scale times the parameter factor.
/// </summary>
internal class ShapeTransform : ColorTransform
{
	public override ConvertedNode Transform(ConvertedNode A_0)
	{
		Scaler scaler = new Scaler(A_0);
		scaler.SetScale(scaler.GetScale() * Parameters().Factor());
		return new ConvertedNode(A_0.Key(), scaler.Result());
	}

	protected override ColorTransform Clone()
	{
		return new ShapeTransform();
	}
}
