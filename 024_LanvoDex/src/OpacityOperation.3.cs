/*
 * Color filter that keeps alpha, green and blue and sets red to ColorMath.ToByte(255 times the
 * argument).
 */
using LanvoDex.General.Render.Functions;

internal class OpacityOperation : ColorFilter
{
	public override ArgbColor Apply(ArgbColor color)
	{
		return new ArgbColor(color.Alpha(), ColorMath.ToByte(255.0 * this.Argument().Value()), color.G(), color.B());
	}

	protected override ColorFilter CreateInstance()
	{
		return new OpacityOperation();
	}
}
