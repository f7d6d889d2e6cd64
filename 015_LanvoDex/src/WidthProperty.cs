using System.Collections.Generic;

/// <summary>
/// Specifies the width of an object.
/// </summary>
internal class WidthProperty : CssPropertyValue<NullableLengthValue>
{
    internal WidthProperty(Token rule, IList<Token> values)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.Width, rule, values)
    {
    }

    internal WidthProperty(NullableLengthValue value) : base(LanvoDex.General.Paper.Css.Model.PropertyType.Width, value) { }

    private WidthProperty() { ; }
	    
	/// <summary>
	/// Used by the base class to obtain a blank instance of the same concrete type.
	/// </summary>
	protected override CssPropertyValue<NullableLengthValue> CreateInstance()
	{
		return new WidthProperty();
	}    
	
	/// <summary>
	/// Returns a new instance on each access, so callers may modify it freely.
	/// </summary>
	public static WidthProperty CreateDefault
    {
        get { return new WidthProperty(NullableLengthValue.Default); }
    }
}
