/*
 * Holds one static colour space cache, one font cache and one image cache, all created once by the
 * static constructor before first use. Each accessor returns that same shared instance, so every
 * caller reads and fills the same cached entries.
 */
using LanvoDex;
using LanvoDex.Annotations;
using LanvoDex.Graphics;
using LanvoDex.General;
using LanvoDex.Exporting.XPS.Schema;
using LanvoDex.Texts;
using LanvoDex.Graphics.Fonts;

internal class ResourceRegistry
{
	private static ColorSpaceCache colorSpaces;
	private static FontCache fonts;
	private static ImageCache images;

	static ResourceRegistry()
	{
		ResourceRegistry.colorSpaces = new ColorSpaceCache();
		ResourceRegistry.fonts = new FontCache();
		ResourceRegistry.images = new ImageCache();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public static ColorSpaceCache ColorSpaces()
	{
		return ResourceRegistry.colorSpaces;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public static FontCache Fonts()
	{
		return ResourceRegistry.fonts;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public static ImageCache Images()
	{
		return ResourceRegistry.images;
	}
}
