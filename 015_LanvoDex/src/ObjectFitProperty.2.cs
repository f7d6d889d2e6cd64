/*
 * Object-fit CSS property over the ObjectFit enum; parsing comes from EnumProperty, and the
 * initial value is Fill.
 */
using LanvoDex.General.Paper.Css.Model;

class ObjectFitProperty : EnumProperty<ObjectFit>
{
	internal ObjectFitProperty(TokenReader token, System.Collections.Generic.IList<TokenReader> tokens)
		: base(PropertyType.ObjectFit, token, tokens)
	{
	}

	internal ObjectFitProperty(ObjectFit value)
		: base(PropertyType.ObjectFit, value)
	{
	}

	private ObjectFitProperty()
	{
	}

	/// <summary>
	/// Gives the base class a fresh, empty instance of this exact type.
	/// </summary>
	protected override TypedStyleProperty<EnumPropertyValue<ObjectFit>> CreateInstance()
	{
		return new ObjectFitProperty();
	}

	public static ObjectFitProperty Initial
	{
		get
		{
			return new ObjectFitProperty(ObjectFit.Fill);
		}
	}
}
