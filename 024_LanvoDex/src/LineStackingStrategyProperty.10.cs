using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

/// <summary>
/// This class is used to create LineStackingStrategyProperty.
/// </summary>
internal class LineStackingStrategyProperty : CssEnumPropertyBase<LineStackingStrategy>
{
	#region Constructors
	/// <summary>
	/// Initialize with css code.
	/// </summary>
	internal LineStackingStrategyProperty(CssTerm name, IList<CssTerm> value)
		: base(PropertyType.LineStackingStrategy, name, value)
	{
	}

	/// <summary>
	/// Initialize with Enum value.
	/// </summary>
	internal LineStackingStrategyProperty(LineStackingStrategy value)
		: base(PropertyType.LineStackingStrategy, value)
	{
	}
    #endregion

    /// <summary>
    /// Private so that the only way to get an empty instance is through CreateInstance.
    /// </summary>
    private LineStackingStrategyProperty() : base() { } //constructor for CreateInstance()

    #region Protected methods

	protected override CssProperty<CssValue<LineStackingStrategy>> CreateInstance()
	{
		return new LineStackingStrategyProperty();
	}
	#endregion

	/// <summary>
	/// Returns the initial value.
	/// </summary>
	public static LineStackingStrategyProperty CreateDefault()
	{
		// InlineLineHeight is the initial value when line-stacking-strategy is not declared.
		return new LineStackingStrategyProperty(LineStackingStrategy.InlineLineHeight);
	}
}
