using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;


internal class FontDeclarations : StyleBase {

	#region Constructors

	internal FontDeclarations(StyleContext onlyMasterParent)
		: base(onlyMasterParent) {
	}

	#endregion


	#region Properties

	/// <summary>
	/// Gets the font family names.
	/// </summary>
	public IList<string> FontFamilies {
		get {
			return GetPropertyAs<FontFamilyParser>(PropertyType.FontFamily, FontFamilyParser.Default()).Header().FontNames;
		}
	}

	/// <summary>
	/// Gets FontSizeValue.
	/// </summary>
	public FontSizeValue FontSize {
		get {
			return GetPropertyAs<FontSizeProperty>(PropertyType.FontSize, FontSizeProperty.Initial()).Header();
		}
	}

	/// <summary>
	/// Gets FontSizeAdjustValue.
	/// </summary>
	public LengthValue FontSizeAdjust {
		get {
			return GetPropertyAs<FontSizeAdjustProperty>(PropertyType.FontSizeAdjust, FontSizeAdjustProperty.Initial()).Header().PlainValue;
		}
	}

	/// <summary>
	/// Gets FontStyleValue.
	/// </summary>
	public FontStyle FontStyle {
		get {
			return GetPropertyAs<FontStyleProperty>(PropertyType.FontStyle, FontStyleProperty.Default()).Header().Value;
		}
	}

	/// <summary>
	/// Gets the font shorthand value.
	/// </summary>
	public FontShorthandValue FontShorthand {
		get {
			return new FontShorthandValue(GetContext());
		}
	}
	/// <summary>
	/// Gets FontWeightValue.
	/// </summary>
	public KeywordValue FontWeight {
		get {
			return GetPropertyAs<FontWeightProperty>(PropertyType.FontWeight, FontWeightProperty.CreateDefault()).Header();
		}
	}

	/// <summary>
	/// Gets FontStretchValue.
	/// </summary>
	public FontStretch FontStretch {
		get {
			return GetPropertyAs<FontStretchParser>(PropertyType.FontStretch, FontStretchParser.Default()).Header().Value;
		}
	}

	/// <summary>
	/// Gets FontLanguageOverrideValue.
	/// </summary>
	public FontLanguageOverrideValue FontLanguageOverride {
		get {
			return GetPropertyAs<FontLanguageParser>(PropertyType.FontLanguageOverride, FontLanguageParser.Default()).Header();
		}
	}
	#endregion
}
