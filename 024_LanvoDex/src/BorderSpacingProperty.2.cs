/// <summary>
/// Models the border-spacing property, which takes one or two numeric terms. ParseValues builds a
/// BorderSpacingValue that keeps each source term beside its parsed number and throws
/// ParseException on the first term that fails.
/// </summary>
internal class BorderSpacingProperty : CssProperty<BorderSpacingValue>
{
    internal BorderSpacingProperty(CssTerm term, System.Collections.Generic.IList<CssTerm> terms) : base(LanvoDex.General.Paper.Css.Model.PropertyType.BorderSpacing, term, terms) { }
    internal BorderSpacingProperty(BorderSpacingValue value) : base(LanvoDex.General.Paper.Css.Model.PropertyType.BorderSpacing, value) { }
    private BorderSpacingProperty() { }
    internal override BorderSpacingValue ParseValues(System.Collections.Generic.IList<CssTerm> terms) {
      NumericValue first = default;
      // Two terms, such as 2px 4px, make a two-part value; the first is checked before the second,
      // so the error names the earliest bad term.
      if (terms.Count == 2) {
        if (!new NumericParser().__n5feceb66ffc86f38d952786c(terms[0], out first)) throw new ParseException(terms[0]);
        if (new NumericParser().__n5feceb66ffc86f38d952786c(terms[1], out var second)) return new BorderSpacingValue(terms[0], first, terms[1], second);
        throw new ParseException(terms[1]);
      } else {
        // Zero terms, or three or more, are rejected here with the result of jft() instead of a
        // term.
        if (terms.Count != 1) throw new ParseException(jft());
        if (new NumericParser().__n5feceb66ffc86f38d952786c(terms[0], out first)) return new BorderSpacingValue(terms[0], first);
        throw new ParseException(terms[0]);
      }
    }
    protected override CssProperty<BorderSpacingValue> CreateInstance() {
      return new BorderSpacingProperty();
    }
      [System.Runtime.CompilerServices.SpecialName]
      public static BorderSpacingProperty Initial() {
        return new BorderSpacingProperty(BorderSpacingValue.jib());
      }
}
