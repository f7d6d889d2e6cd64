using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

/// <summary>
/// determines whether or not the "back" side of an element is visible during certain transformations.
/// property:backface-visibility
/// </summary>
internal class BackfaceVisibilityProperty : KeywordProperty<BackfaceVisibility>
{
    /// <summary>
    /// constructor
    /// </summary>
    internal BackfaceVisibilityProperty(TokenReader property, IList<TokenReader> terms)
        : base(PropertyType.BackfaceVisibility, property, terms)
    { }
	/// <summary>
	/// construct new instance
	/// </summary>
	private BackfaceVisibilityProperty()
	: base()
	{}

	/// <summary>
	/// create instance
	/// </summary>
	/// <returns>new instance</returns>
	protected override TypedProperty<KeywordValue<BackfaceVisibility>> CreateEmpty()
	{
		// Blank instance made through the private constructor. Outside code reaches it only
		// through this override.
		return new BackfaceVisibilityProperty();
	}
    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="groupValues">values</param>
    internal BackfaceVisibilityProperty(BackfaceVisibility groupValues)
        : base(PropertyType.BackfaceVisibility, groupValues)
    { }
	/// <summary>
	/// default value
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
    public static BackfaceVisibilityProperty CreateVisible()
    {
        // The default is the Visible keyword. It is built through the value constructor rather
        // than parsed from tokens.
        return new BackfaceVisibilityProperty(BackfaceVisibility.Visible);
    }
}
