/// <summary>
/// Reads the ruby style values through GetProperty, passing a fresh default each call. Align
/// defaults through CreateAuto, overhang and position through Default, and span through Initial.
/// Span returns its Header result directly, while the other three unwrap it with Value.
/// </summary>
internal class RubyStyles : StyleBase
{
    internal RubyStyles(StyleContext context)
        : base(context)
    {
    }

    [System.Runtime.CompilerServices.SpecialName]
    public LanvoDex.General.Paper.Css.Model.RubyAlign RubyAlign()
    {
        return this.GetProperty<RubyAlignProperty>(LanvoDex.General.Paper.Css.Model.PropertyType.RubyAlign, RubyAlignProperty.CreateAuto()).Header().Value();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public LanvoDex.General.Paper.Css.Model.RubyOverhang RubyOverhang()
    {
        return this.GetProperty<RubyOverhangProperty>(LanvoDex.General.Paper.Css.Model.PropertyType.RubyOverhang, RubyOverhangProperty.Default()).Header().Value();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public LanvoDex.General.Paper.Css.Model.RubyPosition RubyPosition()
    {
        return this.GetProperty<RubyPositionProperty>(LanvoDex.General.Paper.Css.Model.PropertyType.RubyPosition, RubyPositionProperty.Default()).Header().Value();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public UniversalSelector RubySpan()
    {
        // Unlike the other accessors here, no Value() call follows Header, so the
        // UniversalSelector is returned as is.
        return this.GetProperty<RubySpanProperty>(LanvoDex.General.Paper.Css.Model.PropertyType.RubySpan, RubySpanProperty.Initial()).Header();
    }
}
