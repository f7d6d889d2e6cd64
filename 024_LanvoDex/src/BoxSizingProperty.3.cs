/// <summary>
/// Holds the box-sizing property as an enum value that is either parsed from a token list or given
/// directly. Parsing is inherited from EnumPropertyBase, and CreateEmpty uses the private
/// constructor.
/// </summary>
internal class BoxSizingProperty : EnumPropertyBase<LanvoDex.General.Paper.Css.Model.BoxSizing>
{
    internal BoxSizingProperty(CssToken A_0, System.Collections.Generic.IList<CssToken> A_1) : base(LanvoDex.General.Paper.Css.Model.PropertyType.BoxSizing, A_0, A_1)
    {
    }

    internal BoxSizingProperty(LanvoDex.General.Paper.Css.Model.BoxSizing A_0) : base(LanvoDex.General.Paper.Css.Model.PropertyType.BoxSizing, A_0)
    {
    }

    private BoxSizingProperty()
    {
    }

    protected override PropertyBase<TypedValue<LanvoDex.General.Paper.Css.Model.BoxSizing>> CreateEmpty()
    {
        return new BoxSizingProperty();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public static BoxSizingProperty DefaultBoxSizing()
    {
        // The default is content-box, and each call builds a fresh instance.
        return new BoxSizingProperty(LanvoDex.General.Paper.Css.Model.BoxSizing.ContentBox);
    }
}
