/// <summary>
/// Returns a copy of the input color whose fourth component is raised by 255 times
/// this.ild().aifa(), converted by ByteConverter.aixz.
/// </summary>
internal class RotateEntry : ColorBase
{
	public override ColorValue2 __n4e07408562bedb8b60ce05c1(ColorValue2 A_0)
	{
		return new ColorValue2(A_0.aaoa(), A_0.aaob(), A_0.aaoc(), A_0.aaod() + ByteConverter.aixz(255.0 * this.ild().aifa()));
	}

	/// <summary>
	/// Returns a new RotateEntry.
	/// </summary>
	protected override ColorBase __n4e07408562bedb8b60ce05c1()
	{
		return new RotateEntry();
	}
}
