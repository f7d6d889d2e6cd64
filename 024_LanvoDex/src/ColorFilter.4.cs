/// <summary>
/// Returns the input color with its second constructor argument raised by ColorMath.afri of 255
/// times hza().aeyx(), and creates fresh instances.
/// </summary>
internal class ColorFilter : ColorFilterBase
{
	public override Color2 __n4e07408562bedb8b60ce05c1(Color2 A_0)
	{
		return new Color2(A_0.xzw(), A_0.xzx() + ColorMath.afri(255.0 * hza().aeyx()), A_0.xzy(), A_0.xzz());
	}
	protected override ColorFilterBase __n4e07408562bedb8b60ce05c1()
	{
		return new ColorFilter();
	}
}
