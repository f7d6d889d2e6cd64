using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

/// <summary>
/// property:white-space
/// </summary>
internal class WhiteSpaceProperty : KeywordProperty<WhiteSpace>
{
	/// <summary>
	/// constructor
	/// </summary>
	internal WhiteSpaceProperty(TokenReader property, IList<TokenReader> terms)
        : base(PropertyType.WhiteSpace, property, terms)
	{ }
    /// <summary>
    /// constructor
    /// </summary>
    internal WhiteSpaceProperty(WhiteSpace groupValues)
        : base(PropertyType.WhiteSpace, groupValues)
    { }
	/// <summary>
	/// construct new instance
	/// </summary>
	private WhiteSpaceProperty()
		: base()
	{ }
	/// <summary>
	/// create instance
	/// </summary>
	/// <returns>new instance</returns>
	protected override TypedProperty<KeywordValue<WhiteSpace>> CreateEmpty()
	{
		// Uses the private parameterless constructor, so outside code gets a blank white-space
		// instance only through this override.
		return new WhiteSpaceProperty();
	}
	/// <summary>
	/// default value
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
    public static WhiteSpaceProperty CreateNormal()
	{
		// The default is the Normal keyword. It is built through the value constructor, with no
		// tokens to parse.
		return new WhiteSpaceProperty(WhiteSpace.Normal);
	}
}
