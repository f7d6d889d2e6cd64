/// <summary>
/// Reads padding settings of a style.
/// </summary>
class PaddingStyleAccessor : StyleAccessorBase
{
    internal PaddingStyleAccessor(ScopedStyle s)
        : base(s)
    {
    }

    public ComputedLength PaddingTop
    {
        // Each side looks up its own length type with kbe, passing the matching PropertyType and
        // the value from that type's static method, then converts the result through jrv() and
        // jte().
        get { return kbe<TopLength>(LanvoDex.General.Paper.Css.Model.PropertyType.PaddingTop, TopLength.sxn()).jrv().jte(); }
    }

    public ComputedLength PaddingRight
    {
        get { return kbe<RightLength>(LanvoDex.General.Paper.Css.Model.PropertyType.PaddingRight, RightLength.apgr()).jrv().jte(); }
    }

    public ComputedLength PaddingBottom
    {
        get { return kbe<BottomLength>(LanvoDex.General.Paper.Css.Model.PropertyType.PaddingBottom, BottomLength.vgf()).jrv().jte(); }
    }

    public ComputedLength PaddingLeft
    {
        // No result is cached, so every read repeats the lookup.
        get { return kbe<LeftLength>(LanvoDex.General.Paper.Css.Model.PropertyType.PaddingLeft, LeftLength.vge()).jrv().jte(); }
    }
}
