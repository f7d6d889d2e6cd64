/*
 * A rectangle given as a float left-top corner plus width and height, not as right and bottom
 * edges.
 */
namespace LanvoDex.HtmlConverter.Qt
{
	internal struct FRect
	{
		public float Left;
		public float Top;
		public float Width;
		public float Height;
	}
}
