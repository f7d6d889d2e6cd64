/*
 * Image-orientation property whose parsed value wraps one token read from a CssTokenReader; aaoy
 * is called on the reader before aaow supplies that token. CreateInitial uses the default from
 * spr535.yfj(), and the private constructor backs the blank-instance override.
 */
using LanvoDex.General.Paper.Css.Model;
using System.Collections.Generic;

internal class ImageOrientationProperty : CssProperty<spr535>
{
	internal ImageOrientationProperty(ComponentValue2 nameToken, IList<ComponentValue2> valueTokens)
		: base(PropertyType.ImageOrientation, nameToken, valueTokens)
	{
	}

	internal ImageOrientationProperty(spr535 value)
		: base(PropertyType.ImageOrientation, value)
	{
	}

	private ImageOrientationProperty()
	{
	}

	internal override spr535 __n5feceb66ffc86f38d952786c(IList<ComponentValue2> tokens)
	{
		CssTokenReader reader = new CssTokenReader(ilz(), tokens);
		reader.aaoy();
		// The token handed over is the one aaow returns after aaoy has already acted on the same
		// reader.
		return new spr535(reader.aaow());
	}

	protected override CssProperty<spr535> __n5feceb66ffc86f38d952786c()
	{
		return new ImageOrientationProperty();
	}

	public static ImageOrientationProperty CreateInitial()
	{
		return new ImageOrientationProperty(spr535.yfj());
	}
}
