/// <summary>
/// Converts the color to HSL, adds the GetThickness().afcg() value to the component read by afuw,
/// writes it back through afux and keeps the original alpha.
/// </summary>
internal class OffsetFilter : ThickPathBase
{
	public override ArgbColor __n4e07408562bedb8b60ce05c1(ArgbColor color)
	{
		HslColor hslColor = new HslColor(color);
		hslColor.afux(hslColor.afuw() + this.GetThickness().afcg());
		return new ArgbColor(color.Alpha(), hslColor.ToRgb());
	}
	protected override ThickPathBase __n4e07408562bedb8b60ce05c1()
	{
		return new OffsetFilter();
	}
}
