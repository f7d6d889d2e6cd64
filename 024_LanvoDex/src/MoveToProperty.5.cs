/*
 * Defines the move-to property. It is built either from parsed tokens or from a ready MoveToValue.
 * Parse streams the expression and operators through a TokenStream, then builds the value from the
 * stream's current token.
 */
using System.Collections.Generic;

using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

class MoveToProperty : ComponentFactory<MoveToValue>
{
	internal MoveToProperty(ComponentValue valueExpression, IList<ComponentValue> operatorExpression)
		: base(PropertyType.MoveTo, valueExpression, operatorExpression) { }

	private MoveToProperty() { }

	internal MoveToProperty(MoveToValue value)
		: base(PropertyType.MoveTo, value) { }

	internal override MoveToValue Parse(IList<ComponentValue> operators)
	{
		TokenStream token = new TokenStream(iru(), operators);

		// abak is called before abai is read, so the value comes from the stream's position after
		// that step.
		token.abak();
		return new MoveToValue(token.abai());
	}

	/// <summary>
	/// Returns a blank instance from the private constructor, which sets no property type or value.
	/// </summary>
	protected override ComponentFactory<MoveToValue> CreateEmpty()
	{
		return new MoveToProperty();
	}

	/// <summary>
	/// The default property wraps the value returned by MoveToValue.rhc().
	/// </summary>
	public static MoveToProperty Create()
	{
		return new MoveToProperty(MoveToValue.rhc());
	}
}
