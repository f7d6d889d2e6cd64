/*
 * Holds a move-to declaration as spr1577. Parse calls addu on a reader over the terms, then builds
 * the value from the term returned by adds. The initial value comes from spr1577.ser.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class MoveToProperty : CssPropertyBase<spr1577> {
    internal MoveToProperty(CssTerm A_0, IList<CssTerm> A_1) : base(PropertyType.MoveTo, A_0, A_1) { }
    private MoveToProperty() { }
    internal MoveToProperty(spr1577 A_0) : base(PropertyType.MoveTo, A_0) { }
    internal override spr1577 Parse(IList<CssTerm> A_0) {
        CssTermReader tokens = new CssTermReader(izh(), A_0);
        // addu is called before adds, so the term handed to spr1577 is whatever the reader yields
        // after that call.
        tokens.addu();
        return new spr1577(tokens.adds());
    }
    protected override CssPropertyBase<spr1577> CreateEmpty() {
        return new MoveToProperty();
    }
    public static MoveToProperty InitialValue {
        get { return new MoveToProperty(spr1577.ser()); }
    }
}
