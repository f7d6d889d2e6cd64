/// <summary>
/// Keeps alpha, red and green and replaces blue with 255 times GetThickness().afcg(), rounded; a
/// value of 0.2 gives 51.
/// </summary>
internal class OpacityFilter : ThickPathBase
{
	public override ArgbColor __n4e07408562bedb8b60ce05c1(ArgbColor color)
	{
		return new ArgbColor(color.Alpha(), color.Red(), color.Green(), MathUtil.RoundToInt(255.0 * this.GetThickness().afcg()));
	}
	protected override ThickPathBase __n4e07408562bedb8b60ce05c1()
	{
		return new OpacityFilter();
	}
}
