/*
 * Wraps a Visibility value as a struct-valued CSS property that defaults to Visibility.Visible;
 * the class adds only constructors, CreateInstance and CreateDefault to CssStructValue.
 */
using LanvoDex.General.Paper.Css.Model;

internal class VisibilityProperty : CssStructValue<Visibility>
{
	internal VisibilityProperty(Token token, System.Collections.Generic.IList<Token> values) : base(PropertyType.Visibility, token, values)
	{
	}

	internal VisibilityProperty(Visibility value) : base(PropertyType.Visibility, value)
	{
	}

	private VisibilityProperty()
	{
	}

	protected override CssPropertyValue<StructValue<Visibility>> CreateInstance()
	{
		return new VisibilityProperty();
	}

	public static VisibilityProperty CreateDefault()
	{
		return new VisibilityProperty(Visibility.Visible);
	}
}
