using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

/// <summary>
/// This class is used to create FontVariantCapsProperty.
/// </summary>
internal class FontVariantCapsProperty : CssEnumPropertyBase<FontVariantCaps>
{
	#region Constructors
	/// <summary>
	/// Initialize with css code.
	/// </summary>
	internal FontVariantCapsProperty(CssTerm name, IList<CssTerm> value)
		: base(PropertyType.FontVariantCaps, name, value)
	{
	}

	/// <summary>
	/// Initialize with Enum value.
	/// </summary>
	internal FontVariantCapsProperty(FontVariantCaps value)
		: base(PropertyType.FontVariantCaps, value)
	{
	}
    #endregion

    /// <summary>
    /// Empty instance used only by CreateInstance.
    /// </summary>
    private FontVariantCapsProperty() : base() { } //constructor for CreateInstance()

    #region Protected methods

	protected override CssProperty<CssValue<FontVariantCaps>> CreateInstance()
	{
		return new FontVariantCapsProperty();
	}
	#endregion

	/// <summary>
	/// Returns the initial value.
	/// </summary>
	public static FontVariantCapsProperty CreateDefault()
	{
		// Normal is the value used when font-variant-caps is not declared.
		return new FontVariantCapsProperty(FontVariantCaps.Normal);
	}
}
