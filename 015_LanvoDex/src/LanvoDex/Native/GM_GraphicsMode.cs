/*
 * Graphics mode values: compatible is 1 and advanced is 2.
 */
namespace LanvoDex.Native
{
	internal enum GM_GraphicsMode
	{
		GM_COMPATIBLE = 1,
		GM_ADVANCED
	}
}
