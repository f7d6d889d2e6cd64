/*
 * Expands a flex shorthand into three declarations of types spr1907, spr622 and spr637, appended
 * to the list passed in. The terms are read by position; a leading none keyword maps to fixed
 * range values instead. CreateDefaults supplies the three values used when nothing is declared.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class FlexProperty : CssMultiPartProperty {
    internal FlexProperty(CssTerm A_0, IList<CssTerm> A_1) : base(PropertyType.Flex, A_0, A_1) { }
    private FlexProperty() { }
    protected override DeclarationList Parse(IList<CssTerm> A_0, DeclarationList A_1) {
        IEnumerator<CssTerm> itor = A_0.GetEnumerator();
        // An empty term list is rejected at the declaration's own term from izh.
        if (!itor.MoveNext())
            throw new CssParseException(izh());
        // none sets all three parts at once: the first two from CssRangeValue.jay and the third
        // from CssRangeValue.jbb.
        if (itor.Current.yjv() == TokenType.KeywordNone) {
            A_1.Add(new spr1907(CssRangeValue.jay()));
            A_1.Add(new spr622(CssRangeValue.jay()));
            A_1.Add(new spr637(CssRangeValue.jbb()));
            return A_1;
        }
        CssTermSplitter.wlk(itor.Current, TokenType.Number);
        // The first term always becomes the spr1907 part.
        A_1.Add(new spr1907(izh(), new CssTerm[] { itor.Current }));
        if (!itor.MoveNext())
            return A_1;
        // A numeric second term becomes spr622; any other becomes spr637. So "1 2 10px" gives
        // spr1907, spr622 and spr637, while "1 10px" gives only spr1907 and spr637.
        if (itor.Current.yjv() != TokenType.Number)
            A_1.Add(new spr637(izh(), new CssTerm[] { itor.Current }));
        else
            A_1.Add(new spr622(izh(), new CssTerm[] { itor.Current }));
        // A third term is always taken as spr637, so "1 10px 20px" appends spr637 twice. Terms
        // after the third are ignored.
        if (itor.MoveNext())
            A_1.Add(new spr637(izh(), new CssTerm[] { itor.Current }));
        return A_1;
    }
    protected override DeclarationList CreateDefaults() {
        DeclarationList ret = new DeclarationList();
        ret.Add(spr1907.aepg());
        ret.Add(spr622.lnz());
        ret.Add(spr637.jav());
        return ret;
    }
    protected override CssPropertyBase<AnimationValue> CreateEmpty() {
        return new FlexProperty();
    }
}
