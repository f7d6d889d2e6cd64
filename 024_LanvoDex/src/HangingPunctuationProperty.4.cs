/*
 * Holds hanging-punctuation as a HangingPunctuation enum value. Parsing is inherited from
 * CssEnumProperty; this class supplies only the empty instance and an initial value of None.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class HangingPunctuationProperty : CssEnumProperty<HangingPunctuation> {
    internal HangingPunctuationProperty(CssTerm A_0, IList<CssTerm> A_1) : base(PropertyType.HangingPunctuation, A_0, A_1) { }
    internal HangingPunctuationProperty(HangingPunctuation A_0) : base(PropertyType.HangingPunctuation, A_0) { }
    private HangingPunctuationProperty() { }
    protected override CssPropertyBase<CssEnumValue<HangingPunctuation>> CreateEmpty() {
        return new HangingPunctuationProperty();
    }
    public static HangingPunctuationProperty InitialValue {
        get { return new HangingPunctuationProperty(HangingPunctuation.None); }
    }
}
