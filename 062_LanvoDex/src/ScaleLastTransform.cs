/*
 * Color transform that multiplies only blue by the scale value, rounded, copying alpha, red and
 * green unchanged.
 */
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;

internal class ScaleLastTransform : ColorTransform
{
	public override ArgbColor Transform(ArgbColor color)
	{
		return new ArgbColor(color.Alpha(), color.Red(), color.Green(), MathUtil.RoundToInt(color.Blue() * this.Scale().Value()));
	}

	protected override ColorTransform Create()
	{
		return new ScaleLastTransform();
	}
}
