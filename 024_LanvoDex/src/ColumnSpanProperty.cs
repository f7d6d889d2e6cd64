using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

/// <summary>
/// property:column-span
/// </summary>
internal class ColumnSpanProperty : KeywordProperty<ColumnSpan>
{
	/// <summary>
	/// constructor
	/// </summary>
	internal ColumnSpanProperty(TokenReader property, IList<TokenReader> terms)
        : base(PropertyType.ColumnSpan, property, terms)
	{ }
    /// <summary>
    /// constructor
    /// </summary>
    internal ColumnSpanProperty(ColumnSpan groupValues)
        : base(PropertyType.ColumnSpan, groupValues)
    { }
	/// <summary>
	/// construct new instance
	/// </summary>
	private ColumnSpanProperty()
		: base()
	{ }
	/// <summary>
	/// create instance
	/// </summary>
	/// <returns>new instance</returns>
	protected override TypedProperty<KeywordValue<ColumnSpan>> CreateEmpty()
	{
		// Blank instance made through the private constructor. Outside code reaches it only
		// through this override.
		return new ColumnSpanProperty();
	}
	/// <summary>
	/// default value
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
    public static ColumnSpanProperty CreateOne()
	{
		// The default is the One keyword, built through the value constructor rather than from
		// tokens.
		return new ColumnSpanProperty(ColumnSpan.One);
	}
}
