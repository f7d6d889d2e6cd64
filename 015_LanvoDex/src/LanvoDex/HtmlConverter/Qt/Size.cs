/*
 * A float width and height pair, a separate type from System.Drawing.Size.
 */
namespace LanvoDex.HtmlConverter.Qt
{
	internal struct Size
	{
		public float Width;
		public float Height;
	}
}
