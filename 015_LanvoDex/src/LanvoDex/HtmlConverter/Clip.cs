/*
 * Both is a separate value, 4, not Width | Height, which would be 3.
 */
namespace LanvoDex.HtmlConverter
{
	public enum Clip
	{
		None = 0,
		Width = 1,
		Height = 2,
		Both = 4
	}
}
