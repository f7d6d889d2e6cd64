/*
 * Color transform that multiplies only alpha by the scale value, rounded, keeping the other
 * channels.
 */
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;

internal class ScaleFirstTransform : ColorTransform
{
	public override ArgbColor Transform(ArgbColor color)
	{
		return new ArgbColor(MathUtil.RoundToInt(color.Alpha() * this.Scale().Value()), color);
	}

	protected override ColorTransform Create()
	{
		return new ScaleFirstTransform();
	}
}
