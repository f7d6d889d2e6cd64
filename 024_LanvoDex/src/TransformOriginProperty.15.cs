/*
 * Models the transform-origin property as a ParserList of TransformOriginValue items. Create
 * passes the terms to the value's own constructor. CreateEmpty returns a blank instance, and
 * Default uses the value type's default.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

class TransformOriginProperty : ParserList<TransformOriginValue>
{
	#region ctors and init
	internal TransformOriginProperty(ComponentValue value, IList<ComponentValue> terms)
		: base(PropertyType.TransformOrigin, value, terms)
	{ }

	internal TransformOriginProperty(TransformOriginValue values)
		: base(PropertyType.TransformOrigin, values)
	{ }

	private TransformOriginProperty()
	{ }
	#endregion

	internal override TransformOriginValue Create(IList<ComponentValue> terms)
	{
		// No ExpressionEvaluator is used here. The raw term list goes straight to
		// TransformOriginValue, which must interpret however many terms it is given.
		return new TransformOriginValue(terms);
	}
	protected override ParserList<TransformOriginValue> CreateEmpty()
	{
		return new TransformOriginProperty();
	}
	public static TransformOriginProperty Default()
	{
		return new TransformOriginProperty(TransformOriginValue.Default());
	}
}
