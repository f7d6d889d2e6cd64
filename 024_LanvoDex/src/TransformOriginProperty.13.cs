/*
 * Represents transform-origin. BuildValue passes the whole list of value terms unchanged to the
 * TransformOriginValue constructor, so checking and reading those terms happens there rather than
 * in this class.
 */
using LanvoDex.General.Paper.Css.Model;
using System.Collections.Generic;

/// <summary>
/// The transform-origin property.
/// </summary>
internal class TransformOriginProperty : PropertyBase<TransformOriginValue>
{
	internal TransformOriginProperty(CssTerm token, IList<CssTerm> remainder)
		: base(PropertyType.TransformOrigin, token, remainder)
	{
	}

	internal TransformOriginProperty(TransformOriginValue value)
		: base(PropertyType.TransformOrigin, value)
	{
	}

	private TransformOriginProperty()
	{
	}

	internal override TransformOriginValue BuildValue(IList<CssTerm> tokens)
	{
		return new TransformOriginValue(tokens);
	}

	protected override PropertyBase<TransformOriginValue> CreateBlank()
	{
		return new TransformOriginProperty();
	}

	public static TransformOriginProperty Default
	{
		// Each read wraps TransformOriginValue.Initial in a new instance.
		get { return new TransformOriginProperty(TransformOriginValue.Initial); }
	}
}
