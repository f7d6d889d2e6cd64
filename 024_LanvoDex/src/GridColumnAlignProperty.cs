using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

/// <summary>
/// defines the alignment for items inside a grid column.
/// property:grid-column-align
/// </summary>
internal class GridColumnAlignProperty : KeywordProperty<GridAlign>
{
	/// <summary>
	/// constructor
	/// </summary>
	internal GridColumnAlignProperty(TokenReader property, IList<TokenReader> terms)
		: base(PropertyType.GridColumnAlign, property, terms)
	{}
    /// <summary>
    /// constructor
    /// </summary>
    private GridColumnAlignProperty(GridAlign groupValues)
        : base(PropertyType.GridColumnAlign, groupValues)
    { }
	/// <summary>
	/// construct new instance
	/// </summary>
	private GridColumnAlignProperty()
		: base()
	{ }
	/// <summary>
	/// create instance
	/// </summary>
	/// <returns>new instance</returns>
	protected override TypedProperty<KeywordValue<GridAlign>> CreateEmpty()
	{
		// Blank instance made through the private constructor.
		return new GridColumnAlignProperty();
	}
	/// <summary>
	/// default value
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	internal static GridColumnAlignProperty CreateStretch()
	{
		// The value constructor is private here, so a keyword instance comes only from parsing
		// tokens or from this internal factory.
		return new GridColumnAlignProperty(GridAlign.Stretch);
	}
}
