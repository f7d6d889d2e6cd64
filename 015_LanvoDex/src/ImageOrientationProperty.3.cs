/*
 * Models the image-orientation property, built from tokens, from a ready ImageOrientation, or
 * blank through CreateInstance. Parsing passes the tokens and ᜊ() to an sprᫀ and wraps its ᜂ()
 * result.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class ImageOrientationProperty : ValueProperty<ImageOrientation>
{
	internal ImageOrientationProperty(TokenReader reader, IList<TokenReader> tokens)
		: base(PropertyType.ImageOrientation, reader, tokens)
	{
	}

	internal ImageOrientationProperty(ImageOrientation value)
		: base(PropertyType.ImageOrientation, value)
	{
	}

	/// <summary>
	/// Only CreateInstance calls this constructor.
	/// </summary>
	private ImageOrientationProperty()
	{
	}

	internal override ImageOrientation Parse(IList<TokenReader> tokens)
	{
		sprᫀ obj = new sprᫀ(ᜊ(), tokens);
		obj.ᜀ();
		return new ImageOrientation(obj.ᜂ());
	}

	protected override ValueProperty<ImageOrientation> CreateInstance()
	{
		return new ImageOrientationProperty();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public static ImageOrientationProperty Default()
	{
		// Each call builds a new instance.
		return new ImageOrientationProperty(ImageOrientation.ᜁ());
	}
}
