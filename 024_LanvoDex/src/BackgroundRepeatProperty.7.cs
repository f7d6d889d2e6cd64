/*
 * Declares the background-repeat property as an enum property over RepeatType. It can be built
 * from parsed tokens or from a direct value, it can hand back a bare parser instance, and its
 * default is RepeatType.Repeat.
 */
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;


using System.Collections.Generic;

internal class BackgroundRepeatProperty : CssEnumProperty<LanvoDex.General.Paper.Css.Model.RepeatType>
{
	private BackgroundRepeatProperty() { }

	internal BackgroundRepeatProperty(CssToken A_0, System.Collections.Generic.IList<CssToken> A_1)
		: base(LanvoDex.General.Paper.Css.Model.PropertyType.BackgroundRepeat, A_0, A_1) { }

	internal BackgroundRepeatProperty(LanvoDex.General.Paper.Css.Model.RepeatType A_0)
		: base(LanvoDex.General.Paper.Css.Model.PropertyType.BackgroundRepeat, A_0) { }

	/// <summary>
	/// Hands the base class an empty instance, made with the private constructor, that carries no
	/// property value.
	/// </summary>
	protected override CssProperty<CssEnumValue<LanvoDex.General.Paper.Css.Model.RepeatType>> CreateParser()
	{
		return new BackgroundRepeatProperty();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public static BackgroundRepeatProperty CreateDefault()
	{
		return new BackgroundRepeatProperty(LanvoDex.General.Paper.Css.Model.RepeatType.Repeat);
	}
}
