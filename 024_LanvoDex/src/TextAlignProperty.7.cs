/*
 * Holds text-align as an enum-valued property. Parsing is inherited from EnumPropertyBase; this
 * class adds only construction and two preset factories.
 */
using LanvoDex.General.Paper.Css.Model;
using System.Collections.Generic;

/// <summary>
/// Represent property text-align.
/// </summary>
internal class TextAlignProperty: EnumPropertyBase<TextAlign> {
	internal TextAlignProperty(CssToken2 token, IList<CssToken2> values): base(PropertyType.TextAlign, token, values) {
	}

	internal TextAlignProperty(TextAlign value): base(PropertyType.TextAlign, value) {
	}

	private TextAlignProperty() {
	}

	protected override CssPropertyBase<EnumValue<TextAlign>> CreateEmpty() {
		return new TextAlignProperty();
	}
	#region Static Members

	/// <summary>
	/// Left and right are the only presets offered here. Other alignments need the TextAlign
	/// constructor.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	static public TextAlignProperty CreateLeft() {
		return new TextAlignProperty(TextAlign.Left);
	}

	[System.Runtime.CompilerServices.SpecialName]
	static public TextAlignProperty CreateRight() {
		return new TextAlignProperty(TextAlign.Right);
	}
	#endregion
}
