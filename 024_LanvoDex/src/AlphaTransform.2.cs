/// <summary>
/// Returns a new color built from the input and 255 times ild().aifa(), converted through
/// ByteConverter.aixz.
/// </summary>
internal class AlphaTransform : ColorBase {
	public override ColorValue2 __n4e07408562bedb8b60ce05c1(ColorValue2 color)
	{
		return new ColorValue2(ByteConverter.aixz(255.0 * ild().aifa()), color);
	}

	protected override ColorBase __n4e07408562bedb8b60ce05c1()
	{
		return new AlphaTransform();
	}
}
