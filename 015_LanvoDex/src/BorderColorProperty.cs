/// <summary>
/// Expands the border-color shorthand into four per-side color properties, each parsed from one
/// token using the one-to-four value pattern of CSS box shorthands. ParseValues fills the given
/// component list from the tokens, and CreateItems builds the four defaults. Both add sides in the
/// same order: top, bottom, left, right.
/// </summary>
internal class BorderColorProperty : MultiValueProperty
{
	internal BorderColorProperty(Token name, System.Collections.Generic.IList<Token> values) : base(LanvoDex.General.Paper.Css.Model.PropertyType.BorderColor, name, values)
	{
	}

	private BorderColorProperty()
	{
	}

	protected override ComponentList ParseValues(System.Collections.Generic.IList<Token> tokens, ComponentList components)
	{
		switch (tokens.Count)
		{
			// A single token colors all four sides.
			case 1:
				components.Add(new BorderTopColorProperty(Reader(), new Token[] { tokens[0] }));
				components.Add(new BorderBottomColorProperty(Reader(), new Token[] { tokens[0] }));
				components.Add(new BorderLeftColorValue(Reader(), new Token[] { tokens[0] }));
				components.Add(new BorderRightColorProperty(Reader(), new Token[] { tokens[0] }));
				break;
			// With two tokens, the first goes to top and bottom and the second to left and right.
			case 2:
				components.Add(new BorderTopColorProperty(Reader(), new Token[] { tokens[0] }));
				components.Add(new BorderBottomColorProperty(Reader(), new Token[] { tokens[0] }));
				components.Add(new BorderLeftColorValue(Reader(), new Token[] { tokens[1] }));
				components.Add(new BorderRightColorProperty(Reader(), new Token[] { tokens[1] }));
				break;
			// With three tokens, for example red green blue, top is red, left and right are green,
			// and bottom is blue.
			case 3:
				components.Add(new BorderTopColorProperty(Reader(), new Token[] { tokens[0] }));
				components.Add(new BorderBottomColorProperty(Reader(), new Token[] { tokens[2] }));
				components.Add(new BorderLeftColorValue(Reader(), new Token[] { tokens[1] }));
				components.Add(new BorderRightColorProperty(Reader(), new Token[] { tokens[1] }));
				break;
			// Four tokens run clockwise from the top as top, right, bottom, left, so tokens[3]
			// lands on the left side and tokens[1] on the right.
			case 4:
				components.Add(new BorderTopColorProperty(Reader(), new Token[] { tokens[0] }));
				components.Add(new BorderBottomColorProperty(Reader(), new Token[] { tokens[2] }));
				components.Add(new BorderLeftColorValue(Reader(), new Token[] { tokens[3] }));
				components.Add(new BorderRightColorProperty(Reader(), new Token[] { tokens[1] }));
				break;
			// Zero tokens, or more than four, throw UnexpectedTokenException.
			default:
				throw new UnexpectedTokenException(Reader());
		}
		return components;
	}

	protected override ComponentList CreateItems()
	{
		ComponentList items = new ComponentList();
		items.Add(BorderTopColorProperty.Create());
		items.Add(BorderBottomColorProperty.DefaultValue());
		items.Add(BorderLeftColorValue.CreateDefault());
		items.Add(BorderRightColorProperty.CreateDefault());
		return items;
	}

	protected override CssPropertyValue<ValueListFormatter> CreateInstance()
	{
		return new BorderColorProperty();
	}
}
