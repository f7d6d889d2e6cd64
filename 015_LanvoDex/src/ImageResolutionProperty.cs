/*
 * Holds the ImageResolution declaration as a ResolutionProperty, built from tokens or from a given
 * value, and defaults to ResolutionProperty.CreateDefault.
 */
using System.Collections.Generic;

internal class ImageResolutionProperty : CssPropertyValue<ResolutionProperty>
{
	private ImageResolutionProperty()
	{
	}

	internal ImageResolutionProperty(Token token, IList<Token> tokens)
		: base(LanvoDex.General.Paper.Css.Model.PropertyType.ImageResolution, token, tokens)
	{
	}

	internal ImageResolutionProperty(ResolutionProperty value)
		: base(LanvoDex.General.Paper.Css.Model.PropertyType.ImageResolution, value)
	{
	}

	internal override ResolutionProperty ParseValue(IList<Token> tokens)
	{
		// No DeclarationValues validation runs here: an empty token list is rejected with
		// UnexpectedTokenException, and otherwise every token is handed to ResolutionProperty.
		if (tokens.Count == 0)
		{
			throw new UnexpectedTokenException(Reader());
		}
		return new ResolutionProperty(tokens);
	}

	protected override CssPropertyValue<ResolutionProperty> CreateInstance()
	{
		return new ImageResolutionProperty();
	}

	public static ImageResolutionProperty CreateDefault()
	{
		return new ImageResolutionProperty(ResolutionProperty.CreateDefault());
	}
}
