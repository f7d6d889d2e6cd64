/*
 * Maps the line-stacking-ruby CSS property to a LineStackingRuby value. It is built either from
 * rule tokens handed to the base class or from a value given directly, and ExcludeRuby is the
 * default.
 */
using System.Collections.Generic;

/// <summary>
/// Specifies how the ruby text container participate in line box layout.
/// </summary>
internal class LineStackingRubyProperty : CssStructValue<LanvoDex.General.Paper.Css.Model.LineStackingRuby>
{
    internal LineStackingRubyProperty(Token rule, IList<Token> values)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.LineStackingRuby, rule, values)
    {
    }

    internal LineStackingRubyProperty(LanvoDex.General.Paper.Css.Model.LineStackingRuby value)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.LineStackingRuby, value) { }

    private LineStackingRubyProperty() { ; }

    /// <summary>
    /// Returns an empty instance of this exact type through the private constructor.
    /// </summary>
    protected override CssPropertyValue<StructValue<LanvoDex.General.Paper.Css.Model.LineStackingRuby>> CreateInstance()
    {
        return new LineStackingRubyProperty();
    }
  
    /// <summary>
    /// Return default value: ExcludeRuby
    /// </summary>
    public static LineStackingRubyProperty CreateDefault
    {
        get { return new LineStackingRubyProperty(LanvoDex.General.Paper.Css.Model.LineStackingRuby.ExcludeRuby); }
    }
}
