/*
 * XMP array kinds: unknown is zero, then bag, sequence and alternatives.
 */
namespace LanvoDex.Xmp
{
	public enum XmpArrayType
	{
		Unknown,
		Bag,
		Seq,
		Alt
	}
}
