/*
 * Turns one or two CSS tokens into a horizontal and a vertical CssValue and writes them back out
 * in FormatValue. Keywords set an axis directly. Other tokens go through ValueParser, and a State
 * decides which axis they fill by recording the axis the previous token set. A single token leaves
 * the other axis at 50%, and the parameterless constructor sets both axes to 0%.
 */
using System.Collections.Generic;
using System.Text;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class BackgroundPosition : CssValueBase
{
    #region Fields

    /// <summary>
    /// Records which axis the last parsed token assigned. It is Undefined at the start and after
    /// center, so the next non-keyword token fills the horizontal slot.
    /// </summary>
    private enum State
    {
        Undefined,
        Horizontal,
        Vertical
    }

    private CssValue HorizontalPosition;
    private CssValue VerticalPosition;

    #endregion

    #region Constructors

    internal BackgroundPosition(IList<CssToken> values)
        : base(CssToken.wjy())
    {
        IEnumerator<CssToken> enumerator;
        State state;

        enumerator = values.GetEnumerator();
        state = State.Undefined;

        // The first token is read without checking MoveNext, so the list is expected to hold at
        // least one token.
        enumerator.MoveNext();
        this.ParseToken(enumerator.Current, ref state);

        if (enumerator.MoveNext())
        {
            this.ParseToken(enumerator.Current, ref state);
            // With two tokens both axes come from the tokens and no 50% default is applied; for
            // example, left top gives 0% and 0%.
            return;
        }

        // With one token, if it set the horizontal axis (left, right or a length), vertical
        // becomes 50%; otherwise, as with top, horizontal becomes 50%.
        if (state == State.Horizontal)
        {
            this.VerticalPosition = new CssValue(50f, CssUnitType.Percent);
        }
        else
        {
            this.HorizontalPosition = new CssValue(50f, CssUnitType.Percent);
        }
    }

    internal BackgroundPosition()
        : base(CssToken.wjy())
    {
        // Both fields refer to the same 0% CssValue instance.
        this.HorizontalPosition = this.VerticalPosition = new CssValue(0f, CssUnitType.Percent);
    }

    #endregion

    #region Implementation

    private void ParseToken(CssToken token, ref State state)
    {
        switch (token.wjw())
        {
            case TokenType.KeywordLeft:
                this.HorizontalPosition = new CssValue(0f, CssUnitType.Percent);
                state = State.Horizontal;
                return;
            case TokenType.KeywordCenter:
                this.HorizontalPosition = new CssValue(50f, CssUnitType.Percent);
                this.VerticalPosition = new CssValue(50f, CssUnitType.Percent);
                state = State.Undefined;
                return;
            case TokenType.KeywordRight:
                this.HorizontalPosition = new CssValue(100f, CssUnitType.Percent);
                state = State.Horizontal;
                return;
            case TokenType.KeywordTop:
                this.VerticalPosition = new CssValue(0f, CssUnitType.Percent);
                state = State.Vertical;
                return;
            case TokenType.KeywordBottom:
                this.VerticalPosition = new CssValue(100f, CssUnitType.Percent);
                state = State.Vertical;
                return;
        }

        // A non-keyword token fills horizontal only while no axis is set; after any axis is set it
        // fills vertical. So 10px 20px gives horizontal 10px and vertical 20px.
        if (state == State.Undefined)
        {
            this.HorizontalPosition = CssValue.__n4b227777d4dd1fc61c6f884f(new ValueParser(true).__n5feceb66ffc86f38d952786c(token));
            state = State.Horizontal;
        }
        else
        {
            this.VerticalPosition = CssValue.__n4b227777d4dd1fc61c6f884f(new ValueParser(true).__n5feceb66ffc86f38d952786c(token));
            state = State.Vertical;
        }
    }

    protected override string FormatValue()
    {
        StringBuilder builder = new StringBuilder();
        // Horizontal is the first format argument and vertical the second.
        builder.AppendFormat(PdfNamedAction.b("", 2), this.HorizontalPosition, this.VerticalPosition);
        return builder.ToString();
    }

    public static BackgroundPosition CreateDefault()
    {
        return new BackgroundPosition();
    }

    public CssValue GetHorizontalPosition()
    {
        return this.HorizontalPosition;
    }

    public CssValue GetVerticalPosition()
    {
        return this.VerticalPosition;
    }

    #endregion
}
