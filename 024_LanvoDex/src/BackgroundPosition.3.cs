/*
 * Turns one or two CSS background-position terms into a horizontal and a vertical length. The
 * term-list constructor passes each term to ParseTerm along with a shared State. Keywords fix one
 * or both axes, and State decides which axis a bare length goes to. When only one term is given,
 * the constructor sets the other axis to 50%. The getters expose both lengths, and GetCssText
 * writes them back out.
 */
using System.Collections.Generic;
using System.Text;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class BackgroundPosition : CssPropertyBase2
{
    private enum State
    {
        Undefined,
        Horizontal,
        Vertical
    }

    private CssLength2 horizontalPosition;
    private CssLength2 verticalPosition;

    /// <summary>
    /// Only the first two terms are read. With one term, the axis left open becomes 50%. For
    /// example, "left" gives 0% 50%, "top" gives 50% 0%, and a single length goes to the horizontal
    /// axis with a vertical of 50%. With two terms, the method returns early and no default is
    /// applied.
    /// </summary>
    internal BackgroundPosition(IList<CssTerm> terms) : base(CssTerm.xob())
    {
        IEnumerator<CssTerm> enumerator = terms.GetEnumerator();
        State state = State.Undefined;
        enumerator.MoveNext();
        ParseTerm(enumerator.Current, ref state);
        if (enumerator.MoveNext())
        {
            ParseTerm(enumerator.Current, ref state);
            return;
        }

        if (state == State.Horizontal)
            verticalPosition = new CssLength2(50f, CssUnitType.Percent);
        else
            horizontalPosition = new CssLength2(50f, CssUnitType.Percent);
    }

    /// <summary>
    /// With no terms, both axes start at 0%, which is the top-left corner.
    /// </summary>
    internal BackgroundPosition() : base(CssTerm.xob())
    {
        horizontalPosition = verticalPosition = new CssLength2(0f, CssUnitType.Percent);
    }

    /// <summary>
    /// A keyword sets fixed percentages and records which axis it set. Center sets both axes and
    /// leaves State Undefined.
    /// </summary>
    private void ParseTerm(CssTerm term, ref State state)
    {
        switch (term.xnz())
        {
            case TokenType.KeywordLeft:
                horizontalPosition = new CssLength2(0f, CssUnitType.Percent);
                state = State.Horizontal;
                return;
            case TokenType.KeywordCenter:
                horizontalPosition = new CssLength2(50f, CssUnitType.Percent);
                verticalPosition = new CssLength2(50f, CssUnitType.Percent);
                state = State.Undefined;
                return;
            case TokenType.KeywordRight:
                horizontalPosition = new CssLength2(100f, CssUnitType.Percent);
                state = State.Horizontal;
                return;
            case TokenType.KeywordTop:
                verticalPosition = new CssLength2(0f, CssUnitType.Percent);
                state = State.Vertical;
                return;
            case TokenType.KeywordBottom:
                verticalPosition = new CssLength2(100f, CssUnitType.Percent);
                state = State.Vertical;
                return;
        }

        // If an earlier term set an axis, a length goes to the vertical axis. For example, "left
        // 20px" gives 0% horizontal and 20px vertical. After "center", a length goes to the
        // horizontal axis instead.
        if (state != State.Undefined)
        {
            verticalPosition = CssLength2.__n4b227777d4dd1fc61c6f884f(new LengthParser(true).__n5feceb66ffc86f38d952786c(term));
            state = State.Vertical;
        }
        else
        {
            horizontalPosition = CssLength2.__n4b227777d4dd1fc61c6f884f(new LengthParser(true).__n5feceb66ffc86f38d952786c(term));
            state = State.Horizontal;
        }
    }

    protected override string GetCssText()
    {
        StringBuilder builder = new StringBuilder();
        // The format string comes from PdfNamedAction.b. It receives the horizontal length as
        // argument 0 and the vertical length as argument 1.
        builder.AppendFormat(PdfNamedAction.b("", 6), horizontalPosition, verticalPosition);
        return builder.ToString();
    }

    public static BackgroundPosition Create()
    {
        return new BackgroundPosition();
    }

    public CssLength2 GetHorizontalPosition()
    {
        return horizontalPosition;
    }

    public CssLength2 GetVerticalPosition()
    {
        return verticalPosition;
    }
}
