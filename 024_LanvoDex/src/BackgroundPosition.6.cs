/*
 * Turns a list of CSS terms into a horizontal value (xnl) and a vertical value (xnk), both
 * CssLengthValue. Keywords set fixed percentages, and other terms are converted by
 * NumberConverter. The constructor applies the first term and then the second, if there is one. A
 * State passed by reference records which axis was last set, so a later non-keyword term goes to
 * the other axis. With a single term, the axis it did not set gets 50%.
 */
using System.Collections.Generic;
using System.Text;

using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal partial class BackgroundPosition : PropertyValue {
    internal BackgroundPosition(IList<CssTerm> terms) : base(CssTerm.xnc()) {
        IEnumerator<CssTerm> enumerator = terms.GetEnumerator();
        State state = State.Undefined;
        enumerator.MoveNext();
        ApplyTerm(enumerator.Current, ref state);
        // Only one term: 'right' sets xnl to 100% with state Horizontal, so xnk becomes 50%, while
        // 'top' leaves state Vertical and xnl becomes 50%.
        if (enumerator.MoveNext()) {
            ApplyTerm(enumerator.Current, ref state);
        } else if (state != State.Horizontal) {
            xnl = new CssLengthValue(50.0f, CssUnitType.Percent);
        } else {
            xnk = new CssLengthValue(50.0f, CssUnitType.Percent);
        }
    }

    /// <summary>
    /// The default position is 0% 0%.
    /// </summary>
    internal BackgroundPosition() : base(CssTerm.xnc()) {
        xnl = xnk = new CssLengthValue(0.0f, CssUnitType.Percent);
    }

    private void ApplyTerm(CssTerm term, ref State state) {
        switch (term.xna()) {
            case TokenType.KeywordLeft:
                xnl = new CssLengthValue(0.0f, CssUnitType.Percent);
                state = State.Horizontal;
                return;
            case TokenType.KeywordCenter:
                xnl = new CssLengthValue(50.0f, CssUnitType.Percent);
                xnk = new CssLengthValue(50.0f, CssUnitType.Percent);
                state = State.Undefined;
                return;
            case TokenType.KeywordRight:
                xnl = new CssLengthValue(100.0f, CssUnitType.Percent);
                state = State.Horizontal;
                return;
            case TokenType.KeywordTop:
                xnk = new CssLengthValue(0.0f, CssUnitType.Percent);
                state = State.Vertical;
                return;
            case TokenType.KeywordBottom:
                xnk = new CssLengthValue(100.0f, CssUnitType.Percent);
                state = State.Vertical;
                return;
        }
        // A non-keyword term goes to the vertical axis once any state is set. For example, '10px
        // 20px' puts 10px in xnl (state Horizontal) and then 20px in xnk.
        if (state != State.Undefined) {
            xnk = CssLengthValue.__n4b227777d4dd1fc61c6f884f(new NumberConverter(true).__n5feceb66ffc86f38d952786c(term));
            state = State.Vertical;
        } else {
            xnl = CssLengthValue.__n4b227777d4dd1fc61c6f884f(new NumberConverter(true).__n5feceb66ffc86f38d952786c(term));
            state = State.Horizontal;
        }
    }

    [System.Runtime.CompilerServices.SpecialName]
    protected override string ToString() {
        // The format string comes from PdfNamedAction.b, with the horizontal value as argument 0
        // and the vertical value as argument 1.
        return new StringBuilder().AppendFormat(PdfNamedAction.b("", 10), xnl, xnk).ToString();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public static BackgroundPosition CreateDefault() {
        return new BackgroundPosition();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public CssLengthValue GetHorizontal() {
        return xnl;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public CssLengthValue GetVertical() {
        return xnk;
    }
}
