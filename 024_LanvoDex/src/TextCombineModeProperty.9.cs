/*
 * Text-combine-mode property over an enum value, parsed by EnumProperty, with AutoValue giving a
 * new auto instance on each access.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class TextCombineModeProperty : EnumProperty<LanvoDex.General.Paper.Css.Model.TextCombineMode>
{
	internal TextCombineModeProperty (CssValue3 value, IList<CssValue3> terms) : base (LanvoDex.General.Paper.Css.Model.PropertyType.TextCombineMode, value, terms)
	{
	}
	internal TextCombineModeProperty (LanvoDex.General.Paper.Css.Model.TextCombineMode value) : base (LanvoDex.General.Paper.Css.Model.PropertyType.TextCombineMode, value)
	{
	}
	private TextCombineModeProperty ()
	{
	}

	protected override PropertyBase<EnumValue<LanvoDex.General.Paper.Css.Model.TextCombineMode>> CreateDefault()
	{
		// Uses the private parameterless constructor, so neither the property type nor a value is
		// passed to the base.
		return new TextCombineModeProperty();
	}
	public static TextCombineModeProperty AutoValue
	{
		get
		{
			return new TextCombineModeProperty (LanvoDex.General.Paper.Css.Model.TextCombineMode.Auto);
		}
	}
}
