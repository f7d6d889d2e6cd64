/*
 * Aspect handling choices for conversion, with None at 0 as the default.
 */
namespace LanvoDex.HtmlConverter
{
	public enum AspectRatio
	{
		None,
		KeepWidth,
		KeepHeight,
		FitPageSize
	}
}
