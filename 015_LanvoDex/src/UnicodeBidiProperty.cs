using System.Collections.Generic;

/// <summary>
/// Allows authors to specify the order in which the characters in embedded block are displayed.
/// </summary>
internal class UnicodeBidiProperty : CssStructValue<LanvoDex.General.Paper.Css.Model.UnicodeBidi>
{
    internal UnicodeBidiProperty(Token rule, IList<Token> values)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.UnicodeBidi, rule, values)
    {
    }

    /// <summary>
    /// Builds the property directly from an enum value, with no tokens to parse.
    /// </summary>
    internal UnicodeBidiProperty(LanvoDex.General.Paper.Css.Model.UnicodeBidi value)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.UnicodeBidi, value) {; }

    private UnicodeBidiProperty() { ; }

    /// <summary>
    /// Lets the base class create a blank instance of this exact type.
    /// </summary>
    protected override CssPropertyValue<StructValue<LanvoDex.General.Paper.Css.Model.UnicodeBidi>> CreateInstance()
    {
        return new UnicodeBidiProperty();
    }
  
    /// <summary>
    /// Return default value: Normal
    /// </summary>
    public static UnicodeBidiProperty CreateDefault
    {
        // Returns a new instance on each access.
        get { return new UnicodeBidiProperty(LanvoDex.General.Paper.Css.Model.UnicodeBidi.Normal); }
    }
}
