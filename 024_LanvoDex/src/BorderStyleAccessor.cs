/// <summary>
/// Reads border settings of a style.
/// </summary>
class BorderStyleAccessor : StyleAccessorBase
{
    /// <summary>
    /// BorderStyleAccessor only passes the ScopedStyle to StyleAccessorBase and keeps no state of
    /// its own, so every property below reads through base members.
    /// </summary>
    internal BorderStyleAccessor(ScopedStyle s)
        : base(s)
    {
    }

    public BorderSide BorderLeft
    {
        // Each side getter builds a new BorderSide from kbd() on every read, and the four differ
        // only in the ElementType they pass, so nothing is cached between calls.
        get { return new BorderSide(kbd(), BorderSide.ElementType.Left); }
    }

    public BorderSide BorderRight
    {
        get { return new BorderSide(kbd(), BorderSide.ElementType.Right); }
    }

    public BorderSide BorderTop
    {
        get { return new BorderSide(kbd(), BorderSide.ElementType.Top); }
    }

    public BorderSide BorderBottom
    {
        get { return new BorderSide(kbd(), BorderSide.ElementType.Bottom); }
    }

    public LanvoDex.General.Paper.Css.Model.BorderCollapse CollapseMode
    {
        // Looks up BorderCollapseProperty through kbe with BorderCollapseProperty.pex() as its
        // argument, then converts the result with jrv() and jrz().
        get { return kbe<BorderCollapseProperty>(BorderCollapseProperty.pex()).jrv().jrz(); }
    }

    public BorderValue BorderStyle
    {
        get { return kbe<BorderProperty>(BorderProperty.jtq()).jrv(); }
    }

    public RadiusValue BorderRadius
    {
        // Radius and color wrap the same kbd() result that the side getters use, again creating a
        // new wrapper on every get.
        get { return new RadiusValue(kbd()); }
    }

    public ColorValue2 BorderColor
    {
        get { return new ColorValue2(kbd()); }
    }
}
