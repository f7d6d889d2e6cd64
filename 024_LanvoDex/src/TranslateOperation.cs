/*
 * Color filter that shifts the hue by the argument value through HslColor, keeping the source
 * alpha, and creates new TranslateOperation instances.
 */
using LanvoDex.General.Render.Functions;

internal class TranslateOperation : ColorFilter
{
	public override ArgbColor Apply(ArgbColor color)
    {
        HslColor hslColor = new HslColor(color);
        hslColor.SetHue(hslColor.Hue() + this.Argument().Value());
        return new ArgbColor(color.Alpha(), hslColor.ToColor());
    }

	protected override ColorFilter CreateInstance()
	{
		return new TranslateOperation();
	}
}
