/*
 * Rotation CSS property whose value is an ImageOrientation built from the single token the parser
 * yields; the default is ImageOrientation.Default.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

class RotationProperty : TypedStyleProperty<ImageOrientation>
{
	internal RotationProperty(TokenReader token, IList<TokenReader> tokens)
		: base(PropertyType.Rotation, token, tokens)
	{
	}

	private RotationProperty()
	{
	}

	internal RotationProperty(ImageOrientation value)
		: base(PropertyType.Rotation, value)
	{
	}

	internal override ImageOrientation TypedValue(IList<TokenReader> tokens)
	{
		ValueTokenParser parser = new ValueTokenParser(this.Kind, tokens);
		parser.Parse();
		// The token goes to ImageOrientation unchecked, and the parser's important flag is not
		// read here.
		return new ImageOrientation(parser.Token);
	}

	protected override TypedStyleProperty<ImageOrientation> CreateInstance()
	{
		return new RotationProperty();
	}

	public static RotationProperty Initial
	{
		get
		{
			return new RotationProperty(ImageOrientation.Default);
		}
	}
}
