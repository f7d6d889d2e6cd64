/*
 * Holds a pause-after declaration. Parse reads a single term, requires it to parse as a length and
 * keeps both the term and the length in the result. A term that is not a length throws a
 * CssParseException naming that term. The default is a unitless zero with an empty term.
 */
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class PauseAfterProperty : PropertyBase<PropertyValue> {
    internal PauseAfterProperty(CssTerm name, System.Collections.Generic.IList<CssTerm> values) : base(PropertyType.PauseAfter, name, values) { }
    private PauseAfterProperty() { }
    internal PauseAfterProperty(PropertyValue value) : base(PropertyType.PauseAfter, value) { }
    internal override PropertyValue Parse(System.Collections.Generic.IList<CssTerm> values) {
        ComponentValueReader reader = new ComponentValueReader(GetNameTerm(), values);
        CssLength length;

        // The length is parsed from the single term; on failure, that same term is the one
        // reported in the exception.
        if (!new CssLengthParser(true).TryParse(reader.GetSingle(), out length)) {
            throw new CssParseException(reader.GetSingle());
        }

        return new PropertyValue(reader.GetSingle(), length);
    }
    protected override PropertyBase<PropertyValue> CreateEmpty() { return new PauseAfterProperty(); }
    public static PauseAfterProperty CreateDefault() { return new PauseAfterProperty(new PropertyValue(CssTerm.Empty(), new CssLength(0f, CssUnitType.Number))); }
}
