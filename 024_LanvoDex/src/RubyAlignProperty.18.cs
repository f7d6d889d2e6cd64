using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

/// <summary>
/// Parses the CSS ruby-align value.
/// </summary>
internal class RubyAlignProperty : CssPropertyBase<RubyAlign>
{
    /// <summary>
    /// Constructor with parse action.
    /// </summary>
    internal RubyAlignProperty(CssTerm term, IList<CssTerm> tokens) : base(PropertyType.RubyAlign, term, tokens)
    { }

    /// <summary>
    /// Constructor with value.
    /// </summary>
    /// <param name="value">ruby-align value.</param>
    internal RubyAlignProperty(RubyAlign value) : base(PropertyType.RubyAlign, value)
    { }

    private RubyAlignProperty()
    { }

    protected override PropertyBase<CascadedValue<RubyAlign>> CreateProperty()
    {
        return new RubyAlignProperty();
    }

    public static RubyAlignProperty CreateAuto()
    {
        return new RubyAlignProperty(RubyAlign.Auto);
    }
}
