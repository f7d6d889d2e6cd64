using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

/// <summary>
/// This class is used to create FontVariantNumericProperty.
/// </summary>
internal class FontVariantNumericProperty : CssEnumPropertyBase<FontVariantNumeric>
{
	#region Constructors
	/// <summary>
	/// Initialize with css code.
	/// </summary>
	internal FontVariantNumericProperty(CssTerm name, IList<CssTerm> value)
		: base(PropertyType.FontVariantNumeric, name, value)
	{
	}

	/// <summary>
	/// Initialize with Enum value.
	/// </summary>
	internal FontVariantNumericProperty(FontVariantNumeric value)
		: base(PropertyType.FontVariantNumeric, value)
	{
	}
    #endregion

    /// <summary>
    /// Empty instance used only by CreateInstance.
    /// </summary>
    private FontVariantNumericProperty() : base() { } //constructor for CreateInstance()

    #region Protected methods

	protected override CssProperty<CssValue<FontVariantNumeric>> CreateInstance()
	{
		return new FontVariantNumericProperty();
	}
	#endregion

	/// <summary>
	/// Returns the initial value.
	/// </summary>
	public static FontVariantNumericProperty CreateDefault()
	{
		// Normal is the value used when font-variant-numeric is not declared.
		return new FontVariantNumericProperty(FontVariantNumeric.Normal);
	}
}
