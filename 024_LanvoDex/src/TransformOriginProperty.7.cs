/*
 * Holds the TransformOrigin property as a TransformOriginValue, with TransformOriginValue.ivq() as
 * the default.
 */
using LanvoDex.General.Paper.Css.Model;
using System.Collections.Generic;

internal class TransformOriginProperty : PropertyBase<TransformOriginValue>
{
	public static TransformOriginProperty CreateDefault()
	{
		return new TransformOriginProperty(TransformOriginValue.ivq());
	}

	internal TransformOriginProperty(ComponentValue token, IList<ComponentValue> values)
		: base(PropertyType.TransformOrigin, token, values)
	{
	}

	internal TransformOriginProperty(TransformOriginValue value)
		: base(PropertyType.TransformOrigin, value)
	{
	}

	private TransformOriginProperty()
	{
	}

	/// <summary>
	/// No PropertyValueReader is used here: the whole token list is passed unchanged to the
	/// TransformOriginValue constructor.
	/// </summary>
	internal override TransformOriginValue BuildValue(IList<ComponentValue> values)
	{
		return new TransformOriginValue(values);
	}

	protected override PropertyBase<TransformOriginValue> CreateInstance()
	{
		return new TransformOriginProperty();
	}
}
