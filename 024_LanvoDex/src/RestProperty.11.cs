/*
 * Splits the rest shorthand into a CssRestBefore and a CssRestAfter declaration, both added to the
 * given DeclarationList. One term is used for both sides, and two terms go to before and after in
 * that order. Any other count throws UnexpectedTokenException. CreateInitialValues supplies the
 * default pair in the same before-then-after order.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class RestProperty : AnimationParserBase {
    /// <param name="terms">Token list</param>
    internal RestProperty(CssTerm term, IList<CssTerm> terms)
        : base(PropertyType.Rest, term, terms) {
    }

    private RestProperty() {
    }

    protected override DeclarationList ApplyValues(IList<CssTerm> terms, DeclarationList declarations) {
        if (terms.Count == 0) {
            // With no terms there is no token to report, so the exception carries the value of
            // jlt().
            throw new UnexpectedTokenException(jlt());
        }
        if (terms.Count == 1) {
            declarations.Add(new CssRestBefore(jlt(), new CssTerm[] {
                terms[0]
            }));
            declarations.Add(new CssRestAfter(jlt(), new CssTerm[] {
                terms[0]
            }));
            return declarations;
        }
        // Three or more terms fail, and the exception points at the third term, the first one past
        // the allowed two.
        if (terms.Count != 2) {
            throw new UnexpectedTokenException(terms[2]);
        }
        declarations.Add(new CssRestBefore(jlt(), new CssTerm[] {
            terms[0]
        }));
        declarations.Add(new CssRestAfter(jlt(), new CssTerm[] {
            terms[1]
        }));
        return declarations;
    }

    protected override DeclarationList CreateInitialValues() {
        DeclarationList declarations = new DeclarationList();
        declarations.Add(CssRestBefore.jmg());
        declarations.Add(CssRestAfter.aijn());
        return declarations;
    }

    protected override PropertyBase<CssRestValue> CreateInstance() {
        return new RestProperty();
    }
}
