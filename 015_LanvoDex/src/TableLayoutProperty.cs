/*
 * Holds the table-layout CSS property as a struct value, built either from tokens passed to the
 * base constructor or directly from an enum value.
 */
using LanvoDex.General.Paper.Css.Model;

internal class TableLayoutProperty :
	CssStructValue<LanvoDex.General.Paper.Css.Model.TableLayout>
{
	// Constructors

	internal TableLayoutProperty(Token token, System.Collections.Generic.IList<Token> tokens)
		: base(LanvoDex.General.Paper.Css.Model.PropertyType.TableLayout, token, tokens)
	{ }

	internal TableLayoutProperty(LanvoDex.General.Paper.Css.Model.TableLayout value)
		: base(LanvoDex.General.Paper.Css.Model.PropertyType.TableLayout, value)
	{ }

	// Private Constructors

	private TableLayoutProperty()
	{}

	// Protected Methods

	protected override CssPropertyValue<StructValue<LanvoDex.General.Paper.Css.Model.TableLayout>> CreateInstance()
	{
		// The private constructor lets the base class create blank instances of this exact type.
		return new TableLayoutProperty();
	}

	// Public Static Methods

	public static TableLayoutProperty CreateAuto()
	{
		// Each call builds a new instance with Auto rather than returning a shared one.
		return new TableLayoutProperty(LanvoDex.General.Paper.Css.Model.TableLayout.Auto);
	}

}
