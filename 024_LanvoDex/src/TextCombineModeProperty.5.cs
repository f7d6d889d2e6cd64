/*
 * Holds text-combine-mode as an enum-valued property whose parsing comes from EnumPropertyBase.
 * The class adds constructors, the blank instance for CreateEmpty, and an Auto default.
 */
using LanvoDex.General.Paper.Css.Model;
using System.Collections.Generic;

/// <summary>
/// Represent property 'text-combine-mode'.
/// </summary>
internal class TextCombineModeProperty: EnumPropertyBase<TextCombineMode> {
	internal TextCombineModeProperty(CssToken2 token, IList<CssToken2> values): base(PropertyType.TextCombineMode, token, values) {
	}

	internal TextCombineModeProperty(TextCombineMode value): base(PropertyType.TextCombineMode, value) {
	}

	private TextCombineModeProperty() {
	}

	protected override CssPropertyBase<EnumValue<TextCombineMode>> CreateEmpty() {
		return new TextCombineModeProperty();
	}
	#region Static Members

	/// <summary>
	/// Returns a new instance on each call, always set to TextCombineMode.Auto.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	static public TextCombineModeProperty CreateDefault() {
		return new TextCombineModeProperty(TextCombineMode.Auto);
	}
	#endregion
}
