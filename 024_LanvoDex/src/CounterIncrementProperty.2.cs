/*
 * Holds a counter-increment declaration. Parse checks the first term for the keyword none and maps
 * it to the same value used as the initial value. Any other term list goes, untouched, to
 * spr1154's constructor.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class CounterIncrementProperty : CssPropertyBase<spr1154> {
    internal CounterIncrementProperty(CssTerm A_0, IList<CssTerm> A_1) : base(PropertyType.CounterIncrement, A_0, A_1) { }
    private CounterIncrementProperty() { }
    internal CounterIncrementProperty(spr1154 A_0) : base(PropertyType.CounterIncrement, A_0) { }
    internal override spr1154 Parse(IList<CssTerm> A_0) {
        CssTermReader tks = new CssTermReader(izh(), A_0);
        // Only the first term is inspected. When it is none, any terms after it are not passed on.
        if (tks.adds().yjv() == TokenType.KeywordNone)
            return spr1154.sfo();
        return new spr1154(A_0);
    }
    /// <summary>
    /// Uses the private parameterless constructor, so an empty instance is created only through
    /// this override.
    /// </summary>
    protected override CssPropertyBase<spr1154> CreateEmpty() {
        return new CounterIncrementProperty();
    }
    public static CounterIncrementProperty InitialValue {
        get { return new CounterIncrementProperty(spr1154.sfo()); }
    }
}
