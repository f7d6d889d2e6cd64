using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Parser;
using LanvoDex.General.Paper.Css.Model;

/// <summary>
/// sets the minimum height of an element.
/// property:min-height;
/// </summary>
internal class MinHeightProperty : TypedProperty<FlexBasisValue>
{
	/// <summary>
	/// constructor
	/// </summary>
	internal MinHeightProperty(TokenReader property, IList<TokenReader> terms)
		: base(PropertyType.MinHeight, property, terms)
	{}
    /// <summary>
    /// constructor
    /// </summary>
    internal MinHeightProperty(FlexBasisValue groupValues)
        : base(PropertyType.MinHeight, groupValues)
    { }
	/// <summary>
	/// construct new instance
	/// </summary>
	private MinHeightProperty()
		: base()
	{ }
	/// <summary>
	/// parse value
	/// </summary>
	internal override FlexBasisValue Header(IList<TokenReader> terms)
	{
		var v = new ValueParser2(this.GetProperty(), terms);
		// Read runs before the important flag and the value are queried. The flag is then copied
		// onto this property.
		v.Read();
		this.SetImportant(v.IsImportant());
		LengthValue dimension;
		// Only values that LengthParser accepts are kept. Anything else throws, reported at the
		// value token.
		if (new LengthParser().TryParse(v.GetValue(), out dimension))
		{
			return new FlexBasisValue(v.GetValue(), dimension);
		}
		throw new CssParseException(v.GetValue());
	}
	/// <summary>
	/// create instance
	/// </summary>
	/// <returns>new instance</returns>
	protected override TypedProperty<FlexBasisValue> CreateEmpty()
	{
		// Blank instance made through the private constructor.
		return new MinHeightProperty();
	}
	/// <summary>
	/// default value
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
    public static MinHeightProperty CreateDefault()
    {
        // The default is FlexBasisValue.Zero rather than a parsed length.
        return new MinHeightProperty(FlexBasisValue.Zero());
    }
}
