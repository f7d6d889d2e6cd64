/*
 * World-transform modes: identity is 1, left multiply 2, right multiply 3.
 */
namespace LanvoDex.Native
{
	internal enum MWT_DATA
	{
		MWT_IDENTITY = 1,
		MWT_LEFTMULTIPLY,
		MWT_RIGHTMULTIPLY
	}
}
