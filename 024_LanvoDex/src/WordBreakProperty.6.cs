/// <summary>
/// Represents the CSS word-break property as an enum-valued property tagged with
/// PropertyType.WordBreak. It can be built from parsed terms or from a direct value, and
/// CreateNormal yields the Normal value.
/// </summary>
internal class WordBreakProperty : EnumPropertyBase<LanvoDex.General.Paper.Css.Model.WordBreak> {
  internal WordBreakProperty(CssTerm term,System.Collections.Generic.IList<CssTerm> terms):base(LanvoDex.General.Paper.Css.Model.PropertyType.WordBreak,term,terms) {
  }
  internal WordBreakProperty(LanvoDex.General.Paper.Css.Model.WordBreak value):base(LanvoDex.General.Paper.Css.Model.PropertyType.WordBreak,value) {
  }
  private WordBreakProperty() {
  }
  /// <summary>
  /// Hands the base class a new instance from the private parameterless constructor, so any blank
  /// instance it needs stays a WordBreakProperty.
  /// </summary>
  protected override ValuePropertyBase<EnumValue<LanvoDex.General.Paper.Css.Model.WordBreak>> CreateBlank() {
    return new WordBreakProperty();
  }
  static public WordBreakProperty CreateNormal() {
    return new WordBreakProperty(LanvoDex.General.Paper.Css.Model.WordBreak.Normal);
  }
}
