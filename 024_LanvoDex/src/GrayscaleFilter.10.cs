/// <summary>
/// Replaces all three channels with 0.299·yce + 0.587·ycf + 0.114·ycg, truncated to int, keeping
/// ycd; for example, 255,0,0 gives 76.
/// </summary>
internal class GrayscaleFilter : ColorFilter
{
	public override ColorValue ApplyHueShift( ColorValue value )
	{
		double	alpha =	0.299 * value.yce + 0.587 * value.ycf + 0.114 * value.ycg;
		return new ColorValue( value.ycd, (int)alpha, (int)alpha, (int)alpha );
	}
	


	public override ColorTransformResult Clone()
	{
		return new GrayscaleFilter();
	}
}
