/// <summary>
/// Multiplies a color's second component by the settings value through ByteConverter, leaving the
/// other three components unchanged.
/// </summary>
internal class ScaleFilter : ColorFilter
{
	public override Color Transform(Color A_0)
	{
		return new Color(A_0.GetComponent0(), ByteConverter.ToByte(A_0.GetComponent1() * GetSettings().GetValue()), A_0.GetComponent2(), A_0.GetComponent3());
	}

	protected override ColorFilter Create()
	{
		return new ScaleFilter();
	}
}
