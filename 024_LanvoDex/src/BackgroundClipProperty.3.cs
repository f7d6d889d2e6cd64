/// <summary>
/// Models the background-clip property, whose value is one member of the Box enumeration, with
/// parsing and storage inherited from EnumProperty. Initial() gives BorderBox as the starting
/// value.
/// </summary>
internal class BackgroundClipProperty : EnumProperty<LanvoDex.General.Paper.Css.Model.Box>
{
    internal BackgroundClipProperty(CssTerm term, System.Collections.Generic.IList<CssTerm> terms) : base(LanvoDex.General.Paper.Css.Model.PropertyType.BackgroundClip, term, terms) { }
    internal BackgroundClipProperty(LanvoDex.General.Paper.Css.Model.Box value) : base(LanvoDex.General.Paper.Css.Model.PropertyType.BackgroundClip, value) { }
    private BackgroundClipProperty() { }
    /// <summary>
    /// Hands the base class a blank instance built with the private parameterless constructor.
    /// </summary>
    protected override CssProperty<CssValue2<LanvoDex.General.Paper.Css.Model.Box>> CreateInstance() {
      return new BackgroundClipProperty();
    }
      [System.Runtime.CompilerServices.SpecialName]
      public static BackgroundClipProperty Initial() {
        return new BackgroundClipProperty(LanvoDex.General.Paper.Css.Model.Box.BorderBox);
      }
}
