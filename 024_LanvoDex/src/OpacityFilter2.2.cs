/// <summary>
/// Builds a color whose third component becomes 255 times the settings value, with the other
/// components unchanged.
/// </summary>
internal class OpacityFilter2 : ColorFilter
{
	public override Color Transform(Color A_0)
	{
		return new Color(A_0.GetComponent0(), A_0.GetComponent1(), ByteConverter.ToByte(255.0 * GetSettings().GetValue()), A_0.GetComponent3());
	}

	protected override ColorFilter Create()
	{
		return new OpacityFilter2();
	}
}
