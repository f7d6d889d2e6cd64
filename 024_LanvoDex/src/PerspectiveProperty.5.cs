/*
 * Perspective property whose value is a CssPropertyValue rather than an enum, so it supplies its
 * own token conversion. It can also be built from a value directly, or from CssPropertyValue.iwf()
 * through CreateInitial.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class PerspectiveProperty : PropertyBase<CssPropertyValue>
{
	internal PerspectiveProperty(ComponentValue value, IList<ComponentValue> tokens) : base(PropertyType.Perspective, value, tokens)
	{
	}

	internal PerspectiveProperty(CssPropertyValue value) : base(PropertyType.Perspective, value)
	{
	}

	private PerspectiveProperty()
	{
	}

	/// <summary>
	/// Conversion runs a PropertyValueReader over the whole token list and wraps the result.
	/// </summary>
	internal override CssPropertyValue CreateFromTokens(IList<ComponentValue> tokens)
	{
		PropertyValueReader reader = new PropertyValueReader(ium(), tokens);
		return new CssPropertyValue(reader.acmi());
	}

	protected override PropertyBase<CssPropertyValue> CreateEmpty()
	{
		return new PerspectiveProperty();
	}

	public static PerspectiveProperty CreateInitial()
	{
		return new PerspectiveProperty(CssPropertyValue.iwf());
	}
}
