/*
 * Turns one or two CSS terms into a horizontal length x and a vertical length y for a background
 * position. The list constructor reads the first term through GetValue. GetValue sets x or y and
 * records in a State which axis the term filled. With no second term, the other axis gets 50
 * percent; otherwise the second term is read with the same State, and a non-keyword term goes to x
 * only while the State is Undefined. CssText prints x then y.
 */
using System;
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class BackgroundPosition : CssPropertyBase
{
    /// <summary>
    /// Tracks which axis the last term filled; "center" and the start of parsing leave it
    /// Undefined.
    /// </summary>
    private enum State
    {
        Undefined,
        Horizontal,
        Vertical
    }

    private CssLength2 x;
    private CssLength2 y;

    internal BackgroundPosition(IList<CssTerm> values)
        : base(CssTerm.xum())
    {
        IEnumerator<CssTerm> enumerator = values.GetEnumerator();
        State state = State.Undefined;
        enumerator.MoveNext();
        GetValue(enumerator.Current, ref state);
        // A single term leaves the other axis centred: "left" gives Horizontal, so y becomes 50%;
        // "top" gives Vertical, so x becomes 50%. A lone length also sets Horizontal, so it
        // becomes x and y is 50%.
        if (!enumerator.MoveNext())
        {
            switch (state)
            {
                case State.Horizontal:
                    y = new CssLength2(50f, CssUnitType.Percent);
                    break;
                default:
                    x = new CssLength2(50f, CssUnitType.Percent);
                    break;
            }
        }
        else
        {
            // Only the second term is read; any terms after it are ignored.
            GetValue(enumerator.Current, ref state);
        }
    }

    internal BackgroundPosition()
        : base(CssTerm.xum())
    {
        // The parameterless form, used by Create, places the image at 0% 0%.
        this.x = this.y = new CssLength2(0, CssUnitType.Percent);
    }

    private void GetValue(CssTerm tv, ref State state)
    {
        switch (tv.xuk())
        {
            case TokenType.KeywordLeft:
                this.x = new CssLength2(0, CssUnitType.Percent);
                state = State.Horizontal;
                break;
            case TokenType.KeywordCenter:
                // "center" fills both axes and resets the state, so "center 10px" ends as x =
                // 10px, y = 50%.
                this.x = this.y = new CssLength2(50f, CssUnitType.Percent);
                state = State.Undefined;
                break;
            case TokenType.KeywordRight:
                this.x = new CssLength2(100f, CssUnitType.Percent);
                state = State.Horizontal;
                break;
            case TokenType.KeywordTop:
                this.y = new CssLength2(0, CssUnitType.Percent);
                state = State.Vertical;
                break;
            case TokenType.KeywordBottom:
                this.y = new CssLength2(100f, CssUnitType.Percent);
                state = State.Vertical;
                break;
            default:
                // A length or percent goes to x while nothing has set a state, and to y once any
                // state is set. So "10px 20px" gives x = 10px, y = 20px, and "top 10px" puts 10px
                // into y over the 0%.
                switch (state)
                {
                    case State.Undefined:
                        this.x = CssLength2.__n4b227777d4dd1fc61c6f884f(new CssUnitValueParser(true).__n5feceb66ffc86f38d952786c(tv));
                        state = State.Horizontal;
                        break;
                    default:
                        this.y = CssLength2.__n4b227777d4dd1fc61c6f884f(new CssUnitValueParser(true).__n5feceb66ffc86f38d952786c(tv));
                        state = State.Vertical;
                        break;
                }
                break;
        }
    }

    protected override string CssText
    {
        get { return String.Format("{0} {1}", x, y); }
    }

    public static BackgroundPosition Create()
    {
        return new BackgroundPosition();
    }

    public CssLength2 GetHorizontalPosition()
    {
        return x;
    }

    public CssLength2 GetVerticalPosition()
    {
        return y;
    }
}
